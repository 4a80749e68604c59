/*
 * Runs coroutines for code that has no MonoBehaviour of its own, using two hidden objects that
 * survive scene loads and are created on first use. Start uses the ordinary proxy, which StopAll
 * clears. StartWithoutStop uses a second proxy that StopAll never touches. Stop tries both proxies
 * because the caller does not say which one started the routine.
 */
using System.Collections;
using UnityEngine;

public class CoroutineProxy : MonoBehaviour
{
    private static CoroutineProxy s_proxy;
    private static CoroutineProxy s_persistentProxy;

    private static CoroutineProxy Create(string name)
    {
        GameObject go = new GameObject(name);
        // DontDestroyOnLoad keeps the proxy alive, and its coroutines running, across scene
        // changes.
        DontDestroyOnLoad(go);
        return go.AddComponent<CoroutineProxy>();
    }

    private static CoroutineProxy Proxy
    {
        get
        {
            // Unity's null check is also true for a destroyed object, so a destroyed proxy is
            // recreated on next use.
            if (s_proxy == null)
            {
                s_proxy = Create("CoroutineProxy");
            }
            return s_proxy;
        }
    }

    private static CoroutineProxy PersistentProxy
    {
        get
        {
            if (s_persistentProxy == null)
            {
                s_persistentProxy = Create("CoroutineProxyWithoutStop");
            }
            return s_persistentProxy;
        }
    }

    public static Coroutine Start(IEnumerator routine)
    {
        return Proxy.StartCoroutine(routine);
    }

    public static Coroutine StartWithoutStop(IEnumerator routine)
    {
        return PersistentProxy.StartCoroutine(routine);
    }

    /// <summary>
    /// A null routine does nothing. Otherwise both proxies are asked to stop it, which also creates
    /// any proxy that does not yet exist.
    /// </summary>
    public static void Stop(Coroutine routine)
    {
        if (routine == null)
        {
            return;
        }
        Proxy.StopCoroutine(routine);
        PersistentProxy.StopCoroutine(routine);
    }

    /// <summary>
    /// Stops only routines started through Start; those started with StartWithoutStop keep running.
    /// </summary>
    public static void StopAll()
    {
        Proxy.StopAllCoroutines();
    }
}
