// Stand-in for Unity's WWW, WWWForm and UnityEngine.Networking (UnityWebRequest and its handlers).
// file:// URLs and plain paths read files (an asset bundle is a folder, see Resources.cs); http(s) is done for real
// only to 127.0.0.1 / localhost; any other host answers a network error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>One transfer: finishes on a worker thread for http, at once for files.</summary>
    internal sealed class Transfer
    {
        static readonly HttpClient s_http = new HttpClient();
        volatile bool m_done;
        public byte[] bytes;
        public string error;
        public long status;
        public string url;
        public readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public bool done => m_done;

        internal static bool IsLocal(Uri u) => u.IsLoopback || u.Host == "127.0.0.1" || u.Host.Equals("localhost", StringComparison.OrdinalIgnoreCase);

        internal static string LocalPath(string url)
        {
            if (url == null) return null;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string p = url.Substring(7);
                if (p.StartsWith("/") && p.Length > 2 && p[2] == ':') p = p.Substring(1);
                return Uri.UnescapeDataString(p);
            }
            if (url.Contains("://")) return null;
            return url;
        }

        public static Transfer Start(string url, string method, byte[] body, string contentType, Dictionary<string, string> reqHeaders, int timeoutSeconds)
        {
            Transfer t = new Transfer { url = url };
            string path = LocalPath(url);
            if (path != null)
            {
                if (File.Exists(path)) { t.bytes = ReadShared(path); t.status = 200; }
                else if (Directory.Exists(path) || AssetBundle.Open(path) != null) { t.bytes = new byte[0]; t.status = 200; }
                else { t.error = "Couldn't open file " + path; t.status = 404; t.bytes = new byte[0]; }
                t.m_done = true;
                return t;
            }
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri u) || (u.Scheme != "http" && u.Scheme != "https"))
            {
                t.error = "Malformed URL"; t.bytes = new byte[0]; t.m_done = true; return t;
            }
            if (!IsLocal(u))
            {
                t.error = "Cannot resolve destination host"; t.bytes = new byte[0]; t.m_done = true; return t;
            }
            Task.Run(async () =>
            {
                try
                {
                    using (HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method ?? "GET"), u))
                    {
                        if (body != null)
                        {
                            req.Content = new ByteArrayContent(body);
                            if (!string.IsNullOrEmpty(contentType)) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                        }
                        if (reqHeaders != null)
                            foreach (KeyValuePair<string, string> h in reqHeaders)
                                if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value)) req.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        // A timeout of 0 becomes 30 seconds here, while Unity treats 0 as no
                        // timeout at all; below, any failure other than a timeout is reported as a
                        // connection error.
                        using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds > 0 ? timeoutSeconds : 30)))
                        using (HttpResponseMessage resp = await s_http.SendAsync(req, cts.Token).ConfigureAwait(false))
                        {
                            t.status = (long)resp.StatusCode;
                            t.bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                            foreach (var h in resp.Headers) t.headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                            foreach (var h in resp.Content.Headers) t.headers[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                            if (!resp.IsSuccessStatusCode) t.error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e) { t.error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host"; t.bytes = t.bytes ?? new byte[0]; }
                finally { t.m_done = true; }
            });
            return t;
        }

        static byte[] ReadShared(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (MemoryStream ms = new MemoryStream()) { fs.CopyTo(ms); return ms.ToArray(); }
        }

        public void Wait() { while (!m_done) System.Threading.Thread.Sleep(1); }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, byte[]>> m_fields = new List<KeyValuePair<string, byte[]>>();
        /// <summary>
        /// Always the urlencoded type here; Unity switches a form that holds binary data to
        /// multipart/form-data.
        /// </summary>
        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
        public void AddField(string fieldName, string value) => m_fields.Add(new KeyValuePair<string, byte[]>(fieldName, Encoding.UTF8.GetBytes(value ?? "")));
        public void AddField(string fieldName, string value, Encoding e) => m_fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? "")));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents) => m_fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents ?? new byte[0]));
        /// <summary>
        /// The file name and MIME type are dropped, and the data goes into the urlencoded body
        /// rather than a multipart part as in Unity.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents);
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) => AddBinaryData(fieldName, contents);
        public byte[] data
        {
            get
            {
                StringBuilder b = new StringBuilder();
                foreach (KeyValuePair<string, byte[]> f in m_fields)
                {
                    if (b.Length > 0) b.Append('&');
                    // Each value is decoded as UTF-8 before escaping, so bytes that are not valid
                    // UTF-8 turn into replacement characters and binary fields don't arrive
                    // intact.
                    b.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(f.Value)));
                }
                return Encoding.UTF8.GetBytes(b.ToString());
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly Transfer m_t;
        readonly bool m_bundle;
        AssetBundle m_ab;
        bool m_abDone;

        public WWW(string url) { m_t = Transfer.Start(url, "GET", null, null, null, 0); }
        public WWW(string url, WWWForm form) { m_t = Transfer.Start(url, "POST", form?.data, "application/x-www-form-urlencoded", null, 0); }
        public WWW(string url, byte[] postData) { m_t = Transfer.Start(url, postData == null ? "GET" : "POST", postData, "application/x-www-form-urlencoded", null, 0); }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) { m_t = Transfer.Start(url, postData == null ? "GET" : "POST", postData, null, headers, 0); }
        WWW(string url, bool bundle) : this(url) { m_bundle = bundle; }

        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, true);
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url, true);
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) => new WWW(url, true);
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) => new WWW(url, true);

        public override bool keepWaiting => !m_t.done;
        public string url => m_t.url;
        public bool isDone => m_t.done;
        /// <summary>
        /// Progress jumps from 0.5 straight to 1 here instead of following the bytes received as
        /// Unity does.
        /// </summary>
        public float progress => m_t.done ? 1f : 0.5f;
        public float uploadProgress => m_t.done ? 1f : 0f;
        public int bytesDownloaded => m_t.done && m_t.bytes != null ? m_t.bytes.Length : 0;
        public string error { get { if (!m_t.done) return null; if (m_t.error == null && m_bundle && assetBundle == null) return "not an asset bundle: " + m_t.url; return m_t.error; } }
        public byte[] bytes => m_t.done ? m_t.bytes ?? new byte[0] : new byte[0];
        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public Dictionary<string, string> responseHeaders => m_t.done ? new Dictionary<string, string>(m_t.headers) : new Dictionary<string, string>();
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_abDone && m_t.done) { m_abDone = true; m_ab = AssetBundle.Open(Transfer.LocalPath(m_t.url)); }
                return m_ab;
            }
        }
        /// <summary>Pictures are not decoded: a blank texture.</summary>
        public Texture2D texture => new Texture2D(2, 2);
        public Texture2D textureNonReadable => texture;
        /// <summary>
        /// Audio is not decoded: the clip has one sample on one channel at 44100 Hz, named after
        /// the file.
        /// </summary>
        public AudioClip GetAudioClip() => AudioClip.Create(Path.GetFileNameWithoutExtension(m_t.url ?? ""), 1, 1, 44100, false);
        public AudioClip GetAudioClip(bool threeD) => GetAudioClip();
        public AudioClip GetAudioClip(bool threeD, bool stream) => GetAudioClip();
        public AudioClip audioClip => GetAudioClip();
        /// <summary>
        /// Does nothing here; Unity decodes the downloaded image into the given texture.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D tex) { }
        public ThreadPriority threadPriority { get; set; }
        public void Dispose() { }

        public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);
        /// <summary>
        /// The encoding argument is ignored and the text is always escaped as UTF-8, with spaces as
        /// plus signs.
        /// </summary>
        public static string EscapeURL(string s, Encoding e) => s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+");
        public static string UnEscapeURL(string s) => s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
        public static string UnEscapeURL(string s, Encoding e) => UnEscapeURL(s);
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";
        internal Transfer m_t;
        readonly Dictionary<string, string> m_headers = new Dictionary<string, string>();
        bool m_handled;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public string url { get; set; }
        public Uri uri { get { return new Uri(url); } set { url = value.ToString(); } }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        /// <summary>
        /// This flag, the one below and redirectLimit are only stored; SendWebRequest passes none
        /// of them to Transfer.Start, so redirects follow HttpClient's own defaults.
        /// </summary>
        public bool chunkedTransfer { get; set; }
        public bool useHttpContinue { get; set; }
        public int redirectLimit { get; set; } = 32;
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, "HEAD", new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, "DELETE");
        public static UnityWebRequest Post(string uri, string postData)
            => new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = "application/x-www-form-urlencoded" });
        public static UnityWebRequest Post(string uri, WWWForm formData)
            => new UnityWebRequest(uri, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(formData?.data ?? new byte[0]) { contentType = "application/x-www-form-urlencoded" });
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            WWWForm f = new WWWForm();
            if (formFields != null) foreach (KeyValuePair<string, string> kv in formFields) f.AddField(kv.Key, kv.Value);
            return Post(uri, f);
        }
        public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, "PUT", new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));
        public static UnityWebRequest GetAssetBundle(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerAssetBundle(uri, 0), null);
        /// <summary>
        /// The version, hash and CRC are ignored, so no caching or CRC check happens as it would in
        /// Unity.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) => GetAssetBundle(uri);
        public static UnityWebRequest GetAssetBundle(string uri, uint version, uint crc) => GetAssetBundle(uri);
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc) => GetAssetBundle(uri);
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null);
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) => GetTexture(uri);
        public static string EscapeURL(string s) => WWW.EscapeURL(s);
        public static string UnEscapeURL(string s) => WWW.UnEscapeURL(s);

        public void SetRequestHeader(string name, string value) => m_headers[name] = value;
        public string GetRequestHeader(string name) => m_headers.TryGetValue(name, out string v) ? v : null;
        public string GetResponseHeader(string name) => m_t != null && m_t.done && m_t.headers.TryGetValue(name.ToUpperInvariant(), out string v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => m_t != null && m_t.done ? new Dictionary<string, string>(m_t.headers) : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call reuses the same transfer and returns a fresh operation, whereas Unity
            // throws if a request is sent twice.
            if (m_t == null)
                m_t = Transfer.Start(url, method, uploadHandler?.data, uploadHandler?.contentType, m_headers, timeout);
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation { webRequest = this };
            Watch(op);
            return op;
        }
        public UnityWebRequestAsyncOperation Send() => SendWebRequest();

        void Watch(UnityWebRequestAsyncOperation op)
        {
            if (isDone) { op.Finish(); return; }
            OpWatch.Add(op, () => isDone);
        }

        public bool isDone
        {
            get
            {
                if (m_t == null || !m_t.done) return false;
                if (!m_handled) { m_handled = true; downloadHandler?.Receive(this); }
                return true;
            }
        }
        public bool isHttpError => isDone && m_t.status >= 400 && Transfer.LocalPath(url) == null;
        public bool isNetworkError => isDone && (m_t.error ?? downloadHandler?.m_error) != null && !isHttpError;
        public bool isModifiable => m_t == null;
        public string error => isDone ? (m_t.error ?? downloadHandler?.m_error) : null;
        public long responseCode => isDone ? m_t.status : -1;
        /// <summary>
        /// -1 before sending matches Unity, but while pending this stays at 0.5.
        /// </summary>
        public float downloadProgress => isDone ? 1f : m_t == null ? -1f : 0.5f;
        public float uploadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes => isDone && m_t.bytes != null ? (ulong)m_t.bytes.Length : 0;
        public ulong uploadedBytes => isDone && uploadHandler?.data != null ? (ulong)uploadHandler.data.Length : 0;
        internal byte[] Bytes => m_t?.bytes ?? new byte[0];
        /// <summary>
        /// Empty here: the transfer runs on and the request ends as if never aborted, while Unity
        /// cancels it and reports an abort error.
        /// </summary>
        public void Abort() { }
        /// <summary>
        /// Empty here, so the disposeDownloadHandlerOnDispose and disposeUploadHandlerOnDispose
        /// flags have no effect; Unity disposes the handlers when they are set.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>Finishes operations whose work ends on another thread, at the start of each frame.</summary>
    internal static class OpWatch
    {
        static readonly List<KeyValuePair<AsyncOperation, Func<bool>>> s_ops = new List<KeyValuePair<AsyncOperation, Func<bool>>>();
        internal static void Add(AsyncOperation op, Func<bool> done) { lock (s_ops) s_ops.Add(new KeyValuePair<AsyncOperation, Func<bool>>(op, done)); }
        internal static void Poll()
        {
            KeyValuePair<AsyncOperation, Func<bool>>[] ops;
            lock (s_ops) ops = s_ops.ToArray();
            foreach (var kv in ops)
                if (kv.Value())
                {
                    kv.Key.Finish();
                    lock (s_ops) s_ops.Remove(kv);
                }
        }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_data;
        internal string m_error;
        internal virtual void Receive(UnityWebRequest r) { m_data = r.Bytes; }
        public bool isDone => m_data != null;
        public byte[] data => m_data;
        public string text
        {
            get
            {
                if (m_data == null) return null;
                int skip = m_data.Length >= 3 && m_data[0] == 0xEF && m_data[1] == 0xBB && m_data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_data, skip, m_data.Length - skip);
            }
        }
        public void Dispose() { }
    }
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) => www.downloadHandler?.text;
    }
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        AssetBundle m_bundle;
        readonly string m_url;
        public DownloadHandlerAssetBundle(string url, uint crc) { m_url = url; }
        public DownloadHandlerAssetBundle(string url, uint version, uint crc) { m_url = url; }
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc) { m_url = url; }
        internal override void Receive(UnityWebRequest r)
        {
            base.Receive(r);
            m_bundle = AssetBundle.Open(Transfer.LocalPath(r.url ?? m_url));
            if (m_bundle == null) m_error = "not an asset bundle: " + (r.url ?? m_url);
        }
        public AssetBundle assetBundle => m_bundle;
        public static AssetBundle GetContent(UnityWebRequest www) => www.isDone ? (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle : null;
    }
    /// <summary>Pictures are not decoded: a blank texture.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { }
        public Texture2D texture => new Texture2D(2, 2);
        public static Texture2D GetContent(UnityWebRequest www) => new Texture2D(2, 2);
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_data;
        public byte[] data => m_data;
        public string contentType { get; set; }
        public void Dispose() { }
    }
    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_data = data; }
    }
}
