// Stand-in for UnityEngine.WWW: file:// (and plain paths) read local files, http(s):// goes through one shared HttpClient without blocking the frame loop.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        private static readonly HttpClient sClient = new HttpClient();

        private readonly string mUrl;
        private volatile bool mDone;
        private byte[] mBytes;
        private string mError;
        private AssetBundle mBundle;

        public WWW(string url) : this(url, (byte[])null) { }

        public WWW(string url, byte[] postData)
        {
            mUrl = url;
            if (url != null && (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
            {
                Task.Run(() => Download(url, postData));
            }
            else
            {
                ReadFile(url);
            }
        }

        private void ReadFile(string url)
        {
            string path = url ?? string.Empty;
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) path = Uri.UnescapeDataString(path.Substring(7));
            try
            {
                mBytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                mError = "Couldn't open file " + path;
            }
            mDone = true;
        }

        private async Task Download(string url, byte[] postData)
        {
            byte[] body = null;
            string error = null;
            try
            {
                HttpResponseMessage resp;
                if (postData != null)
                {
                    ByteArrayContent content = new ByteArrayContent(postData);
                    content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    resp = await sClient.PostAsync(url, content).ConfigureAwait(false);
                }
                else
                {
                    resp = await sClient.GetAsync(url).ConfigureAwait(false);
                }
                using (resp)
                {
                    body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null) inner = inner.InnerException;
                error = "Couldn't connect to server (" + inner.Message + ")";
                body = null;
            }
            mBytes = body;
            mError = error;
            mDone = true;
        }

        public string url { get { return mUrl; } }
        public bool isDone { get { return mDone; } }
        public string error { get { return mDone ? mError : null; } }
        public byte[] bytes { get { return mDone ? mBytes : null; } }

        /// <summary>UTF-8 text of the body, byte order mark stripped ("" while loading or without a body).</summary>
        public string text
        {
            get
            {
                byte[] b = bytes;
                if (b == null) return string.Empty;
                int start = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, start, b.Length - start);
            }
        }

        /// <summary>A blank bundle (its assets as its table of contents lists them) when the download succeeded, else null.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!mDone || mError != null) return null;
                if (mBundle == null) mBundle = new AssetBundle(bytes) { name = mUrl };
                return mBundle;
            }
        }

        /// <summary>A blank clip named after the url, ready to play.</summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
        {
            // Ignores its three arguments and the downloaded bytes and returns an empty clip named
            // from the url, whereas Unity's WWW decodes the downloaded audio into the clip.
            return new AudioClip { name = Path.GetFileNameWithoutExtension(mUrl ?? string.Empty) };
        }

        public void Dispose() { }

        public static string EscapeURL(string s, Encoding e) { return Uri.EscapeDataString(s ?? string.Empty); }
    }
}
