// Stand-in for the Unity engine: Application, the player on an Android phone (the game's platform) whose data folders sit under the working folder.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string Folder(string name)
        {
            string p = Path.Combine(Directory.GetCurrentDirectory(), name);
            Directory.CreateDirectory(p);
            return p.Replace('\\', '/');
        }

        // Set by Quit(); the start stops running frames when it sees it.
        public static bool IsQuitting { get; private set; }
        public static void Quit() { IsQuitting = true; }

        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string persistentDataPath => Folder("PersistentData");
        public static string temporaryCachePath => Folder("TemporaryCache");
        public static string streamingAssetsPath => Folder("StreamingAssets");
        public static string dataPath => Folder("Data");
        public static string version => "1.0.0";
        public static int targetFrameRate { get; set; } = -1;
        // A desktop player on a local network: the game's server is always reached through it (it runs on this machine).
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                if (c.Name.StartsWith("zh")) return c.Name.Contains("TW") || c.Name.Contains("HK") || c.Name.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                foreach (SystemLanguage l in Enum.GetValues(typeof(SystemLanguage)))
                    if (l.ToString() == c.Parent.EnglishName || l.ToString() == c.EnglishName) return l;
                return c.Name.Length == 0 ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }
}
