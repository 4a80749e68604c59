/*
 * Downloads a resource with Unity's WWW, optionally through I18NHttpCache. A cached path replaces
 * the request path, and in that case nothing is written back. Otherwise a successful download is
 * saved. The request is tried RetryTimes+1 times. onComplete gets (true, null, bytes) on the first
 * success, or (false, errors, null) once every attempt fails.
 */
using System;
using System.Collections;
using UnityEngine;
using zFrame;

public class I18NResourceRetriever_WWW : IDisposable, II18NResourceRetriever
{
    public I18NResourceRetriever_WWW(int retryTimes)
    {
        // Negative counts become 0, so there is at least one attempt; the RetryTimes setter does
        // not clamp.
        RetryTimes = Math.Max(0, retryTimes);
    }

    private WWW _www;
    private int _retryTimes;

    public int RetryTimes
    {
        get
        {
            return _retryTimes;
        }
        set
        {
            _retryTimes = value;
        }
    }

    public virtual IEnumerator RetriveResourceByPath(string resourcePath, bool readWriteCache, Action<bool, string, byte[]> onComplete)
    {
        if (readWriteCache)
        {
            // 获取缓存地址
            string cacheResourcePath = CSharpSingleton<I18NHttpCache>.Instance.Retrieve(resourcePath);

            // 有缓存，则更换地址
            if (!string.IsNullOrEmpty(cacheResourcePath))
            {
                // Data read from the cache is not saved back into it.
                readWriteCache = false;

                // 替换缓存地址
                resourcePath = cacheResourcePath;
            }
        }

        resourcePath = I18NUrlProcessor.ReplaceWildcard(resourcePath);

        // Example: RetryTimes 2 gives 3 attempts, with the loop seeing 3, 2 and 1.
        int retryTimes = RetryTimes + 1;

        string errors = string.Empty;

        while (retryTimes-- > 0)
        {
            Debug.Log("I18NResourceRetriever_WWW:", "Start Request Url:", resourcePath);

            _www = new WWW(resourcePath);

            // Polls once per frame until the request finishes.
            while (!_www.isDone)
            {
                yield return null;
            }

            // 请求成功
            if (string.IsNullOrEmpty(_www.error))
            {
                // 缓存数据
                if (readWriteCache)
                {
                    // Saved under the path after wildcard replacement.
                    CSharpSingleton<I18NHttpCache>.Instance.SaveToCache(resourcePath, _www.bytes);
                }

                onComplete(true, null, _www.bytes);

                _www.Dispose();

                yield break;
            }

            Debug.LogError("I18NResourceRetriever_HttpDownload:", resourcePath, " Request Error: " + _www.error);

            // Errors build up as "first;second;" across attempts.
            errors += _www.error + ";";

            _www.Dispose();
        }

        onComplete(false, errors, null);
    }

    public virtual void Dispose()
    {
        if (_www != null)
        {
            _www.Dispose();
            _www = null;
        }
    }
}
