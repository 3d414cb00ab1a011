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

    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task request;

        public WWW(string url, WWWForm form)
        {
            request = Post(url, new FormUrlEncodedContent(form.fields));
        }

        public bool isDone
        {
            get { return request.IsCompleted; }
        }

        // Nothing native is held: the answer is released as soon as it arrives.
        public void Dispose()
        {
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        // Done once the whole answer has arrived (PostAsync buffers it) or the request failed; nothing reads the answer.
        static async Task Post(string url, HttpContent content)
        {
            try
            {
                using (await client.PostAsync(url, content))
                {
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
