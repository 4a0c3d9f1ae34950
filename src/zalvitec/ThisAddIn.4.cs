/*
 * Acts on the active Excel workbook in three ways: it selects a source cell after checking its
 * text, draws a list of sentence parts as a word-cloud picture on a worksheet, and pastes the
 * current clipboard into a new analysis sheet. The word-cloud path reuses one fixed sheet while an
 * analysis is in progress and otherwise adds a new, uniquely named sheet. It then weights the
 * words, groups them by English stem, and renders the control off screen into an image.
 * CopyToNewWorkSheet pastes whatever the clipboard holds and clears the clipboard afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools;
using jalsavel.Api;
using static jalsavel.Api.APIConfiguration;
using jalsavel.Api.DTO;
using zalvitec.Properties;
using zalvitec.WordCloud.Base;
using zalvitec.WordCloud.Base.Controls;
using zalvitec.WordCloud.Base.TextAnalyses.Processing;
using zalvitec.WordCloud.Base.TextAnalyses.Stemmers;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;
using Word = zalvitec.WordCloud.Base.TextAnalyses.Processing.Word;
using Font = System.Drawing.Font;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace zalvitec
{
    public partial class ThisAddIn
    {
        // 1st step of activation -> scrolling to target cell
        public void SelectCell(ExcelSourceCellIdent targetCell)
        {
            // The as-cast turns a chart sheet or any non-worksheet into null, and then nothing is
            // selected.
            var sheet = Application.ActiveSheet as Worksheet;

            if (sheet == null)
                return;

            var cellToCheck = (Range)sheet.Range[sheet.Cells[targetCell.Row, targetCell.Column], sheet.Cells[targetCell.Row, targetCell.Column]];

            // The match ignores case, so "Price" and "price" both count; if the cell's text has
            // changed since analysis, the selection is skipped.
            if (cellToCheck.Text.ToLower() == targetCell.Text.ToLower())
            {
                cellToCheck.Select();
            }
        }


        public void CopyTagCloudToNewWorkSheet(List<SentencePart> wordList)
        {
            Worksheet asheet = null;
            if (AnalysisPane.AnalysisInProgress)
            {
                // During an analysis, each refresh overwrites this single sheet instead of adding
                // one new sheet per refresh.
                asheet = (Worksheet)FindSheetByName("Word Cloud #current#");
                
                if (asheet != null)
                {
                    asheet.Cells.ClearContents();
                    asheet.Cells.ClearComments();
                    asheet.Cells.ClearFormats();
                    // Failures while removing earlier pictures are swallowed so the rest of the
                    // redraw still runs.
                    try
                    {
                        foreach (Shape s in asheet.Shapes)
                        {
                            s.Delete();
                        }
                    }
                    catch { }
                }
                else
                {
                    asheet = Application.Sheets.Add();
                    asheet.Name = "Word Cloud #current#";
                }
            }
            else
            {
                asheet = Application.Sheets.Add();
                asheet.Name = GetNewSheetName("Word Cloud");
            }

            asheet.Activate();

            // An empty list produces only a red message in merged A1:M1 and no picture.
            if (!wordList.Any())
            {
                var range = (Range) asheet.Range["A1", "M1"];
                range.Merge();
                range.Font.Italic = true;
                range.Font.Size = 16;
                range.Value = "No words detected, please check if you have keywords/themes/entities detection turned on!";
                range.Font.Color =
                    ColorTranslator.ToOle(System.Drawing.Color.Red);
                range.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                ((Range)asheet.Range["A20"]).Select();
                return;
            }

            try
            {
                using CloudControl control = new CloudControl();
                control.WeightedWords = new List<IWord>();

                using Font font = new Font("", 12, FontStyle.Regular);
                control.Font = font;
                control.MinFontSize = Settings.Default.WordCloudFontMin;
                control.MaxFontSize = Settings.Default.WordCloudFontMax;
                // Keeps the maximum above the minimum; for example, settings of min 20 and max 12
                // become max 21.
                if (control.MinFontSize >= control.MaxFontSize) control.MaxFontSize = control.MinFontSize + 1;
                control.Width = 1000;
                control.Height = 600; 
                IWordStemmer stem = ByLanguageFactory.GetStemmer(Language.EnglishTxt);
                List<IWord> words = new List<IWord>();
                // At most 1000 parts are used, taken in ascending order of absolute sentiment; a
                // repeated text adds to the first entry's count instead of creating a new word.
                foreach (SentencePart word in wordList.OrderBy(a => Math.Abs(a.SentimentValue)).Take(1000))
                {
                    IWord par = words.Where(a => a.Text == word.Text).FirstOrDefault();
                    if (par != null)
                    {
                        // Repeats stop adding weight once the count passes 10, or passes 3 for
                        // words whose Sentiment is 2.
                        if (par.Sentiment == 2 && par.Occurrences > 3) { continue; }
                        if (par.Occurrences > 10) { continue; }
                        // Each repeat adds 1 + magnitude × 10; with magnitude 0.5 a count of 4
                        // becomes 10.
                        double newCount = par.Occurrences + (1 * (1 + (word.Magnitude * 10)));
                        words.Where(a => a.Text == word.Text).FirstOrDefault().Occurrences = (int)newCount;
                    }
                    else
                    {
                        // The first weight is |sentiment × 10| × (1 + magnitude × 10), truncated
                        // to an int; for sentiment −0.3 and magnitude 0.2 that is 3 × 3 = 9, and a
                        // sentiment of 0 gives 0.
                        double newCount = Math.Abs(word.SentimentValue * 10) * (1 + (word.Magnitude * 10));
                        words.Add(new Word(word.Text, (int)newCount, word.Score, word.SentimentValue));
                    }
                }

                // Words sharing an English stem are merged into one group and then ordered by
                // occurrences.
                var groupedWords = words.GroupByStem(stem);
                var weightedWords = groupedWords.SortByOccurences().AsEnumerable().Cast<IWord>().ToList();
                // A setting of 1 gives a spiral layout; any other value gives a horizontal one.
                control.LayoutType = Settings.Default.WordCloudType == 1 ? LayoutType.Spiral : LayoutType.Horizontal;

                control.WeightedWords = weightedWords;

                // Refresh and Invalidate lay out the new words before the control is drawn to the
                // bitmap.
                control.Refresh();
                control.Invalidate();

                // The control is drawn off screen into a bitmap, saved as a uniquely named
                // temporary PNG, and inserted as a picture sized to the control. The picture is
                // saved with the workbook, so the file is deleted then.
                using (var bitmap = new Bitmap(control.Size.Width, control.Size.Height))
                {
                    control.DrawToBitmap(bitmap, new Rectangle(new Point(0, 0), bitmap.Size));
                    string file = Path.GetTempPath() + System.Guid.NewGuid().ToString().Replace("-", "") + ".png";
                    bitmap.Save(file, System.Drawing.Imaging.ImageFormat.Png);
                    asheet.Shapes.AddPicture(file, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue, 0, 0, control.Width, control.Height);
                    File.Delete(file);
                }

                // The note is written into merged rows 40 to 43 across columns 1 to 20.
                Range fotnenote = asheet.Range[asheet.Cells[40, 1],
                    asheet.Cells[43, 20]];
                fotnenote.Rows.Merge();
                fotnenote.Value =
                    "* Word size is driven by its sentiment and number of occurrences, it contains Keywords, Themes and Entities (this can be turned on/off selectively). You can also further configure the word cloud in 'Service Settings'";
                fotnenote.Font.Italic = true;
            }
            catch (Exception ex)
            {
                // On any error, the message and stack trace go to a new temporary log file and a
                // message box, and the sheet keeps whatever was written before the failure.
                string file = Path.GetTempPath() + "JALSAVEL_LOG_" + System.Guid.NewGuid().ToString().Replace("-", "") + ".txt";
                System.IO.File.AppendAllText(file, ex.Message + ex.StackTrace);
                System.Windows.Forms.MessageBox.Show(ex.Message, "Word cloud error");
            }

        }

        public void CopyToNewWorkSheet()
        {
            Worksheet sheet = Application.Sheets.Add();
            sheet.Activate();

            // Pastes the clipboard into the selection on the newly activated sheet, with formats
            // included.
            Application.Selection.PasteSpecial(Microsoft.Office.Interop.Excel.XlPasteType.xlPasteAll);
            // Sentiment colours are applied to the pasted range while it is still the selection.
            AnalysisUtil.ApplyPastedSentimentColors(Application.Selection);

            sheet.Name = GetNewSheetName("Analysis");

            ((Range)sheet.Range["A1"]).Select();
            // Clearing the clipboard stops the same analysis from being pasted again.
            System.Windows.Forms.Clipboard.Clear();
        }
    }
}
