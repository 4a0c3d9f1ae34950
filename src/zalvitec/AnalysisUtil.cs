/*
 * Sends cell text to the jalsavel API for analysis, categorization or extraction, and lays out the
 * task-pane grids and worksheet colours used to show the results. The three request methods each
 * copy the add-in's saved settings into a Document marked IsExcel and without HTML info, then
 * return the API's DocumentResult as is. The grid methods rebuild a DataGridView's columns from
 * nothing, binding each column to a result property by name, and add optional columns only when
 * their setting is on. ApplyPastedSentimentColors works on cells already in a sheet: it finds a
 * "Sentiment" header and tints the label cells below it by the score next to them. Settings are
 * read again on every call, so a changed setting applies to the next request or layout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using jalsavel.Api;
using jalsavel.Api.DTO;
using Newtonsoft.Json.Linq;


namespace zalvitec
{
  /// <summary>
  /// Stateless helpers: every member is static, and the only shared state is the two brightness
  /// factors below.
  /// </summary>
  public class AnalysisUtil
    {
        /// <summary>
        /// Factor passed to Utils.ChangeColorBrightness for strong negative or positive scores and
        /// for neutral scores above zero; as a public static field, changing it affects every later
        /// colouring call.
        /// </summary>
        public static float darkPercent = -0.20f;
        /// <summary>
        /// Factor passed to Utils.ChangeColorBrightness only for neutral scores below zero.
        /// </summary>
        public static float lightPercent = 0.50f;

        /// <summary>
        /// Requests a full analysis of one text; which optional results come back is steered by the
        /// Detect*, Summary and slang flags copied from settings.
        /// </summary>
        public static DocumentResult Analyse(string input)
        {
            // This initializer is the same in Analyse, Categorize and Extract, so a change to what
            // is sent must be made in all three to keep the requests alike.
            Document doc = new Document
            {
                DocumentText = input,
                IsTwitterContent = (Boolean)Properties.Settings.Default.TwitterMode,
                PrivateKey = (String)Properties.Settings.Default.APIkey,
                Secret = (String)Properties.Settings.Default.APISecret,
                UserCategoryModelName = (String)Properties.Settings.Default.UserCategoryModelName,
                Excel_DetectEntities = (Boolean)Properties.Settings.Default.DetectEntities,
                Excel_DetectThemes = (Boolean)Properties.Settings.Default.DetectThemes,
                Excel_DetectKeywords = (Boolean)Properties.Settings.Default.DetectKeywords,
                Excel_GenerateSummary = (Boolean)Properties.Settings.Default.Summary,
                Excel_DetectSlang = (Boolean)Properties.Settings.Default.DetectSlang,
                RequestIdentifier = (String)Properties.Settings.Default.RequestIdentifier,
                IsExcel = true,
                LoadHtmlInfo = false
            };

            // The result is returned without a null check or inspection, so callers must handle
            // whatever the API returns or throws.
            DocumentResult dcResult = jalsavel.Api.API.GetDocumentAnalysisResult(doc);

            return dcResult;
        }
        /// <summary>
        /// Same request as Analyse, including all the Detect* flags, but sent to the categorization
        /// call.
        /// </summary>
        public static DocumentResult Categorize(string input)
        {
            Document doc = new Document
            {
                DocumentText = input,
                IsTwitterContent = (Boolean)Properties.Settings.Default.TwitterMode,
                PrivateKey = (String)Properties.Settings.Default.APIkey,
                Secret = (String)Properties.Settings.Default.APISecret,
                UserCategoryModelName = (String)Properties.Settings.Default.UserCategoryModelName,
                Excel_DetectEntities = (Boolean)Properties.Settings.Default.DetectEntities,
                Excel_DetectThemes = (Boolean)Properties.Settings.Default.DetectThemes,
                Excel_DetectKeywords = (Boolean)Properties.Settings.Default.DetectKeywords,
                Excel_GenerateSummary = (Boolean)Properties.Settings.Default.Summary,
                Excel_DetectSlang = (Boolean)Properties.Settings.Default.DetectSlang,
                RequestIdentifier = (String)Properties.Settings.Default.RequestIdentifier,
                IsExcel = true,
                LoadHtmlInfo = false
            };

            // The categorization grid reads GridAutoCategories and GridUserCategories from this
            // result.
            DocumentResult dcResult = jalsavel.Api.API.GetDocumentCategorizationResult(doc);
            return dcResult;
        }
        /// <summary>
        /// Same request again, sent to the extraction call; its result feeds the grid built by
        /// SetExtractionGridViewColumns.
        /// </summary>
        public static DocumentResult Extract(string input)
        {
            Document doc = new Document
            {
                DocumentText = input,
                IsTwitterContent = (Boolean)Properties.Settings.Default.TwitterMode,
                PrivateKey = (String)Properties.Settings.Default.APIkey,
                Secret = (String)Properties.Settings.Default.APISecret,
                UserCategoryModelName = (String)Properties.Settings.Default.UserCategoryModelName,
                Excel_DetectEntities = (Boolean)Properties.Settings.Default.DetectEntities,
                Excel_DetectThemes = (Boolean)Properties.Settings.Default.DetectThemes,
                Excel_DetectKeywords = (Boolean)Properties.Settings.Default.DetectKeywords,
                Excel_GenerateSummary = (Boolean)Properties.Settings.Default.Summary,
                Excel_DetectSlang = (Boolean)Properties.Settings.Default.DetectSlang,
                RequestIdentifier = (String)Properties.Settings.Default.RequestIdentifier,
                IsExcel = true,
                LoadHtmlInfo = false
            };

            // The extraction grid binds to GridExtractedEntities on this result.
            DocumentResult dcResult = jalsavel.Api.API.GetDocumentExtractionResult(doc);
            return dcResult;
        }

        /// <summary>
        /// Colours the cells of a pasted sentiment table in place. It needs a header cell whose
        /// text is exactly "Sentiment" somewhere in the range; everything else is found relative to
        /// that cell.
        /// </summary>
        public static void ApplyPastedSentimentColors(Microsoft.Office.Interop.Excel.Range SelectedCells)
        {
            // Does nothing for a null range or when the user has turned sentiment colouring off.
            if (SelectedCells == null || (Boolean)Properties.Settings.Default.EnableSentimentColors == false) return;

            // Excel rows and columns start at 1, so if no header is found these stay 0, no cell
            // matches in the second pass, and the range is left unchanged.
            int sCol = 0, sRow = 0;

            // First pass: the first cell whose displayed text equals "Sentiment" (case-sensitive)
            // fixes the header row and the sentiment column; later matches are ignored.
            foreach (Microsoft.Office.Interop.Excel.Range a in SelectedCells.Cells)
            {
                if (a.Text == "Sentiment")
                {
                    sCol = a.Column;
                    sRow = a.Row;
                    break;
                }
            }
            // Second pass over the same cells: style the header row, then colour the sentiment
            // labels.
            foreach (Microsoft.Office.Interop.Excel.Range a in SelectedCells.Cells)
            {
                // Each cell is handled in its own try, so a cell that fails (for example a score
                // that is not a number) is skipped silently and the loop goes on to the next cell.
                try
                {
                    // Every selected cell in the header row gets a light blue fill and bold text.
                    // Setting ColumnWidth to 20 widens the whole worksheet column, not just the
                    // header cell.
                    if (a.Row == sRow)
                    {
                        a.Interior.Color = ColorTranslator.ToOle(Color.LightBlue);
                        a.Font.Bold = true;
                        a.ColumnWidth = 20;

                    }
                    // Only cells in the header's column are candidates; the header itself becomes
                    // "sentiment" once lowercased, so it fails the label check below.
                    if (sCol == a.Column)
                    {
                        // Lowercasing lets "Positive", "NEGATIVE" and similar spellings match.
                        var s = a.Text.ToLower();
                        if (s == "positive" || s == "negative" || s == "neutral")
                        {
                            // The score is taken from the displayed text of the cell at column
                            // index 2 relative to the label cell, so a rounded display format
                            // changes the value compared here. Empty or non-numeric text throws
                            // and is caught above.
                            decimal s1 = System.Convert.ToDecimal(a[System.Reflection.Missing.Value, 2].Text);
                            // A label is coloured only when its score lies inside the configured
                            // range for that sentiment, bounds included; a score outside the range
                            // leaves the cell as it was.
                            if (s == "negative" && s1 >= Properties.Settings.Default.NegFromValue && s1 <= Properties.Settings.Default.NegToValue)
                            {
                                Color c = Properties.Settings.Default.NegColor;
                                // Strong negatives are darkened: a score of -0.80 is at or below
                                // -0.76 and gets the darker shade, while -0.50 keeps the plain
                                // NegColor.
                                if (Convert.ToDouble(s1) <= -0.76)
                                {
                                    c = Utils.ChangeColorBrightness(c, darkPercent);
                                }
                                a.Interior.Color = ColorTranslator.ToOle(c);
                            }
                            else if (s == "positive" && s1 >= Properties.Settings.Default.PosFromValue && s1 <= Properties.Settings.Default.PosToValue)

                            {
                                Color c = Properties.Settings.Default.PosColor;
                                // Mirror of the negative case: 0.76 or higher gets the darker
                                // PosColor, 0.60 the plain one.
                                if (Convert.ToDouble(s1) >= 0.76)
                                {
                                    c = Utils.ChangeColorBrightness(c, darkPercent);
                                }
                                a.Interior.Color = ColorTranslator.ToOle(c);
                            }
                            else if (s == "neutral" && s1 >= Properties.Settings.Default.NeutFromValue && s1 <= Properties.Settings.Default.NeutToValue)
                            {
                                Color c = Properties.Settings.Default.NeutColor;
                                // Neutral scores are shaded by their sign: 0.10 darkens the
                                // colour, -0.10 lightens it, and exactly 0 keeps NeutColor
                                // unchanged.
                                if (Convert.ToDouble(s1) > 0)
                                {
                                    c = Utils.ChangeColorBrightness(c, darkPercent);
                                }
                                if (Convert.ToDouble(s1) < 0)
                                {
                                    c = Utils.ChangeColorBrightness(c, lightPercent);
                                }
                                a.Interior.Color = ColorTranslator.ToOle(c);
                                
                            }
                        }
                    }
                }
                catch (Exception) { }
            }

        }


        /// <summary>
        /// Builds the columns for the sentiment analysis grid. Each column is bound by
        /// DataPropertyName to a property of the rows it shows, and the optional columns follow the
        /// same settings that were sent with the request.
        /// </summary>
        public static void SetGridViewColumns(DataGridView gv)
        {
            // Turning off auto-generation means only the columns defined below appear, whatever
            // other properties the bound rows have; clearing first makes repeated calls rebuild
            // the grid instead of stacking columns.
            gv.AutoGenerateColumns = false;
            gv.Columns.Clear();

            // This first column object is used only when source text is included; otherwise it is
            // never added and is replaced by the next assignment.
            DataGridViewColumn dgvColumn = new DataGridViewTextBoxColumn();

            if ((Boolean)Properties.Settings.Default.IncludeSourceText == true)
            {
                dgvColumn.Width = 100;
                dgvColumn.DataPropertyName = "InputText";
                dgvColumn.Name = "InputTextCol";
                dgvColumn.HeaderText = "Source text";
                if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }
            }

            dgvColumn = new DataGridViewTextBoxColumn();
            dgvColumn.Width = 70;
            dgvColumn.DataPropertyName = "DocSentimentResultString";
            dgvColumn.Name = "DocSentimentResultStringCol";
            dgvColumn.HeaderText = "Sentiment";
            if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }

            dgvColumn = new DataGridViewTextBoxColumn();
            dgvColumn.Width = 100;
            // Typed as double with format "0.000", so a score of 0.12345 shows as 0.123 while the
            // cell still holds the full value.
            dgvColumn.DataPropertyName = "DocSentimentValue";
            dgvColumn.Name = "DocSentimentValueCol";
            dgvColumn.DefaultCellStyle.Format = "0.000";
            dgvColumn.ValueType = typeof(double);
            dgvColumn.HeaderText = "Sentiment Score";
            if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }

            dgvColumn = new DataGridViewTextBoxColumn();
            dgvColumn.Width = 100;
            dgvColumn.DataPropertyName = "Magnitude";
            // This column's Name has no "Col" suffix, unlike the others, so code that looks up
            // this column by name must use "Magnitude".
            dgvColumn.Name = "Magnitude";
            dgvColumn.DefaultCellStyle.Format = "0.000";
            dgvColumn.ValueType = typeof(double);
            dgvColumn.HeaderText = "Magnitude";
            if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }

            dgvColumn = new DataGridViewTextBoxColumn();
            dgvColumn.Width = 100;
            dgvColumn.DataPropertyName = "Subjectivity";
            dgvColumn.Name = "SubjectivityCol";
            dgvColumn.HeaderText = "Subjectivity";
            if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }

            if ((Boolean)Properties.Settings.Default.DetectEntities == true)
            {
                dgvColumn = new DataGridViewTextBoxColumn();
                dgvColumn.Width = 80;
                dgvColumn.DataPropertyName = "GridEntities";
                dgvColumn.Name = "EntitiesCol";
                dgvColumn.HeaderText = "Entities";
                if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }
            }

            if ((Boolean)Properties.Settings.Default.DetectThemes == true)
            {
                dgvColumn = new DataGridViewTextBoxColumn();
                dgvColumn.Width = 80;
                dgvColumn.DataPropertyName = "GridThemes";
                dgvColumn.Name = "ThemesCol";
                dgvColumn.HeaderText = "Themes";
                if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }
            }

            if ((Boolean)Properties.Settings.Default.DetectKeywords == true)
            {
                dgvColumn = new DataGridViewTextBoxColumn();
                dgvColumn.Width = 80;
                dgvColumn.DataPropertyName = "GridKeywords";
                dgvColumn.Name = "KeywordsCol";
                dgvColumn.HeaderText = "Keywords";
                if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }
            }
            // Slang appears only when slang detection and Twitter mode are both on; either one
            // alone leaves the column out.
            if ((Boolean)Properties.Settings.Default.DetectSlang == true && (Boolean)Properties.Settings.Default.TwitterMode == true)
            {
                dgvColumn = new DataGridViewTextBoxColumn();
                dgvColumn.Width = 120;
                dgvColumn.DataPropertyName = "GridSlang";
                dgvColumn.Name = "SlangCol";
                dgvColumn.HeaderText = "Detected Slang";
                if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }
            }

            // Both category columns are always added to this grid, unlike the categorization grid,
            // where each one depends on its Show setting.
            dgvColumn = new DataGridViewTextBoxColumn();
            dgvColumn.Width = 120;
            dgvColumn.DataPropertyName = "GridAutoCategories";
            dgvColumn.Name = "AutoCategoriesCol";
            dgvColumn.HeaderText = "Auto Categories";
            if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }
            dgvColumn = new DataGridViewTextBoxColumn();
            dgvColumn.Width = 120;
            dgvColumn.DataPropertyName = "GridUserCategories";
            dgvColumn.Name = "UserCategoriesCol";
            dgvColumn.HeaderText = "User Categories";
            if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }

            // When the pane is docked at the top or bottom it is wide, so every column is set to
            // fill the width; docked at a side, the fixed widths above are kept.
            if (Globals.ThisAddIn.TaskPane.DockPosition == Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionBottom || Globals.ThisAddIn.TaskPane.DockPosition == Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionTop)
            {
                foreach (DataGridViewColumn item in gv.Columns)
                {
                    item.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
            }
            // Row height is set on the template, so it applies to rows created after this call.
            gv.RowTemplate.Height = 23;
        }

        /// <summary>
        /// Builds the categorization grid. The source-text column is optional, and each category
        /// column depends on its own Show setting.
        /// </summary>
        public static void SetCategorizationGridViewColumns(DataGridView gv)
        {
            // As in the sentiment grid: only the explicit columns below are shown, and clearing
            // lets the layout be rebuilt whenever settings change.
            gv.AutoGenerateColumns = false;
            gv.Columns.Clear();

            DataGridViewColumn dgvColumn = new DataGridViewTextBoxColumn();

            if ((Boolean)Properties.Settings.Default.IncludeSourceText == true)
            {
                dgvColumn.Width = 220;
                dgvColumn.DataPropertyName = "InputText";
                dgvColumn.Name = "InputTextCol";
                dgvColumn.HeaderText = "Source text";
                if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }
            }

            // If source text, auto categories and user categories are all turned off, the grid
            // ends up with no columns.
            if ((Boolean)Properties.Settings.Default.ShowAutoCats == true)
            {
                dgvColumn = new DataGridViewTextBoxColumn();
                dgvColumn.Width = 180;
                dgvColumn.DataPropertyName = "GridAutoCategories";
                dgvColumn.Name = "AutoCategoriesCol";
                dgvColumn.HeaderText = "Auto Categories";
                if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }
            }
            if ((Boolean)Properties.Settings.Default.ShowUserCats == true)
            {
                dgvColumn = new DataGridViewTextBoxColumn();
                dgvColumn.Width = 180;
                dgvColumn.DataPropertyName = "GridUserCategories";
                dgvColumn.Name = "UserCategoriesCol";
                dgvColumn.HeaderText = "User Categories";
                if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }
            }
            // Same dock-position rule as the other grids: top or bottom docking makes the columns
            // fill the pane width.
            if (Globals.ThisAddIn.TaskPane.DockPosition == Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionBottom || Globals.ThisAddIn.TaskPane.DockPosition == Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionTop)
            {
                foreach (DataGridViewColumn item in gv.Columns)
                {
                    item.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
            }
            gv.RowTemplate.Height = 23;
        }
        /// <summary>
        /// Builds the extraction grid: the optional source text column followed by a single column
        /// of extracted entities.
        /// </summary>
        public static void SetExtractionGridViewColumns(DataGridView gv)
        {
            gv.AutoGenerateColumns = false;
            gv.Columns.Clear();

            DataGridViewColumn dgvColumn = new DataGridViewTextBoxColumn();

            if ((Boolean)Properties.Settings.Default.IncludeSourceText == true)
            {
                dgvColumn.Width = 220;
                dgvColumn.DataPropertyName = "InputText";
                dgvColumn.Name = "InputTextCol";
                dgvColumn.HeaderText = "Source text";
                if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }
            }

            dgvColumn = new DataGridViewTextBoxColumn();
            dgvColumn.Width = 280;
            // Uses the same column name "EntitiesCol" as the analysis grid but binds to
            // GridExtractedEntities, so a lookup by name finds a different property depending on
            // which grid was built.
            dgvColumn.DataPropertyName = "GridExtractedEntities";
            dgvColumn.Name = "EntitiesCol";
            dgvColumn.HeaderText = "Entities";
            if (gv.Columns[dgvColumn.Name] == null) { gv.Columns.Add(dgvColumn); }

            // Same dock-position rule: with top or bottom docking, the source and entities columns
            // share the full pane width.
            if (Globals.ThisAddIn.TaskPane.DockPosition == Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionBottom || Globals.ThisAddIn.TaskPane.DockPosition == Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionTop)
            {
                foreach (DataGridViewColumn item in gv.Columns)
                {
                    item.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
            }
            gv.RowTemplate.Height = 23;
        }

    }
}
