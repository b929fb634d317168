// Stand-in for UnityEngine.AssetBundle, AssetBundleManifest and Caching (Unity engine): an
// asset bundle is a folder "<name>.assetbundle" holding one "<asset>.txt" per TextAsset; the
// platform's manifest lists the bundle folders beside it with an MD5 of each folder's files; the
// cache is a real copy of each bundle under persistentDataPath, keyed by URL and hash.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private string m_Folder;
        private bool m_IsManifest;
        private readonly Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();

        public AssetBundle()
        {
        }

        internal static AssetBundle FromFolder(string folder, bool manifest, string name)
        {
            AssetBundle bundle = new AssetBundle();
            bundle.m_Folder = folder;
            bundle.m_IsManifest = manifest;
            bundle.name = name;
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        public Object LoadAsset(string name, Type type)
        {
            if (m_Destroyed || m_Folder == null)
            {
                Debug.LogError("The AssetBundle has been unloaded.");
                return null;
            }
            string key = type.FullName + "|" + name.ToLowerInvariant();
            Object asset;
            if (m_Loaded.TryGetValue(key, out asset) && asset)
            {
                return asset;
            }
            if (m_IsManifest)
            {
                asset = string.Equals(name, "AssetBundleManifest", StringComparison.OrdinalIgnoreCase) && type.IsAssignableFrom(typeof(AssetBundleManifest))
                    ? AssetBundleManifest.FromFolder(m_Folder)
                    : null;
            }
            else
            {
                asset = Resources.LoadAsset(name, type, FindTextFile(name));
            }
            if (!ReferenceEquals(asset, null))
            {
                m_Loaded[key] = asset;
            }
            return asset;
        }

        private string FindTextFile(string assetName)
        {
            foreach (string file in Directory.GetFiles(m_Folder, "*.txt"))
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(file), assetName, StringComparison.OrdinalIgnoreCase))
                {
                    return file;
                }
            }
            return null;
        }

        /// <summary>Frees the bundle; with true, also the assets loaded from it.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in m_Loaded.Values)
                {
                    StandInEngine.DestroyNow(asset);
                }
            }
            m_Loaded.Clear();
            m_Destroyed = true;
        }

        private static uint Word(byte[] bytes, int index)
        {
            return ((uint)bytes[index] << 24) | ((uint)bytes[index + 1] << 16) | ((uint)bytes[index + 2] << 8) | bytes[index + 3];
        }

        /// <summary>An MD5 of a bundle folder's file names and bytes.</summary>
        internal static Hash128 HashFolder(string folder)
        {
            List<string> files = new List<string>(Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
            files.Sort(StringComparer.Ordinal);
            using (IncrementalHash md5 = IncrementalHash.CreateHash(HashAlgorithmName.MD5))
            {
                foreach (string file in files)
                {
                    md5.AppendData(Encoding.UTF8.GetBytes(Path.GetRelativePath(folder, file).Replace('\\', '/') + "\0"));
                    md5.AppendData(File.ReadAllBytes(file));
                }
                byte[] digest = md5.GetHashAndReset();
                return new Hash128(Word(digest, 0), Word(digest, 4), Word(digest, 8), Word(digest, 12));
            }
        }
    }

    public class AssetBundleManifest : Object
    {
        private string[] m_Names = new string[0];
        private Dictionary<string, Hash128> m_Hashes = new Dictionary<string, Hash128>();

        public AssetBundleManifest()
        {
        }

        internal static AssetBundleManifest FromFolder(string folder)
        {
            AssetBundleManifest manifest = new AssetBundleManifest();
            List<string> names = new List<string>();
            foreach (string directory in Directory.GetDirectories(folder, "*.assetbundle"))
            {
                string bundleName = Path.GetFileName(directory);
                names.Add(bundleName);
                // Each hash is worked out from the folder's current files every time the manifest
                // is loaded, unlike Unity, whose manifest holds the hashes written when the
                // bundles were built.
                manifest.m_Hashes[bundleName] = AssetBundle.HashFolder(directory);
            }
            names.Sort(StringComparer.Ordinal);
            manifest.m_Names = names.ToArray();
            manifest.name = "AssetBundleManifest";
            return manifest;
        }

        public string[] GetAllAssetBundles()
        {
            return (string[])m_Names.Clone();
        }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            Hash128 hash;
            return m_Hashes.TryGetValue(assetBundleName, out hash) ? hash : default(Hash128);
        }
    }

    public static class Caching
    {
        public static bool ready
        {
            // This is a fixed true, unlike Unity, where ready reports whether the cache system has
            // finished starting up.
            get { return true; }
        }

        private static string Root
        {
            get { return Path.Combine(Application.persistentDataPath, "UnityCache"); }
        }

        public static bool IsVersionCached(string url, Hash128 hash)
        {
            return Directory.Exists(CachePath(url, hash));
        }

        internal static string CachePath(string url, Hash128 hash)
        {
            string urlKey = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(url))).ToLowerInvariant();
            return Path.Combine(Root, urlKey, hash.ToString());
        }

        /// <summary>Copies a downloaded bundle folder into the cache; returns the cached copy.</summary>
        internal static string Store(string url, Hash128 hash, string folder)
        {
            string target = CachePath(url, hash);
            string staging = target + ".part";
            if (Directory.Exists(staging))
            {
                Directory.Delete(staging, true);
            }
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                string destination = Path.Combine(staging, Path.GetRelativePath(folder, file));
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                File.Copy(file, destination, true);
            }
            Directory.CreateDirectory(staging);
            Directory.Move(staging, target);
            return target;
        }
    }
}
