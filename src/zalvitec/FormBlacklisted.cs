/*
 * Dialog that edits the service-side list of blacklisted words. On load it fetches the
 * configuration with the stored key and secret and shows one word per line, or shows the returned
 * error. Save sends the trimmed, non-empty lines through APIConfiguration.SaveConfig and closes
 * only when the request succeeds.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using jalsavel.Api;
using jalsavel.Api.DTO;

namespace zalvitec
{
    public partial class FormBlacklisted : Form
    {
        public FormBlacklisted()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A new ApiConfig is built on each call, so credentials changed in FormApiKey since the
        /// dialog opened are used.
        /// </summary>
        private static ApiConfig NewRequest()
        {
            return new ApiConfig { APIPrivateKey = Properties.Settings.Default.APIkey, APISecret = Properties.Settings.Default.APISecret };
        }

        private void FormBlacklisted_Load(object sender, EventArgs e)
        {
            var config = APIConfiguration.GetConfig(NewRequest());
            if (config.IsRequestStatusOK)
            {
                // A null word list shows an empty box.
                txtWords.Lines = config.BlacklistedWords?.ToArray() ?? new string[0];
            }
            else
            {
                MessageBox.Show(config.ErrorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            var request = NewRequest();
            // Example: the lines " spam ", "" and "junk" are sent as "spam" and "junk".
            request.BlacklistedWords = txtWords.Lines.Select(w => w.Trim()).Where(w => w != "").ToList();
            var result = APIConfiguration.SaveConfig(request);
            if (result.IsRequestStatusOK)
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                // DialogResult stays unset here, so the dialog remains open with the user's edits.
                MessageBox.Show(result.ErrorMessage, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
