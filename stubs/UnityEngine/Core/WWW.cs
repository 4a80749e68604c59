// Stand-in for the Unity engine: WWW and WWWForm, real HTTP through HttpClient (file:// URLs read the file), waited on by coroutines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> names = new List<string>(), files = new List<string>(), types = new List<string>();
        readonly List<byte[]> values = new List<byte[]>();
        bool multipart;
        readonly string boundary = "----StandIn" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
        public void AddField(string fieldName, string value, Encoding e) => Add(fieldName, e.GetBytes(value ?? ""), null, null);
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, null, null);
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, null);
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            multipart = true;
            Add(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream");
        }
        void Add(string n, byte[] v, string f, string t) { names.Add(n); values.Add(v); files.Add(f); types.Add(t); }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                MemoryStream s = new MemoryStream();
                for (int i = 0; i < names.Count; i++)
                {
                    if (!multipart)
                    {
                        if (i > 0) s.WriteByte((byte)'&');
                        W(s, Esc(names[i]) + "=" + Esc(Encoding.UTF8.GetString(values[i])));
                        continue;
                    }
                    W(s, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + names[i] + "\"");
                    W(s, files[i] != null ? "; filename=\"" + files[i] + "\"\r\nContent-Type: " + types[i] + "\r\n\r\n" : "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n");
                    s.Write(values[i]);
                    W(s, "\r\n");
                }
                if (multipart) W(s, "--" + boundary + "--\r\n");
                return s.ToArray();
            }
        }
        static string Esc(string v) => Uri.EscapeDataString(v).Replace("%20", "+");
        static void W(Stream s, string t) => s.Write(Encoding.UTF8.GetBytes(t));
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        sealed class Reply { public byte[] body = new byte[0]; public string error; public Dictionary<string, string> headers = new Dictionary<string, string>(); }

        static readonly HttpClient client = new HttpClient();
        readonly Task<Reply> task;
        readonly int cacheVersion = -1;
        Texture2D tex;
        AssetBundle bundle;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Task.Run(() => Fetch(url, postData, headers));
            PlayerLoop.TrackIO(task);
        }
        WWW(string url, int version) : this(url) { cacheVersion = version; }

        static async Task<Reply> Fetch(string url, byte[] post, Dictionary<string, string> headers)
        {
            Reply r = new Reply();
            try
            {
                Uri u = new Uri(url);
                if (u.IsFile)
                {
                    // A missing file under the streaming assets folder gives an empty body and no
                    // error here, while Unity reports an error for a file it can't open.
                    if (File.Exists(u.LocalPath)) r.body = File.ReadAllBytes(u.LocalPath);
                    else if (u.LocalPath.StartsWith(Application.streamingAssetsPath)) r.body = new byte[0]; // a shipped asset that isn't there: blank
                    else r.error = "Couldn't open file " + u.LocalPath;
                    return r;
                }
                HttpRequestMessage m = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, u);
                if (post != null) m.Content = new ByteArrayContent(post);
                string type = "application/x-www-form-urlencoded";
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                        if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) type = h.Value;
                        else m.Headers.TryAddWithoutValidation(h.Key, h.Value);
                if (post != null) m.Content.Headers.TryAddWithoutValidation("Content-Type", type);
                using HttpResponseMessage res = await client.SendAsync(m).ConfigureAwait(false);
                r.body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                r.headers["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
                foreach (KeyValuePair<string, IEnumerable<string>> h in res.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                foreach (KeyValuePair<string, IEnumerable<string>> h in res.Content.Headers) r.headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                if (!res.IsSuccessStatusCode) r.error = (int)res.StatusCode + " " + res.ReasonPhrase;
            }
            catch (Exception e) { r.error = e.InnerException?.Message ?? e.Message; }
            return r;
        }

        Reply Done => task.IsCompleted ? task.Result : null;

        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, version);
        /// <summary>
        /// The crc is ignored here, while Unity checks it against the downloaded bundle and fails
        /// the load on a mismatch.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) => new WWW(url, version);

        public string url { get; }
        public override bool keepWaiting => !isDone;
        public bool isDone
        {
            get
            {
                if (!task.IsCompleted) return false;
                if (cacheVersion >= 0 && task.Result.error == null) Caching.Add(url, cacheVersion);
                return true;
            }
        }
        /// <summary>
        /// Progress only jumps from 0 to 1 here, while Unity reports values in between as the
        /// download goes on.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public string error => Done?.error;
        public byte[] bytes => Done?.body ?? new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public Dictionary<string, string> responseHeaders => Done?.headers ?? new Dictionary<string, string>();
        public Texture2D texture
        {
            get
            {
                // The texture is built once and then reused here, while Unity allocates a new
                // Texture2D on each read of texture.
                if (tex == null) { tex = new Texture2D(2, 2) { name = Assets.BaseName(url) }; if (Done != null) tex.LoadImage(bytes); }
                return tex;
            }
        }
        public Texture2D textureNonReadable => texture;
        /// <summary>
        /// The bundle is loaded from the file at the URL's path here, not from the downloaded bytes
        /// as Unity does.
        /// </summary>
        public AssetBundle assetBundle => bundle ??= AssetBundle.LoadFromFile(new Uri(url).AbsolutePath);
        public AudioClip GetAudioClip() => GetAudioClip(false, false, AudioType.UNKNOWN);
        public AudioClip GetAudioClip(bool threeD) => GetAudioClip(threeD, false, AudioType.UNKNOWN);
        public AudioClip GetAudioClip(bool threeD, bool stream) => GetAudioClip(threeD, stream, AudioType.UNKNOWN);
        /// <summary>
        /// Only a WAV header's channels, rate and sample count are read here, and the three flags
        /// are ignored, while Unity decodes the audio into the clip.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            AudioClip c = new AudioClip { name = Assets.BaseName(url) };
            byte[] b = bytes;
            if (b.Length > 44 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF")
            {
                c.channels = BitConverter.ToInt16(b, 22);
                c.frequency = BitConverter.ToInt32(b, 24);
                int bits = BitConverter.ToInt16(b, 34);
                for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
                    if (Encoding.ASCII.GetString(b, i, 4) == "data") { c.samples = BitConverter.ToInt32(b, i + 4) / Math.Max(1, c.channels * bits / 8); break; }
            }
            return c;
        }
        /// <summary>
        /// Dispose does nothing here, while Unity's aborts a request still in progress and frees
        /// it.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking { }
