/*
 * Builds an Excel report of per-document categorisation results: an auto-category block and a
 * user-category block, each switched on by a setting, followed by two footnote lines. The method
 * may first show an options dialog and stops if it is not confirmed. It then either adds a fresh
 * sheet or writes beside the current selection on the active sheet. Each block collects the
 * distinct category names scoring at or above that block's minimum, writes one Category/Strength
 * column pair per name, and fills one row per document. A running row counter, nextResultsRow,
 * carries the end of one block into the placement of the next block and of the footnotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drawing = System.Drawing;
using Excel = Microsoft.Office.Interop.Excel;
using Windows = System.Windows.Forms;
using jalsavel.Api.DTO;

namespace zalvitec
{
    /// <summary>
    /// Write Analysing info to Excel-sheet
    /// </summary>
    public partial class ThisAddIn
    {
        /// <summary>
        /// When paste is true the report is anchored at the active cell of the active sheet instead
        /// of a new sheet. The document count in each title includes results whose category list is
        /// null, although those results get no row.
        /// </summary>
        public void CopyCategorisationToNewWorkSheet(List<DocumentResult> results,bool paste=false)
        {
            // The dialog is skipped when DoNotShowCatOptions is set. Every setting used below is
            // read only after the dialog has closed.
            if (!zalvitec.Properties.Settings.Default.DoNotShowCatOptions)
            {
                using FormCategoryOptions optionsForm = new FormCategoryOptions(!Properties.Settings.Default.ShowAutoCats, !Properties.Settings.Default.ShowUserCats);
                Windows.DialogResult result = optionsForm.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                }
                else
                {
                    // Any result other than OK returns before a sheet is added or written to.
                    return;
                }
            }
            
            // These defaults suit a new sheet: title on row 1, headers on row 2, data from column
            // A. nextResultsRow starts on the title row and grows by one for each document
            // written.
            int nextRow = 2;
            int startCol = 1;
            int nextResultsRow = 1;
            bool foundCats = false;
            Excel.Worksheet newWorkSheet = null;
                                        
            /* generate new sheet */
            if (!paste)
            {
                /* insert new work-sheet */
                newWorkSheet = Application.Sheets.Add();
                newWorkSheet.Name = GetNewSheetName("Analysis");
                newWorkSheet.Activate();
            }
            else
            {
                // In paste mode the selected row holds the title, the header goes one row below
                // it, and the block starts at the selected column. nextResultsRow starts at the
                // header row here, one row lower than on a new sheet.
                newWorkSheet = Globals.ThisAddIn.Application.ActiveSheet;
                // Insert analytical data in "new" vicinity

                var c = Globals.ThisAddIn.Application.Selection;
                nextRow = c.Row + 1;
                startCol = c.Column;
                nextResultsRow = nextRow;
            }

            /* get decimal format */
            // NumberFormat takes Excel's invariant syntax, where "." is the decimal mark in every
            // culture; Excel still shows scores with the culture's separator, e.g. "0,45".
            String decFormat = "0.00";

            List<Category> cats = new List<Category>();
            // Documents with null AutoCategories are skipped. cats keeps every category entry from
            // all documents whose score meets AutoCatMinScore, duplicates included, and only the
            // distinct names below become columns.
            var allCategories = results.Where(a => a.AutoCategories != null).SelectMany(a => a.AutoCategories);
            if(allCategories!=null)
                cats = allCategories.Where(a => a.Score >= Properties.Settings.Default.AutoCatMinScore).ToList();

            /* collect the unique category names */
            List<string> autoCatIdentifier = cats != null && cats.Any() ? cats?.GroupBy(a => a.CategoryName).DefaultIfEmpty().Select(a => a.Key).OrderBy(a => a).ToList() : new List<string>();
            
            /* get the required width for the sheet */
            int columnWidth = autoCatIdentifier.Count() + startCol;
            if (columnWidth < 4) columnWidth = 4;

            if (zalvitec.Properties.Settings.Default.ShowAutoCats)
            {
                /* width of analysis title */
                Excel.Range mergeTitle = newWorkSheet.Range[newWorkSheet.Cells[nextRow - 1, startCol], newWorkSheet.Cells[nextRow - 1, startCol + 4]];
                // The title first spans five columns, startCol to startCol+4. When categories
                // exist it is merged again further down to cover every column pair.
                mergeTitle.Merge();
                mergeTitle.Font.Bold = true;
                mergeTitle.Font.Size = 16;
                // The title names the block, adds a Twitter-mode marker when that setting is on,
                // and shows the total number of results passed in.
                mergeTitle.Value = "Auto Categories " + (zalvitec.Properties.Settings.Default.TwitterMode ? " - Twitter mode " : "") + "[" + results.Count().ToString() + " documents]";
                mergeTitle.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightBlue);
                mergeTitle.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                // Headers and data rows are written only when at least one category passed the
                // threshold. Otherwise a single italic notice takes their place.
                if (cats != null && cats.Any())
                {
                    newWorkSheet.Cells[nextRow, startCol] = "Source Text";
                    Excel.Range all = newWorkSheet.Cells[nextRow, startCol];
                    all.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                    all.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightGray);
                    all.Font.Bold = true;
                    all.ColumnWidth = 70;

                    /* print categories names as headers */
                    int b = 1;
                    int x = 1;
                    // Each distinct name takes two columns: the name at startCol+b and the score
                    // at startCol+b+1, with b stepping 1, 3, 5, ... So two names use columns
                    // startCol+1 to startCol+4.
                    foreach (var c in autoCatIdentifier)
                    {
                        // Header cells carry a running number rather than the category name; the
                        // names appear in the data cells.
                        newWorkSheet.Cells[nextRow, startCol + b] = "Category " + x.ToString();
                        Excel.Range range = newWorkSheet.Cells[nextRow, startCol + b];
                        range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightGray);
                        range.Font.Bold = true;
                        range.ColumnWidth = 20;

                        newWorkSheet.Cells[nextRow, startCol + b + 1] = "Strength";
                        Excel.Range range2 = newWorkSheet.Cells[nextRow, startCol + b + 1];
                        range2.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightGray);
                        range2.Font.Bold = true;
                        range2.ColumnWidth = 10;
                        // Records that the auto header, and with it the sheet's filter, was
                        // written, so the user block does not add a second filter.
                        foundCats = true;
                        b = b + 2;
                        x += 1;
                    }
                    // For n names the last column is startCol + 2n, the Strength column of the nth
                    // name, so the merged title and the filter range match the header width. With
                    // 3 names and startCol 1 they span columns A to G.
                    Excel.Range mySelection = newWorkSheet.Range[newWorkSheet.Cells[nextRow - 1, startCol], newWorkSheet.Cells[nextRow - 1, startCol + autoCatIdentifier.Count() * 2]];
                    mySelection.Merge();
                    /* make header filterable  */
                    Excel.Range headerRange = newWorkSheet.Range[newWorkSheet.Cells[nextRow, startCol], newWorkSheet.Cells[nextRow, autoCatIdentifier.Count() * 2 + startCol]];
                    // Turns the header row into an AutoFilter so each column can be filtered in
                    // Excel.
                    headerRange.AutoFilter(1, Type.Missing, Excel.XlAutoFilterOperator.xlAnd, Type.Missing, true);

                    /* reform the data for better visibilty and categorization */
                    b = 1;
                    int cu = 1;
                    // One row per document with non-null AutoCategories, written at nextRow+cu in
                    // list order. Columns follow the sorted name list, so every row lines up with
                    // the header.
                    foreach (var res in results.Where(a => a.AutoCategories != null))
                    {
                        newWorkSheet.Cells[nextRow + cu, startCol] = res.InputText;
                        newWorkSheet.Cells[nextRow + cu, startCol].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.WhiteSmoke);

                        /* get all cats for searched */
                        foreach (var cat in autoCatIdentifier)
                        {
                            // The score threshold is applied again per document, and names are
                            // compared lower-cased. When several entries match, only the first
                            // one's name and score are written.
                            var catsFound = res.AutoCategories.Where(s => s.CategoryName.ToLower() == cat.ToLower() && s.Score >= Properties.Settings.Default.AutoCatMinScore);
                            if (catsFound != null && catsFound.Any())
                            {
                                newWorkSheet.Cells[nextRow + cu, startCol + b] = catsFound.First().CategoryName;
                                newWorkSheet.Cells[nextRow + cu, startCol + b + 1].Value = catsFound.First().Score;
                                newWorkSheet.Cells[nextRow + cu, startCol + b + 1].NumberFormat = decFormat;
                            }
                            else
                            {
                                // For a missing category a space fills the name cell and the
                                // Strength cell stays empty.
                                newWorkSheet.Cells[nextRow + cu, startCol + b] = " ";
                            }

                            b = b + 2;
                        }
                        cu += 1;
                        // b goes back to 1 so the next document's pairs start again in the first
                        // category column.
                        b = 1;
                        // Advances the shared counter that later places the user block and the
                        // footnotes.
                        nextResultsRow += 1;
                    }
                }
                else
                {
                    Excel.Range autoCatNotFoind = newWorkSheet.Range[newWorkSheet.Cells[nextRow, startCol], newWorkSheet.Cells[nextRow, startCol + 4]];
                    autoCatNotFoind.Merge();
                    autoCatNotFoind.Value = "No auto categories were detected!";
                    autoCatNotFoind.Font.Italic = true;
                }
            }
            /* append user-categorization to analytical data*/
            if (zalvitec.Properties.Settings.Default.ShowUserCats)
            {
                // Mirrors the auto selection: documents with null UserCategories are skipped and
                // entries below UserCatMinScore are dropped.
                var userCats = results.Where(a => a.UserCategories != null).SelectMany(a => a.UserCategories).Where(a => a.Score>=Properties.Settings.Default.UserCatMinScore);
                
                /* collect the unique category names */
                var userCatIdentifier = userCats != null ? userCats?.GroupBy(a => a.CategoryName).Select(a => a.Key).OrderBy(a => a).ToList() : new List<string>();
                columnWidth = userCatIdentifier.Count() + startCol;
                if (columnWidth < 4) columnWidth = 4;
                if (Properties.Settings.Default.ShowAutoCats)
                {
                    // After an auto block the user title is placed five rows below the counter. On
                    // a new sheet with 3 documents written, nextResultsRow is 4, so the user title
                    // lands on row 9 and its header on row 10. If the auto block wrote no rows,
                    // the counter was not advanced before this gap.
                    nextResultsRow += 5;
                }
                // The user header row sits directly below the user title.
                nextRow = nextResultsRow + 1;
                /* print title */
                Excel.Range userTitle = newWorkSheet.Range[newWorkSheet.Cells[nextResultsRow, startCol], newWorkSheet.Cells[nextResultsRow, startCol + 4]];
                userTitle.Merge();
                userTitle.Font.Bold = true;
                userTitle.Font.Size = 16;
                userTitle.Value = "User Categories " + (zalvitec.Properties.Settings.Default.TwitterMode ? " - Twitter mode " : "") + "[" + results.Count().ToString() + " documents]";
                userTitle.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightBlue);
                userTitle.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                // Without any qualifying user category only the italic notice is written.
                if (userCats != null && userCats.Any())
                {
                    newWorkSheet.Cells[nextRow, startCol] = "Source Text";
                    Excel.Range all = newWorkSheet.Cells[nextRow, startCol];
                    all.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                    all.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightGray);
                    all.Font.Bold = true;
                    all.ColumnWidth = 50;

                    int b = 1;
                    int x = 1;
                    foreach (var c in userCatIdentifier)
                    {
                        newWorkSheet.Cells[nextRow, startCol + b] = "Category " + x.ToString();
                        Excel.Range range = newWorkSheet.Cells[nextRow, startCol + b];
                        range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightGray);
                        range.Font.Bold = true;
                        range.ColumnWidth = 20;

                        newWorkSheet.Cells[nextRow, startCol + b + 1] = "Strength";
                        Excel.Range range2 = newWorkSheet.Cells[nextRow, startCol + b + 1];
                        range2.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightGray);
                        range2.Font.Bold = true;
                        range2.ColumnWidth = 10;
                        b = b + 2;
                        x += 1;
                    }
                    // Widens the merged user title to the last Strength column, startCol + 2n.
                    Excel.Range mySelection = newWorkSheet.Range[newWorkSheet.Cells[nextRow-1, startCol], newWorkSheet.Cells[nextRow-1, startCol + userCatIdentifier.Count() * 2]];
                    mySelection.Merge();
                    /* make header filterable  */
                    if (!foundCats)
                    {
                        // A worksheet holds a single AutoFilter range, so the user header is made
                        // filterable only when no auto header took it.
                        Excel.Range headerRange = newWorkSheet.Range[newWorkSheet.Cells[nextRow, startCol], newWorkSheet.Cells[nextRow, userCatIdentifier.Count() * 2 + startCol]];
                        headerRange.AutoFilter(1, Type.Missing, Excel.XlAutoFilterOperator.xlAnd, Type.Missing, true);
                    }
                    b = 1;
                    int w = 1;
                    // One row per document with non-null UserCategories, starting one row below
                    // the user header.
                    foreach (var res in results.Where(a => a.UserCategories != null))
                    {
                        newWorkSheet.Cells[nextRow + w, startCol] = res.InputText;
                        newWorkSheet.Cells[nextRow + w, startCol].Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.WhiteSmoke);

                        /* get all cats for searched */
                        foreach (var cat in userCatIdentifier)
                        {
                            // Same lookup as the auto block: lower-cased names, UserCatMinScore
                            // reapplied, first match only.
                            var catsFound = res.UserCategories.Where(s => s.CategoryName.ToLower() == cat.ToLower() && s.Score >= Properties.Settings.Default.UserCatMinScore);
                            if (catsFound != null && catsFound.Any())
                            {
                                newWorkSheet.Cells[nextRow + w, startCol + b] = catsFound.First().CategoryName;
                                newWorkSheet.Cells[nextRow + w, startCol + b + 1].Value = catsFound.First().Score;
                                newWorkSheet.Cells[nextRow + w, startCol + b + 1].NumberFormat = decFormat;
                            }
                            else
                            {
                                newWorkSheet.Cells[nextRow + w, startCol + b] = " ";
                            }

                            b = b + 2;
                        }
                        w += 1;
                        b = 1;
                        // Moves the counter past this row so the footnotes are placed below the
                        // user data.
                        nextResultsRow += 1;
                    }
                }
                else
                {
                    Excel.Range userCatNotFound = newWorkSheet.Range[newWorkSheet.Cells[nextRow, startCol], newWorkSheet.Cells[nextRow, startCol + 4]];
                    userCatNotFound.Merge();
                    userCatNotFound.Value = "No user categories were detected!";
                    userCatNotFound.Font.Italic = true;
                }
            }
            /* add disclaimer */
            nextResultsRow += 5;
            Excel.Range disclaimer = newWorkSheet.Range[newWorkSheet.Cells[nextResultsRow, startCol], newWorkSheet.Cells[nextResultsRow, startCol + 4]];
            disclaimer.Merge();
            // Each threshold is printed with two decimals, so 0.3 shows as 0.30. When both blocks
            // are on, " |" joins the two parts into one sentence.
            string cu1 = Properties.Settings.Default.ShowAutoCats ? "Auto Categories with min. strength: " + Properties.Settings.Default.AutoCatMinScore.ToString("0.00") : "";
            if (Properties.Settings.Default.ShowAutoCats && Properties.Settings.Default.ShowUserCats)
                cu1 += " |";
            string cu2 = Properties.Settings.Default.ShowUserCats ? "User Categories with min.strength: " + Properties.Settings.Default.UserCatMinScore.ToString("0.00") : "";
            disclaimer.Value = "* " + cu1 + cu2 + " are displayed!";
            disclaimer.Font.Italic = true;
            // The second footnote sits directly below the first, over the same five-column width.
            Excel.Range disclaimer2 = newWorkSheet.Range[newWorkSheet.Cells[nextResultsRow + 1, startCol], newWorkSheet.Cells[nextResultsRow + 1, startCol + 4]];
            disclaimer2.Merge();
            disclaimer2.Value = "** Display settings can be adjusted in 'Service Setting'";
            disclaimer2.Font.Italic = true;

            /* clean up */
            ((Excel.Worksheet)newWorkSheet).Range["A2"].Select();
        }
    }
}
