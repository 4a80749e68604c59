/*
 * Runs callbacks once after a delay in Unity's scaled game time, one registry per GameObject.
 * AddEvent stores an absolute deadline of Time.time plus the delay, keyed by the callback
 * delegate, and caches the earliest entry in _nextEvent. Update checks only that cached entry,
 * fires it when due, removes it and recomputes the next one. Disabling the component clears all
 * pending callbacks unless ClearOnDisable is false.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

public class GameTimeCallback
    : MonoBehaviour
{
    private Dictionary<UnityAction, float> _gameCallbacks = new Dictionary<UnityAction, float>();
    public bool ClearOnDisable = true;
    private UnityAction _nextEvent;

    /// <summary>
    /// 监听游戏时间的流逝
    /// </summary>
    public static GameTimeCallback AddEvent(GameObject node, UnityAction callback, float expire)
    {
        // Reuses a component found anywhere under the node, including inactive children, and adds
        // one to the node only when none exists.
        GameTimeCallback gameTimeCallback = node.GetComponentInChildren<GameTimeCallback>(true);
        if (gameTimeCallback == null) gameTimeCallback = node.AddComponent<GameTimeCallback>();
        gameTimeCallback.AddEvent(callback, expire);
        return gameTimeCallback;
    }

    public void AddEvent(UnityAction callback, float expire)
    {
        // A zero or negative delay is dropped, and the callback is never invoked.
        if (expire <= 0)
        {
            return;
        }

        if (!_gameCallbacks.ContainsKey(callback))
        {
            // Deadlines are absolute. With Time.time at 10 and expire at 2.5, the callback is
            // stored for 12.5, and adding the same delegate again replaces its deadline.
            _gameCallbacks.Add(callback, expire + Time.time);
        }
        else
        {
            _gameCallbacks[callback] = expire + Time.time;
        }
        CountNextGameEventTime();
    }
    public void AddEvent(UnityAction callback, long expire)
    {
        if (expire <= 0)
        {
            return;
        }

        if (!_gameCallbacks.ContainsKey(callback))
        {
            _gameCallbacks.Add(callback, expire + Time.time);
        }
        else
        {
            _gameCallbacks[callback] = expire + Time.time;
        }
        CountNextEventTime();
    }

    private void CountNextEventTime()
    {
        // Because the comparison is <=, a tie goes to the entry enumerated last.
        float t = float.MaxValue;
        foreach (var pair in _gameCallbacks)
        {
            if(pair.Value <= t)
            {
                t = pair.Value;
                _nextEvent = pair.Key;
            }
        }
    }
    private void CountNextGameEventTime()
    {
        float t = float.MaxValue;
        foreach (var pair in _gameCallbacks)
        {
            if (pair.Value <= t)
            {
                t = pair.Value;
                _nextEvent = pair.Key;
            }
        }
    }

    void Update()
    {
        if (_gameCallbacks.Count == 0)
            return;
        // At most one callback fires per frame, so several that fall due together are spread over
        // consecutive frames.
        if (Time.time >= _gameCallbacks[_nextEvent])
        {
            UnityAction callback = _nextEvent;
            // Removing before Invoke lets the callback register itself again, and the recount
            // afterwards includes that new entry.
            _gameCallbacks.Remove(callback);
            callback.Invoke();
            CountNextEventTime();
        }
    }

    void OnDisable()
    {
        if (ClearOnDisable)
            Clear();
    }

    public void Clear()
    {
        // _nextEvent is left stale, but the Count check in Update stops it from being looked up
        // until AddEvent recomputes it.
        _gameCallbacks.Clear();
    }
}
