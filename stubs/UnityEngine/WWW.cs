// Stand-in for Unity: WWW and WWWForm. Plain data holders and the behaviour the game's code relies on (real HTTP on HttpClient).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<(string name, string value, byte[] data, string fileName, string mimeType)> m_Fields = new List<(string, string, byte[], string, string)>();

        public void AddField(string fieldName, string value) { m_Fields.Add((fieldName, value, null, null, null)); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_Fields.Add((fieldName, null, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        // Url-encoded unless binary data was added, then multipart, as Unity sends it.
        internal HttpContent Content()
        {
            if (m_Fields.All(f => f.data == null))
                return new FormUrlEncodedContent(m_Fields.Select(f => new KeyValuePair<string, string>(f.name, f.value)));
            var multi = new MultipartFormDataContent();
            foreach (var f in m_Fields)
            {
                if (f.data == null) { multi.Add(new StringContent(f.value ?? ""), f.name); continue; }
                var bytes = new ByteArrayContent(f.data);
                bytes.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.mimeType);
                multi.Add(bytes, f.name, f.fileName);
            }
            return multi;
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();
        readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
        volatile bool m_Done;

        public string url { get; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public bool isDone { get { return m_Done; } }
        /// <summary>
        /// Until the request ends this returns an empty string at once; Unity's WWW also gives an
        /// empty string for an unfinished download, but it logs an error as well.
        /// </summary>
        public string text { get { return m_Done ? Encoding.UTF8.GetString(bytes) : ""; } }
        public override bool keepWaiting { get { return !m_Done; } }

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (form != null) request.Content = form.Content();
            Task.Run(() => Send(request));
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await s_Client.SendAsync(request, m_Cancel.Token))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync();
                    responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            m_Done = true;
        }

        public void Dispose() { m_Cancel.Cancel(); }
    }
}
