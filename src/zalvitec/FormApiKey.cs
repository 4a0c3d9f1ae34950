/*
 * Dialog that edits the API key and secret kept in the application settings. The constructor loads
 * both values into the text boxes. Save trims them, writes them back, persists the settings and
 * closes with OK.
 */
using System;
using System.Windows.Forms;

namespace zalvitec
{
    public partial class FormApiKey : Form
    {
        public FormApiKey()
        {
            InitializeComponent();
            txtApiKey.Text = Properties.Settings.Default.APIkey;
            txtApiSecret.Text = Properties.Settings.Default.APISecret;
        }

        /// <summary>
        /// With loginPrompt true the title asks for the credentials (start-up prompt).
        /// </summary>
        public FormApiKey(bool loginPrompt) : this()
        {
            if (loginPrompt)
            {
                Text = "JALSAVEL - please enter your API key and secret";
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Whitespace around each value is removed before it is stored; an empty box stores an
            // empty string.
            Properties.Settings.Default.APIkey = txtApiKey.Text.Trim();
            Properties.Settings.Default.APISecret = txtApiSecret.Text.Trim();
            Properties.Settings.Default.Save();
            // Cancel never reaches this handler, so it leaves the stored credentials unchanged.
            DialogResult = DialogResult.OK;
        }
    }
}
