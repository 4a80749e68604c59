/// <summary>
/// 获取启动协程的途径
/// </summary>
using System.Collections;
using UnityEngine;

/// <summary>
/// A singleton that routes coroutine starting and stopping through CoroutineProxy.
/// </summary>
public class I18NCoroutineExecutor : CSharpSingleton<I18NCoroutineExecutor>
{
    public Coroutine Start(IEnumerator coroutine)
    {
        return CoroutineProxy.StartWithoutStop(coroutine);
    }

    public void Stop(Coroutine coroutine)
    {
        // A null handle is ignored, so callers may pass one that was never started.
        if (coroutine != null)
        {
            CoroutineProxy.Stop(coroutine);
        }
    }
}
