// Stand-in for the Unity engine: WWW posts its form for real with HttpClient; isDone tells when the
// answer is in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW
    {
        /// <summary>
        /// Requests here fail after ten seconds, with the timeout exception's message as error;
        /// Unity's WWW has no timeout of its own.
        /// </summary>
        static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool done;
        string mText = "";
        string mError;

        public WWW(string url, WWWForm form)
        {
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    mText = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                        mError = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    mError = e.Message;
                }
                done = true;
            });
        }

        public bool isDone { get { return done; } }

        public string text { get { return mText; } }

        public string error { get { return mError; } }
    }
}
