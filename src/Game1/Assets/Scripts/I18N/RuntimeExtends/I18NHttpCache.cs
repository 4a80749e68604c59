/// <summary>
/// Maps a URL to a local cached copy and writes downloaded bytes there, with both paths resolved
/// through DownloadHelper.
/// </summary>
public class I18NHttpCache : CSharpSingleton<I18NHttpCache>
{
    public void Initizlie()
    {
    }

    public string Retrieve(string url)
    {
        var AbsPath = DownloadHelper.GetLocalCachePath(url);
        return !string.IsNullOrEmpty(AbsPath) ? "file://" + AbsPath : null;
    }

    public void SaveToCache(string url, byte[] bytes)
    {
        var AbsPath = DownloadHelper.ConvertUrlToLocalPath(url);
        FileEx.WriteAllBytes(AbsPath, bytes, true);
    }
}
