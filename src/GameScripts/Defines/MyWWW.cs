/*
 * Starts a WWW request and polls it once per frame in a coroutine. The callback runs exactly once,
 * either when the request finishes or when the timeout in seconds passes, and its flag is true for
 * a timeout.
 */
using System;
using System.Collections;
using UnityEngine;

public class MyWWW
{
    public WWW www { get; private set; }

    public MyWWW(string url, float timeout, WWWFinishCallback callback)
    {
        www = new WWW(url);
        CoroutineProxy.Start(Wait(timeout, callback));
    }

    private IEnumerator Wait(float timeout, WWWFinishCallback callback)
    {
        DateTime startTime = DateTime.UtcNow;
        while (!www.isDone && (DateTime.UtcNow - startTime).TotalSeconds < timeout)
        {
            yield return null;
        }
        callback(this, !www.isDone);
    }
}
