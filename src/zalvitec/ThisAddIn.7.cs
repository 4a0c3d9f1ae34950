/*
 * Builds a summary report worksheet in Excel from the rows of a results grid. The grid is read in
 * three passes: one counts positive, neutral and negative rows, one tallies auto and user
 * categories whose score meets a minimum, and one collects theme and entity items. The counts and
 * category tallies are handed to ReportUtil for charts and value tables, while themes and entities
 * are written directly as scored, colour-coded tables with cell comments that show the source
 * text. The theme and entity tables start lower on the sheet as the category lists grow. Three
 * rows are inserted at the top last, which shifts everything in columns A to N down before the
 * title is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools;
using Microsoft.Office.Interop.Excel;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using zalvitec.Properties;
using System.Net.Http;
using System.Net.Http.Headers;

namespace zalvitec
{
    public sealed partial class ThisAddIn : AddInBase
    {
    /// <summary>
    /// Writes the report into either a reused or a new worksheet, depending on
    /// AnalysisPane.AnalysisInProgress. Columns are located by header text, not position. The
    /// source text and the document score are read from the columns directly left and right of the
    /// Sentiment column, so the grid must keep that layout.
    /// </summary>
    public void GenerateStatistics(DataGridView gridResults)
        {
            Worksheet newSheet = null;
            // Every column index defaults to 0 when its header is not found, so lookups then fall
            // back to the grid's first column.
            int sentimentColumnIndex, positiveCount, neutralCount, negativeCount, col_index_itemSentiments, col_index_itemEntities, col_index_user_categories, col_index_auto_categories;
            List<CategoryValues> lstAutoCategories, lstUserCategories;
            List<ItemSentiment> lstThematicAnalysis, lstEntityAnalysis;
            string decSep = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;



            // While an analysis is in progress, one fixed sheet name is reused and emptied, so
            // repeated runs overwrite the same report instead of adding sheets.
            if (AnalysisPane.AnalysisInProgress)
            {
                // searching for "current" worksheet
                newSheet = FindSheetByName("Summary Report #current#");
                if (newSheet != null)
                {
                    newSheet.Cells.ClearContents();
                    // Comments must be cleared as well as contents, because AddComment fails on a
                    // cell that already has a comment, and the theme and entity tables add
                    // comments to the same cells again.
                    newSheet.Cells.ClearComments();
                    newSheet.Cells.ClearFormats();
                    // Any existing charts are removed so that the chart calls below do not stack
                    // new charts on old ones. A failure here is ignored and the report is still
                    // written.
                    try
                    {
                        ChartObjects charts = (ChartObjects)newSheet.ChartObjects();
                        foreach (ChartObject chart in charts)
                        {
                            chart.Delete();
                        }
                    }
                    catch (Exception ex1)
                    {
                    }
                }
                else
                {
                    // Sheets.Add with all arguments missing inserts one new worksheet before the
                    // active sheet.
                    newSheet = (Worksheet)Application.Sheets.Add(
                        Type.Missing,
                        Type.Missing,
                        Type.Missing,
                        Type.Missing);
                    newSheet.Name = "Summary Report #current#";
                }
            }
            else
            {
                newSheet = (Worksheet)Application.Sheets.Add(
                    Type.Missing,
                    Type.Missing,
                    Type.Missing,
                    Type.Missing);
                // Outside an analysis, each report gets its own sheet, named through
                // GetNewSheetName from the base name.
                newSheet.Name = GetNewSheetName("Summary Report");
            }

            // The new or reused sheet is made active before any ranges are written.
            newSheet.Activate();



            sentimentColumnIndex = 0;
            foreach (DataGridViewColumn col in gridResults.Columns)
            {
                // This match is exact and case-sensitive, unlike the lowercase header matches
                // further down. If no header reads "Sentiment", index 0 is used.
                if (col.HeaderText == "Sentiment")
                {
                    sentimentColumnIndex = col.Index;
                    break;
                }
            }

            positiveCount = 0;
            neutralCount = 0;
            // Loop to summerise pos/neg/neut count
            negativeCount = 0;
            foreach (DataGridViewRow row in gridResults.Rows)
            {
                // This count compares the lowercased cell text without trimming, so a value with
                // surrounding spaces is counted by none of the three branches.
                string sentiment = Convert.ToString(row.Cells[sentimentColumnIndex].Value).ToLower();
                if (sentiment == "positive")
                {
                    positiveCount = positiveCount + 1;
                }

                if (sentiment == "neutral")
                {
                    neutralCount = neutralCount + 1;
                }

                if (sentiment == "negative")
                {
                    negativeCount = negativeCount + 1;
                }
            }

            // Only the three totals reach ReportUtil here; the pie chart is created from what
            // SetSentimentChartValues puts on the sheet, so the two calls must stay in this order.
            ReportUtil.SetSentimentChartValues(ref newSheet, positiveCount, neutralCount, negativeCount);
            ReportUtil.CreateSentimentPieChart(ref newSheet);

            lstAutoCategories = new List<CategoryValues>();
            lstUserCategories = new List<CategoryValues>();
            col_index_user_categories = 0;
            col_index_auto_categories = 0;
            col_index_itemSentiments = 0;
            col_index_itemEntities = 0;

            // finding the column index for User Categories
            foreach (DataGridViewColumn col in gridResults.Columns)
            {
                // Header matching in this loop ignores case. If two columns share a header, the
                // later column wins because the loop does not break.
                if (col.HeaderText.ToLower() == "auto categories")
                {
                    col_index_auto_categories = col.Index;
                }

                if (col.HeaderText.ToLower() == "user categories")
                {
                    col_index_user_categories = col.Index;
                }

                if (col.HeaderText.ToLower() == "themes")
                {
                    col_index_itemSentiments = col.Index;
                }

                if (col.HeaderText.ToLower() == "entities")
                {
                    col_index_itemEntities = col.Index;
                }
            }

            // loop through rows to find unique user categories and add to list
            foreach (DataGridViewRow row in gridResults.Rows)
            {
                string text = Convert.ToString(row.Cells[col_index_auto_categories].Value);
                // The row's sentiment is read once and reused for both the auto and the user
                // category tallies of the row.
                string sentiment = Convert.ToString(row.Cells[sentimentColumnIndex].Value).ToLower();
                string[] arr_text = text.Split(',');

                // Each row contributes a 1 to at most one of the three counts. A row with any
                // other sentiment adds 0 to all three.
                int posCount = sentiment.Trim().ToLower() == "positive" ? 1 : 0;
                int neutCount = sentiment.Trim().ToLower() == "neutral" ? 1 : 0;
                int negCount = sentiment.Trim().ToLower() == "negative" ? 1 : 0;

                // Cells that are empty, or that repeat the column header text, are skipped.
                if (!(text.ToLower() == "auto categories" || String.IsNullOrEmpty(text)))
                {
                    if (arr_text.Length > 0)
                    {
                        // Categories within a cell are separated by '|', and each one holds a name
                        // and a score separated by a comma. Blank segments are dropped.
                        var autocategories = text.Split('|').Where(a => a.Trim().Length > 0);
                        foreach (string autocategory in autocategories)
                        {
                            // The comma after a leading 0 or 1 is turned into a point, so the
                            // score's own decimal comma does not create a third field. For example
                            // "Food,0,85" becomes "Food,0.85", which splits into exactly two parts
                            // and is kept; a segment that still splits into some other number of
                            // parts is ignored.
                            var temp = autocategory.Replace("0,", "0.").Replace("1,", "1.").Split(',');
                            if (temp.Length == 2)
                            {
                                string category = temp.First().Trim();
                                // The score is parsed by Convert.ToDecimal under the current
                                // culture, after the point is turned into the culture's decimal
                                // separator. For example " +0.85" becomes "0.85" where the point
                                // is the separator and "0,85" where the comma is. A value that
                                // cannot be parsed throws here, and this loop has no try/catch
                                // around it.
                                decimal score = Convert.ToDecimal(temp[1].Replace("+", "").Replace(".", decSep).Trim());
                                // Only categories at or above the configured minimum auto-category
                                // score are counted.
                                if ((double)score >= Settings.Default.AutoCatMinScore)
                                {
                                    // Names are matched without regard to case. The first spelling
                                    // seen, trimmed, is the one stored.
                                    if (!lstAutoCategories.Any(a => a.CategoryName.Trim().ToLower() == category.ToLower()))
                                    {
                                        lstAutoCategories.Add(new CategoryValues() { CategoryName = category, Positives = posCount, Neutrals = neutCount, Negatives = negCount, Total = 1 });
                                    }
                                    else
                                    {
                                        var item_to_update = lstAutoCategories.Where(a => a.CategoryName.Trim().ToLower() == category.ToLower()).First();
                                        lstAutoCategories.Where(a => a.CategoryName.Trim().ToLower() == category.ToLower()).First().Positives += posCount;
                                        lstAutoCategories.Where(a => a.CategoryName.Trim().ToLower() == category.ToLower()).First().Neutrals += neutCount;
                                        lstAutoCategories.Where(a => a.CategoryName.Trim().ToLower() == category.ToLower()).First().Negatives += negCount;
                                        // Total is rebuilt from the three counts on every update.
                                        // For example, a category first seen in a positive row is
                                        // stored as P=1, N=0, Ng=0, Total=1; a later negative row
                                        // makes Ng=1 and Total=1+0+1=2.
                                        lstAutoCategories.Where(a => a.CategoryName.Trim().ToLower() == category.ToLower()).First().Total = item_to_update.Positives + item_to_update.Neutrals + item_to_update.Negatives;
                                    }
                                }
                            }

                        }
                    }
                }

                // User categories are tallied the same way as auto categories, but from their own
                // column and with the user-category minimum score.
                text = Convert.ToString(row.Cells[col_index_user_categories].Value);
                arr_text = text.Split(',');

                if (!(text.ToLower() == "user categories" || String.IsNullOrEmpty(text)))
                {
                    if (arr_text.Length > 0)
                    {
                        var usercategories = text.Split('|').Where(a => a.Trim().Length > 0);
                        foreach (string usercategory in usercategories)
                        {
                            var temp = usercategory.Replace("0,", "0.").Replace("1,", "1.").Split(',');
                            if (temp.Length == 2)
                            {
                                string category = temp.First().Trim();
                                decimal score = Convert.ToDecimal(temp[1].Replace("+", "").Replace(".", decSep).Trim());
                                // This threshold is independent of the auto-category one, so the
                                // two lists can filter the same score differently.
                                if ((double)score >= Settings.Default.UserCatMinScore)
                                {
                                    if (!lstUserCategories.Any(a => a.CategoryName.Trim().ToLower() == category.ToLower()))
                                    {
                                        lstUserCategories.Add(new CategoryValues() { CategoryName = category, Positives = posCount, Neutrals = neutCount, Negatives = negCount, Total = 1 });
                                    }
                                    else
                                    {
                                        var item_to_update = lstUserCategories.Where(a => a.CategoryName.Trim().ToLower() == category.ToLower()).First();
                                        lstUserCategories.Where(a => a.CategoryName.Trim().ToLower() == category.ToLower()).First().Positives += posCount;
                                        lstUserCategories.Where(a => a.CategoryName.Trim().ToLower() == category.ToLower()).First().Neutrals += neutCount;
                                        lstUserCategories.Where(a => a.CategoryName.Trim().ToLower() == category.ToLower()).First().Negatives += negCount;
                                        lstUserCategories.Where(a => a.CategoryName.Trim().ToLower() == category.ToLower()).First().Total = item_to_update.Positives + item_to_update.Neutrals + item_to_update.Negatives;
                                    }
                                }
                            }

                        }
                    }
                }
            }

            // calculate number of rows in report to push everything below
            int number_of_rows = lstAutoCategories.Count() > lstUserCategories.Count() ? lstAutoCategories.Count() : lstUserCategories.Count();
            if (number_of_rows > 10)
            {
                number_of_rows = number_of_rows - 10;
            }
            else
            {
                number_of_rows = 0;
            }

            // For example, 14 auto and 8 user categories give max 14, then 14-10=4, so iFirstRow
            // is 33+4=37. All rows here are counted before the three title rows are inserted at
            // the end.
            var iFirstRow = 33 + number_of_rows;

            lstThematicAnalysis = new List<ItemSentiment>();
            lstEntityAnalysis = new List<ItemSentiment>();

            // loop to process themes and entities
            foreach (DataGridViewRow row in gridResults.Rows)
            {
                // The source text shown in cell comments comes from the column just left of
                // Sentiment.
                string text = Convert.ToString(row.Cells[sentimentColumnIndex - 1].Value);
                string itemSentiments = Convert.ToString(row.Cells[col_index_itemSentiments].Value);
                string itemEntities = Convert.ToString(row.Cells[col_index_itemEntities].Value);

                string sentiment = Convert.ToString(row.Cells[sentimentColumnIndex].Value).ToLower();
                double textSentiment = Convert.ToDouble(row.Cells[sentimentColumnIndex + 1].Value);

                if (!String.IsNullOrEmpty(itemSentiments))
                {
                    // Themes are read only when a Themes column was found at an index above 0.
                    if (col_index_itemSentiments > 0)
                    {
                        // Segments of three characters or fewer after trimming are dropped before
                        // parsing.
                        var thetms = itemSentiments.Split('|').Where(a => a.Trim().Length > 3);
                        foreach (string thm in thetms)
                        {
                            try
                            {
                                // As with categories, "0," becomes "0." so that a theme such as
                                // "service,positive,+0,92" becomes "service,positive,+0.92" and
                                // splits into name, sentiment and score. Only segments with
                                // exactly three parts are kept.
                                string str_item = thm.Replace("0,", "0.").Trim();
                                if (str_item.Split(',').Length == 3)
                                {

                                    var thematic = new ItemSentiment();
                                    thematic.Name = str_item.Split(',')[0];
                                    thematic.Sentiment = str_item.Split(',')[1];
                                    // ScoreStr keeps the original text for display in the sheet,
                                    // while Score holds the parsed number used for sorting and
                                    // colouring.
                                    thematic.ScoreStr = str_item.Split(',')[2];
                                    thematic.SourceText = text;
                                    thematic.SentenceSentimentDisplayString = sentiment + " " + textSentiment.ToString("0.00");
                                    // The score is parsed with the same culture-dependent separator
                                    // swap as the categories. A failure is swallowed by the catch,
                                    // which drops only this item.
                                    thematic.Score = Convert.ToDouble(str_item.Split(',')[2].Replace("+", "").Replace(".", decSep).Trim());
                                    var ttt = thematic;
                                    // A theme is kept once per distinct name, score and sentiment.
                                    // When a later row repeats all three, the first row's source
                                    // text is the one shown in the comment.
                                    if (!lstThematicAnalysis.Any(a => a.Name == ttt.Name && a.Score == ttt.Score && a.Sentiment == ttt.Sentiment))
                                    {
                                        lstThematicAnalysis.Add(ttt);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }


                if (!String.IsNullOrEmpty(itemEntities))
                {
                    // Entities are read only when an Entities column was found at an index above
                    // 0.
                    if (col_index_itemEntities > 0)
                    {
                        var theentities = itemEntities.Split('|').Where(a => a.Trim().Length > 3);
                        foreach (string etty in theentities)
                        {
                            try
                            {
                                string str_item = etty.Replace("0,", "0.").Trim();
                                // Entities carry a leading type, so they need four parts. For
                                // example "(Place),harbour,neutral,0,00" becomes
                                // "(Place),harbour,neutral,0.00" and gives the type "Place" once
                                // the parentheses are stripped.
                                if (str_item.Split(',').Length == 4)
                                {

                                    var thematic = new ItemSentiment();
                                    thematic.Type = str_item.Split(',')[0].Replace("(", "").Replace(")", "");
                                    thematic.Name = str_item.Split(',')[1];
                                    thematic.Sentiment = str_item.Split(',')[2];
                                    thematic.ScoreStr = str_item.Split(',')[3];
                                    thematic.SourceText = text;
                                    thematic.SentenceSentimentDisplayString = sentiment + " " + textSentiment.ToString("0.00");
                                    // A parse failure is caught below and drops only this entity.
                                    thematic.Score = Convert.ToDouble(str_item.Split(',')[3].Replace("+", "").Replace(".", decSep).Trim());
                                    var ttt = thematic;
                                    // Entities are de-duplicated on name, score and sentiment
                                    // only; the type is not part of the match.
                                    if (!lstEntityAnalysis.Any(a => a.Name == ttt.Name && a.Score == ttt.Score && a.Sentiment == ttt.Sentiment))
                                    {
                                        lstEntityAnalysis.Add(ttt);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
            }

            // processing themes
            Color clr;
            // Everything in this block shares one try. An exception while writing any row stops
            // the rest of the theme table, but the entity table and the charts are still produced.
            try
            {
                // When theme detection is off in settings, any parsed themes are discarded, so the
                // table shows only the header with a hint to check the setting.
                if (!Settings.Default.DetectThemes)
                    lstThematicAnalysis.Clear();

                // The header sits in merged cells A to C on iFirstRow, and rows follow directly
                // beneath it.
                if (lstThematicAnalysis.Any())
                {
                    newSheet.Range["A" + iFirstRow.ToString(), "C" + iFirstRow.ToString()].Merge();
                    newSheet.Range["A" + iFirstRow.ToString(), "C" + iFirstRow.ToString()].Value = "Thematic Analysis (all occurrences)";
                    newSheet.Range["A" + iFirstRow.ToString(), "C" + iFirstRow.ToString()].Font.Bold = true;
                    newSheet.Range["A" + iFirstRow.ToString(), "C" + iFirstRow.ToString()].Interior.Color = System.Drawing.ColorTranslator.ToOle(Color.LightBlue);

                }
                else
                {
                    newSheet.Range["A" + iFirstRow.ToString(), "C" + iFirstRow.ToString()].Merge();
                    newSheet.Range["A" + iFirstRow.ToString(), "C" + iFirstRow.ToString()].Value = "No themes detected" + (Settings.Default.DetectThemes == false ? " (check if themes detection is enabled)" : "");
                    newSheet.Range["A" + iFirstRow.ToString(), "C" + iFirstRow.ToString()].Font.Bold = true;
                    newSheet.Range["A" + iFirstRow.ToString(), "C" + iFirstRow.ToString()].Interior.Color = System.Drawing.ColorTranslator.ToOle(Color.LightBlue);

                }
                // Themes are sorted by score from highest to lowest, so the most positive themes
                // come first and the most negative come last.
                lstThematicAnalysis = lstThematicAnalysis.OrderByDescending(a => a.Score).ToList();
                for (int i = 0; i < lstThematicAnalysis.Count(); i++)
                {
                    newSheet.Range["A" + (iFirstRow + i + 1).ToString(), Type.Missing].Value = lstThematicAnalysis[i].Name;
                    newSheet.Range["B" + (iFirstRow + i + 1).ToString(), Type.Missing].Value = lstThematicAnalysis[i].Sentiment;
                    newSheet.Range["C" + (iFirstRow + i + 1).ToString(), Type.Missing].Value = lstThematicAnalysis[i].ScoreStr;
                    // Every occurrence of the theme name in the source text is wrapped in "##"
                    // markers. Regex.Escape makes the name match literally, and the match ignores
                    // case.
                    var str_Comment = Regex.Replace(lstThematicAnalysis[i].SourceText, Regex.Escape(lstThematicAnalysis[i].Name), "  ## " + lstThematicAnalysis[i].Name + " ##  ", RegexOptions.IgnoreCase);
                    // The comment opens with the document's sentiment label and score, formatted
                    // to two decimals. For example: "[Document sentiment: positive 0.87]".
                    str_Comment = "[Document sentiment: " + lstThematicAnalysis[i].SentenceSentimentDisplayString + "] " + "\n" + str_Comment;
                    Excel.Range ss = newSheet.Range["A" + (iFirstRow + i + 1).ToString(), Type.Missing];
                    ss.AddComment(str_Comment);
                    // AutoSize is switched on before width and height are set explicitly to 400 by
                    // 200.
                    ss.Comment.Shape.TextFrame.AutoSize = true;
                    ss.Comment.Shape.Width = 400;
                    ss.Comment.Shape.Height = 200;
                    // backcolour
                    Excel.Range ss2 = newSheet.Range["B" + (iFirstRow + i + 1).ToString(), "C" + (iFirstRow + i + 1).ToString()];
                    if (lstThematicAnalysis[i].Sentiment.Trim().ToLower() == "negative")
                    {
                        Color clr_res = Settings.Default.NegColor;
                        // Strongly negative items, at a score of -0.76 or lower, get a darker
                        // shade of the configured negative colour.
                        if (lstThematicAnalysis[i].Score <= -0.76)
                        {
                            clr_res = Utils.ChangeColorBrightness(clr_res, AnalysisUtil.darkPercent);
                        }
                        clr = clr_res;
                        ss2.Interior.Color = System.Drawing.ColorTranslator.ToOle(clr);
                    }

                    if (lstThematicAnalysis[i].Sentiment.Trim().ToLower() == "positive")
                    {
                        Color clr_res = Settings.Default.PosColor;
                        // Strongly positive items, at a score of 0.76 or higher, get a darker
                        // shade of the positive colour.
                        if (lstThematicAnalysis[i].Score >= 0.76)
                        {
                            clr_res = Utils.ChangeColorBrightness(clr_res, AnalysisUtil.darkPercent);
                        }
                        clr = clr_res;
                        ss2.Interior.Color = System.Drawing.ColorTranslator.ToOle(clr);
                    }

                    if (lstThematicAnalysis[i].Sentiment.Trim().ToLower() == "neutral")
                    {
                        Color clr_res = Settings.Default.NeutColor;
                        // Neutral items are darkened when their score is above 0, lightened when
                        // below 0, and left in the base colour at exactly 0. Any other sentiment
                        // label leaves the cells uncoloured.
                        if (lstThematicAnalysis[i].Score > 0)
                        {
                            clr_res = Utils.ChangeColorBrightness(clr_res, AnalysisUtil.darkPercent);
                        }
                        if (lstThematicAnalysis[i].Score < 0)
                        {
                            clr_res = Utils.ChangeColorBrightness(clr_res, AnalysisUtil.lightPercent);
                        }

                        clr = clr_res;
                        ss2.Interior.Color = System.Drawing.ColorTranslator.ToOle(clr);
                    }
                }

            }
            catch (Exception ex)
            {
            }


            // processing entities
            try
            {
                // Entity detection works the same way as themes, using its own setting and header
                // text.
                if (!Settings.Default.DetectEntities)
                    lstEntityAnalysis.Clear();

                if (lstEntityAnalysis.Any())
                {
                    // The entity table sits in columns E to H, starting on the same row as the
                    // theme table.
                    newSheet.Range["E" + iFirstRow.ToString(), "H" + iFirstRow.ToString()].Merge();
                    newSheet.Range["E" + iFirstRow.ToString(), "H" + iFirstRow.ToString()].Value = "Entity Analysis (all occurrences)";
                    newSheet.Range["E" + iFirstRow.ToString(), "H" + iFirstRow.ToString()].Font.Bold = true;
                    newSheet.Range["E" + iFirstRow.ToString(), "H" + iFirstRow.ToString()].Interior.Color = System.Drawing.ColorTranslator.ToOle(Color.LightBlue);

                }
                else
                {
                    newSheet.Range["E" + iFirstRow.ToString(), "H" + iFirstRow.ToString()].Merge();
                    newSheet.Range["E" + iFirstRow.ToString(), "H" + iFirstRow.ToString()].Value = "No entities detected" + (Settings.Default.DetectEntities == false ? " (check if entity detection is enabled)" : "");
                    newSheet.Range["E" + iFirstRow.ToString(), "H" + iFirstRow.ToString()].Font.Bold = true;
                    newSheet.Range["E" + iFirstRow.ToString(), "H" + iFirstRow.ToString()].Interior.Color = System.Drawing.ColorTranslator.ToOle(Color.LightBlue);
                }

                // Entities are sorted by score from highest to lowest, just as themes are.
                lstEntityAnalysis = lstEntityAnalysis.OrderByDescending(a => a.Score).ToList();
                for (int i = 0; i < lstEntityAnalysis.Count(); i++)
                {
                    newSheet.Range["E" + (iFirstRow + i + 1).ToString(), Type.Missing].Value = lstEntityAnalysis[i].Type;
                    newSheet.Range["F" + (iFirstRow + i + 1).ToString(), Type.Missing].Value = lstEntityAnalysis[i].Name;
                    newSheet.Range["G" + (iFirstRow + i + 1).ToString(), Type.Missing].Value = lstEntityAnalysis[i].Sentiment;
                    newSheet.Range["H" + (iFirstRow + i + 1).ToString(), Type.Missing].Value = lstEntityAnalysis[i].ScoreStr;
                    var str_Comment = Regex.Replace(lstEntityAnalysis[i].SourceText, Regex.Escape(lstEntityAnalysis[i].Name), "  ## " + lstEntityAnalysis[i].Name + " ##  ", RegexOptions.IgnoreCase);
                    str_Comment = "[Document sentiment: " + lstEntityAnalysis[i].SentenceSentimentDisplayString + "] " + "\n" + str_Comment;
                    // The comment goes on the name cell F, and colour goes on the sentiment and
                    // score cells G and H.
                    Excel.Range ss = newSheet.Range["F" + (iFirstRow + i + 1).ToString(), Type.Missing];
                    ss.AddComment(str_Comment);
                    ss.Comment.Shape.TextFrame.AutoSize = true;
                    ss.Comment.Shape.Width = 400;
                    ss.Comment.Shape.Height = 200;
                    // backcolour
                    Excel.Range ss2 = newSheet.Range["G" + (iFirstRow + i + 1).ToString(), "H" + (iFirstRow + i + 1).ToString()];
                    if (lstEntityAnalysis[i].Sentiment.Trim().ToLower() == "negative")
                    {
                        Color clr_res = Settings.Default.NegColor;
                        // The same colour thresholds as for themes apply: -0.76 and 0.76 for
                        // strong sentiment, and the sign of the score for neutral items.
                        if (lstEntityAnalysis[i].Score <= -0.76)
                        {
                            clr_res = Utils.ChangeColorBrightness(clr_res, AnalysisUtil.darkPercent);
                        }
                        clr = clr_res;
                        ss2.Interior.Color = System.Drawing.ColorTranslator.ToOle(clr);
                    }

                    if (lstEntityAnalysis[i].Sentiment.Trim().ToLower() == "positive")
                    {
                        Color clr_res = Settings.Default.PosColor;
                        if (lstEntityAnalysis[i].Score >= 0.76)
                        {
                            clr_res = Utils.ChangeColorBrightness(clr_res, AnalysisUtil.darkPercent);
                        }
                        clr = clr_res;
                        ss2.Interior.Color = System.Drawing.ColorTranslator.ToOle(clr);
                    }

                    if (lstEntityAnalysis[i].Sentiment.Trim().ToLower() == "neutral")
                    {
                        Color clr_res = Settings.Default.NeutColor;
                        if (lstEntityAnalysis[i].Score > 0)
                        {
                            clr_res = Utils.ChangeColorBrightness(clr_res, AnalysisUtil.darkPercent);
                        }
                        if (lstEntityAnalysis[i].Score < 0)
                        {
                            clr_res = Utils.ChangeColorBrightness(clr_res, AnalysisUtil.lightPercent);
                        }

                        clr = clr_res;
                        ss2.Interior.Color = System.Drawing.ColorTranslator.ToOle(clr);
                    }
                }
            }
            catch (Exception ex)
            {
            }


            // With no user categories, a bold italic wrapped note is placed in merged cells J24 to
            // N25.
            if (!(lstUserCategories.Any()))
            {
                // missing user categories

                newSheet.Range["J" + 24.ToString(), "N" + 25.ToString()].Rows.Merge();
                newSheet.Range["J" + 24.ToString(), "N" + 24.ToString()].Font.Bold = true;
                newSheet.Range["J" + 24.ToString(), "N" + 24.ToString()].Value = "There is no User Categories data. In order to detect user defined categories, please make sure you have trained your custom classification model. This can be done under your account at https://jalsavel.com/Account/Manage";
                newSheet.Range["J" + 24.ToString(), "N" + 24.ToString()].WrapText = true;
                newSheet.Range["J" + 24.ToString(), "N" + 24.ToString()].Font.Italic = true;
            }


            // Both values grow with the number of categories. For example, 5 auto categories give
            // 60+14*5=130 and a source range of D1:H6, which is the header row plus one row per
            // category.
            int iRowsPerChart = 60 + 14 * lstAutoCategories.Count();
            int refCharEnd = lstAutoCategories.Count() + 1;

            // Auto categories
            string chartLabel = "Auto Categories [min. strength " + Settings.Default.AutoCatMinScore.ToString("0.00") + "]";
            // The value table receives a copy sorted by Total from highest to lowest, while
            // CreateCategoryChart receives the list in the order categories were first
            // encountered.
            ReportUtil.SetUserCategoryChartValues(ref newSheet, chartLabel, 4, lstAutoCategories.OrderByDescending(a => a.Total).ToList());
            ReportUtil.CreateCategoryChart(ref newSheet, (Excel.Range)(newSheet.Range["D1", "H" + refCharEnd.ToString()]), "Auto Categories", 6, 380, iRowsPerChart, lstAutoCategories);


            // User categories use a base of 70 instead of 60, and take their chart source range
            // from columns J to N.
            iRowsPerChart = 70 + 14 * lstUserCategories.Count();
            refCharEnd = lstUserCategories.Count() + 1;

            // User Categories
            chartLabel = "User Categories [min. strength " + Settings.Default.UserCatMinScore.ToString("0.00") + "]";
            ReportUtil.SetUserCategoryChartValues(ref newSheet, chartLabel, 10, lstUserCategories.OrderByDescending(a => a.Total).ToList());
            ReportUtil.CreateCategoryChart(ref newSheet, (Excel.Range)(newSheet.Range["J1", "N" + refCharEnd.ToString()]), "User Categories", 12, 970, iRowsPerChart, lstUserCategories);


            newSheet.Range["A5", Type.Missing].Select();
            Excel.Range oRngx = newSheet.Range["A1", "N1"];
            // Each insert pushes cells A1 to N1 down by one row, so three inserts move everything
            // in columns A to N, including both analysis tables, down by three rows.
            oRngx.Cells.Insert(Excel.XlInsertShiftDirection.xlShiftDown);
            oRngx.Cells.Insert(Excel.XlInsertShiftDirection.xlShiftDown);
            oRngx.Cells.Insert(Excel.XlInsertShiftDirection.xlShiftDown);
            // The range is fetched again after the inserts, and then the new top row is merged as
            // the title bar.
            oRngx = newSheet.Range["A1", "N1"];
            oRngx.Merge();

            oRngx.Font.Bold = true;
            oRngx.Font.Size = 16;
            // The title shows the grid's row count. For example "Summary Report [120 documents]",
            // with " - Twitter mode " inserted when that setting is on.
            oRngx.Value = "Summary Report " + (Settings.Default.TwitterMode ? " - Twitter mode " : "") + "[" + gridResults.RowCount.ToString() + " documents]";
            oRngx.Interior.Color = System.Drawing.ColorTranslator.ToOle(Color.LightBlue);
            oRngx.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            // The two inserted rows below the title are merged into one blank block.
            newSheet.Range["A2", "N3"].Merge();
            newSheet.Range["A2", "N3"].Rows.Merge();
            // The Windows clipboard is emptied as the method's last step.
            Clipboard.Clear();
        }

    }
}
