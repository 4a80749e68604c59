/*
 * Collects a rolling, timestamped in-memory log and a few runtime flags, and turns them into crash
 * report text. Log, AddEventLog and GameTaskLog each build a message in the shared _logMsgBuilder
 * and pass the resulting string to EnqueueLog. EnqueueLog reuses that builder to prefix the time,
 * then pushes the line into a bounded queue. OnGameCrashReport combines global user and game state
 * with the singleton's camera status, pause flag, elapsed time since GameStart and the queued
 * lines from GetDebugLog. Clear drops the singleton, so the next Instance access starts with an
 * empty queue and the pause flag off.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Org.BouncyCastle.Utilities.Date;

public class GameCrashHelper
{
    public GameCrashHelper()
    {
        _logQueue = new Queue<string>(MaxCacheLogNum);
        _logMsgBuilder = new StringBuilder(256);
    }

    /// <summary>
    /// Set by GameStart; until then it is 0, so GameDuration measures from the Unix epoch.
    /// </summary>
    private long _startTimeMS;

    private const int MaxCacheLogNum = 100;
    /// <summary>
    /// Holds finished log lines, oldest first; EnqueueLog drops the head once the count passes
    /// MaxCacheLogNum.
    /// </summary>
    private Queue<string> _logQueue;
    /// <summary>
    /// Shared by every logging method and by EnqueueLog, so each caller must call ToString before
    /// EnqueueLog clears it.
    /// </summary>
    private StringBuilder _logMsgBuilder;

    #region Property

    private static GameCrashHelper _instance = null;
    private static StringBuilder _builderCache = new StringBuilder(4096);

    public static GameCrashHelper Instance
    {
        get
        {
            // Created lazily on first access, including from OnGameCrashReport after Clear, and
            // always starts unpaused.
            if (_instance == null)
            {
                _instance = new GameCrashHelper();
                _instance.SetGameStatus(false);
            }
            return _instance;
        }
    }

    private bool _isPause;
    public bool IsGamePause
    {
        get { return _isPause; }
        private set { _isPause = value; }
    }

    private CameraStatus _cameraStatus;
    public CameraStatus CameraStatus
    {
        get { return _cameraStatus; }
        private set { _cameraStatus = value; }
    }
    #endregion

    public static void Clear()
    {
        if (_instance == null)
        {
            return;
        }

        _instance = null;
    }

    public void GameStart()
    {
        _startTimeMS = DateTimeUtilities.CurrentUnixMs();
    }

    public float GameDuration
    {
        get
        {
            // The millisecond difference is scaled to seconds, e.g. a start of 1000 and a current
            // time of 3500 give 2.5.
            return (DateTimeUtilities.CurrentUnixMs() - _startTimeMS) / 1000f;
        }
    }

    public void SetGameStatus(bool isPause)
    {
        IsGamePause = isPause;
    }

    public void SetCameraStatus(CameraStatus status)
    {
        this.CameraStatus = status;
    }

    public void AddEventLog(string type, object args)
    {
        _logMsgBuilder.Length = 0;
        _logMsgBuilder.Append("invoke event:").Append(type);
        // Only these two event types have a BackInfo name logged, giving e.g. "invoke
        // event:CloseWindow, ui=Shop"; args of any other type are ignored.
        if (type == "WindowChange" || type == "CloseWindow")
        {
            BackInfo info = args as BackInfo;
            if (info != null)
            {
                _logMsgBuilder.Append(", ui=").Append(info.name);
            }
        }
        this.EnqueueLog(_logMsgBuilder.ToString());
    }

    public void GameTaskLog(string status, GameTask task)
    {
        if (task == null || task.action == null)
        {
            return;
        }

        _logMsgBuilder.Length = 0;
        _logMsgBuilder.Append(status).Append(" GameTask:");
        // Target is appended in its string form and adds nothing for a static method, giving e.g.
        // "Start GameTask:.Run".
        _logMsgBuilder.Append(task.action.Target).Append(".").Append(task.action.Method.Name);
        this.EnqueueLog(_logMsgBuilder.ToString());
    }

    static string BuildParamString(object[] message)
    {
        // The static cache is cleared first, then elements are appended back to back with no
        // separator; null elements add nothing.
        _builderCache.Length = 0;
        for (int i = 0; i < message.Length; ++i)
        {
            _builderCache.Append(message[i]);
        }

        return _builderCache.ToString();
    }

    public void Log(params object[] message)
    {
        _logMsgBuilder.Length = 0;
        for (int i = 0; i < message.Length; ++i)
        {
            _logMsgBuilder.Append(message[i]);
        }
        this.EnqueueLog(_logMsgBuilder.ToString());
    }

    private void EnqueueLog(string msg)
    {
        // The check runs before enqueueing and removes one item only once the count exceeds 100,
        // so the queue holds at most 101 lines.
        if (_logQueue.Count > MaxCacheLogNum)
        {
            _logQueue.Dequeue();
        }
        DateTime now = DateTime.Now;
        _logMsgBuilder.Length = 0;
        // The prefix is hours:minutes:seconds plus three-digit milliseconds, e.g. "14:05:09.007
        // invoke event:..."; msg is already a string, so clearing the builder here does not lose
        // it.
        _logMsgBuilder.Append(now.ToString("HH:mm:ss")).Append(".").Append(now.Millisecond.ToString("D3"));
        _logMsgBuilder.Append(" ").Append(msg);

        _logQueue.Enqueue(_logMsgBuilder.ToString());
    }

    public  string GetDebugLog()
    {
        if (_logQueue.Count <= 0)
        {
            return String.Empty;
        }

        // Copies the queue in enqueue order and joins the lines with newlines, so the oldest line
        // comes first.
        string[] logArray = new string[_logQueue.Count];
        int index = 0;
        foreach (string log in _logQueue)
        {
            logArray[index++] = log;
            if (index >= _logQueue.Count)
            {
                break;
            }
        }

        return String.Join("\n", logArray);
    }

    public static string OnGameCrashReport()
    {
        DateTime now = DateTime.Now;
        StringBuilder builder = new StringBuilder();
        builder.AppendFormat("userid:{0};\n", Global.userData.uid);
        builder.AppendFormat("gameStatus:{0}\n", Global.gameStatus.ToString());
        builder.AppendFormat("cameraStatus:{0}\n", GameCrashHelper.Instance.CameraStatus.ToString());
        builder.AppendFormat("GameCgi:{0}\n", Global.CgiBaseUrl);
        builder.AppendFormat("crashTime:{0}.{1}\n", now.ToString("HH:mm:ss"), now.Millisecond.ToString("D3"));
        // Each Instance access here creates the helper if Clear ran, in which case the duration
        // counts from the epoch and the log is empty.
        builder.AppendFormat("duration:{0}s\n", GameCrashHelper.Instance.GameDuration);
        builder.AppendFormat("isPause:{0}\n", GameCrashHelper.Instance.IsGamePause);
        builder.AppendFormat("buildNumber:{0}\n", GameSettings.Instance.BuildNumber);
        builder.AppendFormat("DebugLog:\n{0};\n", GameCrashHelper.Instance.GetDebugLog());
        return builder.ToString();
    }
}
