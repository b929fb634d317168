// Stand-in for UnityEngine.Application and SystemInfo (Unity engine): an Android handheld running
// the player (not the editor); data paths from the stand-in's settings; Quit ends the frame loop.
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        /// <summary>From StandInEngine.PersistentDataPath (GAME_PERSISTENT_DATA_PATH, else ./persistent); created on use.</summary>
        public static string persistentDataPath
        {
            get { return StandInEngine.PersistentDataPath; }
        }

        /// <summary>data/StreamingAssets beside the running program.</summary>
        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "data", "StreamingAssets"); }
        }

        /// <summary>The package name: a plain one, as this stand-in is no store build.</summary>
        public static string bundleIdentifier
        {
            get { return "com.example.game"; }
        }

        /// <summary>The machine's culture as the device language.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentCulture;
                if (culture.TwoLetterISOLanguageName == "zh")
                {
                    bool traditional = culture.Name.Contains("Hant") || culture.Name.EndsWith("TW") || culture.Name.EndsWith("HK");
                    SystemLanguage chinese;
                    return Enum.TryParse(traditional ? "ChineseTraditional" : "ChineseSimplified", out chinese) ? chinese : SystemLanguage.Chinese;
                }
                string englishName = culture.IsNeutralCulture || culture.Parent == null ? culture.EnglishName : culture.Parent.EnglishName;
                SystemLanguage language;
                if (!string.IsNullOrEmpty(culture.Name) && Enum.TryParse(englishName.Split(' ')[0], out language))
                {
                    return language;
                }
                return SystemLanguage.Unknown;
            }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.NotReachable; }
        }

        /// <summary>Prints the address; opens nothing.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>Ends the frame loop (OnApplicationQuit is sent at the end of the frame).</summary>
        public static void Quit()
        {
            StandInEngine.RequestQuit();
        }
    }

    public static class SystemInfo
    {
        /// <summary>A stable id for this machine (hex of a hash of the machine and user names).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static string deviceModel
        {
            get { return "StandIn Android Handheld"; }
        }

        public static DeviceType deviceType
        {
            get { return DeviceType.Handheld; }
        }

        /// <summary>Megabytes of memory of a typical handheld.</summary>
        public static int systemMemorySize
        {
            get { return 2048; }
        }
    }
}
