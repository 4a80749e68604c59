/*
 * Caches one WaitForSeconds per delay value, so coroutines that yield the same delay share one
 * object. Each distinct float value adds an entry that is never removed.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Yielders
{
    private static Dictionary<float, WaitForSeconds> s_waitForSeconds = new Dictionary<float, WaitForSeconds>();

    public static WaitForSeconds GetWaitForSeconds(float seconds)
    {
        WaitForSeconds wait;
        if (!s_waitForSeconds.TryGetValue(seconds, out wait))
        {
            wait = new WaitForSeconds(seconds);
            s_waitForSeconds.Add(seconds, wait);
        }
        return wait;
    }
}
