// Stand-in for Tencent Bugly (crash reporting): configuration is accepted and nothing is recorded or sent.
public enum LogSeverity { Log, LogDebug, LogInfo, LogWarning, LogAssert, LogError, LogException }

public static class BuglyAgent
{
    public delegate void LogCallbackDelegate(string condition, string stackTrace, UnityEngine.LogType type);

    public static void ConfigDebugMode(bool enable) { }
    public static void ConfigDefault(string channel, string version, string user, long delay) { }
    public static void ConfigAutoReportLogLevel(LogSeverity level) { }
    public static void ConfigAutoQuitApplication(bool autoQuit) { }
    public static void RegisterLogCallback(LogCallbackDelegate handler) { }
    public static void InitWithAppId(string appId) { }
    public static void SetUserId(string userId) { }
}
