using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class DownloadHelper : CSharpSingleton<DownloadHelper>
{
    private const string CacheFolderName = "HttpCache";

    /// <summary>
    /// Returns the cache path whether or not the file exists; GetLocalCachePath is the variant that
    /// checks.
    /// </summary>
    public static string ConvertUrlToLocalPath(string url)
    {
        return Path.Combine(Path.Combine(Application.persistentDataPath, CacheFolderName), Utils.StringToMD5(url));
    }

    public static string GetLocalCachePath(string url)
    {
        string path = ConvertUrlToLocalPath(url);
        return File.Exists(path) ? path : null;
    }

    private IEnumerator Download(string url, Action<WWW> onComplete, int timeout, bool logError = true)
    {
        WWW www = new WWW(url);
        DateTime startTime = DateTime.UtcNow;
        // The timeout is measured in wall-clock UTC seconds, not frames, so a timeout of 10 gives
        // up after about ten seconds whatever the frame rate.
        while (!www.isDone && (DateTime.UtcNow - startTime).TotalSeconds < timeout)
        {
            yield return null;
        }
        if (!www.isDone || !string.IsNullOrEmpty(www.error))
        {
            if (logError)
            {
                // When the request never finished, the log shows "timeout" in place of the error
                // text.
                Debug.LogError(string.Format("[DownloadHelper] download fail, url = {0}, error = {1}", url, www.isDone ? www.error : "timeout"));
            }
            onComplete(null);
            yield break;
        }
        onComplete(www);
    }

    /// <summary>
    /// Returns the iterator without starting it; the caller must run it as a coroutine.
    /// </summary>
    public IEnumerator DownloadByUrl(string url, Action<WWW> onComplete, int timeout = 10)
    {
        return Download(url, onComplete, timeout);
    }

    public IEnumerator DownloadWWW(string url, Action<WWW> onComplete, bool logError, int timeout, int retryTimes)
    {
        WWW result = null;
        for (int i = 0; i < retryTimes && result == null; i++)
        {
            yield return Download(url, www => result = www, timeout, logError);
        }
        onComplete(result);
    }

    public IEnumerator DownloadDataIEnum(string url, Action<byte[]> onComplete, int timeout = 10)
    {
        // Passes the downloaded bytes on success, or null on failure.
        return Download(url, www => onComplete(www != null ? www.bytes : null), timeout);
    }

    public void DownloadTexture(string url, Action<Texture2D> onComplete, int timeout = 10)
    {
        string cachePath = GetLocalCachePath(url);
        if (cachePath != null)
        {
            // On a cache hit the file is read as-is and not refreshed from the network.
            CoroutineProxy.Start(Download("file://" + cachePath, www => onComplete(www != null ? www.texture : null), timeout));
            return;
        }
        CoroutineProxy.Start(Download(url, www =>
        {
            if (www != null)
            {
                // The cache is written only on success, and the HttpCache folder is created if
                // needed.
                FileEx.WriteAllBytes(ConvertUrlToLocalPath(url), www.bytes, true);
            }
            onComplete(www != null ? www.texture : null);
        }, timeout));
    }
}
