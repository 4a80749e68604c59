/*
 * Returns the GameObject's existing component of type T, adding one only when none is found.
 */
using UnityEngine;

public static class GameObjectUtils
{
    public static T EnsureComponent<T>(GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }
}
