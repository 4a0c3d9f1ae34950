/*
 * Builds a keyword sentiment report on an Excel worksheet from the rows of a results grid. The
 * method finds the Keywords and Sentiment columns by header text, splits each row's keyword cell
 * into concept, sentiment label and score, and numbers each keyword by the keyword-bearing row it
 * came from. It then writes one table row per keyword, attaches the source sentence as a cell
 * comment, shades the sentiment cells using the colour ranges in the add-in settings, and ends
 * with totals and a pie chart of the three sentiment counts. AnalysisPane.AnalysisInProgress
 * decides which sheet receives the output, and a reused sheet is cleared first.
 */
using System;
using zalvitec;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using System.Windows.Forms;
using jalsavel.Api.DTO;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Microsoft.CSharp;
using System.Text.RegularExpressions;
using jalsavel.Api;
using System.Threading;
using System.Security.Policy;
using System.Reflection;
using System.Security.AccessControl;

namespace zalvitec
{
    public sealed partial class ThisAddIn
    { 
            /// <summary>
            /// Reads every row of gridResults and writes the report to the active workbook,
            /// activating the target sheet. If no Keywords column is found, only the title row is
            /// written and the method returns early.
            /// </summary>
            public void CreateKeywordAnalysis(DataGridView gridResults)
        {
            Excel.Worksheet ws = null;

            // While an analysis is in progress, output goes to one sheet with a fixed name, so
            // repeated runs overwrite it. Otherwise each call adds a new sheet under a name from
            // GetNewSheetName.
            if (AnalysisPane.AnalysisInProgress)
            {
                ws = FindSheetByName("Keyword Analysis #current#");

                if (ws != null)
                {
                    // Values, comments and formats are all cleared, so the rewritten sheet carries
                    // nothing over from the previous run's table, cell comments or shading.
                    ws.Cells.ClearContents();
                    ws.Cells.ClearComments();
                    ws.Cells.ClearFormats();

                    // Charts from the previous run are deleted so that only the new pie remains.
                    // Any exception raised while deleting them is swallowed, and the rest of the
                    // report is still written.
                    try
                    {
                        Excel.ChartObjects myChartObjects = (Excel.ChartObjects)ws.ChartObjects();

                        foreach (Microsoft.Office.Interop.Excel.ChartObject chartObject in myChartObjects)
                        {
                            chartObject.Delete();
                        }
                    }
                    catch (Exception) { }
                }
                else
                {
                    ws = ((Excel.Worksheet)Application.Sheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing));
                    ws.Name = "Keyword Analysis #current#";
                }
            }
            else
            {
                ws = ((Excel.Worksheet)Application.Sheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing));
                ws.Name = GetNewSheetName("Keyword Analysis");
            }

            ws.Activate();

            // The title spans A1:J1. The same range object is reused later to show the red "no
            // keywords" message in place of the title.
            Excel.Range range = ws.Range["A1", "J1"];

            range.Merge();
            range.Font.Bold = true;
            range.Font.Size = 16;
            // The document count is the grid's RowCount, so every grid row is counted, including
            // rows that end up contributing no keywords.
            range.Value = "Keyword Analysis " + (zalvitec.Properties.Settings.Default.TwitterMode ? " - Twitter mode " : "") + "[" + gridResults.RowCount.ToString() + " documents]";
            range.Interior.Color = ColorTranslator.ToOle(Color.LightBlue);
            range.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

            // A2:J3 is merged into a blank spacer, so the table starts at row 4.
            ws.Range["A2", "J3"].Merge();
            ws.Range["A2", "J3"].Rows.Merge();

            // The current culture's decimal separator is captured once. Keyword scores are
            // rewritten to use it before parsing.
            string swapDecSep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            int columnNumber = 0;
            int sentColumn = 0;

            // Each search keeps the first column whose header text matches exactly. A column that
            // is not found leaves its index at 0.
            foreach (DataGridViewColumn c in gridResults.Columns)
            {
                if (c.HeaderText == "Keywords")
                {
                    columnNumber = c.Index;

                    break;
                }
            }

            foreach (DataGridViewColumn c in gridResults.Columns)
            {
                if (c.HeaderText == "Sentiment")
                {
                    sentColumn = c.Index;

                    break;
                }
            }

