/*
 * Fetches one page of posts matching a search query from the Twitter search endpoint and turns
 * them into SocialItem records. ProcessSearch first trades the consumer key and secret for a
 * bearer token, then runs the search with that token. It passes the paging token in and out
 * through max_id, so a caller can loop until the token comes back empty. CreateRequest, with
 * EncodeParameters and MakeOAuthHeader, builds a separate OAuth 1.0a HMAC-SHA1 signed request with
 * proxy settings; ProcessSearch does not call it. All endpoints, keys and proxy values are read
 * from Properties.Settings.Default.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Net;
using System.IO;

using System.Linq;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace zalvitec
{
    public class TwitterSearch
    {
        public const string Const_TwitterDateTemplate = "ddd MMM dd HH:mm:ss +ffff yyyy";

        /// <summary>
        /// Returns the English posts from one result page, each text kept once. max_id goes in as
        /// the token from the previous call, or null or empty for the first page, and comes back as
        /// the next page's token, or empty when there is none. Errors from either web request or
        /// from parsing the response leave this method.
        /// </summary>
        public static List<SocialItem> ProcessSearch(string search, ref string max_id, int count=100)
        {
            #region Create Bearer
            // The settings are read again on every call, so a changed key takes effect on the next
            // search.
            string consumerKey = Properties.Settings.Default.TwitterAPI_consumerKey;
            string consumerSecret = Properties.Settings.Default.TwitterAPI_consumerSecret;
            string accessToken = Properties.Settings.Default.TwitterAPI_accessToken;
            string accessTokenSecret = Properties.Settings.Default.TwitterAPI_accessTokenSecret;
            #endregion

            // The whole query is escaped, so a reserved character such as # & or + is searched
            // for as typed.
            search = Uri.EscapeDataString(search);
            // ServicePointManager is process-wide, so this forces TLS 1.2 for every later
            // connection in the process, not just the two requests below.
            ServicePointManager
    .SecurityProtocol = 
    SecurityProtocolType.Tls12;
            List<SocialItem> style_list = new List<SocialItem>();


            // Asks for author_id, created_at and lang, which the loop below reads along with text.
            string url = Properties.Settings.Default.TwitterAPI_searchUrl + "?query=" + search + "&tweet.fields=author_id,created_at,lang";
            // A null or empty max_id fetches the first page; any other value continues from where
            // the previous response stopped.
            if (!String.IsNullOrEmpty(max_id))
            {
                url += "&next_token=" + max_id;
            }
            // App-only sign-in: the consumer key and secret buy the bearer token at the API's
            // oauth2/token address.
            WebRequest tokenReq = WebRequest.Create(new Uri(new Uri(Properties.Settings.Default.TwitterAPI_searchUrl), "/oauth2/token"));
            tokenReq.Method = "POST";
            tokenReq.ContentType = "application/x-www-form-urlencoded;charset=UTF-8";
            // The Basic credential is the percent-escaped key and secret joined by a colon, then
            // UTF-8 encoded and Base64 encoded.
            tokenReq.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(Uri.EscapeDataString(consumerKey) + ":" + Uri.EscapeDataString(consumerSecret))));
            // Disposing the writer completes the form body before GetResponse sends the request.
            using (var body = new StreamWriter(tokenReq.GetRequestStream()))
                body.Write("grant_type=client_credentials");
            string bearer;
            // A new bearer token is fetched on every call; if the reply has no access_token, the
            // indexer yields null and ToString throws.
            using (WebResponse tokenResponse = tokenReq.GetResponse())
            using (var reader = new StreamReader(tokenResponse.GetResponseStream()))
                bearer = JObject.Parse(reader.ReadToEnd())["access_token"].ToString();

            WebRequest req = WebRequest.Create(url);
            req.Method = "GET";
            req.ContentType = "application/json";
            req.Headers.Add("Authorization", "Bearer " + bearer);
            using (WebResponse response = req.GetResponse())
            {
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                    {

                        string result = sr.ReadToEnd();
                        // and parse it with Newtonsoft library
                        var obj = JObject.Parse(result);
                        // If the reply has no next_token, max_id becomes empty, which marks the
                        // last page.
                        var nextToken = obj["meta"]["next_token"];
                        max_id = nextToken != null ? nextToken.ToString() : "";
                        // A reply without data, as when nothing matches, becomes an empty sequence
                        // rather than null.
                        var value = obj["data"] != null ? obj["data"].Children() : JEnumerable<JToken>.Empty;
                        // An empty page also clears max_id, so a caller that pages until the token
                        // is empty stops even if a token was sent.
                        if (!value.Any())
                            max_id = "";
                        foreach (var item in value)
                        {
                            // Only items tagged en go on; this read sits outside the per-item try,
                            // so an item without lang throws out of ProcessSearch.
                            if (item["lang"].ToString() != "en")
                                continue;
                            // Any other failure while reading one item drops only that item, and
                            // the loop goes on.
                            try
                            {
                                // If created_at is missing or can't be parsed, the item keeps the
                                // time at which it was processed.
                                DateTime date = DateTime.Now;
                                try
                                {
                                    date = DateTime.Parse(item["created_at"].ToString());
                                }
                                catch { }
                                // Only \n is replaced, so a \r\n pair leaves a \r and a space
                                // behind.
                                string text = item["text"].ToString().Replace("\n", " ");
                                string user = item["author_id"].ToString();
                                // The ordinal, case-sensitive text match skips repeats within this
                                // page only; each check scans the list built so far.
                                if (!style_list.Any(a => a.text== text))
                                {
                                    style_list.Add(new SocialItem
                                    {
                                        date = date,
                                        text = text,
                                        user = user
                                    });
                                }
                            }
                            catch (Exception e) { }
                        }
                    }
                }
            }
            return style_list;
        }

        /// <summary>
        /// Builds a signed request. For GET the encoded parameters go in the query string, for POST
        /// they are written to the body, and for other methods they are sent nowhere but are still
        /// signed. The signature is computed over the bare url. For POST the body is already
        /// written when this returns, so the caller only needs GetResponse.
        /// </summary>
        public static WebRequest CreateRequest(string consumerKey,
                                            string consumerSecret,
                                            string accessToken,
                                            string accessKey,
                                            string method,
                                            string url,
                                            Dictionary<string, string> parameters
                                            )
        {
            // parameters must not be null here, although MakeOAuthHeader accepts null. An empty
            // dictionary gives an empty string, so a GET url then ends in a bare ?.
            string parameterString = EncodeParameters(parameters);
            WebRequest req;
            if (method == "GET")
                req = WebRequest.Create(string.Format("{0}?{1}", url, parameterString));
            else
                req = WebRequest.Create(url);

            req.Method = method;
            req.ContentType = "application/x-www-form-urlencoded";
            // The header is signed over the url without a query string, and the parameters are
            // added to the signature separately.
            req.Headers.Add("Authorization", MakeOAuthHeader(
                                                     consumerKey,
                                                     consumerSecret,
                                                     accessToken,
                                                     accessKey,
                                                     method,
                                                     url,
                                                     parameters
                                                    ));

            /// proxy
            if (Properties.Settings.Default.UseProxy)
            {
                // When a proxy user is set, the named credentials go to the proxy. Otherwise the
                // default credentials of the logged-on user go to both the proxy and the target.
                req.Proxy = new WebProxy(Properties.Settings.Default.ProxyHost, Properties.Settings.Default.ProxyPort);
                if (!String.IsNullOrEmpty(Properties.Settings.Default.ProxyUser))
                {
                    req.Proxy.Credentials = new NetworkCredential(Properties.Settings.Default.ProxyUser, Properties.Settings.Default.ProxyPass);
                }
                else
                {
                    req.Credentials = CredentialCache.DefaultCredentials;
                    req.Proxy.Credentials = CredentialCache.DefaultCredentials;
                }
            }
            else
            {
                // Without a configured proxy, the system default proxy is used with the default
                // credentials.
                req.Proxy = WebRequest.DefaultWebProxy;
                req.Credentials = CredentialCache.DefaultCredentials;
                req.Proxy.Credentials = CredentialCache.DefaultCredentials;
            }

            // Only POST gets a body. ASCII is enough for the values because EscapeDataString
            // leaves only ASCII characters, but keys are written as given.
            if (method == "POST")
            {
                var encoding = new ASCIIEncoding();
                var content = encoding.GetBytes(parameterString);

                // Opening the request stream fixes the headers, so this must come after the
                // Authorization and proxy setup.
                using (var newStream = req.GetRequestStream())
                {
                    newStream.Write(content, 0, content.Length);
                }
            }
            return req;
        }

        /// <summary>
        /// Joins the pairs as key=value with &amp;, in the dictionary's enumeration order, escaping
        /// values only; for q = "a b" and n = "5" it gives q=a%20b&amp;n=5.
        /// </summary>
        static string EncodeParameters(Dictionary<string, string> parameters)
        {
            if (parameters.Count == 0)
                return string.Empty;

            var keyEnumerator = parameters.Keys.GetEnumerator();
            // Count > 0 above guarantees this first MoveNext succeeds. The first pair is written
            // without a leading &, and the loop adds one before each later pair.
            keyEnumerator.MoveNext();

            var parameterEncoder = new StringBuilder(string.Format("{0}={1}", keyEnumerator.Current, Uri.EscapeDataString(parameters[keyEnumerator.Current])));

            while (keyEnumerator.MoveNext())
                parameterEncoder.AppendFormat("&{0}={1}", keyEnumerator.Current, Uri.EscapeDataString(parameters[keyEnumerator.Current]));

            return parameterEncoder.ToString();
        }

        /// <summary>
        /// Builds an OAuth 1.0a Authorization header: it sorts the request and oauth_ parameters by
        /// key, forms the signature base string, signs it with HMAC-SHA1 under
        /// consumerSecret&amp;accessKey, and lists the oauth_ fields with the signature.
        /// </summary>
        static string MakeOAuthHeader(string consumerKey,
                                       string consumerSecret,
                                       string accessToken,
                                       string accessKey,
                                       string method,
                                       string url,
                                       Dictionary<string, string> parameters
                                      )
        {
            // The timestamp is whole seconds since the Unix epoch; Convert.ToInt64 rounds to the
            // nearest second, so 1.6 becomes 2.
            var epochSeconds = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;

            var oauth_consumer_key = consumerKey;
            // The nonce is the Base64 form of the local tick count, so two headers built in the
            // same tick share a nonce.
            var oauth_nonce = Convert.ToBase64String(new ASCIIEncoding().GetBytes(DateTime.Now.Ticks.ToString()));
            var oauth_signature_method = "HMAC-SHA1";
            var oauth_token = accessToken;
            var oauth_timestamp = Convert.ToInt64(epochSeconds).ToString();
            var oauth_version = "1.0";

            // The SortedDictionary keeps the keys sorted for the base string. A request parameter
            // with the same name as one of the oauth_ keys makes Add throw.
            var parameterComposite = new SortedDictionary<string, string>();
            if (parameters != null)
            {
                foreach (var key in parameters.Keys)
                    parameterComposite.Add(key, Uri.EscapeDataString(parameters[key]));
            }
            parameterComposite.Add("oauth_version", oauth_version);
            parameterComposite.Add("oauth_consumer_key", oauth_consumer_key);
            parameterComposite.Add("oauth_nonce", oauth_nonce);
            parameterComposite.Add("oauth_signature_method", oauth_signature_method);
            parameterComposite.Add("oauth_timestamp", oauth_timestamp);
            parameterComposite.Add("oauth_token", oauth_token);

            var sigBaseStringBuilder = new StringBuilder();
            // The base string starts with the method, then the escaped url, each followed by &.
            sigBaseStringBuilder.AppendFormat("{0}&{1}&", method, Uri.EscapeDataString(url));
            foreach (var kvp in parameterComposite)
                sigBaseStringBuilder.Append(Uri.EscapeDataString(string.Format("{0}={1}&", kvp.Key, kvp.Value)));

            var sigBaseString = sigBaseStringBuilder.ToString();
            // Each pair ended in an escaped &, which is %26, three characters long; cutting three
            // turns ...oauth_version%3D1.0%26 into ...oauth_version%3D1.0.
            sigBaseString = sigBaseString.Substring(0, sigBaseString.Length - 3);
            var signingKey = accessKey;
            // The key is the escaped consumer secret and the escaped accessKey joined by &.
            signingKey = string.Format("{0}&{1}",
                                        Uri.EscapeDataString(consumerSecret),
                                        Uri.EscapeDataString(signingKey));

            var hasher = new HMACSHA1(new ASCIIEncoding().GetBytes(signingKey));

            var signatureString = Convert.ToBase64String(hasher.ComputeHash(new ASCIIEncoding().GetBytes(sigBaseString)));

            var headerFormat = "OAuth ";
            var authHeaderBuilder = new StringBuilder();
            // The format has no placeholder, so this writes only "OAuth " and the nonce argument
            // is not used.
            authHeaderBuilder.AppendFormat(headerFormat, Uri.EscapeDataString(oauth_nonce));
            // The fields follow in alphabetical order, each escaped and quoted, separated by
            // commas with no spaces, and the last one has no trailing comma.
            authHeaderBuilder.AppendFormat("oauth_consumer_key=\"{0}\",", Uri.EscapeDataString(oauth_consumer_key));
            authHeaderBuilder.AppendFormat("oauth_nonce=\"{0}\",", Uri.EscapeDataString(oauth_nonce));
            authHeaderBuilder.AppendFormat("oauth_signature=\"{0}\",", Uri.EscapeDataString(signatureString));
            authHeaderBuilder.AppendFormat("oauth_signature_method=\"{0}\",", Uri.EscapeDataString(oauth_signature_method));
            authHeaderBuilder.AppendFormat("oauth_timestamp=\"{0}\",", Uri.EscapeDataString(oauth_timestamp));
            authHeaderBuilder.AppendFormat("oauth_token=\"{0}\",", Uri.EscapeDataString(oauth_token));
            authHeaderBuilder.AppendFormat("oauth_version=\"{0}\"", Uri.EscapeDataString(oauth_version));
            return authHeaderBuilder.ToString();
        }
    }

    /// <summary>
    /// One kept post: its creation time, or the processing time when that can't be parsed, the text
    /// with line feeds as spaces, and the author id as a string.
    /// </summary>
    public class SocialItem
    {
        public DateTime date { get; set; }
        public String text { get; set; }
        public String user { get; set; }
    }
}
