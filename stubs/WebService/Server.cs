// Stands in for the jalsavel API, the Twitter API v2 recent search and the Facebook Graph posts API:
// an HTTP/1.1 server on 127.0.0.1 that routes by path, whether a request comes in proxy or origin form.
// As a proxy it also opens CONNECT tunnels to itself, where it serves TLS with a certificate of its
// own for the host asked for: made with openssl and trusted for this user with Mono's cert-sync.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebServiceStandIn
{
    class Account
    {
        public string Key, Secret;
        public int Quota, Used;
        public List<string> BlacklistedWords = new List<string>();
        public Dictionary<string, Dictionary<string, string[]>> UserCategoryModels = new Dictionary<string, Dictionary<string, string[]>>();
    }

    public class StandInServer
    {
        readonly TcpListener listener;
        readonly Analyzer analyzer;
        readonly Dictionary<string, Account> accounts;
        readonly List<JObject> tweets, facebookUsers;
        readonly JObject twitterApp;
        readonly HashSet<string> bearerTokens = new HashSet<string>();
        readonly Dictionary<string, X509Certificate2> certificates = new Dictionary<string, X509Certificate2>();
        readonly object sync = new object();

        public StandInServer(string dataDir, int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            analyzer = new Analyzer(dataDir);
            accounts = Analyzer.Load<List<Account>>(dataDir, "accounts.json").ToDictionary(a => a.Key);
            var posts = Analyzer.Load<JObject>(dataDir, "posts.json");
            tweets = posts["twitter"].Cast<JObject>().ToList();
            facebookUsers = posts["facebook"].Cast<JObject>().ToList();
            twitterApp = (JObject)posts["twitter_app"];
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Stop();
        }

        void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    Stream stream = client.GetStream();
                    bool secure = false;
                    string[] request;
                    Dictionary<string, string> headers;
                    while (true)
                    {
                        request = ReadLine(stream).Split(' ');
                        headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        for (string line; (line = ReadLine(stream)) != "";)
                        {
                            int colon = line.IndexOf(':');
                            headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                        }
                        if (request[0] != "CONNECT" || secure)
                            break;
                        // A tunnel to host:443 ends here: the request inside comes over TLS. The
                        // certificate is trusted before the client starts its handshake.
                        var certificate = Certificate(request[1].Split(':')[0]);
                        Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                        var tls = new SslStream(stream);
                        tls.AuthenticateAsServer(certificate);
                        stream = tls;
                        secure = true;
                    }
                    if (headers.TryGetValue("Expect", out var expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                        Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                    var body = new byte[headers.TryGetValue("Content-Length", out var length) ? int.Parse(length) : 0];
                    for (int read = 0, n; read < body.Length; read += n)
                    {
                        if ((n = stream.Read(body, read, body.Length - read)) == 0)
                            throw new EndOfStreamException();
                    }
                    int status;
                    object answer;
                    try
                    {
                        (status, answer) = Route(request[0], request[1], headers, Encoding.UTF8.GetString(body), secure);
                    }
                    catch (Exception ex)
                    {
                        (status, answer) = (500, new { error = ex.Message });
                    }
                    var json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
                    Write(stream, "HTTP/1.1 " + status + " " + (status == 200 ? "OK" : ((HttpStatusCode)status).ToString())
                        + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + json.Length + "\r\nConnection: close\r\nProxy-Connection: close\r\n\r\n");
                    stream.Write(json, 0, json.Length);
                    stream.Flush();
                    stream.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>The certificate for a host name, made and trusted the first time it is asked for.</summary>
        X509Certificate2 Certificate(string host)
        {
            if (!Regex.IsMatch(host, "^[A-Za-z0-9.-]+$"))
                throw new ArgumentException("Not a host name: " + host);
            lock (certificates)
            {
                if (!certificates.TryGetValue(host, out var certificate))
                {
                    string dir = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WebServiceStandIn")).FullName;
                    string pem = Path.Combine(dir, host + ".pem"), key = Path.Combine(dir, host + ".key"), pfx = Path.Combine(dir, host + ".pfx");
                    if (!File.Exists(pfx))
                    {
                        Run("openssl", "req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=" + host + " -addext subjectAltName=DNS:" + host + " -keyout \"" + key + "\" -out \"" + pem + "\"");
                        // Mono reads only the older PKCS#12 ciphers.
                        Run("openssl", "pkcs12 -export -passout pass: -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -inkey \"" + key + "\" -in \"" + pem + "\" -out \"" + pfx + "\"");
                    }
                    Run("cert-sync", "--quiet --user \"" + pem + "\"");
                    certificates[host] = certificate = new X509Certificate2(pfx, "");
                }
                return certificate;
            }
        }

        static void Run(string program, string arguments)
        {
            using (var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true }))
            {
                process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(program + " failed: " + error);
            }
        }

        static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            for (int b; (b = stream.ReadByte()) != '\n';)
            {
                if (b < 0)
                    throw new EndOfStreamException();
                if (b != '\r')
                    line.Append((char)b);
            }
            return line.ToString();
        }

        static void Write(Stream stream, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        (int, object) Route(string method, string target, Dictionary<string, string> headers, string body, bool secure)
        {
            // Proxy form carries the whole address: keep only the path and query.
            if (target.StartsWith("http://") || target.StartsWith("https://"))
            {
                int slash = target.IndexOf('/', target.IndexOf("//") + 2);
                target = slash < 0 ? "/" : target.Substring(slash);
            }
            int mark = target.IndexOf('?');
            string path = mark < 0 ? target : target.Substring(0, mark);
            var query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var pair in (mark < 0 ? "" : target.Substring(mark + 1)).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                query[Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            var parts = path.Trim('/').Split('/');
            // The jalsavel API carries the account's key and secret: it answers over TLS only.
            if (!secure && (parts[0] == "ApiConfig" || parts[0] == "Document"))
                return (403, new { error = "HTTPS is required." });
            if (method == "POST" && parts.Length == 2 && parts[0] == "ApiConfig" && (parts[1] == "GetConfig" || parts[1] == "SaveConfig"))
                return (200, Config(parts[1] == "SaveConfig", JObject.Parse(body)));
            if (method == "POST" && parts.Length == 2 && parts[0] == "Document" && new[] { "Analysis", "Categorization", "Extraction" }.Contains(parts[1]))
                return (200, Document(parts[1], JObject.Parse(body)));
            if (method == "POST" && path == "/oauth2/token")
                return TwitterToken(headers, body);
            if (method == "GET" && path == "/2/tweets/search/recent")
                return Twitter(query, headers);
            if (method == "GET" && parts.Length == 3 && parts[0] == "v3.2" && parts[2] == "posts")
                return Facebook(Uri.UnescapeDataString(parts[1]), query);
            return (404, new { error = "No such resource: " + method + " " + path });
        }

        static string Get(Dictionary<string, string> query, string name)
        {
            return query.TryGetValue(name, out var value) ? value : "";
        }

        JObject Config(bool save, JObject config)
        {
            lock (sync)
            {
                accounts.TryGetValue((string)config["APIPrivateKey"] ?? "", out var account);
                if (account == null || account.Secret != (string)config["APISecret"])
                {
                    config["IsRequestStatusOK"] = false;
                    config["ErrorMessage"] = account == null ? "Unknown API key." : "Wrong API secret.";
                    return config;
                }
                if (save)
                    account.BlacklistedWords = (config["BlacklistedWords"] as JArray ?? new JArray()).Select(w => ((string)w ?? "").Trim())
                        .Where(w => w != "").Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                config["BlacklistedWords"] = new JArray(account.BlacklistedWords);
                config["IsRequestStatusOK"] = true;
                config["ErrorMessage"] = null;
                return config;
            }
        }

        DocumentResult Document(string kind, JObject doc)
        {
            string text = (string)doc["DocumentText"] ?? "";
            List<string> blacklist;
            Dictionary<string, string[]> userModel = null;
            lock (sync)
            {
                accounts.TryGetValue((string)doc["PrivateKey"] ?? "", out var account);
                int status = account == null || account.Secret != (string)doc["Secret"] ? 2
                    : account.Used >= account.Quota ? 3
                    : text.Trim().Length < 5 ? 1 : 0;
                if (status != 0)
                    return new DocumentResult { Status = status, InputText = text };
                account.Used++;
                blacklist = account.BlacklistedWords.ToList();
                string model = (string)doc["UserCategoryModelName"];
                if (model != null)
                    account.UserCategoryModels.TryGetValue(model, out userModel);
            }
            return analyzer.Analyse(kind, doc, blacklist, userModel);
        }

        /// <summary>App-only sign-in: the consumer key and secret, escaped and in Basic form, buy a bearer token.</summary>
        (int, object) TwitterToken(Dictionary<string, string> headers, string body)
        {
            headers.TryGetValue("Authorization", out var auth);
            string[] app = auth != null && auth.StartsWith("Basic ")
                ? Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim())).Split(':').Select(Uri.UnescapeDataString).ToArray() : new string[0];
            if (body.Trim() != "grant_type=client_credentials" || app.Length != 2
                || app[0] != (string)twitterApp["consumer_key"] || app[1] != (string)twitterApp["consumer_secret"])
                return (403, new { errors = new[] { new { code = 99, message = "Unable to verify your credentials" } } });
            // A new token is made on every sign-in and kept in bearerTokens. Twitter instead hands
            // the same bearer token back to an app until that token is invalidated.
            string token = Guid.NewGuid().ToString("N");
            lock (sync)
                bearerTokens.Add(token);
            return (200, new { token_type = "bearer", access_token = token });
        }

        (int, object) Twitter(Dictionary<string, string> query, Dictionary<string, string> headers)
        {
            headers.TryGetValue("Authorization", out var auth);
            bool known;
            lock (sync)
                known = auth != null && auth.StartsWith("Bearer ") && bearerTokens.Contains(auth.Substring(7).Trim());
            if (!known)
                return (401, new { title = "Unauthorized", status = 401, detail = "A bearer token is required." });
            // The query is read as lower-case words, stripped of quotes and brackets, that must
            // all occur in the tweet text. Twitter's search operators such as OR, a leading minus
            // or from: are not understood here, and tweets of any age match instead of only recent
            // ones.
            var words = Get(query, "query").ToLowerInvariant().Split(' ').Select(w => w.Trim('"', '(', ')')).Where(w => w != "").ToList();
            var now = DateTime.UtcNow;
            var found = tweets.Select((t, i) => new { t, i }).Where(x => words.All(((string)x.t["text"]).ToLowerInvariant().Contains))
                .OrderBy(x => (double)x.t["hours_ago"]).ToList();
            // next_token is a plain offset into the sorted matches, and max_results is not read,
            // so a page is always ten tweets. Twitter's next_token is an opaque string instead.
            int from = int.TryParse(Get(query, "next_token"), out var token) ? token : 0;
            var page = found.Skip(from).Take(10).ToList();
            var meta = new JObject { ["result_count"] = page.Count };
            if (from + 10 < found.Count)
                meta["next_token"] = (from + 10).ToString();
            var answer = new JObject();
            if (page.Count > 0)
                answer["data"] = new JArray(page.Select(x => new JObject
                {
                    ["id"] = (1800000000000000000L + x.i).ToString(),
                    ["text"] = x.t["text"],
                    ["author_id"] = x.t["author_id"],
                    ["created_at"] = now.AddHours(-(double)x.t["hours_ago"]).ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture),
                    ["lang"] = x.t["lang"]
                }));
            answer["meta"] = meta;
            return (200, answer);
        }

        (int, object) Facebook(string user, Dictionary<string, string> query)
        {
            // Any non-empty access_token is accepted here, whereas the Graph API checks the token
            // itself and answers an invalid one with an error.
            if (Get(query, "access_token") == "")
                return (400, new { error = new { message = "An access token is required.", type = "OAuthException", code = 104 } });
            var now = DateTime.UtcNow;
            DateTime since = Time(Get(query, "since"), DateTime.MinValue), until = Time(Get(query, "until"), DateTime.MaxValue);
            var owner = facebookUsers.FirstOrDefault(u => ((string)u["id"]).Equals(user, StringComparison.OrdinalIgnoreCase)
                || ((string)u["name"]).Equals(user, StringComparison.OrdinalIgnoreCase));
            var found = owner == null ? new List<(DateTime time, int i, JToken post)>() : owner["posts"]
                .Select((p, i) => (time: now.AddHours(-(double)p["hours_ago"]), i, post: p))
                .Where(x => x.time >= since && x.time <= until).OrderByDescending(x => x.time).ToList();
            int size = Math.Min(int.TryParse(Get(query, "limit"), out var limit) ? limit : 25, 25);
            // The after cursor is a plain offset into the filtered posts, and paging carries only
            // cursors.after. Graph API cursors are opaque strings and come with a before cursor
            // and a next link.
            int from = int.TryParse(Get(query, "after"), out var after) ? after : 0;
            var answer = new JObject
            {
                ["data"] = new JArray(found.Skip(from).Take(size).Select(x => new JObject
                {
                    ["id"] = (string)owner["id"] + "_" + (x.i + 1),
                    ["message"] = x.post["message"],
                    ["from"] = new JObject { ["name"] = owner["name"], ["id"] = owner["id"] },
                    ["updated_time"] = x.time.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture)
                }))
            };
            if (from + size < found.Count)
                answer["paging"] = new JObject { ["cursors"] = new JObject { ["after"] = (from + size).ToString() } };
            return (200, answer);
        }

        static DateTime Time(string text, DateTime missing)
        {
            return text == "" ? missing : DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }
    }
}
