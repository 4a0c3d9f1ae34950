/*
 * Fetches one page of posts for a Graph endpoint within a date window and turns them into
 * SocialItem records. The next-page cursor goes back to the caller through the ref parameter.
 * ProcessSearch builds the query, and FBClient sends a GET to the configured base address and
 * parses the JSON as dynamic. Each post's message, sender name and update time are read into a
 * SocialItem.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;

namespace zalvitec
{
  public class FacebookSearch
  {

    public static List<SocialItem> ProcessSearch(string search, ref string after, DateTime from, DateTime to) {
        List<SocialItem> res = new List<SocialItem>();

        string access_token = Properties.Settings.Default.Facebook_access_token;
        using var fbClient = new FBClient();

        var endpoint = search;

        string from_tick = from.ToString("yyyy-MM-ddTHH:mm:ssZ");
        string to_tick = to.ToString("yyyy-MM-ddTHH:mm:ssZ");

        var limit = 100;
        // The caller's cursor is appended unchanged, so calling again with the returned cursor
        // walks through pages of up to 100 posts.
        var args = "fields=message,from,updated_time&limit=" + limit + "&since=" + HttpUtility.UrlEncode(from_tick) + "&until=" + HttpUtility.UrlEncode(to_tick) + "&after=" + after;
        var posts = fbClient.GetPostsAsync<dynamic>(access_token, endpoint, args);
        // The cursor becomes empty when the response has no paging object.
        after = (posts.paging != null) ? posts.paging.cursors.after : "";

        foreach (var tweet in posts.data)
        {
            
            var message = Convert.ToString(tweet.message);
            var user = Convert.ToString(tweet.from.name);
            var dt = Convert.ToDateTime(tweet.updated_time);
            message = message.Replace("\n", "");

            // The scan compares text only, so when two users post the same message, only the first
            // post is kept.
            if (!res.Any(a => a.text == message))
            {
                res.Add(new SocialItem() { date = dt, text = message, user = user });
            }
        }

        return res;
    }

    public class FBClient : IDisposable
    {
        readonly HttpClient _httpClient;

        public FBClient()
        {
            _httpClient = new HttpClient() { BaseAddress = new Uri(Properties.Settings.Default.Facebook_graphUrl) };
            _httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }

        public void Dispose() => _httpClient.Dispose();

        public T GetPostsAsync<T>(string accessToken, string endpoint, string args = null)
        {
            // Waits on the request, and any non-success status throws with the reason phrase.
            HttpResponseMessage response = _httpClient.GetAsync($"{endpoint}/posts?{args}&access_token={accessToken}").Result;
            if (!response.IsSuccessStatusCode)
            {
                throw new Exception(response.ReasonPhrase);
            }
            var res = response.Content.ReadAsStringAsync().Result;
            return JsonConvert.DeserializeObject<T>(res);
        }

    }
        
  }


}
