/*
 * Handles the events of an Excel ribbon tab. When the ribbon loads, the checkboxes are set from
 * saved user settings. Clicking a checkbox writes its new state back to those settings and saves
 * them at once. Buttons open modal forms or a web page, or pass the work to the add-in's analysis
 * methods. Each group of toggle buttons (analysis, categorize and extract; the two data-source
 * searches) behaves as a set where one press clears the others.
 */
namespace zalvitec
{
    using System;
    using System.Windows.Forms;
    using System.Diagnostics;
    using System.Reflection;
    using Microsoft.Office.Tools.Ribbon;

    public partial class Jalsavel_menu
    {

        private void RibbonMenu_Load(object sender, RibbonUIEventArgs e)
        {
            // Settings are copied into the checkboxes on every load, so the toggles keep their
            // state between sessions.
            UpdateMenu();
            Globals.ThisAddIn.CheckSelectionMenu();
        }

        private void UpdateMenu()
        {            
            chkbIsTwitter.Checked = Properties.Settings.Default.TwitterMode;
            chkbEntities.Checked = Properties.Settings.Default.DetectEntities;
            chkbThemes.Checked = Properties.Settings.Default.DetectThemes;
            chkbDetectKeywords.Checked = Properties.Settings.Default.DetectKeywords;

            // The longer hover text is set here in code; the designer sets only the label.
            chkbIsTwitter.SuperTip = "Twitter mode (non NLP) - more accurate analysis for short, unformatted contents. Includes irony, slang and abbreviation detection";
        }

        private void btnApiSettings_Click(object sender, RibbonControlEventArgs e)
        {
            FormApiKey form = new FormApiKey();
            // ShowDialog blocks the ribbon handler until the form is closed.
            form.ShowDialog();
        }

        public void ActivateTab()
        {
            // This uses the tab's Name from the designer, so renaming the tab there means changing
            // this string too.
            this.RibbonUI.ActivateTab("RibbonTabJalsavel");
        }

        private void chkbAnalysisPane_Click(object sender, RibbonControlEventArgs e)
        {
            // By the time Click fires, Checked already holds the new state, so the pane follows
            // the checkbox directly.
            Globals.ThisAddIn.TaskPane.Visible = ((RibbonCheckBox)sender).Checked;
        }

        private void chkbIsTwitter_Click(object sender, RibbonControlEventArgs e)
        {
            Properties.Settings.Default.TwitterMode = ((RibbonCheckBox)sender).Checked;
            // Saving right away keeps the choice if Excel closes without any other save of the
            // settings.
            Properties.Settings.Default.Save();
        }

        private void btnMyAccount_Click(object sender, RibbonControlEventArgs e)
        {
            Process.Start("https://vendor.example/Account/Manage/?excel");
        }

        private void btnRunAnalysis_Click(object sender, RibbonControlEventArgs e)
        {
            // The other two analysis toggles are cleared, so only the one just clicked can show as
            // pressed.
            btnCategorize.Checked = false;
            btnExtract.Checked = false;
            Globals.ThisAddIn.RunAnalysis();
        }

        private void chkbThemes_Click(object sender, RibbonControlEventArgs e)
        {
            Properties.Settings.Default.DetectThemes = ((RibbonCheckBox)sender).Checked;
            Properties.Settings.Default.Save();
        }

        private void chkbEntities_Click(object sender, RibbonControlEventArgs e)
        {
            Properties.Settings.Default.DetectEntities = ((RibbonCheckBox)sender).Checked;
            Properties.Settings.Default.Save();
        }

        private void btnSettings_Click(object sender, RibbonControlEventArgs e)
        {
            FormSettings form = new FormSettings();
            form.ShowDialog();
        }

        private void chkbSummary_Click(object sender, RibbonControlEventArgs e)
        {
            Properties.Settings.Default.Summary = ((RibbonCheckBox)sender).Checked;
            Properties.Settings.Default.Save();
        }

        private void btnAbout_Click(object sender, RibbonControlEventArgs e)
        {
            FormAbout form = new FormAbout();
            form.ShowDialog();
        }

        private void chkbDetectKeywords_Click(object sender, RibbonControlEventArgs e)
        {
            Properties.Settings.Default.DetectKeywords = ((RibbonCheckBox)sender).Checked;
            Properties.Settings.Default.Save();
        }

        private void btnOnlineHelp_Click(object sender, RibbonControlEventArgs e)
        {
            // The version comes from the assembly that holds FormAbout and is passed as a query
            // value, for example Version=1.2.0.0.
            string Version = Assembly.GetAssembly(typeof(FormAbout)).GetName().Version.ToString();
            Process.Start("https://vendor.example/Excel/Help/?Version=" + Version);
        }

        private void btnWordBlacklist_Click(object sender, RibbonControlEventArgs e)
        {
            FormBlacklisted form = new FormBlacklisted();
            form.ShowDialog();
        }

        private void btnOpenTwitterSearch_Click(object sender, RibbonControlEventArgs e)
        {
            // The other source toggle is cleared before the modal search form opens.
            btnOpenFacebookSearch.Checked = false;
            FormTwitterSearch form = new FormTwitterSearch();
            form.ShowDialog();
        }

        private void btnOpenFacebookSearch_Click(object sender, RibbonControlEventArgs e)
        {
            btnOpenTwitterSearch.Checked = false;
            FormFacebookSearch form = new FormFacebookSearch();
            form.ShowDialog();
        }

        private void btnCategorize_Click(object sender, RibbonControlEventArgs e)
        {
            // Same exclusive toggle as the analysis button, with categorize as the one left
            // pressed.
            btnRunAnalysis.Checked = false;
            btnExtract.Checked = false;
            Globals.ThisAddIn.RunCategorization();
        }

        private void btnExtract_Click(object sender, RibbonControlEventArgs e)
        {
            // Analysis and categorize are cleared, so only extraction stays pressed.
            btnRunAnalysis.Checked = false;
            btnCategorize.Checked = false;
            Globals.ThisAddIn.RunExtraction();
        }
    }
}
