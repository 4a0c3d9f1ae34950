/*
 * Shows analysis results in a grid inside the pane and lets the user send them to Excel: paste
 * into selected cells, copy to a new sheet, build a word cloud, generate a report or run keyword
 * analysis. Worker threads drive the pane. They call InitLoading first, then the progress Show*
 * methods, then a final Show* method. Each Show* method re-posts itself to the UI thread with
 * BeginInvoke when needed. Every Show* call replaces the static CurrentResultSet, which all the
 * action handlers read. The Enabled state and AccessibleName of btnGenerateStats act as the mode
 * switch that the paste and new-sheet handlers use to tell sentiment results from categorization
 * or extraction results.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using jalsavel.Api.DTO;
using Excel = Microsoft.Office.Interop.Excel;
using System.IO;

namespace zalvitec
{
    public partial class AnalysisPane : UserControl
    {

        /// <summary>
        /// Static, so it can be reached without a pane reference. Set to true only by
        /// btnCancel_LinkClicked, and reset to false by the constructor and by InitLoading.
        /// </summary>
        public static bool CancelLoading;
        /// <summary>
        /// Set true by InitLoading. Set false by the final Show* methods, by the categorization and
        /// extraction final methods, and by cancel. The final methods clear it on the calling
        /// thread before posting to the UI thread, so it drops as soon as the worker reports
        /// completion.
        /// </summary>
        public static bool AnalysisInProgress;
        public static List<DocumentResult> ProgressResultList = new List<DocumentResult>();
        /// <summary>
        /// Points to the most recently constructed pane, because the constructor overwrites it each
        /// time.
        /// </summary>
        public static AnalysisPane APINST;
        /// <summary>
        /// Holds the same list object that is bound to the grid, so grid row N corresponds to
        /// CurrentResultSet[N]; gridResults_CellContentClick relies on this. It starts as an empty
        /// list, so the Count checks in the handlers work before any analysis has run.
        /// </summary>
        public static List<DocumentResult> CurrentResultSet = new List<DocumentResult>();

        public AnalysisPane()
        {

            InitializeComponent();

            // The header back colours below only show once EnableHeadersVisualStyles is false;
            // with visual styles on, the system theme draws the headers instead.
            gridResults.ColumnHeadersDefaultCellStyle.BackColor = Color.White;
            gridResults.RowHeadersDefaultCellStyle.BackColor = Color.White;
            gridResults.EnableHeadersVisualStyles = false;


            // Resets the shared cancel flag, so a cancel left over from an earlier pane does not
            // stop a new run.
            CancelLoading = false;


            // The progress label gets its tooltip later, in UpdateProgressInfo, so that long
            // progress text stays readable when the label is cut off.
            toolTip1.SetToolTip(this.btnHome, "Go to jalsavel.com");
            toolTip1.SetToolTip(this.btnPaste, "Paste results into selected cells");
            toolTip1.SetToolTip(this.btnNewSheet, "Copy results into new worksheet");
            toolTip1.SetToolTip(this.btnTagCloud, "Create word cloud");
            toolTip1.SetToolTip(this.btnGenerateStats, "Generate report");
            toolTip1.SetToolTip(this.btnKeywordAnalysis, "Keyword Analysis");

            // Registered last, after the controls are initialized and configured, so any code
            // reaching the pane through APINST finds it fully set up.
            APINST = this;

        }

        /// <summary>
        /// Touches controls directly with no InvokeRequired check, so it must be called on the UI
        /// thread. Assigning a null DataSource raises gridResults_DataSourceChanged; with zero rows
        /// that handler also disables the five action buttons.
        /// </summary>
        public void InitLoading()
        {
            progressBar.Visible = true;
            btnCancel.Visible = true;
            lblProgressInfo.Visible = true;
            CancelLoading = false;
            AnalysisInProgress = true;
            btnNewSheet.Enabled = false;
            btnTagCloud.Enabled = false;
            btnGenerateStats.Enabled = false;
            btnKeywordAnalysis.Enabled = false;
            btnPaste.Enabled = false;
            lblProgressInfo.Text = "";
            gridResults.DataSource = null;
        }

        private void btnHome_Click(object sender, EventArgs e)
        {
            // Passing a URL to Process.Start hands it to the shell, which opens it in the default
            // browser.
            System.Diagnostics.Process.Start("https://jalsavel.com?exel");
        }

        /// <summary>
        /// Safe to call from any thread. Off the UI thread it queues itself with BeginInvoke and
        /// returns at once, so the label may update after the caller has moved on.
        /// </summary>
        public void UpdateProgressInfo(string info)
        {
            if (this.InvokeRequired)
                this.BeginInvoke(new Action<string>(UpdateProgressInfo), info);
            else
            {
                lblProgressInfo.Text = info;
                toolTip1.SetToolTip(lblProgressInfo, info);
            }
        }

        public void ShowProgressResults(List<DocumentResult> resultList)
        {
            // The same pattern of re-posting through BeginInvoke is used by the other progress and
            // final Show* methods.
            if (this.InvokeRequired)
                this.BeginInvoke(new Action<List<DocumentResult>>(ShowProgressResults), resultList);
            else
            {
                try
                {
                    // Columns are configured before binding; DisplayGridCells then reads cells by
                    // column position.
                    AnalysisUtil.SetGridViewColumns(gridResults);
                    gridResults.DataSource = resultList;

                    // The DataSource assignment above raises gridResults_DataSourceChanged, which
                    // enables the buttons by row count; DisplayGridCells then sets the button
                    // state and colours for sentiment results.
                    DisplayGridCells();

                    CurrentResultSet = resultList;

                    // Moving the current cell to column 0 of the last row scrolls the grid to the
                    // newest result. For example, with 5 results it becomes gridResults[0, 4]. The
                    // Any check avoids an index of -1 on an empty list.
                    if (resultList.Any())
                        gridResults.CurrentCell = gridResults[0, gridResults.RowCount - 1];
                }
                catch
                { }
            }
        }

        // progress categorize preview
        public void ShowCategorizationProgressResults(List<DocumentResult> resultList)
        {
            // Mirrors ShowProgressResults but uses categorization columns.
            // DisplayCategorizationGridCells is called without isFinal, so paste and new sheet
            // stay disabled while results are still arriving.
            if (this.InvokeRequired)
                this.BeginInvoke(new Action<List<DocumentResult>>(ShowCategorizationProgressResults), resultList);
            else
            {
                try
                {
                    AnalysisUtil.SetCategorizationGridViewColumns(gridResults);
                    gridResults.DataSource = resultList;

                    DisplayCategorizationGridCells();

                    CurrentResultSet = resultList;

                    if (resultList.Any())
                        gridResults.CurrentCell = gridResults[0, gridResults.RowCount - 1];
                }
                catch
                { }
            }
        }

        // progress extraction preview
        public void ShowExtractionProgressResults(List<DocumentResult> resultList)
        {
            // Mirrors ShowProgressResults for extraction. Paste and new sheet stay disabled until
            // a final call passes isFinal or ShowExtractionFinalResults runs.
            if (this.InvokeRequired)
                this.BeginInvoke(new Action<List<DocumentResult>>(ShowExtractionProgressResults), resultList);
            else
            {
                try
                {
                    AnalysisUtil.SetExtractionGridViewColumns(gridResults);
                    gridResults.DataSource = resultList;

                    DisplayExtractionGridCells();

                    CurrentResultSet = resultList;

                    if (resultList.Any())
                        gridResults.CurrentCell = gridResults[0, gridResults.RowCount - 1];
                }
                catch
                { }
            }
        }
        //Selecting correct grid row during progress status
        public void SelectGridRow(int row)
        {
            // Does nothing when row is at or past the row count. It has no InvokeRequired check,
            // so call it on the UI thread.
            if (!(gridResults.Rows.Count <= row))
            {
                // Clears every row first, so only the requested row ends up selected.
                foreach (DataGridViewRow item in gridResults.Rows)
                {
                    item.Selected = false;
                }
                gridResults.Rows[row].Selected = true;
            }
        }

        //final results
        public void ShowResults(List<DocumentResult> resultList)
        {
            // On a worker thread the progress flag is cleared before the UI update is queued. On
            // the UI thread it is cleared again in the else branch.
            if (this.InvokeRequired)
            {
                AnalysisInProgress = false;
                this.BeginInvoke(new Action<List<DocumentResult>>(ShowResults), resultList);
            }
            else
            {
                AnalysisUtil.SetGridViewColumns(gridResults);
                gridResults.DataSource = resultList;
                // A null CurrentCell removes the highlight that the progress views left on the
                // last row.
                gridResults.CurrentCell = null;
                progressBar.Visible = false;
                btnCancel.Visible = false;
                lblProgressInfo.Visible = false;
                AnalysisInProgress = false;

                DisplayGridCells();

                // CurrentResultSet is updated after DisplayGridCells, matching the progress
                // methods; the grid already points at resultList by then.
                CurrentResultSet = resultList;


            }
        }

        //use this for after the categorize function finishes to allow the result to be pasted to the spreadsheet
        public void ShowCategorizationFinalResults()      
        {
            // Only enables paste and new sheet. It leaves the grid, the progress controls and
            // btnGenerateStats untouched, so the categorization mode set by
            // DisplayCategorizationGridCells stays in effect.
            if (this.InvokeRequired)
            {
                AnalysisInProgress = false;
                this.BeginInvoke(new Action(ShowCategorizationFinalResults));

            }
            else
            {

                btnPaste.Enabled = true;
                btnNewSheet.Enabled = true;
            }


        }

        //use this for after the extract function finishes to allow the result to be pasted to the spreadsheet
        public void ShowExtractionFinalResults()
        {
            // Same as ShowCategorizationFinalResults, but for extraction. It relies on the
            // AccessibleName "extract" already being set.
            if (this.InvokeRequired)
            {
                AnalysisInProgress = false;
                this.BeginInvoke(new Action(ShowExtractionFinalResults));

            }
            else
            {

                btnPaste.Enabled = true;
                btnNewSheet.Enabled = true;
            }


        }

        //final results categorize
        public void ShowCategorizationResults(List<DocumentResult> resultList)
        {
            if (this.InvokeRequired)
            {
                AnalysisInProgress = false;
                this.BeginInvoke(new Action<List<DocumentResult>>(ShowCategorizationResults), resultList);
            }
            else
            {
                // Passing true to DisplayCategorizationGridCells enables paste and new sheet once
                // rows exist, while btnGenerateStats stays disabled to mark categorization mode.
                AnalysisUtil.SetCategorizationGridViewColumns(gridResults);
                gridResults.DataSource = resultList;
                gridResults.CurrentCell = null;
                progressBar.Visible = false;
                btnCancel.Visible = false;
                lblProgressInfo.Visible = false;
                AnalysisInProgress = false;

                DisplayCategorizationGridCells(true);

                CurrentResultSet = resultList;


            }
        }

        //final results extract
        public void ShowExtractionResults(List<DocumentResult> resultList)
        {
            if (this.InvokeRequired)
            {
                AnalysisInProgress = false;
                this.BeginInvoke(new Action<List<DocumentResult>>(ShowExtractionResults), resultList);
            }
            else
            {
                // The extraction twin of ShowCategorizationResults.
                // DisplayExtractionGridCells(true) sets the AccessibleName to "extract", so paste
                // and new sheet route to the extraction export.
                AnalysisUtil.SetExtractionGridViewColumns(gridResults);
                gridResults.DataSource = resultList;
                gridResults.CurrentCell = null;
                progressBar.Visible = false;
                btnCancel.Visible = false;
                lblProgressInfo.Visible = false;
                AnalysisInProgress = false;

                DisplayExtractionGridCells(true);

                CurrentResultSet = resultList;


            }
        }

        // Sentiment Analysis
        private void DisplayGridCells()
        {
            // Enabling btnGenerateStats here is what marks the grid as sentiment results for
            // btnPaste_Click and btnNewSheet_Click.
            if (gridResults.Rows.Count > 0)
            {
                btnNewSheet.Enabled = true;
                btnTagCloud.Enabled = true;
                btnGenerateStats.Enabled = true;
                btnKeywordAnalysis.Enabled = true;
                btnPaste.Enabled = true;
                // Despite their names, row and rowWithValue are used as column indexes into
                // cRow.Cells: the label column and the score column. Turning on IncludeSourceText
                // shifts both one column to the right, to 1 and 2.
                int row = 0;
                int rowWithValue = 1;

                if (Properties.Settings.Default.IncludeSourceText)
                {
                    row = 1;
                    rowWithValue = 2;
                }

                if (Properties.Settings.Default.EnableSentimentColors)
                {
                    //color the cells with expected colours
                    foreach (DataGridViewRow cRow in gridResults.Rows)
                    {
                        try
                        {
                            // Any per-row failure leaves that row uncoloured and moves on; a null
                            // label value, for example, throws here and is caught below. The label
                            // is compared in lower case, so "Positive" matches "positive".
                            string label = cRow.Cells[row].Value.ToString().ToLower();
                            decimal labelValue = Convert.ToDecimal(cRow.Cells[rowWithValue].Value);
                            // A label is coloured only when its score also falls inside the
                            // configured range for that label; outside the range the cell keeps
                            // its default white.
                            if (label == "negative" && labelValue >= Properties.Settings.Default.NegFromValue && labelValue <= Properties.Settings.Default.NegToValue)
                            {
                                //change the label color for highest strength
                                Color c = Properties.Settings.Default.NegColor;
                                // Scores at or below -0.76 get a darker shade. For example, a
                                // score of -0.9 gets NegColor darkened by
                                // AnalysisUtil.darkPercent, while -0.5 gets plain NegColor.
                                if (Convert.ToDouble(labelValue) <= -0.76) //Super Strong
                                {
                                    c = Utils.ChangeColorBrightness(c, AnalysisUtil.darkPercent);
                                }

                                cRow.Cells[row].Style.BackColor = c;
                            }
                            if (label == "positive" && labelValue >= Properties.Settings.Default.PosFromValue && labelValue <= Properties.Settings.Default.PosToValue)
                            {
                                //change the label color for highest strength
                                Color c = Properties.Settings.Default.PosColor;

                                // The positive branch is symmetric: 0.76 or more darkens PosColor,
                                // so 0.8 is darkened and 0.7 is not.
                                if (Convert.ToDouble(labelValue) >= 0.76) //Super Strong
                                {
                                    c = Utils.ChangeColorBrightness(c, AnalysisUtil.darkPercent);
                                }

                                cRow.Cells[row].Style.BackColor = c;
                            }
                            if (label == "neutral" && labelValue >= Properties.Settings.Default.NeutFromValue && labelValue <= Properties.Settings.Default.NeutToValue)
                            {
                                Color c = Properties.Settings.Default.NeutColor;

                                // Neutral scores above zero are darkened and those below zero are
                                // lightened; a score of exactly 0 keeps the plain NeutColor.
                                if (Convert.ToDouble(labelValue) > 0)
                                {
                                    c = Utils.ChangeColorBrightness(c, AnalysisUtil.darkPercent);
                                }

                                if (Convert.ToDouble(labelValue) < 0)
                                {
                                    c = Utils.ChangeColorBrightness(c, AnalysisUtil.lightPercent);
                                }
                                cRow.Cells[row].Style.BackColor = c;
                            }
                        }
                        catch (Exception ex) { }
                    }
                }
            }
            else
            {
                // With no rows, every export button is disabled, so no handler runs on an empty
                // grid.
                btnTagCloud.Enabled = false;
                btnGenerateStats.Enabled = false;
                btnKeywordAnalysis.Enabled = false;
                btnNewSheet.Enabled = false;
                btnPaste.Enabled = false;
            }
        }
        // end sentiment analysis

        // categorization stats
        private void DisplayCategorizationGridCells(bool isFinal = false)
        {
            // Keeps btnGenerateStats disabled and tags it "categorize", which makes the paste and
            // new-sheet handlers take the categorization branch. This runs after the DataSource
            // assignment, so it overrides the blanket enabling done in
            // gridResults_DataSourceChanged.
            if (gridResults.Rows.Count > 0)
            {
                btnNewSheet.Enabled = false;
                btnTagCloud.Enabled = false;
                btnGenerateStats.Enabled = false;
                btnGenerateStats.AccessibleName = "categorize";
                btnKeywordAnalysis.Enabled = false;
                btnPaste.Enabled = false;

                // Only the final call enables output. Progress previews leave paste and new sheet
                // off, so a partial result set cannot be exported.
                if (isFinal)
                {
                    btnPaste.Enabled = true; // paste to selection
                    btnNewSheet.Enabled = true; // copy results to new sheet
                }
            }
            else
            {
                // The AccessibleName is set even with no rows, so the mode stays "categorize" for
                // a later final call.
                btnTagCloud.Enabled = false;
                btnGenerateStats.Enabled = false;
                btnGenerateStats.AccessibleName = "categorize";
                btnKeywordAnalysis.Enabled = false;
                btnNewSheet.Enabled = false;
                btnPaste.Enabled = false;
            }
        }
        // end categorize stats

        // extraction stats
        private void DisplayExtractionGridCells(bool isFinal = false)
        {
            // The same scheme as DisplayCategorizationGridCells, with the AccessibleName
            // "extract".
            if (gridResults.Rows.Count > 0)
            {
                btnNewSheet.Enabled = false;
                btnTagCloud.Enabled = false;
                btnGenerateStats.Enabled = false;
                btnGenerateStats.AccessibleName = "extract";
                btnKeywordAnalysis.Enabled = false;
                btnPaste.Enabled = false;

                if (isFinal)
                {
                    btnPaste.Enabled = true; // paste to selection
                    btnNewSheet.Enabled = true; // copy results to new sheet
                }
                
            }
            else
            {
                btnTagCloud.Enabled = false;
                btnGenerateStats.Enabled = false;
                btnGenerateStats.AccessibleName = "extract";
                btnKeywordAnalysis.Enabled = false;
                btnNewSheet.Enabled = false;
                btnPaste.Enabled = false;
            }
        }
        // end extraction stats

        private void btnCancel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The flag is raised and the UI reset before the thread is aborted, so the pane
            // returns to idle even if the worker thread has already finished.
            CancelLoading = true;
            progressBar.Visible = false;
            btnCancel.Visible = false;
            lblProgressInfo.Visible = false;
            AnalysisInProgress = false;
            // Thread.Abort raises a ThreadAbortException inside the worker. It is only attempted
            // when the thread exists and is still alive.
            if (Globals.ThisAddIn.AnalysisThread != null && Globals.ThisAddIn.AnalysisThread.IsAlive)
                Globals.ThisAddIn.AnalysisThread.Abort();
        }

        /// <summary>
        /// Runs on every DataSource assignment, including the null set in InitLoading. It enables
        /// or disables all five buttons, btnGenerateStats included, purely by row count. The
        /// Display* call that follows sets the final state.
        /// </summary>
        private void gridResults_DataSourceChanged(object sender, EventArgs e)
        {
            if (gridResults.Rows.Count == 0)
            {
                btnTagCloud.Enabled = false;
                btnGenerateStats.Enabled = false;
                btnKeywordAnalysis.Enabled = false;
                btnNewSheet.Enabled = false;
                btnPaste.Enabled = false;
            }
            else
            {
                btnTagCloud.Enabled = true;
                btnGenerateStats.Enabled = true;
                btnKeywordAnalysis.Enabled = true;
                btnNewSheet.Enabled = true;
                btnPaste.Enabled = true;
            }
        }

        private void btnNewSheet_Click(object sender, EventArgs e)
        {
            // A disabled btnGenerateStats means categorization or extraction results. Its
            // AccessibleName then picks the export; any other name does nothing. The false
            // argument sends output to a new sheet, while btnPaste_Click passes true.
            if (gridResults.Rows.Count > 0) // 4.0 added for safety
            {
                // categorization or extraction results
                if (!btnGenerateStats.Enabled)
                {
                    if (btnGenerateStats.AccessibleName == "categorize")
                    {
                        Globals.ThisAddIn.CopyCategorisationToNewWorkSheet(CurrentResultSet, false);
                    }
                    if (btnGenerateStats.AccessibleName == "extract")
                    {
                        Globals.ThisAddIn.CopyExtractionToNewWorkSheet(CurrentResultSet, false);
                    }
                }
                else
                {

                    // In the sentiment path, the whole grid is copied with header text. SelectAll
                    // needs a selection mode that allows whole-row selection, and the mode set
                    // here stays on the grid afterwards.
                    gridResults.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;

                    gridResults.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
                    gridResults.SelectAll();

                    // The clipboard content is captured before ClearSelection, so clearing the
                    // visible highlight does not empty the copied data. A null result means
                    // nothing was selected, and the sheet step is skipped.
                    DataObject dataObj = gridResults.GetClipboardContent();
                    gridResults.ClearSelection();
                    if (dataObj != null)
                    {
                        // The ribbon tab is activated before each worksheet action, the same way
                        // the other export handlers do it.
                        Globals.Ribbons.RibbonMenu.ActivateTab();
                        Clipboard.SetDataObject(dataObj);
                        Globals.ThisAddIn.CopyToNewWorkSheet();
                    }
                }
            }

        }

        //Word Cloud

        public static string TagStyles()
        {
            // ColorTranslator.ToHtml gives "#RRGGBB" for most colours and a colour name for known
            // named colours; both are valid CSS colour values.
            string negColorHtml = ColorTranslator.ToHtml(Properties.Settings.Default.NegColor);
            string posColorHtml = ColorTranslator.ToHtml(Properties.Settings.Default.PosColor);
            string neutColorHtml = ColorTranslator.ToHtml(Properties.Settings.Default.NeutColor);
            // The font sizes of the classes match the sizes chosen in GetTagWordAttibs: 30 and 25
            // for the two negative levels, 12, 17 and 20 for neutral, and 25 and 30 for positive.
            string ret = " .tagCloud {    width: 500px;    height: 500px;    text-align: center; }"
                + " .tagLev0_minus {     font-size: 30px;     color: " + negColorHtml + ";     font-weight: bold;     padding: 15px; }"
                + " .tagLev1_minus {     font-size: 25px;     color: " + negColorHtml + ";     padding: 15px; }"
                + " .tagLev2 {     font-size: 17px;     font-weight: 300;     color: " + neutColorHtml + ";    padding: 15px; }"
                + " .tagLev2_minus {     font-size: 12px;     font-weight: 300;     color: " + neutColorHtml + ";    padding: 15px; }"
                + " .tagLev2_plus {     font-size: 20px;     font-weight: 100;    color: " + neutColorHtml + ";    padding: 15px; }"
                + " .tagLev3_plus {    font-size: 25px;    color: " + posColorHtml + ";    padding: 15px; }"
                + " .tagLev4_plus {    font-size: 30px;    color: " + posColorHtml + ";   font-weight: bold;   padding: 15px; }";

            return ret;
        }

        /// <summary>
        /// Picks a size from Score: 0→30, 1→25, 2→20 when SentimentPolarity is not "" (a null
        /// polarity also counts as not ""), 2→17 when it is "", 3→25, 4→30. Any other score keeps
        /// 17. Returns a dictionary with a single "style" entry.
        /// </summary>
        public Dictionary<string, object> GetTagWordAttibs(SentencePart item)
        {
            Dictionary<string, object> attrs = new Dictionary<string, object>();
            int fontSize = 17;

            if (item.Score == 2 && item.SentimentPolarity != "")
            {
                fontSize = 20;
            }

            if (item.Score == 2 && item.SentimentPolarity == "")
            {
                fontSize = 17;
            }

            if (item.Score == 3)
            {
                fontSize = 25;
            }

            if (item.Score == 4)
            {
                fontSize = 30;
            }

            if (item.Score == 1)
            {
                fontSize = 25;
            }

            if (item.Score == 0)
            {
                fontSize = 30;
            }

            // This bonus is computed for every item but only added when SentimentValue is above
            // 1.0. For example, Score 4, SentimentValue 1.5 and Mentions 2 give (1 + 1.5) × 2 = 5,
            // so the size is 35px. The cast to int truncates the fraction.
            double sumMentionsAndSentiment = (1 + item.SentimentValue) * item.Mentions;

            if (item.SentimentValue > 1.0d)
            {
                fontSize = fontSize + (int)sumMentionsAndSentiment;
            }

            attrs.Add("style", "font-size: " + fontSize + "px;");
            return attrs;

        }

        public void btnTagCloud_Click(object sender, EventArgs e)
        {
            if (CurrentResultSet.Count > 0)
            {
                try
                {
                    double populateLavelPrc = 0.1;
                    int currrow = 0;
                    int startRow = 10;
                    int endRow = 100;
                    int cScore = 0;
                    // These queries are deferred; they flatten the parts of every result and only
                    // run when AddRange enumerates them. A failure there lands in the catch below.
                    var entities = from a in CurrentResultSet from en in a.Entities select en;
                    var themes = from a in CurrentResultSet from th in a.Themes select th;
                    var keywords = from a in CurrentResultSet from kw in a.Keywords select kw;
                    List<SentencePart> items = new List<SentencePart>();
                    // The settings choose which part kinds go into the word cloud. Items are
                    // appended in a fixed order, entities, themes and then keywords, and
                    // duplicates across results are kept.
                    if (Properties.Settings.Default.DetectEntities) items.AddRange(entities);
                    if (Properties.Settings.Default.DetectThemes) items.AddRange(themes);
                    if (Properties.Settings.Default.DetectKeywords) items.AddRange(keywords);

                    Globals.Ribbons.RibbonMenu.ActivateTab();

                    Globals.ThisAddIn.CopyTagCloudToNewWorkSheet(items);
                }
                catch (Exception ex)
                {
                    // Each failure writes its message and stack trace to a new file in the temp
                    // folder. The name comes from a GUID with dashes removed, so repeated failures
                    // never overwrite one another.
                    string tempName = Path.GetTempPath() + "JALSAVEL_LOG_" + Guid.NewGuid().ToString().Replace("-", "") + ".txt";
                    System.IO.File.AppendAllText(@tempName, ex.Message + ex.StackTrace);
                }
            }

        }

        private void btnPaste_Click(object sender, EventArgs e)
        {

            // As in btnNewSheet_Click, a disabled btnGenerateStats plus its AccessibleName select
            // the categorization or extraction export. Otherwise the grid is treated as sentiment
            // results.
            if (gridResults.Rows.Count > 0)
            {


                // categorization or extraction results
                if (!btnGenerateStats.Enabled)
                {
                    // if categorize
                    if (btnGenerateStats.AccessibleName == "categorize")
                    {


                        Excel.Range c = (Excel.Range)Globals.ThisAddIn.Application.Selection;

                        // An empty or missing selection skips the paste and shows the "No
                        // selection" warning instead.
                        if (c != null && c.Cells.Count > 0)
                        {
                            // Only the first non-blank cell triggers the prompt. Cancel aborts the
                            // whole paste, and OK breaks out of the loop so the user is asked
                            // once.
                            foreach (Excel.Range cell in c.Cells)
                            {
                                string val = cell.Text;
                                if (val.Trim().Length > 0)
                                {
                                    DialogResult result = MessageBox.Show(null, "Selected cells contain the data! Do you want to replace it?",
                                        "Data validation",
                                        MessageBoxButtons.OKCancel,
                                        MessageBoxIcon.Question,
                                        MessageBoxDefaultButton.Button1);

                                    if (result != DialogResult.OK)
                                        return;
                                    else
                                        break;
                                }
                            }

                            // Passing true pastes into the current selection; btnNewSheet_Click
                            // passes false for a new sheet.
                            Globals.ThisAddIn.CopyCategorisationToNewWorkSheet(CurrentResultSet, true);
                        }
                        else
                        {
                            MessageBox.Show(null, "Please select cells to paste the results into!",
                       "No selection",
                       MessageBoxButtons.OK,
                       MessageBoxIcon.Warning,
                       MessageBoxDefaultButton.Button1);
                        }
                    }

                    // if extract
                    if (btnGenerateStats.AccessibleName == "extract")
                    {
                        // Same check-then-prompt flow as the categorize branch, ending in the
                        // extraction export.
                        Excel.Range c = (Excel.Range)Globals.ThisAddIn.Application.Selection;

                        if (c != null && c.Cells.Count > 0)
                        {
                            foreach (Excel.Range cell in c.Cells)
                            {
                                string val = cell.Text;
                                if (val.Trim().Length > 0)
                                {
                                    DialogResult result = MessageBox.Show(null, "Selected cells contain the data! Do you want to replace it?",
                                        "Data validation",
                                        MessageBoxButtons.OKCancel,
                                        MessageBoxIcon.Question,
                                        MessageBoxDefaultButton.Button1);

                                    if (result != DialogResult.OK)
                                        return;
                                    else
                                        break;
                                }
                            }

                            Globals.ThisAddIn.CopyExtractionToNewWorkSheet(CurrentResultSet, true);
                        }
                        else
                        {
                            MessageBox.Show(null, "Please select cells to paste the results into!",
                       "No selection",
                       MessageBoxButtons.OK,
                       MessageBoxIcon.Warning,
                       MessageBoxDefaultButton.Button1);
                        }
                    }
                }
                // not categorize or extract = sentiments
                else
                {

                    // The sentiment path copies the whole grid with headers onto the clipboard,
                    // the same way btnNewSheet_Click does, then pastes into the selection instead
                    // of a new sheet.
                    gridResults.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;

                    gridResults.SelectionMode = DataGridViewSelectionMode.RowHeaderSelect;
                    gridResults.SelectAll();


                    DataObject dataObj = gridResults.GetClipboardContent();
                    gridResults.ClearSelection();
                    if (dataObj != null)
                    {
                        Globals.Ribbons.RibbonMenu.ActivateTab();
                        Clipboard.SetDataObject(dataObj);

                        Globals.ThisAddIn.PasteResultToSelection();
                    }
                }

            }
        }

        //when a result line is clicked, select the corresponding excel cell
        private void gridResults_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // The grid row index is used directly as an index into CurrentResultSet, which
                // works because the grid is bound to that same list. Any failure, including a bad
                // index, is ignored.
                if (CurrentResultSet == null || CurrentResultSet.Count < e.RowIndex)
                    return;

                // The chosen result's source cell reference is passed on, so clicking a result
                // selects the cell its text came from.
                var cellIdent = CurrentResultSet[e.RowIndex].ExcelSourceCellIdent;
                Globals.ThisAddIn.SelectCell(cellIdent);
            }
            catch (Exception ex) { }
        }



        /// <summary>
        /// The grid itself is passed rather than CurrentResultSet, so the report works from the
        /// columns as displayed. Errors are shown to the user in a message box instead of being
        /// logged to a file.
        /// </summary>
        public void btnGenerateStats_Click(object sender, EventArgs e)
        {
            if (gridResults.Rows.Count > 0) // 4.0 added for safety
            {

                try
                {
                    Globals.Ribbons.RibbonMenu.ActivateTab();

                    Globals.ThisAddIn.GenerateStatistics(gridResults);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Summary report error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        // keyword Analysis
        public void btnKeywordAnalysis_Click(object sender, EventArgs e)
        {
            if (gridResults.Rows.Count > 0) // 4.0 added for safety
            {

                try
                {
                    Globals.Ribbons.RibbonMenu.ActivateTab();
                    Globals.ThisAddIn.CreateKeywordAnalysis(gridResults);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Keyword analysis error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
