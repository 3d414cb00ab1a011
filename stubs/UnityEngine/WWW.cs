// Stand-in for Unity's WWW and WWWForm (not the engine; just enough for the game's scripts to run): a real HTTP form POST with HttpClient; a coroutine that yields it waits until isDone.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<string[]> request;

        public WWW(string url, WWWForm form)
        {
            request = Post(url, new FormUrlEncodedContent(form.fields));
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        // Null on success; the status line or the failure otherwise.
        public string error
        {
            get { return isDone ? request.Result[1] : null; }
        }

        public string text
        {
            get { return isDone ? request.Result[0] : ""; }
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        static async Task<string[]> Post(string url, HttpContent content)
        {
            try
            {
                using (HttpResponseMessage response = await client.PostAsync(url, content))
                {
                    string body = await response.Content.ReadAsStringAsync();
                    string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                    return new[] { body, error };
                }
            }
            catch (Exception e)
            {
                return new[] { "", e.Message };
            }
        }
    }
}
