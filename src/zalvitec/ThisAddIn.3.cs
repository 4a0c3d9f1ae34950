/*
 * Runs one of three batch jobs over the cells selected in Excel: analysis, categorization or
 * extraction. Each method first gathers the visible, non-blank cell texts with their row and
 * column, then sends them one at a time to its AnalysisUtil call. Failed or empty answers are
 * reduced to a status string, and the pane is updated after every item. Calls are spaced by a
 * configured interval. All three share AnalysisPane's CancelLoading and AnalysisInProgress flags
 * and AnalysisThread, and each ends by clearing AnalysisInProgress and handing its list to the
 * pane's matching final display.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Excel = Microsoft.Office.Interop.Excel;
using Office = Microsoft.Office.Core;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Microsoft.Office.Tools;
using jalsavel.Api;
using jalsavel.Api.DTO;
using static jalsavel.Api.APIConfiguration;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static System.Environment;

namespace zalvitec
{
    public sealed partial class ThisAddIn
    {
        /// <summary>
        /// Reads the selection, builds one DocumentResult per gathered text through
        /// AnalysisUtil.Analyse and shows them in the pane; the other two methods below follow the
        /// same steps.
        /// </summary>
        public void RunAnalysisThread()
        {
            // Declared outside the try so that whatever was collected before a cancel or an error
            // still reaches ShowResults at the end.
            List<DocumentResult> result = new List<DocumentResult>();
            try
            {
                // The as cast gives null when the selection is not a cell range, for example a
                // shape; then nothing is gathered and the pane is shown an empty list.
                Excel.Range rangeCollection = Globals.ThisAddIn.Application.Selection as Excel.Range;
                // Counts consecutive visible blank cells and is reset to zero by every cell that
                // yields text.
                int noDataCount = 0;

                if (rangeCollection != null && rangeCollection.Cells.Count > 0)
                {
                    Globals.ThisAddIn.TaskPane.Visible = true;
                    int processPosition = 0;

                    List<ExcelSourceCellIdent> texts = new List<ExcelSourceCellIdent>();
                    // Phase one only reads cells; no request is sent until every text to process
                    // is in the list.
                    foreach (Excel.Range cell in rangeCollection.Cells)
                    {
                        // Rows hidden by a filter or by hand are skipped entirely and neither
                        // reset nor increase the blank count.
                        if (cell.EntireRow.Hidden == false)
                        {
                            // Text is the value as Excel displays it, so number formats apply and
                            // a column too narrow for a number can yield the displayed placeholder
                            // instead of the value.
                            string text = cell.Text;
                            if (!(string.IsNullOrEmpty(text)))
                            {
                                // Line breaks are removed without adding a space, so a cell
                                // showing "good" and "service" on two lines becomes "goodservice".
                                text = Regex.Replace(text, @"\r\n?|\n", "");
                            }

                            // Checked again because a cell holding only line breaks is empty after
                            // the replace and must count as blank.
                            if (!(string.IsNullOrEmpty(text)))
                            {
                                texts.Add(new ExcelSourceCellIdent() { Text = text, Column = cell.Column, Row = cell.Row });
                                noDataCount = 0;
                            }
                            else
                            {
                                noDataCount++;
                            }

                            // The warning is tied to reaching 1000 texts inside a selection of
                            // more than 10000 cells, such as a whole column, and shows once: the
                            // blanks after the 1000th text leave the count at 1000.
                            if (texts.Count == 1000 && noDataCount == 0 && rangeCollection.Cells.Count > 10000)
                            {
                                MessageBox.Show("You have selected a lot of cells, the analysis will continue until 10 000 items are processed!", "Warning");
                            }

                            // Collection stops once the list holds 10000 texts. This caps the
                            // number of requests sent in one run.
                            if (texts.Count >= 10000)
                            {
                                break;
                            }

                            // Stops after 201 blanks in a row, so a whole selected column with 50
                            // texts at the top ends 201 cells later instead of scanning about a
                            // million rows.
                            if (noDataCount > 200)
                            {
                                break;
                            }
                        }
                    }

                    // Phase two sends one request per gathered text in the order the cells were
                    // read.
                    foreach (ExcelSourceCellIdent text in texts)
                    {
                        // Cancel is checked only between items, so a request already under way is
                        // finished first; the flag is cleared so the next run does not stop at
                        // once.
                        if (AnalysisPane.CancelLoading)
                        {
                            AnalysisPane.CancelLoading = false;
                            AnalysisThread.Abort();
                            break;
                        }

                        DocumentResult response = new DocumentResult();
                        // Texts shorter than five characters after trimming are not sent: "  abc "
                        // trims to 3 and gets TextToShort without using a request.
                        if (text.Text.Trim().Length >= 5)
                        {
                            response = AnalysisUtil.Analyse(text.Text);
                        }
                        else
                        {
                            response.Status = (int)DocumentResultStatus.TextToShort;
                        }
                        // InputText keeps the untrimmed text, and the cell identity lets each
                        // result be tied back to its row and column.
                        response.InputText = text.Text;
                        response.ExcelSourceCellIdent = text;

                        // Both account errors end the whole run, because later requests would fail
                        // the same way; the failing item is not added to the results.
                        if (response.Status == (int)DocumentResultStatus.AuthenticationFailed)
                        {
                            MessageBox.Show(@"Authentication failed. Make sure you have correct API key and secret. " + NewLine + NewLine +
                                "If you don't have account, you can create free one at https://jalsavel.com",
                                "Authentication failed - jalsavel API",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            break;
                        }

                        if (response.Status == (int)DocumentResultStatus.TransactionLimitExceeded)
                        {
                            MessageBox.Show("Your transaction limit has been exceeded. Please check your account and top-up if required!",
                                "Transaction limit exceeded - jalsavel API",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            break;
                        }

                        // A failed status, or an Ok answer with a sentiment value of 0, becomes a
                        // row that only carries the status name, with all three lists emptied.
                        if (response.Status != (int)DocumentResultStatus.Ok || response.DocSentimentValue == 0)
                        {
                            response.DocSentimentPolarity = "";
                            // The numeric status is parsed back into the enum to get its name; an
                            // Ok with value 0 reads "Ok", and a number the enum does not define
                            // comes out as the number itself, such as "42".
                            response.DocSentimentResultString = ((DocumentResultStatus)Enum.Parse(typeof(DocumentResultStatus), response.Status.ToString())).ToString();
                            response.DocSentimentValue = 0;
                            response.Entities = new List<SentencePart>();
                            response.Keywords = new List<SentencePart>();
                            response.Themes = new List<SentencePart>();
                        }

                        // The counter counts items handled, including short and failed ones, so
                        // the pane reads, for example, "processing 3 of 120".
                        processPosition++;
                        string processInfo = "processing " + processPosition + " of " + texts.Count;
                        // Errors from the pane updates are dropped so the loop goes on with the
                        // next text.
                        try
                        {
                            AnalysisPane.UpdateProgressInfo(processInfo);
                        }
                        catch
                        {

                        }
                        result.Add(response);

                        try
                        {
                            // The growing list is passed on each item, so the pane receives all
                            // results so far, not only the newest one.
                            AnalysisPane.ShowProgressResults(result);
                        }
                        catch
                        {

                        }

                        // The pause follows every item, including short texts that sent no request
                        // and the last item; a setting of 2 waits 2000 ms, and 0 means no pause.
                        Thread.Sleep(zalvitec.Properties.Settings.Default.RequestIntervalSec * 1000);
                    }
                }
            }
            catch (ThreadAbortException) when (!AnalysisPane.AnalysisInProgress)
            {
                // The pane's cancel aborts this thread: the abort ends here, so the results so far
                // are shown below. A new run's abort, made while it is in progress, still ends it.
                Thread.ResetAbort();
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                // Other errors end the loop with a message; the results collected so far are still
                // shown below.
                MessageBox.Show(ex.Message, "Analysis error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Reached after a normal end, a break, a reset abort or another error; an abort that
            // is not reset passes through and skips these two lines.
            AnalysisPane.AnalysisInProgress = false;
            AnalysisPane.ShowResults(result);
        }

        /// <summary>
        /// Same gathering, cancel and pacing steps as RunAnalysisThread, but each text goes to
        /// AnalysisUtil.Categorize and the pane gets its categorization displays.
        /// </summary>
        public void RunCategorizationThread()
        {
            List<DocumentResult> result = new List<DocumentResult>();
            try
            {
                Excel.Range rangeCollection = Globals.ThisAddIn.Application.Selection as Excel.Range;
                int noDataCount = 0;

                if (rangeCollection != null && rangeCollection.Cells.Count > 0)
                {
                    Globals.ThisAddIn.TaskPane.Visible = true;
                    int processPosition = 0;

                    List<ExcelSourceCellIdent> texts = new List<ExcelSourceCellIdent>();
                    // Gathering is identical to the analysis run: hidden rows skipped, line breaks
                    // removed, at most 10000 texts, and a stop after 201 blanks in a row.
                    foreach (Excel.Range cell in rangeCollection.Cells)
                    {
                        if (cell.EntireRow.Hidden == false)
                        {
                            string text = cell.Text;
                            if (!(string.IsNullOrEmpty(text)))
                            {
                                text = Regex.Replace(text, @"\r\n?|\n", "");
                            }

                            if (!(string.IsNullOrEmpty(text)))
                            {
                                texts.Add(new ExcelSourceCellIdent() { Text = text, Column = cell.Column, Row = cell.Row });
                                noDataCount = 0;
                            }
                            else
                            {
                                noDataCount++;
                            }

                            if (texts.Count == 1000 && noDataCount == 0 && rangeCollection.Cells.Count > 10000)
                            {
                                MessageBox.Show("You have selected a lot of cells, the analysis will continue until 10 000 items are processed!", "Warning");
                            }

                            if (texts.Count >= 10000)
                            {
                                break;
                            }

                            if (noDataCount > 200)
                            {
                                break;
                            }
                        }
                    }

                    foreach (ExcelSourceCellIdent text in texts)
                    {
                        // Cancellation here uses the same CancelLoading flag and AnalysisThread as
                        // the analysis run.
                        if (AnalysisPane.CancelLoading)
                        {
                            AnalysisPane.CancelLoading = false;
                            AnalysisThread.Abort();
                            break;
                        }

                        DocumentResult response = new DocumentResult();
                        if (text.Text.Trim().Length >= 5)
                        {
                            // The five-character minimum applies here too, so short texts never
                            // reach Categorize.
                            response = AnalysisUtil.Categorize(text.Text);
                        }
                        else
                        {
                            response.Status = (int)DocumentResultStatus.TextToShort;
                        }
                        response.InputText = text.Text;
                        response.ExcelSourceCellIdent = text;

                        // An account error ends the categorization run before the failing item is
                        // added, as in the analysis run.
                        if (response.Status == (int)DocumentResultStatus.AuthenticationFailed)
                        {
                            MessageBox.Show(@"Authentication failed. Make sure you have correct API key and secret. " + NewLine + NewLine +
                                "If you don't have account, you can create free one at https://jalsavel.com",
                                "Authentication failed - jalsavel API",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            break;
                        }

                        if (response.Status == (int)DocumentResultStatus.TransactionLimitExceeded)
                        {
                            MessageBox.Show("Your transaction limit has been exceeded. Please check your account and top-up if required!",
                                "Transaction limit exceeded - jalsavel API",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            break;
                        }

                        // The reset again tests DocSentimentValue, so a categorized item with a
                        // value of 0 loses its entity, keyword and theme lists as well.
                        if (response.Status != (int)DocumentResultStatus.Ok || response.DocSentimentValue == 0)
                        {
                            response.DocSentimentPolarity = "";
                            response.DocSentimentResultString = ((DocumentResultStatus)Enum.Parse(typeof(DocumentResultStatus), response.Status.ToString())).ToString();
                            response.DocSentimentValue = 0;
                            response.Entities = new List<SentencePart>();
                            response.Keywords = new List<SentencePart>();
                            response.Themes = new List<SentencePart>();
                        }

                        processPosition++;
                        string processInfo = "processing " + processPosition + " of " + texts.Count;
                        try
                        {
                            AnalysisPane.UpdateProgressInfo(processInfo);
                        }
                        catch
                        {

                        }
                        result.Add(response);

                        try
                        {
                            // Progress goes to the categorization display, again with the full
                            // list so far.
                            AnalysisPane.ShowCategorizationProgressResults(result);
                        }
                        catch
                        {

                        }

                        // The configured pause also spaces the categorization requests.
                        Thread.Sleep(zalvitec.Properties.Settings.Default.RequestIntervalSec * 1000);
                    }
                }
            }
            catch (ThreadAbortException) when (!AnalysisPane.AnalysisInProgress)
            {
                // The pane's cancel aborts this thread: the abort ends here, so the results so far
                // are shown below. A new run's abort, made while it is in progress, still ends it.
                Thread.ResetAbort();
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                MessageBox.Show(ex.Message, "Analysis error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // After an error the pane's categorization final display is called here, and
                // ShowCategorizationResults is still called below with the partial list.
                AnalysisPane.ShowCategorizationFinalResults();
            }

            // Cleared before the final display, which is also the state the ThreadAbortException
            // filter of a later run reads.
            AnalysisPane.AnalysisInProgress = false;
            AnalysisPane.ShowCategorizationResults(result);
        }
        /// <summary>
        /// Same steps again, with each text sent to AnalysisUtil.Extract and the extraction
        /// displays of the pane used for progress and final results.
        /// </summary>
        public void RunExtractionThread()
        {
            List<DocumentResult> result = new List<DocumentResult>();
            try
            {
                Excel.Range rangeCollection = Globals.ThisAddIn.Application.Selection as Excel.Range;
                int noDataCount = 0;

                if (rangeCollection != null && rangeCollection.Cells.Count > 0)
                {
                    Globals.ThisAddIn.TaskPane.Visible = true;
                    int processPosition = 0;

                    List<ExcelSourceCellIdent> texts = new List<ExcelSourceCellIdent>();
                    // Gathering follows the same limits as the two runs above.
                    foreach (Excel.Range cell in rangeCollection.Cells)
                    {
                        if (cell.EntireRow.Hidden == false)
                        {
                            string text = cell.Text;
                            if (!(string.IsNullOrEmpty(text)))
                            {
                                text = Regex.Replace(text, @"\r\n?|\n", "");
                            }

                            if (!(string.IsNullOrEmpty(text)))
                            {
                                texts.Add(new ExcelSourceCellIdent() { Text = text, Column = cell.Column, Row = cell.Row });
                                noDataCount = 0;
                            }
                            else
                            {
                                noDataCount++;
                            }

                            if (texts.Count == 1000 && noDataCount == 0 && rangeCollection.Cells.Count > 10000)
                            {
                                MessageBox.Show("You have selected a lot of cells, the analysis will continue until 10 000 items are processed!", "Warning");
                            }

                            if (texts.Count >= 10000)
                            {
                                break;
                            }

                            if (noDataCount > 200)
                            {
                                break;
                            }
                        }
                    }

                    foreach (ExcelSourceCellIdent text in texts)
                    {
                        // Cancel is again checked once per item, before the request is sent.
                        if (AnalysisPane.CancelLoading)
                        {
                            AnalysisPane.CancelLoading = false;
                            AnalysisThread.Abort();
                            break;
                        }

                        DocumentResult response = new DocumentResult();
                        if (text.Text.Trim().Length >= 5)
                        {
                            // Only texts of five or more trimmed characters are sent to Extract.
                            response = AnalysisUtil.Extract(text.Text);
                        }
                        else
                        {
                            response.Status = (int)DocumentResultStatus.TextToShort;
                        }
                        response.InputText = text.Text;
                        response.ExcelSourceCellIdent = text;

                        // Account errors end the extraction run too, without adding the failing
                        // item.
                        if (response.Status == (int)DocumentResultStatus.AuthenticationFailed)
                        {
                            MessageBox.Show(@"Authentication failed. Make sure you have correct API key and secret. " + NewLine + NewLine +
                                "If you don't have account, you can create free one at https://jalsavel.com",
                                "Authentication failed - jalsavel API",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            break;
                        }

                        if (response.Status == (int)DocumentResultStatus.TransactionLimitExceeded)
                        {
                            MessageBox.Show("Your transaction limit has been exceeded. Please check your account and top-up if required!",
                                "Transaction limit exceeded - jalsavel API",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            break;
                        }

                        // Unlike the other two runs, this reset empties Keywords and Themes but
                        // leaves Entities as Extract returned them.
                        if (response.Status != (int)DocumentResultStatus.Ok || response.DocSentimentValue == 0)
                        {
                            response.DocSentimentPolarity = "";
                            response.DocSentimentResultString = ((DocumentResultStatus)Enum.Parse(typeof(DocumentResultStatus), response.Status.ToString())).ToString();
                            response.DocSentimentValue = 0;
                            response.Keywords = new List<SentencePart>();
                            response.Themes = new List<SentencePart>();
                        }

                        processPosition++;
                        string processInfo = "processing " + processPosition + " of " + texts.Count;
                        try
                        {
                            AnalysisPane.UpdateProgressInfo(processInfo);
                        }
                        catch
                        {

                        }
                        result.Add(response);

                        try
                        {
                            // Progress goes to the extraction display with all results so far.
                            AnalysisPane.ShowExtractionProgressResults(result);
                        }
                        catch
                        {

                        }

                        // The same interval setting paces the extraction requests.
                        Thread.Sleep(zalvitec.Properties.Settings.Default.RequestIntervalSec * 1000);
                    }
                }
            }
            catch (ThreadAbortException) when (!AnalysisPane.AnalysisInProgress)
            {
                // The pane's cancel aborts this thread: the abort ends here, so the results so far
                // are shown below. A new run's abort, made while it is in progress, still ends it.
                Thread.ResetAbort();
            }
            catch (Exception ex) when (!(ex is ThreadAbortException))
            {
                MessageBox.Show(ex.Message, "Analysis error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // After an error the extraction final display is called here and again through
                // ShowExtractionResults below.
                AnalysisPane.ShowExtractionFinalResults();
            }

            AnalysisPane.AnalysisInProgress = false;
            // The extraction display receives the list as it stood when the loop ended, the run
            // was cancelled or an error occurred.
            AnalysisPane.ShowExtractionResults(result);
        }
    }
}
