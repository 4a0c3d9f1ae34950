namespace zalvitec
{
    using Microsoft.Office.Tools.Ribbon;

    partial class Jalsavel_menu : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Jalsavel_menu()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Jalsavel_menu));
            this.RibbonTabJalsavel = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.btnMyAccount = this.Factory.CreateRibbonToggleButton();
            this.separator5 = this.Factory.CreateRibbonSeparator();
            this.btnApiSettings = this.Factory.CreateRibbonButton();
            this.separator4 = this.Factory.CreateRibbonSeparator();
            this.btnSettings = this.Factory.CreateRibbonButton();
            this.separator6 = this.Factory.CreateRibbonSeparator();
            this.btnWordBlacklist = this.Factory.CreateRibbonButton();
            this.group2 = this.Factory.CreateRibbonGroup();
            this.chkbAnalysisPane = this.Factory.CreateRibbonCheckBox();
            this.chkbIsTwitter = this.Factory.CreateRibbonCheckBox();
            this.chkbEntities = this.Factory.CreateRibbonCheckBox();
            this.chkbThemes = this.Factory.CreateRibbonCheckBox();
            this.chkbDetectKeywords = this.Factory.CreateRibbonCheckBox();
            this.btnRunAnalysis = this.Factory.CreateRibbonToggleButton();
            this.btnCategorize = this.Factory.CreateRibbonToggleButton();
            this.group3 = this.Factory.CreateRibbonGroup();
            this.btnOnlineHelp = this.Factory.CreateRibbonButton();
            this.separator2 = this.Factory.CreateRibbonSeparator();
            this.btnAbout = this.Factory.CreateRibbonButton();
            this.ExternalSources = this.Factory.CreateRibbonGroup();
            this.btnOpenTwitterSearch = this.Factory.CreateRibbonToggleButton();
            this.separator1 = this.Factory.CreateRibbonSeparator();
            this.btnOpenFacebookSearch = this.Factory.CreateRibbonToggleButton();
            this.btnExtract = this.Factory.CreateRibbonToggleButton();
            this.RibbonTabJalsavel.SuspendLayout();
            this.group1.SuspendLayout();
            this.group2.SuspendLayout();
            this.group3.SuspendLayout();
            this.ExternalSources.SuspendLayout();
            this.SuspendLayout();
            // 
            // RibbonTabJalsavel
            // 
            this.RibbonTabJalsavel.Groups.Add(this.group1);
            this.RibbonTabJalsavel.Groups.Add(this.group2);
            this.RibbonTabJalsavel.Groups.Add(this.group3);
            this.RibbonTabJalsavel.Groups.Add(this.ExternalSources);
            this.RibbonTabJalsavel.Label = "JALSAVEL";
            this.RibbonTabJalsavel.Name = "RibbonTabJalsavel";
            this.RibbonTabJalsavel.Position = this.Factory.RibbonPosition.AfterOfficeId("TabHome");
            // 
            // group1
            // 
            this.group1.DialogLauncher = this.Factory.CreateRibbonDialogLauncher();
            this.group1.Items.Add(this.btnMyAccount);
            this.group1.Items.Add(this.separator5);
            this.group1.Items.Add(this.btnApiSettings);
            this.group1.Items.Add(this.separator4);
            this.group1.Items.Add(this.btnSettings);
            this.group1.Items.Add(this.separator6);
            this.group1.Items.Add(this.btnWordBlacklist);
            this.group1.Label = "API Settings";
            this.group1.Name = "group1";
            // 
            // btnMyAccount
            // 
            this.btnMyAccount.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnMyAccount.Image = global::zalvitec.Properties.Resources.logo;
            this.btnMyAccount.Label = "My Account";
            this.btnMyAccount.Name = "btnMyAccount";
            this.btnMyAccount.ScreenTip = "Go to my account";
            this.btnMyAccount.ShowImage = true;
            this.btnMyAccount.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnMyAccount_Click);
            // 
            // separator5
            // 
            this.separator5.Name = "separator5";
            // 
            // btnApiSettings
            // 
            this.btnApiSettings.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnApiSettings.Image = global::zalvitec.Properties.Resources.keys;
            this.btnApiSettings.Label = "Service Credentials";
            this.btnApiSettings.Name = "btnApiSettings";
            this.btnApiSettings.ScreenTip = "Update API private key and secret";
            this.btnApiSettings.ShowImage = true;
            this.btnApiSettings.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnApiSettings_Click);
            // 
            // separator4
            // 
            this.separator4.Name = "separator4";
            // 
            // btnSettings
            // 
            this.btnSettings.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnSettings.Image = global::zalvitec.Properties.Resources.settings;
            this.btnSettings.Label = "Service Settings";
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.ScreenTip = "Update service settings";
            this.btnSettings.ShowImage = true;
            this.btnSettings.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSettings_Click);
            // 
            // separator6
            // 
            this.separator6.Name = "separator6";
            // 
            // btnWordBlacklist
            // 
            this.btnWordBlacklist.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnWordBlacklist.Image = global::zalvitec.Properties.Resources.black_list;
            this.btnWordBlacklist.Label = "Blacklisted Words";
            this.btnWordBlacklist.Name = "btnWordBlacklist";
            this.btnWordBlacklist.ScreenTip = "Blacklisted Words";
            this.btnWordBlacklist.ShowImage = true;
            this.btnWordBlacklist.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnWordBlacklist_Click);
            // 
            // group2
            // 
            this.group2.DialogLauncher = this.Factory.CreateRibbonDialogLauncher();
            this.group2.Items.Add(this.chkbAnalysisPane);
            this.group2.Items.Add(this.chkbIsTwitter);
            this.group2.Items.Add(this.chkbEntities);
            this.group2.Items.Add(this.chkbThemes);
            this.group2.Items.Add(this.chkbDetectKeywords);
            this.group2.Items.Add(this.btnRunAnalysis);
            this.group2.Items.Add(this.btnCategorize);
            this.group2.Items.Add(this.btnExtract);
            this.group2.Label = "Analysis";
            this.group2.Name = "group2";
            // 
            // chkbAnalysisPane
            // 
            this.chkbAnalysisPane.Label = "SHOW/HIDE Analysis Pane";
            this.chkbAnalysisPane.Name = "chkbAnalysisPane";
            this.chkbAnalysisPane.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.chkbAnalysisPane_Click);
            // 
            // chkbIsTwitter
            // 
            this.chkbIsTwitter.Label = "Twitter mode";
            this.chkbIsTwitter.Name = "chkbIsTwitter";
            this.chkbIsTwitter.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.chkbIsTwitter_Click);
            // 
            // chkbEntities
            // 
            this.chkbEntities.Label = "Detect Entities";
            this.chkbEntities.Name = "chkbEntities";
            this.chkbEntities.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.chkbEntities_Click);
            // 
            // chkbThemes
            // 
            this.chkbThemes.Label = "Detect Themes";
            this.chkbThemes.Name = "chkbThemes";
            this.chkbThemes.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.chkbThemes_Click);
            // 
            // chkbDetectKeywords
            // 
            this.chkbDetectKeywords.Label = "Detect Keywords";
            this.chkbDetectKeywords.Name = "chkbDetectKeywords";
            this.chkbDetectKeywords.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.chkbDetectKeywords_Click);
            // 
            // btnRunAnalysis
            // 
            this.btnRunAnalysis.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnRunAnalysis.Enabled = false;
            this.btnRunAnalysis.Image = global::zalvitec.Properties.Resources.textanalysis;
            this.btnRunAnalysis.Label = "Analyze Selection";
            this.btnRunAnalysis.Name = "btnRunAnalysis";
            this.btnRunAnalysis.ScreenTip = "Analyze selected content";
            this.btnRunAnalysis.ShowImage = true;
            this.btnRunAnalysis.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnRunAnalysis_Click);
            // 
            // btnCategorize
            // 
            this.btnCategorize.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnCategorize.Enabled = false;
            this.btnCategorize.Image = ((System.Drawing.Image)(resources.GetObject("btnCategorize.Image")));
            this.btnCategorize.Label = "Categorize Selection";
            this.btnCategorize.Name = "btnCategorize";
            this.btnCategorize.ScreenTip = "Categorize selected content";
            this.btnCategorize.ShowImage = true;
            this.btnCategorize.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnCategorize_Click);
            // 
            // group3
            // 
            this.group3.Items.Add(this.btnOnlineHelp);
            this.group3.Items.Add(this.separator2);
            this.group3.Items.Add(this.btnAbout);
            this.group3.Label = "Information";
            this.group3.Name = "group3";
            // 
            // btnOnlineHelp
            // 
            this.btnOnlineHelp.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnOnlineHelp.Image = global::zalvitec.Properties.Resources.help1;
            this.btnOnlineHelp.Label = "Online Help";
            this.btnOnlineHelp.Name = "btnOnlineHelp";
            this.btnOnlineHelp.ScreenTip = "Online Help";
            this.btnOnlineHelp.ShowImage = true;
            this.btnOnlineHelp.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnOnlineHelp_Click);
            // 
            // separator2
            // 
            this.separator2.Name = "separator2";
            // 
            // btnAbout
            // 
            this.btnAbout.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnAbout.Image = global::zalvitec.Properties.Resources.info;
            this.btnAbout.Label = "About Program";
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.ScreenTip = "Version information";
            this.btnAbout.ShowImage = true;
            this.btnAbout.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnAbout_Click);
            // 
            // ExternalSources
            // 
            this.ExternalSources.Items.Add(this.btnOpenTwitterSearch);
            this.ExternalSources.Items.Add(this.separator1);
            this.ExternalSources.Items.Add(this.btnOpenFacebookSearch);
            this.ExternalSources.Label = "Data Sources";
            this.ExternalSources.Name = "ExternalSources";
            // 
            // btnOpenTwitterSearch
            // 
            this.btnOpenTwitterSearch.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnOpenTwitterSearch.Image = ((System.Drawing.Image)(resources.GetObject("btnOpenTwitterSearch.Image")));
            this.btnOpenTwitterSearch.Label = "Twitter Search";
            this.btnOpenTwitterSearch.Name = "btnOpenTwitterSearch";
            this.btnOpenTwitterSearch.ScreenTip = "Analyse Twitter data";
            this.btnOpenTwitterSearch.ShowImage = true;
            this.btnOpenTwitterSearch.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnOpenTwitterSearch_Click);
            // 
            // separator1
            // 
            this.separator1.Name = "separator1";
            // 
            // btnOpenFacebookSearch
            // 
            this.btnOpenFacebookSearch.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnOpenFacebookSearch.Image = ((System.Drawing.Image)(resources.GetObject("btnOpenFacebookSearch.Image")));
            this.btnOpenFacebookSearch.Label = "Facebook Search";
            this.btnOpenFacebookSearch.Name = "btnOpenFacebookSearch";
            this.btnOpenFacebookSearch.ScreenTip = "Analyse Facebook data";
            this.btnOpenFacebookSearch.ShowImage = true;
            this.btnOpenFacebookSearch.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnOpenFacebookSearch_Click);
            // 
            // btnExtract
            // 
            this.btnExtract.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnExtract.Enabled = false;
            this.btnExtract.Image = ((System.Drawing.Image)(resources.GetObject("btnExtract.Image")));
            this.btnExtract.Label = "Extract from Selection";
            this.btnExtract.Name = "btnExtract";
            this.btnExtract.ScreenTip = "Extract from selected content";
            this.btnExtract.ShowImage = true;
            this.btnExtract.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnExtract_Click);
            // 
            // Jalsavel_menu
            // 
            this.Name = "Jalsavel_menu";
            this.RibbonType = "Microsoft.Excel.Workbook";
            this.Tabs.Add(this.RibbonTabJalsavel);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.RibbonMenu_Load);
            this.RibbonTabJalsavel.ResumeLayout(false);
            this.RibbonTabJalsavel.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.group2.ResumeLayout(false);
            this.group2.PerformLayout();
            this.group3.ResumeLayout(false);
            this.group3.PerformLayout();
            this.ExternalSources.ResumeLayout(false);
            this.ExternalSources.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        internal Microsoft.Office.Tools.Ribbon.RibbonTab RibbonTabJalsavel;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnApiSettings;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group2;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton btnRunAnalysis;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group3;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator2;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnAbout;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup ExternalSources;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton btnOpenTwitterSearch;
        internal Microsoft.Office.Tools.Ribbon.RibbonSeparator separator1;
        internal Microsoft.Office.Tools.Ribbon.RibbonToggleButton btnOpenFacebookSearch;
        internal RibbonSeparator separator4;
        internal RibbonSeparator separator5;
        internal RibbonButton btnSettings;
        internal RibbonToggleButton btnCategorize;
        internal RibbonButton btnOnlineHelp;
        internal RibbonToggleButton btnMyAccount;
        internal RibbonCheckBox chkbEntities;
        internal RibbonCheckBox chkbThemes;
        internal RibbonCheckBox chkbIsTwitter;
        internal RibbonCheckBox chkbDetectKeywords;
        internal RibbonSeparator separator6;
        internal RibbonButton btnWordBlacklist;
        internal RibbonCheckBox chkbAnalysisPane;
        internal RibbonToggleButton btnExtract;
    }

    partial class ThisRibbonCollection
    {
        internal Jalsavel_menu Jalsavel_menu
        {
            get { return this.GetRibbon<Jalsavel_menu>(); }
        }
    }
}