            // A Keywords index of 0 is treated as "no Keywords column". The title is turned into a
            // red italic warning and no table or chart is produced.
            if (columnNumber == 0)
            {
                range.Font.Italic = true;
                range.Font.Size = 16;
                range.Value = "No keywords detected, please check if you have keywords detection turned on!";
                range.Font.Color = ColorTranslator.ToOle(Color.Red);
                ws.Range["A20"].Select();

                return;
            }

            List<SentencePart> sentenceParts = new List<SentencePart>();
            int totalMentions = 0;

            // The row parsing assumes a fixed layout around the Sentiment column: the sentence
            // text sits in the column just before it and the document score in the column just
            // after it.
            foreach (DataGridViewRow r in gridResults.Rows)
            {
                string keywords = Convert.ToString(r.Cells[columnNumber].Value); // keyword names comma separated
                string sentimentType = Convert.ToString(r.Cells[sentColumn].Value).ToLower(); // keyword sentiment type
                double sentimentValue = Convert.ToDouble(r.Cells[sentColumn + 1].Value); // keyword sentiment value
                string sentence = Convert.ToString(r.Cells[sentColumn - 1].Value); // sentence text

                string[] singleKeywords = keywords.Split(','); // keywords array

                int positive = sentimentType.Trim().ToLower() == "positive" ? 1 : 0; // doc sentiment type
                int neutral = sentimentType.Trim().ToLower() == "neutral" ? 1 : 0; // doc sentiment type
                int negative = sentimentType.Trim().ToLower() == "negative" ? 1 : 0; // doc sentiment type

                // adding keywords to Keywords list<>
                if (keywords.ToLower() != "keywords" && !string.IsNullOrEmpty(keywords))
                {
                    if (singleKeywords.Length > 0)
                    {
                        // Keyword entries are separated by '|', and blank entries are dropped. A
                        // row with at least one entry raises totalMentions, so its keywords share
                        // a 1-based sentence number. For example, rows with keywords, none,
                        // keywords get 1 and 2.
                        var denormalized = keywords.Split('|').Where(a => a.Trim().Length > 0);

                        if (denormalized.Any())
                        {
                            totalMentions++;
                        }

                        foreach (string keyword in denormalized)
                        {
                            // Scores may use a comma as the decimal mark, which would split them
                            // apart. Turning the score's "0," or "1," into "0." or "1." keeps a
                            // keyword at three fields, e.g. "price,negative,-0,45" becomes "price",
                            // "negative", "-0.45"; a name such as "x10" keeps its comma.
                            var keywordElements = Regex.Replace(keyword, @"([01]),(?=[0-9]+\s*$)", "$1.").Split(',');

                            // Only entries that still have exactly three fields after the comma
                            // handling are kept. Any other entry is skipped without notice.
                            if (keywordElements.Length == 3)
                            {
                                string extractedConcept = keywordElements.First().Trim();
                                string extractedSentiment = keywordElements[1].Trim();
                                // The '+' sign is removed and the separator is switched to the
                                // culture's one before parsing. For example, "+0.45" becomes
                                // "0,45" under a comma culture, and "0,45" becomes "0.45" under a
                                // dot culture.
                                string extractedSentimentValue = swapDecSep == "." ? keywordElements[2].Replace("+", "").Replace(",", ".").Trim() : keywordElements[2].Replace("+", "").Replace(".", ",").Trim();
                                double extractedSentimentValueAsDouble = Convert.ToDouble(extractedSentimentValue);

                                // Each part carries its row's sentence and the document label plus
                                // score (formatted "0.00"), which are shown later in the cell
                                // comment.
                                sentenceParts.Add(new SentencePart { Text = extractedConcept, SentimentResult = extractedSentiment, SentimentValue = extractedSentimentValueAsDouble, SentenceText = sentence, SentenceSentimentDisplayString = sentimentType + " " + sentimentValue.ToString("0.00"), Mentions = totalMentions });
                            }
                        }
                    }
                }
            }

            // write output
            int spColumn = 1;
            int spRow = 4;

            // The header row sits at row 4, columns A–D, and sets the widths of those four
            // columns.
            ws.Cells[spRow, spColumn] = "Sentence number";

