/*
 * Each test drives the loaded add-in the way a user would, through the fixture that the whole
 * AddIn collection shares: it puts texts on a new sheet, starts a job from the ribbon, a context
 * menu or a pane button on the window's UI thread, and waits for the add-in's worker thread. It
 * then checks the pane's result set, the grid, the settings or the sheet the job wrote. Every test
 * sees the same window and the same Settings.Default, and tests never run in parallel, so any
 * setting a test changes is put back in a finally block. A click that opens a modal form starts on
 * a task through Begin, the fixture answers the form on the form's own thread, and only then does
 * the test wait for the task.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using jalsavel.Api;
using Microsoft.Office.Core;
using Xunit;
using zalvitec.Properties;
using static zalvitec.Tests.AddInFixture;
using Excel = Microsoft.Office.Interop.Excel;

namespace zalvitec.Tests
{
    /// <summary>
    /// The add-in's jobs in the Excel stand-in, as a user starts them.
    /// </summary>
    [Collection("AddIn")]
    public class AddInTests
    {
        /// <summary>
        /// These two texts are expected to come back as "positive" and "negative". Several tests
        /// check rows and cells in that order.
        /// </summary>
        const string Positive = "I love this phone, the camera is excellent.";
        const string Negative = "The delivery was late and the support was awful.";
        readonly AddInFixture addIn;

        /// <summary>
        /// xUnit passes in the one fixture that the collection shares, so sheets, results and pane
        /// state carry over from earlier tests.
        /// </summary>
        public AddInTests(AddInFixture addIn)
        {
            this.addIn = addIn;
        }

        /// <summary>
        /// A coloured cell may carry the base colour or its copy darkened by
        /// AnalysisUtil.darkPercent, so checks accept either value. ColorTranslator.ToOle gives the
        /// BGR integer form that Fill reads back from Interior.Color, so the two values can be
        /// compared directly.
        /// </summary>
        static int[] Shades(Color color) => new[] { ColorTranslator.ToOle(color), ColorTranslator.ToOle(Utils.ChangeColorBrightness(color, AnalysisUtil.darkPercent)) };

        [Fact]
        public void LoadingRestoresTheRibbonRegistersThePaneAndFollowsTheSelection()
        {
            var menu = Globals.Ribbons.RibbonMenu;
            // The fixture starts the add-in with an empty APIkey and fills FormApiKey with
            // demo-key. So the prompt must have appeared, and its value must have been saved.
            Assert.True(addIn.PromptedForCredentials);
            Assert.Equal("demo-key", Settings.Default.APIkey);
            Assert.Equal("JALSAVEL", menu.RibbonTabJalsavel.Label);
            Assert.True(menu.chkbEntities.Checked && menu.chkbThemes.Checked && menu.chkbDetectKeywords.Checked);
            // The Cell, Row and Column context menus must each hold exactly these three entries,
            // in this order.
            foreach (var bar in new[] { "Cell", "Row", "Column" })
            {
                Assert.Equal(new[] { "Analyze Selection", "Categorize Selection", "Extract from Selection" },
                    addIn.Excel.CommandBars[bar].Controls.Cast<CommandBarControl>().Select(c => c.Caption));
            }

            var pane = Globals.ThisAddIn.TaskPane;
            Assert.Equal("Analysis | JALSAVEL", pane.Title);
            Assert.Same(Globals.ThisAddIn.AnalysisPane, pane.Control);
            Assert.Equal(MsoCTPDockPosition.msoCTPDockPositionRight, pane.DockPosition);
            // Docking the pane elsewhere must store the position's enum name in settings. The pane
            // is docked right again so later tests find it as loaded.
            addIn.OnUi(() => pane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionBottom);
            Assert.Equal("msoCTPDockPositionBottom", Settings.Default.MsoCTPDockPosition);
            addIn.OnUi(() => pane.DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight);

            // SelectTexts adds a new sheet, so C1:C3 on it is empty. A selection holding text
            // enables all three job buttons, and an empty range disables all three.
            addIn.SelectTexts(Positive);
            Assert.True(menu.btnRunAnalysis.Enabled && menu.btnCategorize.Enabled && menu.btnExtract.Enabled);
            addIn.OnUi(() => addIn.Window.SelectRange("C1:C3"));
            Assert.False(menu.btnRunAnalysis.Enabled || menu.btnCategorize.Enabled || menu.btnExtract.Enabled);
        }

        [Fact]
        public void AnalyzeSelectionShowsTheSentimentOfEachCellColouredAndFollowsTheSelectedCell()
        {
            // The short text "ok" must come back with TextToShort status instead of a sentiment.
            // It keeps its source row 3, so it holds its place in the result set.
            addIn.RunAnalysis(Positive, Negative, "ok");

            var results = AnalysisPane.CurrentResultSet;
            Assert.Equal(new[] { "positive", "negative" }, results.Take(2).Select(r => r.DocSentimentResultString));
            Assert.Equal((int)DocumentResultStatus.TextToShort, results[2].Status);
            Assert.Equal(3, results[2].ExcelSourceCellIdent.Row);
            var grid = addIn.PaneGrid;
            // Column 1 of each grid row is tinted with the sentiment colour of that result, in
            // either shade.
            Assert.Contains(ColorTranslator.ToOle(grid.Rows[0].Cells[1].Style.BackColor), Shades(Settings.Default.PosColor));
            Assert.Contains(ColorTranslator.ToOle(grid.Rows[1].Cells[1].Style.BackColor), Shades(Settings.Default.NegColor));

            // Selecting A2 on the sheet must move the grid selection to row 1, the result for the
            // second text.
            addIn.OnUi(() => addIn.Window.SelectRange("A2"));
            Assert.True(addIn.OnUi(() => grid.Rows[1].Selected && !grid.Rows[0].Selected));
        }

        [Fact]
        public void AnalyzeStopsAtAFailedSignInWithTheSignInMessage()
        {
            addIn.SelectTexts(Positive, Negative);
            // A wrong secret makes sign-in fail. The error box must be answered, or the run would
            // stay blocked on it. The finally block restores the secret that the fixture entered.
            Settings.Default.APISecret = "wrong";
            try
            {
                addIn.OnUi(() => addIn.Window.ClickContextMenu("Analyze Selection"));
                addIn.AnswerMessage("Authentication failed - jalsavel API");
                addIn.WaitForRun();

                // After the failed sign-in the button stays checked and no results are kept.
                Assert.True(Globals.Ribbons.RibbonMenu.btnRunAnalysis.Checked);
                Assert.Empty(AnalysisPane.CurrentResultSet);
            }
            finally
            {
                Settings.Default.APISecret = "demo-secret";
            }
        }

        /// <summary>
        /// LinkLabel's protected OnLinkClicked is invoked through reflection, on the UI thread, to
        /// raise LinkClicked as a user's click on the pane's cancel link would. A null link is
        /// passed.
        /// </summary>
        void Cancel() => addIn.OnUi(() => typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(Find<LinkLabel>(Globals.ThisAddIn.AnalysisPane, "btnCancel"), new object[] { new LinkLabelLinkClickedEventArgs(null) }));

        [Fact]
        public void CancelStopsTheRunningAnalysisAndShowsTheResultsSoFar()
        {
            // A one-second gap between requests keeps the run going long enough for the cancel to
            // land mid-run. The loop checks both analysis and categorisation.
            Settings.Default.RequestIntervalSec = 1;
            try
            {
                foreach (var run in new[] { "btnRunAnalysis", "btnCategorize" })
                {
                    addIn.SelectTexts(Enumerable.Range(1, 5).Select(i => Positive + " " + i).ToArray());
                    addIn.OnUi(() => addIn.Window.ClickRibbon(run));
                    // Cancelling only after the progress label reports item 1 means at least one
                    // request has started. Together with the 1 to 4 range below, the run must stop
                    // with some results but not all five.
                    Assert.True(SpinWait.SpinUntil(() => Find<Label>(Globals.ThisAddIn.AnalysisPane, "lblProgressInfo").Text.StartsWith("processing 1 "), 30000));
                    Cancel();
                    addIn.WaitForRun();

                    Assert.InRange(AnalysisPane.CurrentResultSet.Count, 1, 4);
                    Assert.False(AnalysisPane.AnalysisInProgress);
                    // The final view of the results so far has no current row.
                    Assert.Null(addIn.OnUi(() => addIn.PaneGrid.CurrentCell));
                }
            }
            finally
            {
                Settings.Default.RequestIntervalSec = 0;
            }
        }

        [Fact]
        public void AnalyzeWarnsOnceOfAThousandTextsInAVeryLargeSelection()
        {
            // Column A gets 1000 texts, and the selection is then widened to A1:A10001. The
            // selection is very large, but only 1000 cells in it hold text.
            addIn.SelectTexts(new[] { Positive }.Concat(Enumerable.Repeat("ok", 999)).ToArray());
            addIn.OnUi(() => addIn.Window.SelectRange("A1:A10001"));
            Settings.Default.RequestIntervalSec = 1;
            try
            {
                addIn.OnUi(() => addIn.Window.ClickRibbon("btnRunAnalysis"));
                var warning = addIn.WaitFor<Form>("Warning", true);
                addIn.AnswerMessage("Warning");
                // The box must be closed before the next wait, or that wait would find this same
                // box again.
                Assert.True(SpinWait.SpinUntil(() => warning.IsDisposed || !warning.Visible, 10000));
                // WaitFor throws TimeoutException when no box appears within three seconds. So
                // this passes only if the warning is not shown a second time.
                Assert.Throws<TimeoutException>(() => addIn.WaitFor<Form>("Warning", true, 3));
                // With 1000 texts and a one-second gap, the run is cancelled rather than waited
                // out.
                Cancel();
                addIn.WaitForRun();
            }
            finally
            {
                Settings.Default.RequestIntervalSec = 0;
            }
        }

        [Fact]
        public void CategorizeSelectionWritesTheCategorisationBlockWithTheChosenOptions()
        {
            // Neither slang detection nor the culture's decimal comma changes what is shown.
            Settings.Default.DetectSlang = false;
            // de-DE uses a decimal comma, so strengths on the sheet must read like "0,87". The
            // regex below expects that form. The culture is restored in finally.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                addIn.SelectTexts("The battery and the screen are great.", "Delivery was late and the price too high.");
                addIn.OnUi(() => addIn.Window.ClickContextMenu("Categorize Selection", "Row"));
                addIn.WaitForRun();
                Assert.True(Globals.Ribbons.RibbonMenu.btnCategorize.Checked);
                Assert.All(AnalysisPane.CurrentResultSet, r => Assert.NotEmpty(r.AutoCategories));
                Assert.NotNull(addIn.PaneGrid.Columns["AutoCategoriesCol"]);
                // The sheet count is taken before the options dialog opens, so cancelling it can
                // be shown to add no sheet.
                int sheets = addIn.Excel.Sheets.Count;

                // The pane click blocks in a modal options dialog. Begin runs it on a task, Answer
                // clicks Cancel on the form's thread, and Wait returns once the click handler has
                // finished.
                var cancelled = addIn.Begin(() => addIn.ClickPane("btnNewSheet"));
                addIn.Answer<FormCategoryOptions>(f => Click(f, "btnCancel"));
                cancelled.Wait();
                Assert.Equal(sheets, addIn.Excel.Sheets.Count);

                var written = addIn.Begin(() => addIn.ClickPane("btnNewSheet"));
                addIn.Answer<FormCategoryOptions>(f =>
                {
                    // Unchecking user categories must leave the "User Categories" block out of the
                    // first 30 rows and store ShowUserCats as false.
                    Find<CheckBox>(f, "chkUserCats").Checked = false;
                    Click(f, "btnOK");
                });
                written.Wait();
                var sheet = addIn.ActiveSheet;
                Assert.StartsWith("Analysis", sheet.Name);
                Assert.StartsWith("Auto Categories", Text(sheet, "A1"));
                Assert.Equal(new[] { "Source Text", "Category 1", "Strength" }, new[] { "A2", "B2", "C2" }.Select(a => Text(sheet, a)));
                Assert.Equal("The battery and the screen are great.", Text(sheet, "A3"));
                // The strength may sit in C, E or G, but at least one of them must hold a 0 or 1,
                // a comma and two digits.
                Assert.Contains(new[] { "C3", "E3", "G3" }, a => System.Text.RegularExpressions.Regex.IsMatch(Text(sheet, a), @"^[01],\d\d$"));
                Assert.DoesNotContain(Enumerable.Range(1, 30), row => Text(sheet, "A" + row).StartsWith("User Categories"));
                Assert.False(Settings.Default.ShowUserCats);
            }
            finally
            {
                // Both settings go back to true, and the thread's culture is put back.
                Settings.Default.ShowUserCats = Settings.Default.DetectSlang = true;
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ExtractFromSelectionPastesTheEntitiesAtTheSelectedCell()
        {
            addIn.SelectTexts("Anna flew from London to Paris.", "Nothing to see here today.");
            addIn.OnUi(() => addIn.Window.ClickRibbon("btnExtract"));
            addIn.WaitForRun();
            Assert.Contains("London", AnalysisPane.CurrentResultSet[0].GridExtractedEntities);

            // Pasting at D5 writes the title at the selected cell, the headings in row 6 and the
            // first text in row 7.
            addIn.OnUi(() => addIn.Window.SelectRange("D5"));
            addIn.ClickPane("btnPaste");

            var sheet = addIn.ActiveSheet;
            Assert.Equal("Extracted entities [2 documents]", Text(sheet, "D5"));
            Assert.Equal(new[] { "Source Text", "Detected entities" }, new[] { "D6", "E6" }.Select(a => Text(sheet, a)));
            Assert.Equal("Anna flew from London to Paris.", Text(sheet, "D7"));
            // The entity may land in E, G or I, so any of the three columns satisfies the check.
            Assert.Contains("London", new[] { "E7", "G7", "I7" }.Select(a => Text(sheet, a)));
        }

        [Fact]
        public void NewSheetCopiesTheResultsOntoANewSheetColouredBySentiment()
        {
            addIn.RunAnalysis(Positive, Negative);

            addIn.ClickPane("btnNewSheet");

            var sheet = addIn.ActiveSheet;
            Assert.StartsWith("Analysis", sheet.Name);
            // Mono's grid puts its row header column first in the copy, so the block may start in B.
            string text = Text(sheet, "A1") == "" ? "B" : "A", label = ((char)(text[0] + 1)).ToString();
            // The block has headings in row 1 and texts from row 2 on, so the two sentiments are
            // in rows 2 and 3.
            Assert.Equal(new[] { "Source text", "Sentiment", Positive, "positive", "negative" }, new[] { text + 1, label + 1, text + 2, label + 2, label + 3 }.Select(a => Text(sheet, a)));
            Assert.Equal(ColorTranslator.ToOle(Color.LightBlue), Fill(sheet, text + 1));
            Assert.Contains(Fill(sheet, label + 2), Shades(Settings.Default.PosColor));
            Assert.Contains(Fill(sheet, label + 3), Shades(Settings.Default.NegColor));
        }

        [Fact]
        public void PasteWritesTheResultsIntoTheSelectedCellsColouredBySentiment()
        {
            addIn.RunAnalysis(Positive, Negative);

            addIn.OnUi(() => addIn.Window.SelectRange("F3"));
            addIn.ClickPane("btnPaste");

            var sheet = addIn.ActiveSheet;
            // The same fallback applies here: if F3 is empty, the text column is G and the labels
            // are in H. The headings are in row 3 and the sentiments in rows 4 and 5.
            string text = Text(sheet, "F3") == "" ? "G" : "F", label = ((char)(text[0] + 1)).ToString();
            Assert.Equal(new[] { "Source text", "Sentiment", "positive", "negative" }, new[] { text + 3, label + 3, label + 4, label + 5 }.Select(a => Text(sheet, a)));
            // The pasted block must leave the source texts in column A untouched.
            Assert.Equal(Positive, Text(sheet, "A1"));
            Assert.Contains(Fill(sheet, label + 4), Shades(Settings.Default.PosColor));
        }

        [Fact]
        public void WordCloudAddsASheetWithTheCloudPictureOrTheNotice()
        {
            addIn.RunAnalysis(Positive, Negative);

            // The pane's handler is called directly on the UI thread with a null sender and null
            // arguments.
            addIn.OnUi(() => Globals.ThisAddIn.AnalysisPane.btnTagCloud_Click(null, null));
            var sheet = addIn.ActiveSheet;
            Assert.StartsWith("Word Cloud", sheet.Name);
            var picture = sheet.Shapes.Cast<Excel.Shape>().Single();
            // The picture's bytes are read as a bitmap, which must be 1000 pixels wide. Sampling
            // every tenth pixel along row 300 must hit at least one non-white pixel, so something
            // was drawn.
            using (var image = new Bitmap(new MemoryStream(picture.Picture)))
            {
                Assert.Equal(1000, image.Width);
                Assert.Contains(Enumerable.Range(0, 100), i => image.GetPixel(i * 10, 300).ToArgb() != Color.White.ToArgb());
            }
            Assert.StartsWith("* Word size", Text(sheet, "A40"));

            // With entity, theme and keyword detection all off, the sheet must show the notice in
            // A1 and hold no picture. All three are switched back on in finally.
            Settings.Default.DetectEntities = Settings.Default.DetectThemes = Settings.Default.DetectKeywords = false;
            try
            {
                addIn.OnUi(() => Globals.ThisAddIn.AnalysisPane.btnTagCloud_Click(null, null));
                Assert.StartsWith("No words detected", Text(addIn.ActiveSheet, "A1"));
                Assert.Empty(addIn.ActiveSheet.Shapes.Cast<Excel.Shape>());
            }
            finally
            {
                Settings.Default.DetectEntities = Settings.Default.DetectThemes = Settings.Default.DetectKeywords = true;
            }
        }

        [Fact]
        public void SummaryReportCountsTheSentimentsAndOnlyCategoriesOfTheMinimumStrength()
        {
            addIn.RunAnalysis(Positive, Negative, "The battery life is great but London is grey.");
            // The threshold is set after the run and is still expected in the report's D4 heading,
            // printed with two decimals.
            Settings.Default.AutoCatMinScore = 0.9;
            try
            {
                addIn.OnUi(() => Globals.ThisAddIn.AnalysisPane.btnGenerateStats_Click(null, null));

                var sheet = addIn.ActiveSheet;
                Assert.StartsWith("Summary Report", sheet.Name);
                Assert.StartsWith("Summary Report [3 documents]", Text(sheet, "A1"));
                // The mixed third text is counted as positive, which gives two positives and one
                // negative.
                Assert.Equal(new[] { "Positive", "2", "Negative", "1" }, new[] { "A5", "B5", "A7", "B7" }.Select(a => Text(sheet, a)));
                Assert.Equal(new[] { "Auto Categories [min. strength 0.90]", "Sum" }, new[] { "D4", "D5" }.Select(a => Text(sheet, a)));
                Assert.NotEqual("Sum", Text(sheet, "J5"));
                Assert.Equal(3, ((Excel.ChartObjects)sheet.ChartObjects()).Count);
                // The theme and entity tables start in row 36, and their first entries are in row
                // 37.
                Assert.Equal(new[] { "Thematic Analysis (all occurrences)", "battery life", "Entity Analysis (all occurrences)", "London" },
                    new[] { "A36", "A37", "E36", "F37" }.Select(a => Text(sheet, a).Trim()));
                // The theme's count cell is filled with the positive colour, in its base shade
                // only.
                Assert.Equal(ColorTranslator.ToOle(Settings.Default.PosColor), Fill(sheet, "B37"));
            }
            finally
            {
                Settings.Default.AutoCatMinScore = 0.3;
            }
        }

        [Fact]
        public void KeywordAnalysisListsEachKeywordWithItsSentenceInAComment()
        {
            addIn.RunAnalysis("The battery life is great but London is grey.", "The x10 camera is excellent.");

            addIn.OnUi(() => Globals.ThisAddIn.AnalysisPane.btnKeywordAnalysis_Click(null, null));

            var sheet = addIn.ActiveSheet;
            Assert.StartsWith("Keyword Analysis", sheet.Name);
            // Each keyword row gives the sentence number in A and the keyword in B.
            Assert.Equal(new[] { "Sentence number", "Keyword", "1" }, new[] { "A4", "B4", "A5" }.Select(a => Text(sheet, a)));
            var keyword = Text(sheet, "B5");
            Assert.Contains(keyword, AnalysisPane.CurrentResultSet[0].Keywords.Select(k => k.Text));
            // The comment on the row's first cell holds the sentence, with the keyword marked as
            // "## keyword ##".
            Assert.Contains("## " + keyword + " ##", sheet.Range["A5"].Comment.Text());
            // "x10" from the second text must appear somewhere in rows 5 to 14.
            Assert.Contains(Enumerable.Range(5, 10), row => Text(sheet, "B" + row) == "x10");
            Assert.Equal(1, ((Excel.ChartObjects)sheet.ChartObjects()).Count);
        }

        [Fact]
        public void ClickingAResultSelectsItsSourceCell()
        {
            addIn.RunAnalysis(Positive, Negative);

            addIn.OnUi(() =>
            {
                addIn.Window.SelectRange("C9");
                // C9 is selected first so that any change is visible. OnCellContentClick is
                // invoked through reflection on column 0, row 1, the second result, which must
                // select only A2.
                typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(addIn.PaneGrid, new object[] { new DataGridViewCellEventArgs(0, 1) });
            });

            Excel.Range selection = addIn.Excel.Selection;
            Assert.Equal(new[] { 2, 1, 1 }, new[] { selection.Row, selection.Column, selection.Count });
        }

        [Fact]
        public void RibbonOptionsSwitchTheirSettingsAndThePane()
        {
            foreach (var option in new[] { "chkbIsTwitter:TwitterMode", "chkbEntities:DetectEntities", "chkbThemes:DetectThemes", "chkbDetectKeywords:DetectKeywords" })
            {
                // Each entry pairs a ribbon checkbox with its setting. The first click flips the
                // setting and the second flips it back, so the test leaves settings as it found
                // them.
                string control = option.Split(':')[0], setting = option.Split(':')[1];
                bool before = (bool)Settings.Default[setting];
                addIn.OnUi(() => addIn.Window.ClickRibbon(control));
                Assert.Equal(!before, (bool)Settings.Default[setting]);
                addIn.OnUi(() => addIn.Window.ClickRibbon(control));
                Assert.Equal(before, (bool)Settings.Default[setting]);
            }

            bool visible = Globals.ThisAddIn.TaskPane.Visible;
            // The pane checkbox toggles the task pane's visibility. Two clicks restore it.
            addIn.OnUi(() => addIn.Window.ClickRibbon("chkbAnalysisPane"));
            Assert.Equal(!visible, Globals.ThisAddIn.TaskPane.Visible);
            addIn.OnUi(() => addIn.Window.ClickRibbon("chkbAnalysisPane"));
            Assert.Equal(visible, Globals.ThisAddIn.TaskPane.Visible);
        }
    }
}
