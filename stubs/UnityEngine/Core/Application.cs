// Stand-in for the Unity engine: Application, a standalone player whose data folders sit under the working folder.
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string Folder(string name)
        {
            string p = Path.Combine(Directory.GetCurrentDirectory(), name);
            Directory.CreateDirectory(p);
            return p.Replace('\\', '/');
        }

        // Set by Quit(); the start stops running frames when it sees it.
        public static bool IsQuitting { get; private set; }
        public static void Quit() { IsQuitting = true; }
        public static void Quit(int exitCode) { IsQuitting = true; }

        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => false;
        public static bool isFocused => true;
        public static bool isBatchMode => true;
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static string persistentDataPath => Folder("PersistentData");
        public static string temporaryCachePath => Folder("TemporaryCache");
        public static string streamingAssetsPath => Folder("StreamingAssets");
        public static string dataPath => Folder("Data");
        public static string version => "1.0.0";
        public static string unityVersion => "2018.4.0f1";
        public static string identifier => "com.game.standin";
        public static string bundleIdentifier => identifier;
        public static string productName => "Game";
        public static string companyName => "Game";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static int backgroundLoadingPriority { get; set; }
        public static NetworkReachability internetReachability =>
            NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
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

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;
        public static void RegisterLogCallback(LogCallback handler) => logMessageReceived += handler;
        public static void RegisterLogCallbackThreaded(LogCallback handler) => logMessageReceivedThreaded += handler;
        internal static void Report(string text, string trace, LogType type)
        {
            logMessageReceivedThreaded?.Invoke(text, trace, type);
            if (logMessageReceived == null) return;
            if (PlayerLoop.OnMainThread) logMessageReceived(text, trace, type);
            else PlayerLoop.Post(() => logMessageReceived?.Invoke(text, trace, type));
        }
    }
}
