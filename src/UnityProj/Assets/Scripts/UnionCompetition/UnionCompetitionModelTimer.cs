/*
 * Estimates the current server time in milliseconds by adding the local stopwatch time elapsed
 * since the last server timestamp was recorded. Initialize must run first to start the stopwatch.
 */
using System;
using System.Collections;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class UnionCompetitionModelTimer
{
    #region Private fields
    private ulong _serverMilli;
    private long _timeOnReset;
    private Stopwatch _stopwatch;
    #endregion

    public UnionCompetitionModelTimer()
    {
        _stopwatch = new Stopwatch();
    }
    
    public IEnumerator Initialize(Action<bool> onInitializeResult)
    {
        _stopwatch.Start();
        
        onInitializeResult(true);

        yield break;
    }

    public void UpdateServerMilli(ulong serverMilli)
    {
        // A zero timestamp is ignored, so the previous base is kept.
        if (serverMilli != 0)
        {
            _serverMilli = serverMilli;
            _timeOnReset = _stopwatch.ElapsedMilliseconds;
        }
    }

    public ulong GetCurrentServerMilli()
    {
        // Example: server time 1000 is stored at stopwatch 200; at stopwatch 700 this returns
        // 1500.
        return _serverMilli + (ulong)(_stopwatch.ElapsedMilliseconds - _timeOnReset);
    }

    public void Reset()
    {
    }
}
