// Stand-in for UnityEngine.WWW and WWWForm: a real HTTP request (GET without a form, POST of the form's fields
// url-encoded) made with HttpClient in the background. A coroutine that yields a pending WWW resumes in the next
// frame's coroutine step once it is done (the engine waits for it there, at most the 10 s timeout).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task _task;
        string _text = "", _error;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            _task = Run(url, form);
        }

        async Task Run(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage r = form == null
                    ? await _http.GetAsync(url).ConfigureAwait(false)
                    : await _http.PostAsync(url, new FormUrlEncodedContent(form._fields)).ConfigureAwait(false);
                byte[] body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                _text = Encoding.UTF8.GetString(body);
                if (!r.IsSuccessStatusCode) _error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { _error = e.Message; }
        }

        public string url { get; }
        public bool isDone { get { return _task.IsCompleted; } }
        public string text { get { return isDone ? _text : ""; } }
        /// <summary>Null when the request succeeded.</summary>
        public string error { get { return isDone ? _error : null; } }

        internal void Wait() { _task.Wait(); }

        public void Dispose() { }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }
}
