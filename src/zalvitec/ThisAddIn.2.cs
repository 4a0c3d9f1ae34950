/*
 * Runs a search on Facebook or Twitter, analyses each returned post with AnalysisUtil.Analyse, and
 * writes the posts that analyse with Ok status to a new worksheet while showing progress and
 * interim results in the analysis pane. Both methods follow the same path: build a header, fetch a
 * page through FacebookSearch or TwitterSearch with a paging cursor passed by ref, handle each
 * post, then either stop, move on to the next page or, in continuous mode, wait and poll again.
 * They share the settings, the pane's static CancelLoading and AnalysisInProgress flags and the
 * ribbon toggles. They block with Thread.Sleep for seconds to minutes, so the caller is held for
 * the whole run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Microsoft.Office.Tools.Excel;
using Office = Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Drawing2D;

using jalsavel.Api;
using jalsavel.Api.DTO;
using zalvitec;


namespace zalvitec
{
    public sealed partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        /// <summary>
        /// Fetches Facebook posts by the given user between from and to, or from now onward in
        /// continuous mode, and runs until paging ends, a fetch fails or the pane cancels. On the
        /// normal path and on a caught exception it ends by unchecking the ribbon toggle, clearing
        /// AnalysisInProgress and passing every collected result to ShowResults.
        /// </summary>
        public void RunFacebookSearchAnalysisThread(string search, DateTime from, DateTime to)
        {
            // Collects a result for every handled post, including non-Ok ones. It is declared
            // outside the try so the final ShowResults still gets whatever was gathered before an
            // error.
            List<DocumentResult> results = new List<DocumentResult>();
            try
            {
                // Called with all arguments missing, Sheets.Add inserts the new sheet before the
                // active one, and Activate makes it the sheet the rows go to.
                Excel.Worksheet sheet = Application.Sheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing) as Excel.Worksheet;
                sheet.Name = GetNewSheetName("Facebook Search");
                sheet.Activate();

                // With continuous search on and a check interval of 5, the title gets " [Real-time
                // search | refresh every 5 minute(s)] " appended; otherwise nothing is added.
                string continuousSearchText = zalvitec.Properties.Settings.Default.Facebook_continuous_search ? " [Real-time search | refresh every " + zalvitec.Properties.Settings.Default.Facebook_data_check_minutes.ToString() + " minute(s)] " : "";
                Excel.Range range = sheet.get_Range("A1", "J1");
                range.Merge(Type.Missing);
                range.Font.Bold = true;
                range.Font.Size = 16;
                range.set_Value(Type.Missing, "Facebook Search by user: '" + search + "'" + continuousSearchText);
                range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightBlue);
                range.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                // Rows 2 and 3 across A to J become one empty merged block between the title and
                // the column headers.
                sheet.get_Range("A2", "J3").Merge(Type.Missing);
                sheet.get_Range("A2", "J3").Rows.Merge(Type.Missing);

                sheet.get_Range("A20", Type.Missing).Select();

                // cI is used as the row index and rI as the column index in Cells[...], so the
                // headers sit in row 4, columns A to C. Each written post first increments cI, so
                // data starts at row 5.
                int rI = 1;
                int cI = 4;
                sheet.Cells[cI, rI] = "Date";
                Excel.Range rg = (Excel.Range)sheet.Cells[cI, rI];
                rg.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightBlue);
                rg.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                rg.Font.Bold = true;
                rg.ColumnWidth = 17;

                sheet.Cells[cI, rI + 1] = "User";
                rg = (Excel.Range)sheet.Cells[cI, rI + 1];
                rg.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightBlue);
                rg.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                rg.Font.Bold = true;
                rg.ColumnWidth = 15;

                sheet.Cells[cI, rI + 2] = "Text";
                rg = (Excel.Range)sheet.Cells[cI, rI + 2];
                rg.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightBlue);
                rg.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                rg.Font.Bold = true;
                rg.ColumnWidth = 60;

                // The Text header is merged across C4:J4, but data rows write only column C and
                // are not merged.
                sheet.get_Range("C" + cI, "J" + cI).Merge(Type.Missing);

                int processed = 0;
                int page = 1;

                // after is the paging cursor that ProcessSearch reads and updates. tempAfter keeps
                // the last non-empty cursor, because a fetch may leave after empty.
                string after = "";
                string tempAfter = "";

                Globals.ThisAddIn.TaskPane.Visible = true;
                zalvitec.Properties.Settings.Default.TwitterMode = true;
                Globals.Ribbons.RibbonMenu.chkbIsTwitter.Checked = true;

                // In continuous mode the given range is ignored: the window starts now and ends
                // one day later. Each poll then moves from forward.
                if (zalvitec.Properties.Settings.Default.Facebook_continuous_search)
                {
                    from = DateTime.UtcNow;
                    to = DateTime.UtcNow.AddDays(1);
                }

                // Holds the UTC time at which the previous fetch returned, which becomes the start
                // of the next continuous poll.
                DateTime lastToDate = from;

                List<SocialItem> posts = new List<SocialItem>();
                while (true)
                {
                    try
                    {
                        // Each continuous poll starts paging fresh and asks only for posts since
                        // the last fetch. For example, if the first fetch returned at 10:00, the
                        // poll after the wait asks from 10:00 to the fixed end of the window.
                        if (zalvitec.Properties.Settings.Default.Facebook_continuous_search)
                        {
                            from = lastToDate;
                            after = "";
                        }

                        posts = FacebookSearch.ProcessSearch(search, ref after, from, to);
                        if (after != "") tempAfter = after;
                        // The stamp is taken after the fetch returns and uses UTC, like from and
                        // to.
                        lastToDate = DateTime.UtcNow;
                    }
                    catch (Exception ex)
                    {
                        // Any fetch failure shows this message once and leaves the outer loop, so
                        // the run goes straight to the cleanup lines at the end.
                        MessageBox.Show(ex.Message + Environment.NewLine + "Please make sure your access token is valid and your account has appropriate permissions!", "Facebook API error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        break;
                    }

                    foreach (SocialItem post in posts)
                    {
                        // Cancellation is checked before each post. The flag is cleared here so
                        // the next run does not start out cancelled.
                        if (zalvitec.AnalysisPane.CancelLoading)
                        {
                            zalvitec.AnalysisPane.CancelLoading = false;
                            AnalysisThread.Abort();
                            break;
                        }

                        DocumentResult res = new DocumentResult();
                        // Text shorter than 5 characters after trimming is never sent for
                        // analysis. For example, " hi " trims to length 2 and is marked
                        // TooShortText.
                        if (post.text.Trim().Length >= 5)
                        {
                            res = AnalysisUtil.Analyse(post.text);
                        }
                        else
                        {
                            res.Status = (int)DocumentResultStatus.TooShortText;
                        }
                        res.InputText = post.text;

                        // Only posts with Ok status get a sheet row. cI is advanced first, so a
                        // row whose writes all fail stays blank and the next post goes below it.
                        if (res.Status == (int)DocumentResultStatus.Ok)
                        {
                            try
                            {
                                cI++;
                                int retry = 0;
                                // The first attempt runs with retry 0, and each failure adds one
                                // and waits a second. That gives six attempts at most (retry 0 to
                                // 5). A success resets retry to 0, and the check below then leaves
                                // the loop.
                                while (retry <= 5)
                                {
                                    try
                                    {
                                        sheet.Cells[cI, rI] = post.date.ToString("yyyy-MM-dd HH:mm:ss");
                                        sheet.Cells[cI, rI + 1].Value = post.user;
                                        sheet.Cells[cI, rI + 2].Value = post.text;
                                        retry = 0;
                                    }
                                    catch
                                    {
                                        retry++;
                                        System.Threading.Thread.Sleep(1000);
                                    }
                                    if (retry == 0) break;
                                }

                                try
                                {
                                    // Selecting the new row keeps the newest post in view. A
                                    // failed selection is ignored so that writing continues.
                                    sheet.get_Range("A" + cI, Type.Missing).Select();
                                }
                                catch {}
                            }
                            catch (Exception ex) { }
                        }

                        // This break and the next one leave only the foreach over this page. The
                        // outer loop still applies its paging test below.
                        if (res.Status == (int)DocumentResultStatus.InvalidAuthentication)
                        {
                            MessageBox.Show("Authentication failed. Make sure you have correct API key and secret. " + Environment.NewLine + Environment.NewLine + "If you don't have account, you can create free one at https://jalsavel.example", "Authentication failed - jalsavel API", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            break;
                        }
                        else if (res.Status == (int)DocumentResultStatus.MaxRequestsLimitExceeded)
                        {
                            MessageBox.Show("Your transaction limit has been exceeded. Please check your account and top-up if required!", "Transaction limit exceeded - jalsavel API", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            break;
                        }
                        else if (res.Status != (int)DocumentResultStatus.Ok || res.DocSentimentValue == 0d)
                        {
                            res.DocSentimentPolarity = "";
                            // Status is an int, so its digits are parsed back to the enum and the
                            // name is stored. For example, a too-short post gets "TooShortText"
                            // and an Ok result with zero sentiment gets "Ok". A number with no
                            // enum member parses but prints as its digits.
                            res.DocSentimentResultString = ((jalsavel.Api.DocumentResultStatus)Enum.Parse(typeof(jalsavel.Api.DocumentResultStatus), res.Status.ToString())).ToString();
                            res.DocSentimentValue = 0;
                            res.Entities = new List<SentencePart>();
                            res.Keywords = new List<SentencePart>();
                            res.Themes = new List<SentencePart>();
                        }

                        // Counts posts handled on the current page or poll, whether or not they
                        // were written or analysed, and is reset before the next fetch.
                        processed++;

                        // The page suffix appears only when the page has exactly 100 posts. For
                        // example, the 3rd post of such a page 2 shows "processing 3 of 100, page
                        // 2".
                        string sPage = posts.Count == 100 ? ", page " + page.ToString() : "";
                        string progressText = "processing " + processed.ToString() + " of " + posts.Count().ToString() + sPage;
                        try
                        {
                            this.AnalysisPane.UpdateProgressInfo(progressText);
                        }
                        catch { }

                        results.Add(res);
                        try
                        {
                            // The whole list is passed after each post. Pane errors are swallowed
                            // so a display failure does not stop the analysis.
                            this.AnalysisPane.ShowProgressResults(results);
                        }
                        catch {}
                        

                        // Throttles the analysis calls. With RequestIntervalSec 2 it waits 2000 ms
                        // after every post, whatever its status.
                        System.Threading.Thread.Sleep(zalvitec.Properties.Settings.Default.RequestIntervalSec * 1000);
                    }

                    // Outside continuous mode the run goes on only while the page returned posts,
                    // the cursor is non-empty and processed is at most 100. In continuous mode
                    // this never breaks, so only a fetch error or cancellation ends the run.
                    if (!(posts.Any() && after != "" && processed <= 100) && !(zalvitec.Properties.Settings.Default.Facebook_continuous_search))
                        break;
                    else
                    {
                        // Waits briefly before the next fetch. The per-page count restarts and the
                        // page number moves on in both modes.
                        System.Threading.Thread.Sleep(2000);
                        processed = 0;
                        page++;
                        if (zalvitec.Properties.Settings.Default.Facebook_continuous_search)
                        {
                            Excel.Worksheet currSheet = Globals.ThisAddIn.Application.ActiveSheet as Excel.Worksheet;
                            if (currSheet != null)
                            {

                                // Reports are rerun only when the active sheet's name contains
                                // "#current#" and this poll brought posts. The exact name then
                                // picks the handler, and other names carrying the marker rerun
                                // nothing.
                                if (currSheet.Name.Contains("#current#") && posts.Any())
                                {
                                    this.AnalysisPane.UpdateProgressInfo("refreshing reports..");
                                    try
                                    {
                                        if (currSheet.Name == "Word Cloud #current#") zalvitec.AnalysisPane.APINST.btnTagCloud_Click(null, null);
                                        if (currSheet.Name == "Keyword Analysis #current#") zalvitec.AnalysisPane.APINST.btnKeywordAnalysis_Click(null, null);
                                        if (currSheet.Name == "Summary Report #current#") zalvitec.AnalysisPane.APINST.btnGenerateStats_Click(null, null);
                                    }
                                    catch (Exception ex) { }
                                }
                            }
                            this.AnalysisPane.UpdateProgressInfo("waiting for next data check..");
                            // With a check interval of 5 this sleeps 300000 ms. The product is an
                            // int, so the setting must stay below 35792 minutes to fit.
                            System.Threading.Thread.Sleep(zalvitec.Properties.Settings.Default.Facebook_data_check_minutes * 60 * 1000);
                            this.AnalysisPane.UpdateProgressInfo("checking..");
                            after = tempAfter;
                        }
                    }
                }
            }
            catch (System.Threading.ThreadAbortException) when (!zalvitec.AnalysisPane.AnalysisInProgress)
            {
                // The pane's cancel aborts this thread: the abort ends here, so the lines below run.
                System.Threading.Thread.ResetAbort();
            }
            catch (Exception ex)
            {
            }
            // Runs after the loop ends or an exception is caught: it unchecks the ribbon toggle,
            // lets a new analysis start and shows every collected result.
            Globals.Ribbons.RibbonMenu.btnOpenFacebookSearch.Checked = false;
            zalvitec.AnalysisPane.AnalysisInProgress = false;
            this.AnalysisPane.ShowResults(results);
        }

        /// <summary>
        /// Same flow as the Facebook method, but for a phrase search on Twitter with no date range.
        /// The cursor is next, and each call is given a maximum count. It differs in how continuous
        /// mode starts and in how the cursor is carried between polls.
        /// </summary>
        public void RunTwitterSearchAnalysisThread(string search)
        {
            List<DocumentResult> results = new List<DocumentResult>();
            try
            {
                Excel.Worksheet sheet = Application.Sheets.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing) as Excel.Worksheet;
                sheet.Name = GetNewSheetName("Twitter Search");
                sheet.Activate();

                // The title suffix depends on the Twitter settings, not the Facebook ones. For
                // example, an interval of 10 adds " [Real-time search | refresh every 10
                // minute(s)] ".
                string continuousSearchText = zalvitec.Properties.Settings.Default.Twitter_continuous_search ? " [Real-time search | refresh every " + zalvitec.Properties.Settings.Default.Twitter_data_check_minutes.ToString() + " minute(s)] " : "";
                Excel.Range range = sheet.get_Range("A1", "J1");
                range.Merge(Type.Missing);
                range.Font.Bold = true;
                range.Font.Size = 16;
                range.set_Value(Type.Missing, "Twitter Search by phrase: '" + search + "'" +  continuousSearchText);
                range.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightBlue);
                range.HorizontalAlignment = Excel.XlHAlign.xlHAlignCenter;

                sheet.get_Range("A2", "J3").Merge(Type.Missing);
                sheet.get_Range("A2", "J3").Rows.Merge(Type.Missing);

                sheet.get_Range("A20", Type.Missing).Select();

                int rI = 1;
                int cI = 4;
                sheet.Cells[cI, rI] = "Date";
                Excel.Range rg = (Excel.Range)sheet.Cells[cI, rI];
                rg.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightBlue);
                rg.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                rg.Font.Bold = true;
                rg.ColumnWidth = 17;

                sheet.Cells[cI, rI + 1] = "User Id";
                rg = (Excel.Range)sheet.Cells[cI, rI + 1];
                rg.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightBlue);
                rg.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                rg.Font.Bold = true;
                rg.ColumnWidth = 15;

                sheet.Cells[cI, rI + 2] = "Text";
                rg = (Excel.Range)sheet.Cells[cI, rI + 2];
                rg.Interior.Color = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.LightBlue);
                rg.HorizontalAlignment = Excel.XlHAlign.xlHAlignLeft;
                rg.Font.Bold = true;
                rg.ColumnWidth = 60;

                sheet.get_Range("C" + cI, "J" + cI).Merge(Type.Missing);

                int processed = 0;
                int page = 1;

                // next is the cursor updated by TwitterSearch.ProcessSearch. tempNext keeps the
                // last non-empty value so a poll can resume from it after a fetch leaves next
                // empty.
                string next = "";
                string tempNext = "";

                Globals.ThisAddIn.TaskPane.Visible = true;
                zalvitec.Properties.Settings.Default.TwitterMode = true;
                Globals.Ribbons.RibbonMenu.chkbIsTwitter.Checked = true;

                // Outside continuous mode every call asks for 100 posts. In continuous mode only
                // the first call asks for 1.
                int maxCount = 100;
                if (zalvitec.Properties.Settings.Default.Twitter_continuous_search)
                {
                    maxCount = 1;
                }

                List<SocialItem> posts = new List<SocialItem>();
                while (true)
                {
                    try
                    {
                        // Unlike the Facebook method, next is not cleared before continuous polls,
                        // so each poll continues from the cursor restored after the wait.
                        posts = TwitterSearch.ProcessSearch(search, ref next, maxCount);
                        if (next != "") tempNext = next;

                        // This runs only on the first continuous fetch. The single fetched post is
                        // dropped and later calls ask for 100, so the first pass analyses nothing
                        // and serves only to set next before the first wait.
                        if (maxCount < 100)
                        {
                            maxCount = 100;
                            posts.Clear();
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, "Twitter API error", MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        break;
                    }

                    foreach (SocialItem post in posts)
                    {

                        // The cancel check works as in the Facebook method: the flag is cleared,
                        // the analysis thread is aborted and the loop over this page is left.
                        if (zalvitec.AnalysisPane.CancelLoading)
                        {
                            zalvitec.AnalysisPane.CancelLoading = false;
                            AnalysisThread.Abort();
                            break;
                        }

                        DocumentResult res = new DocumentResult();
                        // Texts under 5 characters after trimming are marked TooShortText without
                        // an analysis call, and keep no sheet row.
                        if (post.text.Trim().Length >= 5)
                        {
                            res = AnalysisUtil.Analyse(post.text);
                        }
                        else
                        {
                            res.Status = (int)DocumentResultStatus.TooShortText;
                        }
                        res.InputText = post.text;

                        if (res.Status == (int)DocumentResultStatus.Ok)
                        {
                            try
                            {
                                // The row index moves before the write attempts, so a row that
                                // fails all six attempts is left empty.
                                cI++;
                                int retry = 0;
                                while (retry <= 5)
                                {
                                    try
                                    {
                                        sheet.Cells[cI, rI] = post.date.ToString("yyyy-MM-dd HH:mm:ss");
                                        sheet.Cells[cI, rI + 1].Value = post.user;
                                        sheet.Cells[cI, rI + 2].Value = post.text;
                                        retry = 0;
                                    }
                                    catch
                                    {
                                        retry++;
                                        System.Threading.Thread.Sleep(1000);
                                    }
                                    if (retry == 0) break;
                                }

                                try
                                {
                                    sheet.get_Range("A" + cI, Type.Missing).Select();
                                }
                                catch { }
                            }
                            catch (Exception ex) { }
                        }

                        // As in the Facebook method, these breaks leave only the loop over the
                        // current page, and the paging test below still decides whether to fetch
                        // again.
                        if (res.Status == (int)DocumentResultStatus.InvalidAuthentication)
                        {
                            MessageBox.Show("Authentication failed. Make sure you have correct API key and secret. " + Environment.NewLine + Environment.NewLine + "If you don't have account, you can create free one at https://jalsavel.example", "Authentication failed - jalsavel API", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            break;
                        }
                        else if (res.Status == (int)DocumentResultStatus.MaxRequestsLimitExceeded)
                        {
                            MessageBox.Show("Your transaction limit has been exceeded. Please check your account and top-up if required!", "Transaction limit exceeded - jalsavel API", MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                            break;
                        }
                        else if (res.Status != (int)DocumentResultStatus.Ok || res.DocSentimentValue == 0d)
                        {
                            res.DocSentimentPolarity = "";
                            res.DocSentimentResultString = ((jalsavel.Api.DocumentResultStatus)Enum.Parse(typeof(jalsavel.Api.DocumentResultStatus), res.Status.ToString())).ToString();
                            res.DocSentimentValue = 0;
                            res.Entities = new List<SentencePart>();
                            res.Keywords = new List<SentencePart>();
                            res.Themes = new List<SentencePart>();
                        }

                        processed++;


                        // Continuous polls never show a page number, even when a poll returns
                        // exactly 100 posts.
                        string sPage = posts.Count == 100 && !zalvitec.Properties.Settings.Default.Twitter_continuous_search ? ", page " + page.ToString() : "";
                        string progressText = "processing " + processed.ToString() + " of " + posts.Count().ToString() + sPage;
                        try
                        {
                            this.AnalysisPane.UpdateProgressInfo(progressText);
                        }
                        catch { }

                        results.Add(res);
                        try
                        {
                            this.AnalysisPane.ShowProgressResults(results);
                        }
                        catch { }

                        // Waits RequestIntervalSec seconds after each post. For example, 3 gives
                        // 3000 ms.
                        System.Threading.Thread.Sleep(zalvitec.Properties.Settings.Default.RequestIntervalSec * 1000);
                    }

                    // Outside continuous mode the run stops once a page comes back empty, next is
                    // empty or processed goes over 100. In continuous mode it keeps polling.
                    if (!(posts.Any() && next != "" && processed <= 100) && !(zalvitec.Properties.Settings.Default.Twitter_continuous_search))
                        break;
                    else
                    {
                        System.Threading.Thread.Sleep(2000);
                        processed = 0;
                        page++;
                        if (zalvitec.Properties.Settings.Default.Twitter_continuous_search)
                        {
                            Excel.Worksheet currSheet = Globals.ThisAddIn.Application.ActiveSheet as Excel.Worksheet;
                            if (currSheet != null)
                            {
                                
                                // After a poll that brought posts, the report on an active
                                // "#current#" sheet is rebuilt by calling the matching pane button
                                // handler. Errors there are ignored.
                                if (currSheet.Name.Contains("#current#") && posts.Any())
                                {
                                    this.AnalysisPane.UpdateProgressInfo("refreshing reports..");
                                    try
                                    {
                                        if (currSheet.Name == "Word Cloud #current#") zalvitec.AnalysisPane.APINST.btnTagCloud_Click(null, null);
                                        if (currSheet.Name == "Keyword Analysis #current#") zalvitec.AnalysisPane.APINST.btnKeywordAnalysis_Click(null, null);
                                        if (currSheet.Name == "Summary Report #current#") zalvitec.AnalysisPane.APINST.btnGenerateStats_Click(null, null);
                                    }
                                    catch (Exception ex) { }
                                }
                            }
                            this.AnalysisPane.UpdateProgressInfo("waiting for next data check..");
                            // The interval is in minutes, converted to milliseconds as an int. For
                            // example, 10 gives 600000 ms.
                            System.Threading.Thread.Sleep(zalvitec.Properties.Settings.Default.Twitter_data_check_minutes * 60 * 1000);
                            this.AnalysisPane.UpdateProgressInfo("checking..");
                            // Restores the last non-empty cursor, so a poll whose fetch left next
                            // empty still resumes from the latest known position.
                            next = tempNext;
                        }
                    }
                }
            }
            catch (System.Threading.ThreadAbortException) when (!zalvitec.AnalysisPane.AnalysisInProgress)
            {
                // The pane's cancel aborts this thread: the abort ends here, so the lines below run.
                System.Threading.Thread.ResetAbort();
            }
            catch (Exception ex)
            {
            }
            // Clears the Twitter ribbon toggle and the in-progress flag, then hands all collected
            // results, including non-Ok ones, to the pane.
            Globals.Ribbons.RibbonMenu.btnOpenTwitterSearch.Checked = false;
            zalvitec.AnalysisPane.AnalysisInProgress = false;
            this.AnalysisPane.ShowResults(results);
        }

    }
}
