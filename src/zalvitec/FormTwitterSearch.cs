/*
 * Dialog that takes a search phrase and, if the phrase is not blank after trimming, starts the
 * add-in's Twitter search analysis with it. A blank phrase shows a warning and keeps the dialog
 * open.
 */
using System;
using System.Windows.Forms;

namespace zalvitec
{
    public partial class FormTwitterSearch : Form
    {
        public FormTwitterSearch()
        {
            InitializeComponent();
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            string phrase = txtSearch.Text.Trim();
            if (phrase == "")
            {
                MessageBox.Show("Please enter a search phrase.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            DialogResult = DialogResult.OK;
            Globals.ThisAddIn.RunTwitterSearchAnalysis(phrase);
        }
    }
}
