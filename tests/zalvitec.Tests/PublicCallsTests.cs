/*
 * Exercises static helpers that need neither the add-in nor a service: OAuth 1.0 request signing
 * in TwitterSearch.CreateRequest, the JSON and XML serializers, the word counting and filtering
 * extensions, and colour brightness scaling. Each test computes its expected values on its own, so
 * the class sits outside the AddIn collection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using jalsavel.Api;
using jalsavel.Api.DTO;
using Xunit;
using zalvitec.WordCloud.Base.TextAnalyses.Blacklist;

namespace zalvitec.Tests
{
    public class PublicCallsTests
    {
        [Fact]
        public void CreateRequestSignsTheParametersWithTheConsumerAndAccessSecrets()
        {
            // The request is only built and inspected here, never sent.
            const string url = "http://127.0.0.1:9/1.1/statuses/user_timeline.json";
            var request = TwitterSearch.CreateRequest("ck", "cs", "at", "ak", "GET", url, new Dictionary<string, string> { { "screen_name", "a b" } });

            // The query parameter is percent-encoded into the URI, with the space written as %20.
            Assert.Equal(url + "?screen_name=a%20b", request.RequestUri.AbsoluteUri);
            var header = request.Headers["Authorization"];
            Assert.StartsWith("OAuth oauth_consumer_key=\"ck\",", header);
            // Parses each key="value" pair in the header and unescapes the values, so the
            // signature can be compared in plain Base64.
            var oauth = Regex.Matches(header, "(\\w+)=\"([^\"]*)\"").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => Uri.UnescapeDataString(m.Groups[2].Value));
            // OAuth 1.0 signs every parameter sorted by name, with the query parameter in its
            // encoded form. Nonce and timestamp change with each request, so they are taken from
            // the header.
            var signed = new SortedDictionary<string, string>
            {
                { "screen_name", "a%20b" }, { "oauth_consumer_key", "ck" }, { "oauth_nonce", oauth["oauth_nonce"] },
                { "oauth_signature_method", "HMAC-SHA1" }, { "oauth_timestamp", oauth["oauth_timestamp"] },
                { "oauth_token", "at" }, { "oauth_version", "1.0" }
            };
            var baseString = "GET&" + Uri.EscapeDataString(url) + "&" + Uri.EscapeDataString(string.Join("&", signed.Select(p => p.Key + "=" + p.Value)));
            // The signing key is the consumer secret and the fourth argument joined by "&", which
            // makes "ak" the token secret.
            var signature = new HMACSHA1(Encoding.ASCII.GetBytes("cs&ak")).ComputeHash(Encoding.ASCII.GetBytes(baseString));
            Assert.Equal(Convert.ToBase64String(signature), oauth["oauth_signature"]);
        }

        [Fact]
        public void SerializersRoundTripJsonAndXml()
        {
            // Covers a string, a list and a bool, so both formats are checked for each kind of
            // member.
            var config = new ApiConfig { APIPrivateKey = "k", BlacklistedWords = new List<string> { "foo", "bar" }, IsRequestStatusOK = true };

            var json = Serializers.FromJSON<ApiConfig>(Serializers.ToJSON(config));
            var xml = Serializers.DeserializeXML<ApiConfig>(Serializers.SerializeXML(config));

            foreach (var copy in new[] { json, xml })
            {
                Assert.Equal("k", copy.APIPrivateKey);
                Assert.Equal(new[] { "foo", "bar" }, copy.BlacklistedWords);
                Assert.True(copy.IsRequestStatusOK);
            }
        }

        /// <summary>
        /// A blacklist that can change after Filter has been called.
        /// </summary>
        class ListBlacklist : IBlacklist
        {
            public HashSet<string> Words = new HashSet<string>();
            public bool Countains(string word) => Words.Contains(word);
        }

        [Fact]
        public void WordExtensionsCountCaseInsensitivelySortStablyAndFilterLazily()
        {
            // Counting ignores case and keeps the first spelling seen, so "Data", "data" and
            // "DATA" count as 3 under "Data". Sorting then orders by count, highest first.
            var counted = new[] { "Data", "cloud", "data", "rain", "DATA", "rain" }.CountOccurences().SortByOccurences().ToList();
            Assert.Equal(new[] { "Data", "rain", "cloud" }, counted.Select(w => w.Text));
            Assert.Equal(new[] { 3, 2, 1 }, counted.Select(w => w.Occurrences));

            var blacklist = new ListBlacklist();
            var filtered = new[] { "data", "cloud" }.Filter(blacklist);
            // The word is added after Filter is called but before the result is read, and "cloud"
            // is still dropped. The blacklist is therefore checked only during enumeration.
            blacklist.Words.Add("cloud");
            Assert.Equal(new[] { "data" }, filtered);
        }

        [Fact]
        public void ChangeColorBrightnessScalesTowardBlackOrWhiteAndKeepsAlpha()
        {
            // Darker scales each channel by 1 - 0.25: 200 becomes 150, 100 becomes 75 and 0 stays
            // 0.
            var darker = Utils.ChangeColorBrightness(Color.FromArgb(10, 200, 100, 0), -0.25f);
            // Lighter moves each channel half way to 255: 100 becomes 177 (177.5 truncated), 255
            // stays 255 and 0 becomes 127. Alpha stays 10 in both cases.
            var lighter = Utils.ChangeColorBrightness(Color.FromArgb(10, 100, 255, 0), 0.5f);

            Assert.Equal(Color.FromArgb(10, 150, 75, 0), darker);
            Assert.Equal(Color.FromArgb(10, 177, 255, 127), lighter);
        }
    }
}
