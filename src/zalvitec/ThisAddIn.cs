using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace zalvitec
{
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {

        CommandBarButton button;
        CommandBarButton buttonH;

        CommandBarButton buttonR;

        CommandBarButton button2;
        CommandBarButton buttonH2;
        CommandBarButton buttonR2;

        CommandBarButton button3;
        CommandBarButton buttonH3;
        CommandBarButton buttonR3;
        public Thread AnalysisThread;

        internal Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;
        internal Microsoft.Office.Tools.SmartTagCollection VstoSmartTags;
        [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
        internal Microsoft.Office.Interop.Excel.Application Application;

        public void RegisterAnalysisPane()
        {
            AnalysisCustomPane = CustomTaskPanes.Add(AnalysisPaneForm, "Analysis | JALSAVEL", Application.ActiveWindow);
            AnalysisCustomPane.DockPosition = GetDockPos();
            AnalysisCustomPane.DockPositionRestrict = MsoCTPDockPositionRestrict.msoCTPDockPositionRestrictNone;
            ApplyDocSize();
            AnalysisCustomPane.VisibleChanged += AnalysisCustomPane_VisibleChanged;
            AnalysisCustomPane.DockPositionChanged += AnalysisCustomPane_DockPositionChanged;

            AnalysisPaneForm.SizeChanged += AnalysisPaneForm_SizeChanged;
        }

        private void AnalysisPaneForm_SizeChanged(object sender, EventArgs e)
        {
            Properties.Settings.Default.MsoCTPDockWidth = AnalysisPaneForm.Width;
            Properties.Settings.Default.MsoCTPDockHeight = AnalysisPaneForm.Height;
            Properties.Settings.Default.Save();
        }

        private MsoCTPDockPosition GetDockPos()
        {
            if (Properties.Settings.Default.MsoCTPDockPosition == "msoCTPDockPositionBottom")
            {
                return MsoCTPDockPosition.msoCTPDockPositionBottom;
            }
            else if (Properties.Settings.Default.MsoCTPDockPosition == "msoCTPDockPositionLeft")
            {
                return MsoCTPDockPosition.msoCTPDockPositionLeft;
            }
            else if (Properties.Settings.Default.MsoCTPDockPosition == "msoCTPDockPositionTop")
            {
                return MsoCTPDockPosition.msoCTPDockPositionTop;
            } else if (Properties.Settings.Default.MsoCTPDockPosition == "msoCTPDockPositionFloating")
            {
                return MsoCTPDockPosition.msoCTPDockPositionFloating;
            }
            else
                return MsoCTPDockPosition.msoCTPDockPositionRight;
        }
        private void ApplyDocSize()
        {
            try
            {
                if (AnalysisCustomPane.DockPosition == MsoCTPDockPosition.msoCTPDockPositionLeft ||
                    AnalysisCustomPane.DockPosition == MsoCTPDockPosition.msoCTPDockPositionRight)
                {
                    AnalysisCustomPane.Width = Properties.Settings.Default.MsoCTPDockWidth;
                    return;
                }
                if (AnalysisCustomPane.DockPosition == MsoCTPDockPosition.msoCTPDockPositionTop ||
    AnalysisCustomPane.DockPosition == MsoCTPDockPosition.msoCTPDockPositionBottom)
                {
                    AnalysisCustomPane.Height = Properties.Settings.Default.MsoCTPDockHeight;
                    return;
                }
                if (AnalysisCustomPane.DockPosition == MsoCTPDockPosition.msoCTPDockPositionFloating)
                {
                    AnalysisCustomPane.Width = Properties.Settings.Default.MsoCTPDockWidth;
                    AnalysisCustomPane.Height = Properties.Settings.Default.MsoCTPDockHeight;
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void Application_SheetSelectionChange(object Sh, Range Target)
        {
            CheckSelectionMenu();
        }

        public void CheckSelectionMenu()
        {
            try
            { 
                dynamic collection = (Range)Globals.ThisAddIn.Application.Selection;

                var Ran = (Range)collection;

                bool SelectionFoundHaveData = false;
                int rw = -1;
                int rwAdd = -1;
                string cellVal = "";
                foreach (Range c in Ran.Cells)
                {
                    cellVal = c.Text;
                    if (cellVal.Trim().Length > 5)
                    {
                        rw = c.Row;
                        rwAdd = c.Row - 1;
                        SelectionFoundHaveData = true;
                        break;
                    }
                }
                Globals.Ribbons.RibbonMenu.btnRunAnalysis.Enabled = Ran != null && Ran.Count > 0 && SelectionFoundHaveData;
                Globals.Ribbons.RibbonMenu.btnCategorize.Enabled = Globals.Ribbons.RibbonMenu.btnExtract.Enabled = Globals.Ribbons.RibbonMenu.btnRunAnalysis.Enabled;
                if (rw >= 0 & rwAdd >= 0)
                {
                    for (int i = 0; i < AnalysisPane.CurrentResultSet.Count; i++)
                    {
                        if (AnalysisPane.CurrentResultSet[i].InputText == cellVal)
                        {
                            this.AnalysisPane.SelectGridRow(i);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void AnalysisCustomPane_DockPositionChanged(object sender, EventArgs e)
        {
            if (TaskPane != null)
            {
                System.Drawing.Size N = new System.Drawing.Size(TaskPane.Width, TaskPane.Height);
                AnalysisPane.Size = N;
                Properties.Settings.Default.MsoCTPDockPosition = AnalysisCustomPane.DockPosition.ToString();
                Properties.Settings.Default.Save();
            }
        }

        private void AnalysisCustomPane_VisibleChanged(object sender, EventArgs e)
        {
            Globals.Ribbons.RibbonMenu.chkbAnalysisPane.Checked = AnalysisCustomPane.Visible;
        }

        public Microsoft.Office.Tools.CustomTaskPane TaskPane
        {
            get => AnalysisCustomPane;
        }

        public AnalysisPane AnalysisPane
        {
            get
            {
                return AnalysisPaneForm;
            }
        }

        private void Analyse_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        {

            if (Ctrl.Caption.Contains("Analyze"))
            { 
                Globals.Ribbons.RibbonMenu.btnRunAnalysis.Checked = true;
                Globals.Ribbons.RibbonMenu.btnCategorize.Checked = false;
                Globals.Ribbons.RibbonMenu.btnExtract.Checked = false;
                RunAnalysis(); 
            }
            else if (Ctrl.Caption.Contains("Categorize"))
            { 
                Globals.Ribbons.RibbonMenu.btnRunAnalysis.Checked = false;
                Globals.Ribbons.RibbonMenu.btnCategorize.Checked = true;
                Globals.Ribbons.RibbonMenu.btnExtract.Checked = false;
                RunCategorization();
            }
            else
            {
                Globals.Ribbons.RibbonMenu.btnRunAnalysis.Checked = false;
                Globals.Ribbons.RibbonMenu.btnCategorize.Checked = false;
                Globals.Ribbons.RibbonMenu.btnExtract.Checked = true;
                RunExtraction();
            }
        }

        void ShowLoginPrompt()
        {
            Thread.Sleep(300);
            var frm = new FormApiKey(true);
            frm.ShowDialog();
            
        }
        

        bool IsOnlyOneExcelOpen()
        {
            try
            {
                dynamic app = Marshal.GetActiveObject("Excel.Application");
                // One Excel instance may hold many workbook windows, so Excel processes are counted.
                if (System.Diagnostics.Process.GetProcessesByName("EXCEL").Length > 1)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                return true;
            }
        }
        public void RunAnalysis()
        {
            if (Properties.Settings.Default.APIkey == "" || Properties.Settings.Default.APISecret == "")
            {
                Globals.Ribbons.RibbonMenu.ActivateTab();

                MessageBox.Show("Authentication failed. Please make sure you have entered correct API key and secret. " + Environment.NewLine
                     + "If you don't have account, you can create free one at https://jalsavel.com", "Authentication failed - jalsavel API",
  MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1
);
            }
            else if (!IsOnlyOneExcelOpen())
            {
                Globals.Ribbons.RibbonMenu.ActivateTab();

                MessageBox.Show("It seems there is more than one Excel app opened on this machine! Please close all other Excel instances to start analysis.", "Analysis validation",
  MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1
);
            }
            else
            {
                AnalysisPane.InitLoading();
                Globals.Ribbons.RibbonMenu.ActivateTab();
                if (AnalysisThread != null && AnalysisThread.IsAlive)
                {
                    AnalysisThread.Abort();
                }
                AnalysisThread = new Thread(new ThreadStart(RunAnalysisThread));
                AnalysisThread.IsBackground = true;
                AnalysisThread.Start();
            }
          
        }
        public void RunCategorization()
        {
            if (Properties.Settings.Default.APIkey == "" || Properties.Settings.Default.APISecret == "")
            {
                Globals.Ribbons.RibbonMenu.ActivateTab();

                MessageBox.Show("Authentication failed. Please make sure you have entered correct API key and secret. " + Environment.NewLine
                     + "If you don't have account, you can create free one at https://jalsavel.com", "Authentication failed - jalsavel API",
  MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1
);
            }
            else if (!IsOnlyOneExcelOpen())
            {
                Globals.Ribbons.RibbonMenu.ActivateTab();

                MessageBox.Show("It seems there is more than one Excel app opened on this machine! Please close all other Excel instances to start analysis.", "Analysis validation",
  MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1
);
            }
            else
            {
                AnalysisPane.InitLoading();
                Globals.Ribbons.RibbonMenu.ActivateTab();
                if (AnalysisThread != null && AnalysisThread.IsAlive)
                {
                    AnalysisThread.Abort();
                }
                AnalysisThread = new Thread(new ThreadStart(RunCategorizationThread));
                AnalysisThread.IsBackground = true;
                AnalysisThread.Start();
            }
             
        }
        public void RunExtraction()
        {
            if (Properties.Settings.Default.APIkey == "" || Properties.Settings.Default.APISecret == "")
            {
                Globals.Ribbons.RibbonMenu.ActivateTab();

                MessageBox.Show("Authentication failed. Please make sure you have entered correct API key and secret. " + Environment.NewLine
                     + "If you don't have account, you can create free one at https://jalsavel.com", "Authentication failed - jalsavel API",
  MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1
);
            }
            else if (!IsOnlyOneExcelOpen())
            {
                Globals.Ribbons.RibbonMenu.ActivateTab();

                MessageBox.Show("It seems there is more than one Excel app opened on this machine! Please close all other Excel instances to start analysis.", "Analysis validation",
  MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1
);
            }
            else
            {
                AnalysisPane.InitLoading();
                Globals.Ribbons.RibbonMenu.ActivateTab();
                if (AnalysisThread != null && AnalysisThread.IsAlive)
                {
                    AnalysisThread.Abort();
                }
                AnalysisThread = new Thread(new ThreadStart(RunExtractionThread));
                AnalysisThread.IsBackground = true;
                AnalysisThread.Start();
            }
           
        }
        public void RunTwitterSearchAnalysis(string search)
        {
             
            if (Properties.Settings.Default.APIkey == "" || Properties.Settings.Default.APISecret == "")
            {
                Globals.Ribbons.RibbonMenu.ActivateTab();

                MessageBox.Show("Authentication failed. Please make sure you have entered correct API key and secret. " + Environment.NewLine
                     + "If you don't have account, you can create free one at https://jalsavel.com", "Authentication failed - jalsavel API",
  MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1
);
            }
            else
            {
                AnalysisPane.InitLoading();
                Globals.Ribbons.RibbonMenu.ActivateTab();
                if (AnalysisThread != null && AnalysisThread.IsAlive)
                {
                    AnalysisThread.Abort();
                }
                AnalysisThread = new Thread(() => RunTwitterSearchAnalysisThread(search))
                { IsBackground = true};
                AnalysisThread.Start();
            }
            
        }
        public void RunFacebookSearchAnalysis(string search, DateTime from, DateTime to)
        {

            if (Properties.Settings.Default.APIkey == "" || Properties.Settings.Default.APISecret == "")
            {
                Globals.Ribbons.RibbonMenu.ActivateTab();

                MessageBox.Show("Authentication failed. Please make sure you have entered correct API key and secret. " + Environment.NewLine
                        + "If you don't have account, you can create free one at https://jalsavel.com", "Authentication failed - jalsavel API",
     MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1
    );
            }
            else
            {
                AnalysisPane.InitLoading();
                Globals.Ribbons.RibbonMenu.ActivateTab();
                if (AnalysisThread != null && AnalysisThread.IsAlive)
                {
                    AnalysisThread.Abort();
                }
                AnalysisThread = new Thread(() => RunFacebookSearchAnalysisThread(search, from, to))
                { IsBackground = true };
                AnalysisThread.Start();
            }

        }

        internal AnalysisPane AnalysisPaneForm;
        internal Microsoft.Office.Tools.CustomTaskPane AnalysisCustomPane;

        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            AnalysisPaneForm = new AnalysisPane();
            RegisterAnalysisPane();
            Application.SheetSelectionChange += Application_SheetSelectionChange;

            button = AddContextMenuButton("Cell", "Analyze Selection");
            button2 = AddContextMenuButton("Cell", "Categorize Selection");
            button3 = AddContextMenuButton("Cell", "Extract from Selection");
            buttonR = AddContextMenuButton("Row", "Analyze Selection");
            buttonR2 = AddContextMenuButton("Row", "Categorize Selection");
            buttonR3 = AddContextMenuButton("Row", "Extract from Selection");
            buttonH = AddContextMenuButton("Column", "Analyze Selection");
            buttonH2 = AddContextMenuButton("Column", "Categorize Selection");
            buttonH3 = AddContextMenuButton("Column", "Extract from Selection");

            if (Properties.Settings.Default.APIkey == "" || Properties.Settings.Default.APISecret == "")
            {
                ShowLoginPrompt();
            }
        }

        private CommandBarButton AddContextMenuButton(string commandBar, string caption)
        {
            var menuButton = (CommandBarButton)Application.CommandBars[commandBar].Controls.Add(MsoControlType.msoControlButton, Temporary: true);
            menuButton.Caption = caption;
            menuButton.Tag = "JALSAVEL " + commandBar + " " + caption;
            menuButton.Click += Analyse_Click;
            return menuButton;
        }

        /// <summary>
        /// baseName when no sheet has that name yet, else baseName with the first free number,
        /// e.g. "Analysis (2)".
        /// </summary>
        public string GetNewSheetName(string baseName)
        {
            string name = baseName;
            for (int i = 2; FindSheetByName(name) != null; i++)
            {
                name = baseName + " (" + i + ")";
            }
            return name;
        }

        public Worksheet FindSheetByName(string name)
        {
            foreach (Worksheet sheet in Application.Sheets)
            {
                if (sheet.Name == name)
                {
                    return sheet;
                }
            }
            return null;
        }

        /// <summary>
        /// Pastes the clipboard into the selected cells and colours it as CopyToNewWorkSheet does.
        /// </summary>
        public void PasteResultToSelection()
        {
            Application.Selection.PasteSpecial(XlPasteType.xlPasteAll);
            AnalysisUtil.ApplyPastedSentimentColors(Application.Selection);
            Clipboard.Clear();
        }
    }
}
