/*
 * Calls AnalysisUtil, APIConfiguration, TwitterSearch and FacebookSearch directly, with no dialog,
 * through the proxy settings held in Settings.Default. Each test changes one thing (a detection
 * flag, the secret, the proxy port, a token or the account's blacklist) and restores it in a
 * finally block, since the collection shares those settings. One test starts its own StandInServer
 * on a copy of the fixture's data with the quota cut to 1, so it can reach the limit case.
 */
using System;
using System.IO;
using System.Linq;
using jalsavel.Api;
using jalsavel.Api.DTO;
using WebServiceStandIn;
using Xunit;
using zalvitec.Properties;

namespace zalvitec.Tests
{
    /// <summary>
    /// The add-in's own service calls against the web service stand-in.
    /// </summary>
    [Collection("AddIn")]
    public class ServiceTests
    {
        /// <summary>
        /// One text with a theme ("battery life"), an entity ("London") and both praise and
        /// complaint, reused by every test.
        /// </summary>
        const string Text = "The battery life is great, but the screen of my phone is terrible. I miss London.";
        /// <summary>
        /// Matches one grid entry: a text without comma or bar, a sentiment label, and a signed
        /// score with two decimals, such as "battery life, positive, 0.45".
        /// </summary>
        const string GridEntry = @"[^,|]+, (positive|neutral|negative), [+-]?\d\.\d\d";

        /// <summary>
        /// Takes the fixture only so that xUnit sets it up before these tests run; nothing is kept.
        /// </summary>
        public ServiceTests(AddInFixture addIn)
        {
        }

        [Fact]
        public void AnalyseSendsTheDetectionSettingsAndFillsTheGridColumns()
        {
            var result = AnalysisUtil.Analyse(Text);

            Assert.Equal((int)DocumentResultStatus.Ok, result.Status);
            Assert.Contains(result.DocSentimentResultString, new[] { "positive", "neutral", "negative" });
            Assert.Contains(result.Themes, t => t.Text == "battery life");
            Assert.Contains(result.Entities, e => e.Text == "London");
            // GridKeywords holds one or more entries joined by " | ".
            Assert.Matches("^" + GridEntry + "( \\| " + GridEntry + ")*$", result.GridKeywords);
            // GridEntities starts with a type in parentheses ahead of the first entry.
            Assert.Matches(@"^\(\w+\), " + GridEntry, result.GridEntities);

            // With theme detection off, the same text returns no themes, so the flag is read on
            // each call.
            Settings.Default.DetectThemes = false;
            try
            {
                Assert.Empty(AnalysisUtil.Analyse(Text).Themes);
            }
            finally
            {
                Settings.Default.DetectThemes = true;
            }
        }

        [Fact]
        public void CategorizeReturnsAutoCategoriesAndTheUserCategoriesOfTheModelInSettings()
        {
            var result = AnalysisUtil.Categorize(Text);

            Assert.Equal((int)DocumentResultStatus.Ok, result.Status);
            Assert.NotEmpty(result.AutoCategories);
            Assert.Contains(result.UserCategories, c => c.CategoryName == "Product Quality");
            // User categories carry a name and a score but no sentiment label.
            Assert.Matches(@"^[^,|]+, [+-]?\d\.\d\d", result.GridUserCategories);
        }

        [Fact]
        public void ExtractReturnsTheEntitiesEvenWithEntityDetectionOff()
        {
            // Entity detection is turned off so the check shows that Extract's result does not
            // depend on that flag.
            Settings.Default.DetectEntities = false;
            try
            {
                var result = AnalysisUtil.Extract(Text);

                Assert.Equal((int)DocumentResultStatus.Ok, result.Status);
                // Each extracted entity is written as its text followed by a part in parentheses.
                Assert.Contains("London (", result.GridExtractedEntities);
            }
            finally
            {
                Settings.Default.DetectEntities = true;
            }
        }

        [Fact]
        public void FailedSignInAndFailedRequestsComeBackWithTheirStatus()
        {
            var secret = Settings.Default.APISecret;
            var port = Settings.Default.ProxyPort;
            try
            {
                // A wrong secret gives InvalidAuthentication from Analyse, and a failed config
                // load with an error message, with no exception thrown.
                Settings.Default.APISecret = "wrong";
                Assert.Equal((int)DocumentResultStatus.InvalidAuthentication, AnalysisUtil.Analyse(Text).Status);
                var config = APIConfiguration.GetConfig(new ApiConfig { APIPrivateKey = Settings.Default.APIkey, APISecret = "wrong" });
                Assert.False(config.IsRequestStatusOK);
                Assert.False(string.IsNullOrEmpty(config.ErrorMessage));

                Settings.Default.APISecret = secret;
                // A free port has nothing listening, so the request itself fails and is reported
                // as RequestFailed.
                Settings.Default.ProxyPort = AddInFixture.FreePort();
                Assert.Equal((int)DocumentResultStatus.RequestFailed, AnalysisUtil.Analyse(Text).Status);
            }
            finally
            {
                Settings.Default.APISecret = secret;
                Settings.Default.ProxyPort = port;
            }
        }

