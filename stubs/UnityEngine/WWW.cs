// Stand-in for the Unity engine: WWW (reads file:// URLs and local paths at once, and http(s) URLs
// through HttpClient while the frames run) and WWWForm.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum ThreadPriority { Normal = 2, High = 4, Highest = 5 }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_http = new HttpClient();

        readonly string m_url;
        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        Task m_task;
        byte[] m_bytes;
        string m_error;

        public WWW(string url) : this(url, null, (string)null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.ContentType) { }

        public WWW(string url, byte[] postData) : this(url, postData, "application/x-www-form-urlencoded") { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
            : this(url, postData, headers != null && headers.ContainsKey("Content-Type") ? headers["Content-Type"] : "application/x-www-form-urlencoded") { }

        WWW(string url, byte[] postData, string contentType)
        {
            m_url = url;
            Uri uri;
            bool web = Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https");
            if (!web)
            {
                string path = uri != null && uri.IsFile ? uri.LocalPath : url;
                try { m_bytes = File.ReadAllBytes(path); }
                catch (Exception e) { m_error = "Couldn't open file " + path + ": " + e.Message; }
                return;
            }
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            m_task = Fetch(request);
        }

        async Task Fetch(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await s_http.SendAsync(request, m_cancel.Token))
                {
                    m_bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
        }

        public bool isDone { get { return m_task == null || m_task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
        public override bool keepWaiting { get { return !isDone; } }

        public string error { get { return isDone ? m_error : null; } }
        public byte[] bytes { get { return isDone && m_bytes != null ? m_bytes : new byte[0]; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int bom = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, bom, b.Length - bom);
            }
        }

        // Images are not decoded headless: the texture is a blank placeholder.
        public Texture2D texture { get { return new Texture2D(8, 8) { name = Path.GetFileName(m_url) }; } }

        public AssetBundle assetBundle { get { return isDone && m_bytes != null ? AssetBundle.LoadFromMemory(m_bytes) : null; } }

        public void Dispose() { m_cancel.Cancel(); }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, byte[]>> m_files = new List<KeyValuePair<string, byte[]>>();
        readonly string m_boundary = Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddBinaryData(string fieldName, byte[] contents) { m_files.Add(new KeyValuePair<string, byte[]>(fieldName, contents)); }

        internal string ContentType
        {
            get { return m_files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + m_boundary + "\""; }
        }

        // The fields url-encoded, or as multipart form data once binary data was added.
        public byte[] data
        {
            get
            {
                if (m_files.Count == 0)
                {
                    List<string> parts = new List<string>();
                    foreach (KeyValuePair<string, string> f in m_fields)
                        parts.Add(Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? ""));
                    return Encoding.UTF8.GetBytes(string.Join("&", parts));
                }
                MemoryStream s = new MemoryStream();
                foreach (KeyValuePair<string, string> f in m_fields)
                    Part(s, "Content-Disposition: form-data; name=\"" + f.Key + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"", Encoding.UTF8.GetBytes(f.Value ?? ""));
                foreach (KeyValuePair<string, byte[]> f in m_files)
                    Part(s, "Content-Disposition: form-data; name=\"" + f.Key + "\"; filename=\"" + f.Key + ".dat\"\r\nContent-Type: application/octet-stream", f.Value);
                byte[] end = Encoding.ASCII.GetBytes("--" + m_boundary + "--\r\n");
                s.Write(end, 0, end.Length);
                return s.ToArray();
            }
        }

        void Part(Stream s, string headers, byte[] body)
        {
            byte[] head = Encoding.UTF8.GetBytes("--" + m_boundary + "\r\n" + headers + "\r\n\r\n");
            s.Write(head, 0, head.Length);
            s.Write(body, 0, body.Length);
            s.Write(new byte[] { 13, 10 }, 0, 2);
        }
    }
}
