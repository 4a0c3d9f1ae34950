/*
 * Dialog that collects a user or page name and a date range, defaulting to the last 30 days. It
 * passes them to the add-in's Facebook search analysis.
 */
using System;
using System.Windows.Forms;

namespace zalvitec
{
    public partial class FormFacebookSearch : Form
    {
        public FormFacebookSearch()
        {
            InitializeComponent();
            dtTo.Value = DateTime.Now;
            dtFrom.Value = dtTo.Value.AddDays(-30);
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            string user = txtUser.Text.Trim();
            if (user == "")
            {
                MessageBox.Show("Please enter a user or page.", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // A modal dialog closes only after this handler returns, that is, after
            // RunFacebookSearchAnalysis has returned.
            DialogResult = DialogResult.OK;
            Globals.ThisAddIn.RunFacebookSearchAnalysis(user, dtFrom.Value, dtTo.Value);
        }
    }
}
