using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class AssetBundleManifestHashInfo
{
	public string[] nameArray;
	public string[] hashArray;
}

public class AssetBundleLoader : MonoBehaviour
{
    public delegate void OnDownloadCompleteEvent();

	private const string k_Url = "http://10.30.4.96";

    /// <summary>
    /// AssetBundle Name.
    /// </summary>
    public string assetBundleName;
    /// <summary>
    /// Asset name in the assetBundle.
    /// Asset interchangeable with resource file to be packed.
    /// </summary>
	public string assetName;
    /// <summary>
    /// The value that determines whether the path of the server.
    /// Debugging for the assetBundle loading is a feature for checking whether it works properly.
    /// </summary>
	public static bool isWebDownload = false;

	private static AssetBundleManifest m_AssetBundleManifest = null;
    private static Dictionary<string, string> m_DownloadedManifestHash = null;

	private static List<string> m_DownloadList;

	private static string m_BaseDownloadingURL = string.Empty;
	public static string baseDownloadingURL
    {
        get
        {
            return m_BaseDownloadingURL;
        }
        set
        {
            m_BaseDownloadingURL = value;
        }
    }

    private static AssetBundle m_LoadedAssetBundle;

	void Awake()
    {
		m_DownloadList = new List<string>();
	}


    void Start()
    {
        m_DownloadList.Clear();
    }

    /// <summary>
    /// Downloading AssetBundle Manifest.
    /// This is Manifest file produced when AssetBundle were built.
    /// </summary>
    /// <returns>The manifest.</returns>
	/// <param name="downloadCompleteCallback">Download complete callback.</param>
    public static IEnumerator DownloadManifest(OnDownloadCompleteEvent downloadCompleteCallback)
	{
        // The manifest is downloaded once per process; later calls invoke the callback straight
        // away.
        if (m_AssetBundleManifest != null || m_DownloadedManifestHash != null)
        {
            downloadCompleteCallback();
            yield break;
        }

        string platformFolderForAssetBundles = GetPlatformFolderForAssetBundles( Application.platform );

        m_BaseDownloadingURL = GetRelativePath() + "/AssetBundles/" + platformFolderForAssetBundles + "/";

        // Unity names the platform manifest bundle after its output folder, so the URL repeats the
        // folder name.
        string url = m_BaseDownloadingURL + platformFolderForAssetBundles;

		WWW download = new WWW( url );
		yield return download;

        if (!string.IsNullOrEmpty(download.error))
        {
			Debug.LogWarning( download.error );
			download.Dispose();
            // When offline, the hash list saved on the last successful download is used instead.
            // Without it the callback never fires.
            if(FileIO.Exists("Manifest"))
            {
                print( "Load last downloaded Manifest file." );
                LoadManifestHashInfo();

                downloadCompleteCallback();
            }
            else 
            {
                Debug.LogError( "네트워크 환경을 체크하고 다시 시도해 주세요." );
            }

            yield break;
		}
        

		m_AssetBundleManifest = (AssetBundleManifest)download.assetBundle.LoadAsset("AssetBundleManifest", typeof(AssetBundleManifest));
        // The hashes are saved before the bundle is unloaded, while the manifest is still
        // readable.
        SaveManifestHashInfo();

		// Unload(false) frees the bundle but keeps the loaded manifest object alive.
		download.assetBundle.Unload(false);

		download.Dispose();
		download = null;

        downloadCompleteCallback();
	}

    private static void SaveManifestHashInfo()
    {
        AssetBundleManifestHashInfo saveInfo = new AssetBundleManifestHashInfo();
        saveInfo.nameArray = m_AssetBundleManifest.GetAllAssetBundles();
        saveInfo.hashArray = new string[saveInfo.nameArray.Length];

        for (int i = 0; i < saveInfo.nameArray.Length; ++i)
        {
            saveInfo.hashArray[i] = m_AssetBundleManifest.GetAssetBundleHash( saveInfo.nameArray[i] ).ToString();
        }
        FileIO.Save( saveInfo, "Manifest" );
    }

    private static void LoadManifestHashInfo()
    {
        AssetBundleManifestHashInfo loadInfo = (AssetBundleManifestHashInfo)FileIO.Load( "Manifest" );
        if (m_DownloadedManifestHash == null)
        {
            m_DownloadedManifestHash = new Dictionary<string, string>();
        }
        else
        {
            m_DownloadedManifestHash.Clear();
        }

        for (int i = 0; i < loadInfo.nameArray.Length; ++i)
        {
            m_DownloadedManifestHash.Add( loadInfo.nameArray[i], loadInfo.hashArray[i] );
        }
    }

    private static Hash128 GetAssetBundleHash(string assetBundleName)
    {
        Hash128 hash;
        if (m_AssetBundleManifest != null)
        {
            hash = m_AssetBundleManifest.GetAssetBundleHash( assetBundleName );
        }
        else
        {
            // This falls back to the saved hashes; a name missing from them throws
            // KeyNotFoundException.
            hash = Hash128.Parse( m_DownloadedManifestHash[assetBundleName] );
        }
        return hash;
    }

