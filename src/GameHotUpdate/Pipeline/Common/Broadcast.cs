/*
 * Forwards listener adds and removals by event name straight to EventCenter, so both share one
 * registry.
 */
using UnityEngine.Events;

namespace Update
{
    public static class Broadcast
    {
        public static void AddListener(string name, UnityAction<object> action)
        {
            EventCenter.AddListener(name, action);
        }

        public static void RemoveListener(string name, UnityAction<object> action)
        {
            EventCenter.RemoveListener(name, action);
        }
    }
}
