/*
 * Writes entity-extraction results into Excel, either on a new sheet or starting at the current
 * selection. It lays out a title row, a header row, and then one row per document. Each document
 * row holds the source text, followed by pairs of entity text and keyword type sorted by keyword
 * type. After the rows are filled, it merges the title and header across the widest row. If no
 * entity exists at all, it writes a merged notice instead of the table.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using jalsavel.Api.DTO;
using System.Threading;

namespace zalvitec
{
    public partial class ThisAddIn
    {      
        public void CopyExtractionToNewWorkSheet(List<DocumentResult> results, bool paste = false)
        {
            // The header row is tracked here so the merges after the loop can find it; the title
            // always sits one row above it.
            var i = 2;
            var rowIndx = 2;
            var columnIndx = 1;
            var numberOfColumns = 1;
            var maxSentenceColumns = 0;
            Worksheet solutionSheet = null;    
          
            if (paste == false)
            {                
                solutionSheet = Application.Sheets.Add();
                solutionSheet.Name = GetNewSheetName("Analysis");
                solutionSheet.Activate();
            }
            else
            {
                // In paste mode, the selection's top-left cell receives the title, and the header
                // goes one row below it.
                solutionSheet = (Worksheet)Globals.ThisAddIn.Application.ActiveSheet;
                var rng = (Range)Globals.ThisAddIn.Application.Selection;
                rowIndx = rng.Row + 1;
                columnIndx = rng.Column;
                numberOfColumns = rowIndx;
                i = rowIndx;             
            }

            var thousandsSeparator = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            var customFormat = "0"+ thousandsSeparator +"00";
            // This range is a single cell, the title's anchor; the wider merge across all entity
            // columns happens after the loop.
            var rangeD = solutionSheet.Range[solutionSheet.Cells[rowIndx - 1, columnIndx], solutionSheet.Cells[rowIndx - 1, columnIndx]];
            rangeD.Merge();
            rangeD.Font.Bold = true;
            rangeD.Font.Size = 16;
            rangeD.Value = "Extracted entities [" + results.Count.ToString() + " documents]";
            rangeD.Interior.Color = ColorTranslator.ToOle(Color.LightBlue);
            rangeD.HorizontalAlignment = XlHAlign.xlHAlignCenter;


            // DefaultIfEmpty leaves one null element when no document has entities, so the check
            // below looks for a non-null entry rather than for emptiness.
            var result = results.Where(a => a.Entities != null).SelectMany(a => a.Entities).DefaultIfEmpty().ToList();
            
            if (result != null && result.Any(a=>a != null))
            {
                solutionSheet.Cells[rowIndx, columnIndx] = "Source Text";
                solutionSheet.Cells[rowIndx, columnIndx + 1] = "Detected entities";

                var rngX = (Range)solutionSheet.Cells[rowIndx, columnIndx + 1];
                rngX.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                rngX.Interior.Color = ColorTranslator.ToOle(Color.Wheat);
                rngX.Font.Bold = true;

                var rng = (Range)solutionSheet.Cells[rowIndx, columnIndx];
                rng.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                rng.Interior.Color = ColorTranslator.ToOle(Color.Wheat);
                rng.Font.Bold = true;
                rng.ColumnWidth = 70;

                var j = 1;
                var y = 1;

                // Every document gets a row, including those without entities, so row count equals
                // results.Count.
                foreach (var sol in results)
                {                    
                    solutionSheet.Cells[rowIndx + y, columnIndx] = sol.InputText;
                    solutionSheet.Cells[rowIndx + y, columnIndx].Interior.Color = ColorTranslator.ToOle(Color.WhiteSmoke);

                    if (sol.Entities != null && sol.Entities.Any())
                    {
                        // Each entity writes text at j, type at j+1 and a blank at j+2, then
                        // advances j by two, so the next entity's text overwrites that blank. With
                        // columnIndx 1 and two entities, the columns are B text, C type, D text, E
                        // type and F blank.
                        foreach (var en in sol.Entities.OrderBy(a => a.KeywordType))
                        {
                            solutionSheet.Cells[rowIndx + y, columnIndx + j] = en.Text;     
                            solutionSheet.Cells[rowIndx + y, columnIndx + j].ColumnWidth = 15;
                            solutionSheet.Cells[rowIndx + y, columnIndx + j + 1] = en.KeywordType;
                            solutionSheet.Cells[rowIndx + y, columnIndx + j + 1].ColumnWidth = 15;
                            solutionSheet.Cells[rowIndx + y, columnIndx + j + 1].Interior.Color = ColorTranslator.ToOle(Color.Silver);
                            solutionSheet.Cells[rowIndx + y, columnIndx + j + 2] = " ";
                            j = j + 2;
                        }                        
                    }
                    else
                    {
                        // A document without entities still gets a blank cell next to its source
                        // text.
                        solutionSheet.Cells[rowIndx + y, columnIndx + j] = " ";
                    }

                    // After the inner loop, j equals 1 + 2 × entity count (5 for two entities),
                    // which is the last type column relative to columnIndx.
                    if (j > maxSentenceColumns)
                        maxSentenceColumns = j;

                    y++;
                    j = 1;
                    numberOfColumns++;
                }

                // With a widest row of two entities, the title merges columns A through E and the
                // "Detected entities" header merges B through E.
                var rangeO = solutionSheet.Range[solutionSheet.Cells[i - 1, columnIndx], solutionSheet.Cells[i - 1, columnIndx + maxSentenceColumns - 1]];
                rangeO.Merge();
                
                var rangeO1 = (Range)solutionSheet.Range[solutionSheet.Cells[i, columnIndx + 1], solutionSheet.Cells[i, columnIndx + maxSentenceColumns - 1]];
                rangeO1.Merge();    
                
            } else
            {
                // With no entities, the title and the header row are each merged over five
                // columns, and the header text is replaced by the notice.
                var rangeR = solutionSheet.Range[solutionSheet.Cells[rowIndx - 1, columnIndx], solutionSheet.Cells[rowIndx - 1, columnIndx + 4]];
                rangeR.Merge();
                
                var rangeR1 = solutionSheet.Range[solutionSheet.Cells[rowIndx, columnIndx], solutionSheet.Cells[rowIndx, columnIndx + 4]];
                rangeR1.Merge();
                rangeR1.Value = "No entities were detected!";                
                rangeR1.Font.Italic = true;
            }
        }
    }
}