    private static void MakeDownloadList()
    {
        string[] names = null;
        if (m_AssetBundleManifest != null)
        {
            names = m_AssetBundleManifest.GetAllAssetBundles();
        }
        else if(m_DownloadedManifestHash != null)
        {
            names = new string[m_DownloadedManifestHash.Keys.Count];
            m_DownloadedManifestHash.Keys.CopyTo( names, 0 );
        }
        else
        {
            Debug.LogError( "Download Manifest first." );
            return;
        }

        if (m_DownloadList == null)
        {
            m_DownloadList = new List<string>();
        }
        else
        {
            m_DownloadList.Clear();
        }


        for (int i = 0; i < names.Length; ++i)
        {
            if(!IsCached( names[i] ))
            {
                m_DownloadList.Add( names[i] );
            }
        }
    }

    public static bool IsCached(string assetBundleName)
    {
        // The cache is keyed by URL plus hash, so changing the base URL makes every bundle count
        // as uncached.
        return Caching.IsVersionCached( m_BaseDownloadingURL + assetBundleName, GetAssetBundleHash( assetBundleName ) );
    }

    public static IEnumerator DownloadAssetBundles(string[] assetBundleNameArray, OnDownloadCompleteEvent downloadCompleteCallback)
	{
		// Loading from the cache before the cache is ready would fail, so the coroutine waits one
		// frame at a time.
		while (!Caching.ready)
        {
            yield return null;
        }

        for (int i = 0; i < assetBundleNameArray.Length; ++i)
        {
            string url = m_BaseDownloadingURL + assetBundleNameArray[i];

            WWW download = WWW.LoadFromCacheOrDownload(url, GetAssetBundleHash(assetBundleNameArray[i]), 0);
            yield return download;

            // The first failure aborts the batch, so the callback fires only when every bundle has
            // loaded.
            if (!string.IsNullOrEmpty(download.error))
            {
                Debug.LogError(download.error);
                download.Dispose();

                yield break;
            }

            download.Dispose();
            download = null;
        }

        downloadCompleteCallback();
    }

    /// <summary>
    /// Check the cache, after the download, save it in the cache.
    /// Cache on the device is the default path of Unity_internal.
    /// According to the version of Unity3D may have changed the path after the studies.
    /// the conversion code to api can find the request path on the device.
    /// </summary>
    /// <returns>The from cached or download asset bundle.</returns>
    /// <param name="assetBundleName">Asset bundle name.</param>
	/// <param name="loadCompleteCallback">Load complete callback.</param>
    public static IEnumerator LoadFromCachedOrDownloadAssetBundle( string assetBundleName, OnDownloadCompleteEvent loadCompleteCallback )
	{
        // Only one loaded bundle is held. A new load replaces the reference without unloading the
        // previous bundle.
        if(m_LoadedAssetBundle)
        {
            Debug.LogWarning( m_LoadedAssetBundle.name + " downloading is in progress." );
        }

        while (!Caching.ready)
        {
            yield return null;
        }
        string url = m_BaseDownloadingURL + assetBundleName;

        WWW download = WWW.LoadFromCacheOrDownload(url, GetAssetBundleHash(assetBundleName), 0);
        yield return download;

        if (!string.IsNullOrEmpty(download.error))
        {
            Debug.LogError( download.error );
            download.Dispose();

            yield break;
        }

        m_LoadedAssetBundle = download.assetBundle;
        download.Dispose();
        download = null;

        loadCompleteCallback();
	}

    /// <summary>
    /// Returns null until a bundle has loaded, or after it has been unloaded.
    /// </summary>
    public static T ExtractAsset<T>(string assetName) where T : Object
    {
        if(m_LoadedAssetBundle == null)
        {
            return null;
        }

        return m_LoadedAssetBundle.LoadAsset<T>( assetName );
    }


    public static void UnloadLoadedAssetbundle()
    {
        if (m_LoadedAssetBundle != null)
        {
            m_LoadedAssetBundle.Unload( false );
            m_LoadedAssetBundle = null;
        }
    }

    public static string GetPlatformFolderForAssetBundles(RuntimePlatform platform)
    {
        switch (platform)
        {
            case RuntimePlatform.Android:
			return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsEditor:
                // The editor loads the bundles built for the device platform it targets.
#if UNITY_IOS
                return "iOS";
#else
                return "Android";
#endif
            default:
                // Other platforms give null, which makes the manifest URL end in "/".
                return null;
        }
    }

    /// <summary>
    /// Select the path setting according to the circumstances.
    /// mode. server, local streaming asset, local API
    /// </summary>
    /// <returns>The relative path.</returns>
    public static string GetRelativePath()
    {
		if (isWebDownload)
        {
            return k_Url;
        }
        else if (Application.isEditor)
            return "file://" + System.Environment.CurrentDirectory.Replace("\\", "/"); // Use the build output folder directly.
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
            return "file://" + Application.streamingAssetsPath;
        else
            return Application.streamingAssetsPath;
    }
}