            Excel.Range c1 = ws.Cells[spRow, spColumn];
            ((Excel.Range)c1).Interior.Color = ColorTranslator.ToOle(Color.LightBlue);
            ((Excel.Range)c1).HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            ((Excel.Range)c1).Font.Bold = true;
            ((Excel.Range)c1).ColumnWidth = 15;

            ws.Cells[spRow, spColumn + 1] = "Keyword";
            Excel.Range c2 = ws.Cells[spRow, spColumn + 1];
            ((Excel.Range)c2).Interior.Color = ColorTranslator.ToOle(Color.LightBlue);
            ((Excel.Range)c2).HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
            ((Excel.Range)c2).Font.Bold = true;
            ((Excel.Range)c2).ColumnWidth = 35;

            ws.Cells[spRow, spColumn + 2] = "Sentiment";
            Excel.Range c3 = ws.Cells[spRow, spColumn + 2];
            ((Excel.Range)c3).Interior.Color = ColorTranslator.ToOle(Color.LightBlue);
            ((Excel.Range)c3).Font.Bold = true;
            ((Excel.Range)c3).ColumnWidth = 15;

            ws.Cells[spRow, spColumn + 3] = "Sentiment Score";
            Excel.Range c4 = ws.Cells[spRow, spColumn + 3];
            ((Excel.Range)c4).Interior.Color = ColorTranslator.ToOle(Color.LightBlue);
            ((Excel.Range)c4).Font.Bold = true;
            ((Excel.Range)c4).ColumnWidth = 15;

            // Data rows start at row 5.
            spRow = spRow + 1;

            int clfr = 1, clfrMentions = 1, negativeCount = 0, positiveCount = 0, neutralCount = 0;

