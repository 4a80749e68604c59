/*
 * Keeps every live LightmapSetter in a static list; RemoveAll destroys all of these components at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightmapSetter : MonoBehaviour
{
    private static List<LightmapSetter> s_setters = new List<LightmapSetter>();

    private void Awake()
    {
        s_setters.Add(this);
    }

    private void OnDestroy()
    {
        s_setters.Remove(this);
    }

    public static void RemoveAll()
    {
        // The list is copied because each OnDestroy removes itself from it; Destroy is deferred,
        // so Clear empties the list immediately.
        foreach (LightmapSetter setter in s_setters.ToArray())
        {
            Destroy(setter);
        }
        s_setters.Clear();
    }
}
