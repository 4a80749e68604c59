// Stand-in for Tencent CubeApm (performance sampling): level marks are accepted and nothing is recorded.
public static class CubeApmAgent
{
    public static void SetAppId(string appId) { }
    public static void EnableDebugMode() { }
    public static void InitContext() { }
    public static void SetUserId(string userId) { }
    public static void MarkLoadlevel(string levelName, int levelType) { }
    public static void MarkLoadlevelCompleted() { }
    public static void MarkLevelFin() { }
}
