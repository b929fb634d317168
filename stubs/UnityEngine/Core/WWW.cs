// Stand-in for UnityEngine.WWW and WWWForm (Unity engine): file:// URLs and plain paths are read
// from disk (a folder "<name>.assetbundle" is an asset bundle; "<Platform>/<Platform>" is the
// platform's manifest bundle made from that folder); http(s) URLs are real requests in the
// background with a short timeout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        private readonly string m_Url;
        private volatile bool m_Done;
        private string m_Error;
        private byte[] m_Bytes = new byte[0];
        private string m_BundleFolder;
        private bool m_IsManifest;
        private AssetBundle m_AssetBundle;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            string path = LocalPath(url);
            if (path != null)
            {
                ReadLocal(path);
            }
            else
            {
                Request(postData, headers, false);
            }
        }

        private WWW(string url, Hash128 hash)
        {
            m_Url = url;
            if (Caching.IsVersionCached(url, hash))
            {
                m_BundleFolder = Caching.CachePath(url, hash);
                m_Done = true;
                return;
            }
            string path = LocalPath(url);
            if (path == null)
            {
                Request(null, null, true);
            }
            else if (Directory.Exists(path))
            {
                m_BundleFolder = Caching.Store(url, hash, path);
                m_Done = true;
            }
            else
            {
                m_Error = File.Exists(path) ? NotABundle() : "Couldn't open file " + path;
                m_Done = true;
            }
        }

        /// <summary>An asset bundle from the cache, or downloaded (copied) into the cache first.</summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc)
        {
            // The crc argument is ignored, so no integrity check is made. Unity fails the load
            // when a nonzero crc does not match the bundle's.
            return new WWW(url, hash);
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        public bool isDone
        {
            get { return m_Done; }
        }

        public string error
        {
            get { return m_Done ? m_Error : null; }
        }

        public byte[] bytes
        {
            get { return m_Done ? m_Bytes : new byte[0]; }
        }

        public string text
        {
            get { return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!m_Done)
                {
                    return null;
                }
                if (ReferenceEquals(m_AssetBundle, null) && m_BundleFolder != null)
                {
                    m_AssetBundle = AssetBundle.FromFolder(m_BundleFolder, m_IsManifest, m_IsManifest ? Path.GetFileName(m_BundleFolder) : Path.GetFileName(m_Url.TrimEnd('/')));
                }
                if (ReferenceEquals(m_AssetBundle, null) && m_Error == null)
                {
                    Debug.LogError(NotABundle());
                }
                return m_AssetBundle;
            }
        }

        public override bool keepWaiting
        {
            get { return !m_Done; }
        }

        public void Dispose()
        {
        }

        private string NotABundle()
        {
            return "The AssetBundle '" + m_Url + "' can't be loaded because it is not a valid AssetBundle.";
        }

        private static string LocalPath(string url)
        {
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                return Uri.UnescapeDataString(url.Substring("file://".Length));
            }
            return url;
        }

        private void ReadLocal(string path)
        {
            string parent = Path.GetDirectoryName(path);
            if (Directory.Exists(path))
            {
                m_BundleFolder = path;
            }
            else if (File.Exists(path))
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            else if (!string.IsNullOrEmpty(parent) && Directory.Exists(parent) && Path.GetFileName(path) == Path.GetFileName(parent))
            {
                m_BundleFolder = parent;
                m_IsManifest = true;
            }
            else
            {
                m_Error = "Couldn't open file " + path;
            }
            m_Done = true;
        }

        private void Request(byte[] postData, Dictionary<string, string> headers, bool wantBundle)
        {
            HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, m_Url);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    if (request.Content != null && header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }
            }
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await s_Http.SendAsync(request))
                    {
                        m_Bytes = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            m_Error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                        else if (wantBundle)
                        {
                            // This stub never turns downloaded bytes into an asset bundle, so
                            // every successful http(s) bundle download reports this error. Unity
                            // loads the bundle from the response.
                            m_Error = NotABundle();
                        }
                    }
                }
                catch (Exception e)
                {
                    m_Error = e.Message;
                }
                m_Done = true;
            });
        }
    }

    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                result["Content-Type"] = "application/x-www-form-urlencoded";
                return result;
            }
        }

        public byte[] data
        {
            get
            {
                StringBuilder body = new StringBuilder();
                foreach (KeyValuePair<string, string> pair in m_Fields)
                {
                    if (body.Length > 0)
                    {
                        body.Append('&');
                    }
                    body.Append(WebUtility.UrlEncode(pair.Key)).Append('=').Append(WebUtility.UrlEncode(pair.Value));
                }
                return Encoding.UTF8.GetBytes(body.ToString());
            }
        }
    }
}
