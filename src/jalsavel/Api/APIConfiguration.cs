/*
 * Sends ApiConfig requests to a remote configuration service and returns its reply. GetConfig and
 * SaveConfig each write their endpoint into the shared static ApiUrl. They then call the private
 * SendRequest, which stamps the serialize format and calls the generic SendRequest<T>. That method
 * POSTs the object as JSON and deserializes the response body into T. Exceptions from that path
 * come back as an ApiConfig flagged with IsRequestStatusOK false rather than being thrown.
 */
using System;
using System.IO;
using System.Net;
using jalsavel.Api.DTO;

namespace jalsavel.Api
{
    public class APIConfiguration
    {
        public class ExcelSourceCellIdent
        {
            public int Column { get; set; }
            public int Row { get; set; }
            public string Text { get; set; }
        }

        /// <summary>
        /// Shared and mutable: GetConfig and SaveConfig overwrite it before each call, and the
        /// private SendRequest reads whatever value it holds at that moment.
        /// </summary>
        public static string ApiUrl = @"https://api.textanalysis.example/ApiConfig/";

        /// <summary>
        /// Its int value is copied into each request's SerializeFormat field; the transport below
        /// writes JSON in every case.
        /// </summary>
        public const SerializeFormats ApiSerializeFormat = SerializeFormats.Json;  // Serialize text mode format
        public const bool ApiUseCompression = true;

        public static ApiConfig GetConfig(ApiConfig reqDoc)
        {
            // Must be assigned before SendRequest runs, because SendRequest takes its URL from
            // this field rather than from a parameter.
            ApiUrl = @"https://api.textanalysis.example/ApiConfig/GetConfig";

            var result = SendRequest(reqDoc);
            return result;
        }

        public static ApiConfig SaveConfig(ApiConfig reqDoc)
        {
            ApiUrl = @"https://api.textanalysis.example/ApiConfig/SaveConfig";

            var result = SendRequest(reqDoc);
            return result;
        }

        /// <summary>
        /// Any exception inside the try is caught, including a null requestDto failing at the
        /// SerializeFormat assignment, so callers check IsRequestStatusOK and ErrorMessage instead
        /// of catching.
        /// </summary>
        private static ApiConfig SendRequest(ApiConfig requestDto)
        {
            try
            {
                requestDto.SerializeFormat = (int)ApiSerializeFormat;
                return SendRequest<ApiConfig>(ApiUrl, requestDto);
            }
            catch (Exception ex)
            {
                // The error result is a new object with only the status and message set; none of
                // the request's data is carried over.
                var resultDto = new ApiConfig();
                resultDto.IsRequestStatusOK = false;
                resultDto.ErrorMessage = ex.Message;
                return resultDto;
            }
        }

        /// <summary>
        /// Posts the DTO as JSON to the url and reads the answer as T. Failures throw.
        /// </summary>
        internal static T SendRequest<T>(string url, object requestDto)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";

            // With UseProxy on, the proxy comes from the configured host and port. Explicit user
            // credentials go to the proxy only; otherwise both the request and the proxy use the
            // process's default credentials.
            if (zalvitec.Properties.Settings.Default.UseProxy == true)
            {
                request.Proxy = new WebProxy(zalvitec.Properties.Settings.Default.ProxyHost, zalvitec.Properties.Settings.Default.ProxyPort);
                if (string.IsNullOrEmpty(zalvitec.Properties.Settings.Default.ProxyUser) == false)
                {
                    request.Proxy.Credentials = new NetworkCredential(zalvitec.Properties.Settings.Default.ProxyUser,
                                                              zalvitec.Properties.Settings.Default.ProxyPass);
                }
                else
                {
                    request.Credentials = CredentialCache.DefaultCredentials;
                    request.Proxy.Credentials = CredentialCache.DefaultCredentials;
                }
            }
            else
            {
                request.Proxy = WebRequest.DefaultWebProxy;
                request.Credentials = CredentialCache.DefaultCredentials;
                request.Proxy.Credentials = CredentialCache.DefaultCredentials;
            }

            // Asks the server for compressed replies and lets HttpWebRequest decompress them, so
            // the reader below receives plain text.
            request.Headers.Add("Accept-Encoding", "gzip,deflate");
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;

            request.ContentType = "application/json";
            request.Timeout = 60000; // 60s

            //HTTP json request call
            using (StreamWriter streamWriter = new StreamWriter(request.GetRequestStream()))
            {
                // The writer is disposed before GetResponse so the JSON body is flushed and the
                // request stream closed before the reply is requested.
                streamWriter.Write(Serializers.ToJSON(requestDto));
            }


            // GetResponse throws WebException on timeouts and on non-success status codes, which
            // the private SendRequest turns into an error result.
            var response = (HttpWebResponse)request.GetResponse();

            //HTTP json response read
            using (var responseStream = response.GetResponseStream())
            {
                using (var reader = new StreamReader(responseStream))
                {
                    var targetResult = Serializers.FromJSON<T>(reader.ReadToEnd());
                    return targetResult;
                }
            }
        }
    }
}
