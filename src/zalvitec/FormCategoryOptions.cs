/*
 * Dialog for whether auto and user categories are shown and whether this dialog is shown again.
 * The caller passes hide flags, and OK stores the three check box states in the settings.
 */
using System;
using System.Windows.Forms;

namespace zalvitec
{
    public partial class FormCategoryOptions : Form
    {
        public FormCategoryOptions(bool hideAutoCats, bool hideUserCats)
        {
            InitializeComponent();
            // The parameters mean "hide" and the boxes mean "show", hence the negation; OK saves
            // the show values.
            chkAutoCats.Checked = !hideAutoCats;
            chkUserCats.Checked = !hideUserCats;
            chkDoNotShow.Checked = Properties.Settings.Default.DoNotShowCatOptions;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.ShowAutoCats = chkAutoCats.Checked;
            Properties.Settings.Default.ShowUserCats = chkUserCats.Checked;
            Properties.Settings.Default.DoNotShowCatOptions = chkDoNotShow.Checked;
            Properties.Settings.Default.Save();
            DialogResult = DialogResult.OK;
        }
    }
}
