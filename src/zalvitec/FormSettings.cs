/*
 * Dialog that edits every application setting through a property grid bound directly to the shared
 * settings object. Edits land on that live object at once, so the constructor first records each
 * setting's value. OK saves the settings, and any other way of closing writes the recorded values
 * back.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Forms;

namespace zalvitec
{
    public partial class FormSettings : Form
    {
        /// <summary>
        /// Setting name mapped to its value when the form opened; filled once in the constructor.
        /// </summary>
        private readonly Dictionary<string, object> openingValues = new Dictionary<string, object>();

        public FormSettings()
        {
            InitializeComponent();
            foreach (SettingsProperty property in Properties.Settings.Default.Properties)
            {
                openingValues[property.Name] = Properties.Settings.Default[property.Name];
            }
            propertyGrid.SelectedObject = Properties.Settings.Default;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Saves the values the grid has already changed in place.
            Properties.Settings.Default.Save();
            DialogResult = DialogResult.OK;
        }

        private void FormSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel or the close box: put back the values the form opened with.
            if (DialogResult != DialogResult.OK)
            {
                foreach (var item in openingValues)
                {
                    // The values are restored in memory only; nothing is saved here, so the stored
                    // settings keep their last saved values.
                    Properties.Settings.Default[item.Key] = item.Value;
                }
            }
        }
    }
}