            // Keywords are grouped by sentence number. Within a sentence they are listed from the
            // highest score to the lowest, so the most positive comes first.
            foreach (SentencePart x in sentenceParts.OrderBy(a => a.Mentions).ThenByDescending(a => a.SentimentValue).ToList())
            {
                ws.Cells[(spRow), spColumn] = x.Mentions;

                int color = 0;
                // The shading index moves up once per new sentence number, so the two shades
                // alternate by sentence rather than by row, even where a number is skipped, e.g.
                // 1,1,2,4,4 gives shades odd,odd,even,odd,odd.
                if (clfrMentions != x.Mentions)
                {
                    clfrMentions = x.Mentions;
                    clfr++;
                }

                if (clfr % 2 == 0)
                {
                    color = ColorTranslator.ToOle(Color.GhostWhite);
                }
                else
                {
                    color = ColorTranslator.ToOle(Color.WhiteSmoke);
                }

                ((Excel.Range)ws.Cells[(spRow), spColumn]).Interior.Color = color;
                ((Excel.Range)ws.Cells[(spRow), spColumn + 1]).Interior.Color = color;

                // Every occurrence of the keyword in the sentence is wrapped in "##" markers,
                // ignoring case. Regex.Escape makes the keyword match as literal text even when it
                // contains regex characters.
                string sentenceText = Regex.Replace(x.SentenceText, Regex.Escape(x.Text), "  ## " + x.Text + " ##  ", RegexOptions.IgnoreCase);

                var commentATrange = ws.Range[ws.Cells[(spRow), spColumn], ws.Cells[(spRow), spColumn]];

                sentenceText = "[Document sentiment: " + x.SentenceSentimentDisplayString + "] \n" + sentenceText;

                // The marked-up sentence, preceded by the document sentiment, becomes a 400×200
                // comment on the sentence-number cell.
                commentATrange.AddComment(sentenceText);
                commentATrange.Comment.Shape.TextFrame.AutoSize = true;
                commentATrange.Comment.Shape.Width = 400;
                commentATrange.Comment.Shape.Height = 200;

                ws.Cells[(spRow), spColumn + 1] = x.Text;
                ws.Cells[(spRow), spColumn + 2].Value = x.SentimentResult;
                ws.Range[ws.Cells[(spRow), spColumn + 3], ws.Cells[(spRow), spColumn + 3]].Value = x.SentimentValue;

                Excel.Range r = ws.Cells[(spRow), spColumn + 2];
                decimal dec = Convert.ToDecimal(x.SentimentValue.ToString("0.000")); // fix issues with -0.049999999999997 keywords value

                // A sentiment cell is coloured, and counted, only when its label matches and its
                // rounded score lies inside the configured range for that label. Keywords outside
                // every range stay uncoloured and appear in no count.
                if (x.SentimentResult.ToLower() == "negative" && dec >= Properties.Settings.Default.NegFromValue && dec <= Properties.Settings.Default.NegToValue)
                {
                    Color nc = zalvitec.Properties.Settings.Default.NegColor;
                    // Negative scores at or below -0.76 use a darker version of the negative
                    // colour. Positive scores at or above 0.76 are darkened the same way.
                    if (Convert.ToDouble(dec) <= -0.76)
                    {
                        nc = Utils.ChangeColorBrightness(nc, AnalysisUtil.darkPercent);
                    }
                    r.Interior.Color = ColorTranslator.ToOle(nc);

                    negativeCount++;
                }

                if (x.SentimentResult.ToLower() == "positive" && dec >= Properties.Settings.Default.PosFromValue && dec <= Properties.Settings.Default.PosToValue)
                {
                    Color nc = zalvitec.Properties.Settings.Default.PosColor;
                    if (Convert.ToDouble(dec) >= 0.76)
                    {
                        nc = Utils.ChangeColorBrightness(nc, AnalysisUtil.darkPercent);
                    }
                    r.Interior.Color = ColorTranslator.ToOle(nc);

                    positiveCount++;
                }

                if (x.SentimentResult.ToLower() == "neutral" && dec >= Properties.Settings.Default.NeutFromValue && dec <= Properties.Settings.Default.NeutToValue)
                {
                    Color nc = zalvitec.Properties.Settings.Default.NeutColor;
                    // Neutral shading uses the unrounded score. For example, 0.02 gets the darker
                    // shade, -0.02 the lighter one, and exactly 0 the plain neutral colour.
                    if (Convert.ToDouble(x.SentimentValue) > 0)
                    {
                        nc = Utils.ChangeColorBrightness(nc, AnalysisUtil.darkPercent);
                    }
                    if (Convert.ToDouble(x.SentimentValue) < 0)
                    {
                        nc = Utils.ChangeColorBrightness(nc, AnalysisUtil.lightPercent);
                    }
                    r.Interior.Color = ColorTranslator.ToOle(nc);

                    neutralCount++;
                }

                spRow++;
            }

            // One empty row is left between the table and the summary block.
            spRow++;

            ws.Cells[(spRow), spColumn] = "Total Keywords";
            Excel.Range crc0 = ws.Cells[(spRow), spColumn];
            crc0.Font.Bold = true;
            crc0.Interior.Color = ColorTranslator.ToOle(Color.LightBlue);

            // This total counts every parsed keyword, so it can be larger than Positives +
            // Neutrals + Negatives when some scores fall outside the configured ranges.
            ws.Cells[(spRow), spColumn + 1] = sentenceParts.Count();
            Excel.Range crc1 = ws.Cells[(spRow), spColumn + 1];
            crc1.Font.Bold = true;
            crc1.Interior.Color = ColorTranslator.ToOle(Color.LightBlue);

            spRow++;

            ws.Cells[(spRow), spColumn] = "Positives";
            Excel.Range crc2 = ws.Cells[(spRow), spColumn];
            crc2.Font.Bold = true;
            crc2.Font.Color = ColorTranslator.ToOle(zalvitec.Properties.Settings.Default.PosColor);

            ws.Cells[(spRow), spColumn + 1] = positiveCount;
            Excel.Range crc3 = ws.Cells[(spRow), spColumn + 1];
            crc3.Font.Bold = true;
            // The chained assignment gives the count cell and its label the same setting colour.
            crc3.Font.Color = crc2.Font.Color = ColorTranslator.ToOle(zalvitec.Properties.Settings.Default.PosColor);

            spRow++;

            ws.Cells[(spRow), spColumn] = "Neutrals";
            Excel.Range crc4 = ws.Cells[(spRow), spColumn];
            crc4.Font.Bold = true;
            crc4.Font.Color = ColorTranslator.ToOle(zalvitec.Properties.Settings.Default.NeutColor);

