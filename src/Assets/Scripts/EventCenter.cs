/*
 * A static event bus keyed by name: handlers for a name are combined into one multicast delegate,
 * and Invoke calls each handler in turn. Invoke packs its arguments so no arguments become null,
 * one stays itself, and several become the object[] array.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public static class EventCenter
{
    private static Dictionary<string, Delegate> s_events = new Dictionary<string, Delegate>();

    public static void AddListener(string eventName, UnityAction<object> handler)
    {
        AddListener<object>(eventName, handler);
    }

    public static void AddListener<T>(string eventName, UnityAction<T> handler)
    {
        Delegate d;
        s_events.TryGetValue(eventName, out d);
        // Combining with no existing delegate just stores the handler. Delegate.Combine throws
        // when the types differ, so every handler under one name must share a single UnityAction
        // type.
        s_events[eventName] = Delegate.Combine(d, handler);
    }

    public static void RemoveListener(string eventName, UnityAction<object> handler)
    {
        RemoveListener<object>(eventName, handler);
    }

    public static void RemoveListener<T>(string eventName, UnityAction<T> handler)
    {
        Delegate d;
        if (!s_events.TryGetValue(eventName, out d))
        {
            return;
        }
        d = Delegate.Remove(d, handler);
        // Removing the last handler drops the name entirely.
        if (d == null)
        {
            s_events.Remove(eventName);
        }
        else
        {
            s_events[eventName] = d;
        }
    }

    public static void Invoke(string eventName, params object[] args)
    {
        if (args == null || args.Length == 0)
        {
            Invoke<object>(eventName, null);
        }
        else
        {
            // For example, Invoke("X", a, b) passes the array {a, b}, while Invoke("X", null)
            // binds null as the params array and so passes null.
            Invoke<object>(eventName, args.Length == 1 ? args[0] : args);
        }
    }

    public static void Invoke<T>(string eventName, T arg = default(T))
    {
        Delegate d;
        if (!s_events.TryGetValue(eventName, out d))
        {
            return;
        }
        // GetInvocationList returns a copy, so handlers added or removed during this dispatch do
        // not change this round.
        foreach (Delegate handler in d.GetInvocationList())
        {
            UnityAction<T> action = handler as UnityAction<T>;
            if (action != null)
            {
                // Handlers of the exact type get the typed argument; any other handler is treated
                // as a UnityAction<object> and gets it boxed.
                action(arg);
            }
            else
            {
                ((UnityAction<object>)handler)(arg);
            }
        }
    }

    public static void RemoveAll()
    {
        s_events.Clear();
    }

    public static void ClearOnApplicationQuit()
    {
        s_events.Clear();
    }
}
