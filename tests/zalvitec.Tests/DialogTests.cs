/*
 * Drives each ribbon button through the shared AddInFixture. Begin runs the click that opens a
 * modal dialog. Answer and Read act on the open form of the named type, and AnswerMessage handles
 * a message box by its caption. The value Begin returns is waited on only after all answers are
 * given. Each test then checks what the dialog left behind in Settings.Default, in the account
 * configuration or in the active sheet. Searches also call WaitForRun, so cells are read only
 * after the job the dialog started has finished.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using jalsavel.Api;
using jalsavel.Api.DTO;
using Xunit;
using zalvitec.Properties;
using static zalvitec.Tests.AddInFixture;

namespace zalvitec.Tests
{
    /// <summary>
    /// The dialogs the ribbon opens, answered as a user answers them, and the jobs they feed.
    /// </summary>
    [Collection("AddIn")]
    public class DialogTests
    {
        /// <summary>
        /// xUnit injects this for the "AddIn" collection. Tests in one collection share this add-in
        /// and its persisted settings, which is why each test restores what it changes.
        /// </summary>
        readonly AddInFixture addIn;

        public DialogTests(AddInFixture addIn)
        {
            this.addIn = addIn;
        }

        [Fact]
        public void ServiceCredentialsSavesTheKeyAndSecret()
        {
            var dialog = addIn.Begin(() => addIn.Window.ClickRibbon("btnApiSettings"));
            addIn.Answer<FormApiKey>(f =>
            {
                // The spaces around the key check that saving trims it, because the reload below
                // expects "other-key".
                Find<TextBox>(f, "txtApiKey").Text = " other-key ";
                Find<TextBox>(f, "txtApiSecret").Text = "other-secret";
                Click(f, "btnSave");
            });
            dialog.Wait();
            try
            {
                // Reload reads the stored values back, so the assertion proves they were saved and
                // not just held in memory.
                Settings.Default.Reload();
                Assert.Equal(new[] { "other-key", "other-secret" }, new[] { Settings.Default.APIkey, Settings.Default.APISecret });
            }
            finally
            {
                // Puts back the key and secret the other tests sign in with; the blacklist test
                // builds its account from these same values.
                Settings.Default.APIkey = "demo-key";
                Settings.Default.APISecret = "demo-secret";
                Settings.Default.Save();
            }
        }

        [Fact]
        public void ServiceSettingsSavesOnOkAndChangesNothingOnCancel()
        {
            try
            {
                // Each entry is button:expected value. Cancel runs first and must find the 0 that
                // the finally block leaves; OK must then store 7. In the reverse order the Cancel
                // case would see the 7 stored by OK.
                foreach (var answer in new[] { "btnCancel:0", "btnOK:7" })
                {
                    var dialog = addIn.Begin(() => addIn.Window.ClickRibbon("btnSettings"));
                    addIn.Answer<FormSettings>(f =>
                    {
                        var grid = Find<PropertyGrid>(f, "propertyGrid");
                        // Writes through the grid's property descriptor, as a grid edit would, so
                        // the value lands on the object the form shows and not on Settings.Default
                        // directly.
                        TypeDescriptor.GetProperties(grid.SelectedObject)["RequestIntervalSec"].SetValue(grid.SelectedObject, 7);
                        Click(f, answer.Split(':')[0]);
                    });
                    dialog.Wait();
                    Assert.Equal(int.Parse(answer.Split(':')[1]), Settings.Default.RequestIntervalSec);
                }
                // After the loop, Reload confirms that OK also saved the 7 to storage.
                Settings.Default.Reload();
                Assert.Equal(7, Settings.Default.RequestIntervalSec);
            }
            finally
            {
                // Left at 0 because the next run's Cancel case expects to find 0.
                Settings.Default.RequestIntervalSec = 0;
                Settings.Default.Save();
            }
        }

        [Fact]
        public void BlacklistedWordsAreLoadedAndSavedForTheAccountOrTheErrorIsShown()
        {
            var dialog = addIn.Begin(() => addIn.Window.ClickRibbon("btnWordBlacklist"));
            string[] loaded;
            // The word box is filled some time after the form appears, so the test polls every 50
            // ms until it shows lines.
            while ((loaded = addIn.Read<FormBlacklisted, string[]>(f => Find<TextBox>(f, "txtWords").Lines)).Length == 0)
            {
                System.Threading.Thread.Sleep(50);
            }
            addIn.Answer<FormBlacklisted>(f =>
            {
                // Adds an empty line and a padded word. The saved list is expected to be ["rt",
                // "battery"], so blank lines are dropped and entries are trimmed.
                Find<TextBox>(f, "txtWords").Lines = loaded.Concat(new[] { "", " battery " }).ToArray();
                Click(f, "btnSave");
            });
            dialog.Wait();
            // Uses the same key and secret as Settings.Default, so GetConfig reads back the list
            // the dialog just saved.
            var account = new ApiConfig { APIPrivateKey = "demo-key", APISecret = "demo-secret" };
            try
            {
                Assert.Equal(new[] { "rt" }, loaded);
                Assert.Equal(new[] { "rt", "battery" }, APIConfiguration.GetConfig(account).BlacklistedWords);
                // Analyse uses that account, so a blacklisted word must no longer appear among the
                // grid keywords.
                Assert.DoesNotContain("battery", AnalysisUtil.Analyse("The battery life is great.").GridKeywords);
            }
            finally
            {
                // Writes back the loaded list, so later tests again start with only "rt".
                account.BlacklistedWords = loaded.ToList();
                APIConfiguration.SaveConfig(account);
            }

            // With a wrong secret, loading fails. The error box captioned "Blacklisted Words" is
            // answered first, and then the form is cancelled.
            Settings.Default.APISecret = "wrong";
            try
            {
                dialog = addIn.Begin(() => addIn.Window.ClickRibbon("btnWordBlacklist"));
                addIn.AnswerMessage("Blacklisted Words");
                addIn.Answer<FormBlacklisted>(f => Click(f, "btnCancel"));
                dialog.Wait();
            }
            finally
            {
                Settings.Default.APISecret = "demo-secret";
            }
        }

        [Fact]
        public void TwitterSearchRefusesAnEmptyPhraseAndWritesThePostsPageByPage()
        {
            // The first click has an empty phrase. The form shows a message box captioned "Twitter
            // Search" and stays open for the second answer.
            var dialog = addIn.Begin(() => addIn.Window.ClickRibbon("btnOpenTwitterSearch"));
            addIn.Answer<FormTwitterSearch>(f => Click(f, "btnSearch"));
            addIn.AnswerMessage("Twitter Search");
            addIn.Answer<FormTwitterSearch>(f =>
            {
                Find<TextBox>(f, "txtSearch").Text = "battery life";
                Click(f, "btnSearch");
            });
            dialog.Wait();
            // The search writes to the sheet after the dialog closes, so the test waits for that
            // run before reading any cells.
            addIn.WaitForRun();
            try
            {
                var sheet = addIn.ActiveSheet;
                Assert.StartsWith("Twitter Search", sheet.Name);
                // Headers sit in row 4. Posts start in row 5 and end at the first empty cell in
                // column C, reading no further than row 44.
                Assert.Equal(new[] { "Date", "User Id", "Text" }, new[] { "A4", "B4", "C4" }.Select(a => Text(sheet, a)));
                var posts = Enumerable.Range(5, 40).Select(row => Text(sheet, "C" + row)).TakeWhile(t => t != "").ToList();
                Assert.True(posts.Count > 10);
                Assert.All(posts, p => Assert.Contains("battery life", p.ToLower()));
                // Each written post is also analysed, so the count of Ok results in the pane's
                // current set must equal the number of post rows.
                Assert.Equal(posts.Count, AnalysisPane.CurrentResultSet.Count(r => r.Status == (int)DocumentResultStatus.Ok));
                Assert.False(Globals.Ribbons.RibbonMenu.btnOpenTwitterSearch.Checked);
            }
            finally
            {
                // Clears Twitter mode in both the setting and the ribbon checkbox, so the next
                // test starts outside it.
                Settings.Default.TwitterMode = Globals.Ribbons.RibbonMenu.chkbIsTwitter.Checked = false;
            }
        }

        [Fact]
        public void FacebookSearchRefusesAnEmptyUserAndWritesThePostsOfTheWindowPageByPage()
        {
            var dialog = addIn.Begin(() => addIn.Window.ClickRibbon("btnOpenFacebookSearch"));
            addIn.Answer<FormFacebookSearch>(f => Click(f, "btnSearch"));
            addIn.AnswerMessage("Facebook Search");
            addIn.Answer<FormFacebookSearch>(f =>
            {
                Find<TextBox>(f, "txtUser").Text = "CityBikes";
                Click(f, "btnSearch");
            });
            dialog.Wait();
            addIn.WaitForRun();
            try
            {
                var sheet = addIn.ActiveSheet;
                Assert.StartsWith("Facebook Search", sheet.Name);
                // A1 holds a title that names the user searched.
                Assert.Equal("Facebook Search by user: 'CityBikes'", Text(sheet, "A1"));
                // Column B holds the user of each post, from row 5 down to the first empty cell,
                // reading no further than row 64.
                var users = Enumerable.Range(5, 60).Select(row => Text(sheet, "B" + row)).TakeWhile(t => t != "").ToList();
                Assert.True(users.Count > 25);
                Assert.All(users, u => Assert.Equal("CityBikes", u));
            }
            finally
            {
                // Same reset as after the Twitter search.
                Settings.Default.TwitterMode = Globals.Ribbons.RibbonMenu.chkbIsTwitter.Checked = false;
            }
        }

        [Fact]
        public void AboutShowsTheAddInsVersion()
        {
            var dialog = addIn.Begin(() => addIn.Window.ClickRibbon("btnAbout"));
            var version = addIn.Read<FormAbout, string>(f => Find<Label>(f, "lblVersion").Text);
            addIn.Answer<FormAbout>(f => Click(f, "btnOK"));
            dialog.Wait();

            // The label may hold more than the version, so the check is only that it contains the
            // assembly version.
            Assert.Contains(typeof(FormAbout).Assembly.GetName().Version.ToString(), version);
        }
    }
}