            ws.Cells[(spRow), spColumn + 1] = neutralCount;
            Excel.Range crc5 = ws.Cells[(spRow), spColumn + 1];
            crc5.Font.Bold = true;
            crc5.Font.Color = crc4.Font.Color = ColorTranslator.ToOle(zalvitec.Properties.Settings.Default.NeutColor);

            spRow++;

            ws.Cells[(spRow), spColumn] = "Negatives";
            Excel.Range crc6 = ws.Cells[(spRow), spColumn];
            crc6.Font.Bold = true;
            crc6.Font.Color = ColorTranslator.ToOle(zalvitec.Properties.Settings.Default.NegColor);

            ws.Cells[(spRow), spColumn + 1] = negativeCount;
            Excel.Range crc7 = ws.Cells[(spRow), spColumn + 1];
            crc7.Font.Bold = true;
            crc7.Font.Color = crc6.Font.Color = ColorTranslator.ToOle(zalvitec.Properties.Settings.Default.NegColor);

            // chart
            Excel.ChartObjects chartObj = (Excel.ChartObjects)ws.ChartObjects();
            // The chart is placed at left 480, top 50, with a size of 255×200 points, to the right
            // of the four table columns.
            Excel.ChartObject myChart = chartObj.Add(480, 50, 255, 200);

            Excel.Chart ch = myChart.Chart;
            ch.ChartType = Excel.XlChartType.xlPie;
            ch.HasTitle = true;

            myChart.Border.LineStyle = Excel.XlLineStyle.xlLineStyleNone;
            ch.ChartTitle.Font.Color = ColorTranslator.ToOle(Color.Gray);

            // Add a Series
            dynamic usedSeries = ch.SeriesCollection();
            Excel.Series cSeries = (Excel.Series)usedSeries.NewSeries();
            cSeries.Name = "Keyword Sentiment Total";
            // spRow now points at the Negatives row, so spRow-2..spRow covers the Positives,
            // Neutrals and Negatives rows, in that order, for both the category labels and the
            // values.
            cSeries.XValues = ws.Range[ws.Cells[spRow - 2, spColumn], ws.Cells[spRow, spColumn]];
            cSeries.Values = ws.Range[ws.Cells[spRow - 2, spColumn + 1], ws.Cells[spRow, spColumn + 1]];
            // A pie chart has no axes, and Excel fails the Axes call on one.
            Excel.Axis valueAxis = ch.ChartType == Excel.XlChartType.xlPie ? null : ch.Axes(Excel.XlAxisType.xlValue, Excel.XlAxisGroup.xlPrimary) as Excel.Axis;

            // Each slice shows only its percentage. The names appear in the legend instead.
            cSeries.ApplyDataLabels(
                LegendKey: true,
                AutoText: true,
                HasLeaderLines: false,
                ShowSeriesName: false,
                ShowCategoryName: false,
                ShowValue: false,
                ShowPercentage: true
                );

            ch.Legend.Position = Excel.XlLegendPosition.xlLegendPositionBottom;

            // Legend entries follow the series order Positives, Neutrals, Negatives, so entries
            // 1–3 take the positive, neutral and negative setting colours.
            ch.Legend.LegendEntries(1).LegendKey.Interior.Color = ColorTranslator.ToOle(zalvitec.Properties.Settings.Default.PosColor);
            ch.Legend.LegendEntries(2).LegendKey.Interior.Color = ColorTranslator.ToOle(zalvitec.Properties.Settings.Default.NeutColor);
            ch.Legend.LegendEntries(3).LegendKey.Interior.Color = ColorTranslator.ToOle(zalvitec.Properties.Settings.Default.NegColor);


            ws.Range["F20"].Select();

            // When no keyword entry parsed, the headers, zero totals and chart are still written,
            // and the title is replaced with the red warning.
            if (!sentenceParts.Any())
            {
                range.Font.Italic = true;
                range.Font.Size = 16;
                range.Value = "No keywords detected, please check if you have keywords detection turned on!";
                range.Font.Color = ColorTranslator.ToOle(Color.Red);
            }
        }
    }
}
