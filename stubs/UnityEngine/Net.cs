// Stand-in for the Unity engine: WWW, an HTTP GET run in the background with HttpClient (no proxy).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        /// <summary>
        /// A request whose response headers do not arrive within 30 seconds fails here with the
        /// error "Request timeout", whereas Unity's WWW has no timeout.
        /// </summary>
        static readonly HttpClient http = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;
        volatile float fraction;
        byte[] data;
        string failure;

        public string url { get; }
        public bool isDone => done;
        public float progress => done ? 1f : fraction;
        public string error => done ? failure : null;
        public byte[] bytes => done ? data : new byte[0];
        public string text
        {
            get
            {
                if (!done || data == null) return "";
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(0, 0) { name = Path.GetFileNameWithoutExtension(url.Split('?')[0]) };
                t.LoadImage(bytes);
                return t;
            }
        }

        public WWW(string url)
        {
            this.url = url;
            Task.Run(Fetch);
        }

        async Task Fetch()
        {
            try
            {
                using var r = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
                if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
                long? len = r.Content.Headers.ContentLength;
                using var s = await r.Content.ReadAsStreamAsync().ConfigureAwait(false);
                var ms = new MemoryStream();
                var buf = new byte[16384];
                for (int n; (n = await s.ReadAsync(buf, 0, buf.Length).ConfigureAwait(false)) > 0;)
                {
                    ms.Write(buf, 0, n);
                    if (len > 0) fraction = Math.Min(1f, (float)ms.Length / len.Value);
                }
                data = ms.ToArray();
            }
            catch (Exception e)
            {
                failure = e is TaskCanceledException ? "Request timeout" : e.Message;
                data = new byte[0];
            }
            finally { done = true; }
        }
    }
}
