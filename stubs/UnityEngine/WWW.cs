// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm. The request is made synchronously
// in the constructor, to the server named by the environment variable KM_SERVER_URL (which replaces
// the URL's scheme://host:port); without it the WWW fails without a request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public class WWW
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public string error;
        public byte[] bytes = new byte[0];
        public bool isDone { get { return true; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }

        public WWW(string url) : this(url, null) { }

        /// GET, or POST of the form as application/x-www-form-urlencoded.
        public WWW(string url, WWWForm form)
        {
            string server = Environment.GetEnvironmentVariable("KM_SERVER_URL");
            if (string.IsNullOrEmpty(server))
            {
                error = "KM_SERVER_URL is not set: no server for " + url;
                return;
            }
            try
            {
                string target = server.TrimEnd('/') + new Uri(url).PathAndQuery;
                var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, target);
                if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
                using (HttpResponseMessage response = s_Client.Send(request))
                {
                    var body = new MemoryStream();
                    response.Content.ReadAsStream().CopyTo(body);
                    bytes = body.ToArray();
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            Engine.Record("www: " + (form == null ? "GET " : "POST ") + new Uri(url).AbsolutePath + (error == null ? " ok" : " failed: " + error));
        }

        /// The request ended in the constructor, so only its kept response is released.
        public void Dispose() { bytes = null; }
    }
}
