/*
 * Base type for a union handle that wraps one HandleData record. Subclasses fill the display
 * strings in SetSelfInfo or SetSysInfo, and callers read them back through the getters. Either
 * finish method stores a close callback. OnRefreshInfoCallBack later runs that callback once, so a
 * refresh only does something after a finish call.
 */
using LitJson;
using System;
using UnityEngine.Events;
using XLua;

[Hotfix]
public class UnionHandleBase
{
    protected UnionHandleType _handleType;
    protected string _time;
    protected string _desc;
    protected string _tips;
    protected string _topTips;
    protected string _tittle;
    protected string _msg;
    protected HandleData _handleData;
    protected UnityAction _CloseCallBack;

    public UnionHandleBase(HandleData handleData)
    {
        _handleData = handleData;
    }

    /// <summary>
    /// True when the handle's UId matches the current user's uid.
    /// </summary>
    public bool IsMySelf { get { return _handleData.UId == Global.userData.uid; } }
    public UnionHandleType HandleType { get { return _handleType; } }

    public string GetDesc()
    {
        return _desc;
    }
    public string GetTips()
    {
        return _tips;
    }
    public string GetTopTips()
    {
        return _topTips;
    }
    public string GetTime()
    {
        return _time;
    }
    public void SetTime()
    {
        // Stamps the local time as year-month-day hour:minute:second, with a 24-hour clock.
        _time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }
    public string GetMsg()
    {
        return _msg;
    }
    public string GetTittle()
    {
        return _tittle;
    }

    public virtual void SetSelfInfo()
    {
    }
    public virtual void SetSysInfo()
    {
    }

    public virtual void SysProcessData()
    {
    }
    public virtual void SelfFinishHandle(UnityAction handleCallback = null)
    {
        // Replaces any callback still pending; the earlier one is then never run.
        _CloseCallBack = handleCallback;
    }

    public virtual void SysFinishHandle(UnityAction handleCallback = null)
    {
        _CloseCallBack = handleCallback;
    }

    public virtual void OnRefreshInfoCallBack(JsonData data)
    {
        // The callback is cleared after it runs, so a second refresh does nothing until another
        // finish call stores a new one.
        if (_CloseCallBack != null)
        {
            _CloseCallBack();
            _CloseCallBack = null;
        }
    }
 }