        [Fact]
        public void UsedUpQuotaIsReportedAsTransactionLimitExceeded()
        {
            // A fresh temp folder leaves the fixture's data files untouched.
            var data = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            foreach (var file in Directory.GetFiles(AddInFixture.DataDir))
            {
                // Rewrites a quota of 1000 to 1 in every copied file.
                File.WriteAllText(Path.Combine(data, Path.GetFileName(file)), File.ReadAllText(file).Replace("\"Quota\": 1000", "\"Quota\": 1"));
            }
            var server = new StandInServer(data);
            server.Start();
            var port = Settings.Default.ProxyPort;
            try
            {
                Settings.Default.ProxyPort = server.Port;
                // With a quota of 1, the first call succeeds and the second is refused as
                // MaxRequestsLimitExceeded.
                Assert.Equal((int)DocumentResultStatus.Ok, AnalysisUtil.Analyse(Text).Status);
                Assert.Equal((int)DocumentResultStatus.MaxRequestsLimitExceeded, AnalysisUtil.Analyse(Text).Status);
            }
            finally
            {
                Settings.Default.ProxyPort = port;
                // The port goes back first, so later calls return to the fixture's service.
                server.Stop();
            }
        }

        [Fact]
        public void BlacklistedWordsSavedThroughApiConfigLeaveTheResults()
        {
            var account = new ApiConfig { APIPrivateKey = Settings.Default.APIkey, APISecret = Settings.Default.APISecret };
            // The current list is kept so the account can be restored afterwards.
            var before = APIConfiguration.GetConfig(account).BlacklistedWords;
            try
            {
                account.BlacklistedWords = before.Concat(new[] { "battery" }).ToList();
                Assert.True(APIConfiguration.SaveConfig(account).IsRequestStatusOK);

                Assert.Contains("battery", APIConfiguration.GetConfig(account).BlacklistedWords);
                var result = AnalysisUtil.Analyse(Text);
                // Keywords and themes are both checked, since the text yields "battery life" as a
                // theme.
                Assert.DoesNotContain("battery", result.GridKeywords + result.GridThemes);
            }
            finally
            {
                account.BlacklistedWords = before;
                APIConfiguration.SaveConfig(account);
            }
        }

        [Fact]
        public void TwitterSearchPagesThroughEnglishPostsAndNeedsItsToken()
        {
            // An empty next asks for the first page. ProcessSearch sets it to the next page's
            // token, and to "" after the last page.
            string next = "";
            int pages = 0;
            do
            {
                var posts = TwitterSearch.ProcessSearch("battery life", ref next);
                Assert.All(posts, p => Assert.Contains("battery life", p.text.ToLower()));
                pages++;
            } while (next != "");
            Assert.True(pages > 1);
            // next ends as "", so this starts a new search, which must return exactly this one
            // post.
            Assert.Equal(new[] { "Sunset over the river tonight #nofilter" }, TwitterSearch.ProcessSearch("#nofilter", ref next).Select(p => p.text));

            var token = Settings.Default.TwitterAPI_consumerKey;
            // With an empty consumer key, the signed request is refused and surfaces as a
            // WebException.
            Settings.Default.TwitterAPI_consumerKey = "";
            try
            {
                Assert.Throws<System.Net.WebException>(() => TwitterSearch.ProcessSearch("battery life", ref next));
            }
            finally
            {
                Settings.Default.TwitterAPI_consumerKey = token;
            }
        }

        [Fact]
        public void FacebookSearchPagesThroughTheUsersPostsInTheWindowAndNeedsItsToken()
        {
            string after = "";
            int pages = 0, count = 0;
            do
            {
                // Only posts between 30 days ago and now are returned. after carries the paging
                // cursor and comes back as "" after the last page.
                var posts = FacebookSearch.ProcessSearch("CityBikes", ref after, DateTime.UtcNow.AddDays(-30), DateTime.UtcNow);
                Assert.All(posts, p => Assert.Equal("CityBikes", p.user));
                count += posts.Count;
                pages++;
            } while (after != "");
            Assert.True(pages > 1);
            after = "";
            // The first page of a two-day window holds fewer posts than the 30-day total.
            Assert.True(FacebookSearch.ProcessSearch("CityBikes", ref after, DateTime.UtcNow.AddDays(-2), DateTime.UtcNow).Count < count);

            var token = Settings.Default.Facebook_access_token;
            Settings.Default.Facebook_access_token = "";
            try
            {
                // Without a token, any exception is accepted.
                Assert.ThrowsAny<Exception>(() => FacebookSearch.ProcessSearch("CityBikes", ref after, DateTime.UtcNow.AddDays(-30), DateTime.UtcNow));
            }
            finally
            {
                Settings.Default.Facebook_access_token = token;
            }
        }
    }
}
