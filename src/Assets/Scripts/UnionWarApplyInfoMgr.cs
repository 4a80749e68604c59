/*
 * Singleton that tracks the union competition application countdown. Init subscribes to "Logout"
 * and "NewDays" and requests the info two seconds later if the user is in a union. A successful
 * response sets the remaining time and the entry threshold, then runs a coroutine that decrements
 * once per second, raises OnRemainTimeChanged and shows a reminder when the threshold is reached.
 * Logout unsubscribes both events, so Init must run again after a new login.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using LitJson;
using pb;

public class UnionWarApplyInfoMgr : CSharpSingleton<UnionWarApplyInfoMgr>
{
    /// <summary> 假如上一次报名距离本轮超出需要匹配的天数，需要重新请求报名信息 </summary>
    private int _remainTime = -1;
    /// <summary> 报名还剩多少天时可以进入决战之巅 </summary>
    private int _remainTimeMax = 0;
    private UnionCompetitionApplyInfoRsp _applyInfoRsp;
    private Coroutine _remainTImeCoroutine;
    /// <summary> 请求成功后的回调 </summary>
    private System.Action<UnionCompetitionApplyInfoRsp> _requestCallBack;
    private GameTask _remindCanEnterCompetitionTask;

    /// <summary> 倒计时结束变化事件 </summary>
    public event Action<int> OnRemainTimeChanged;

    public bool LockUnionWar 
    { 
        get 
        {  
            return UnionManager.Instance.LockOasis;
        }
    }

    public void Init()
    {
        EventCenter.AddListener("Logout", OnLogOut);
        EventCenter.AddListener("NewDays", OnNewDays);
        CoroutineProxy.Start(RequestData());
    }

    IEnumerator RequestData()
    {
        //延后两秒请求关联的工会信息
        yield return new WaitForSeconds(2);
        if(UnionManager.Instance.IsJoinUnion)
        {
            RequestUnionCompetitionApplyInfo();
        }
    }

    void OnLogOut(object obj)
    {
        Reset();
        // After this, "NewDays" no longer triggers requests until Init is called again.
        EventCenter.RemoveListener("Logout", OnLogOut);
        EventCenter.RemoveListener("NewDays", OnNewDays);
    }
    /// <summary>决战之巅需要每天刷新一次信息 </summary>
    void OnNewDays(object obj)
    {
        RequestUnionCompetitionApplyInfo();
    }

    /// <summary>当前是否可以进入决战之巅</summary>
    public bool CanEnterCompetition()
    {
        // _remainTime is -1 before any successful response, so this is false then. With a
        // threshold of 3, remaining values 0 to 3 return true.
        return _remainTime >= 0 && _remainTime <= _remainTimeMax;
    }

    /// <summary>请求决战之巅的相关信息 </summary>
    public void RequestUnionCompetitionApplyInfo(bool isLock = false, Action<UnionCompetitionApplyInfoRsp> callBack = null)
    {
        // While locked, no request is sent and the callback receives null at once.
        if(LockUnionWar)
        {
            if (callBack != null)
                callBack(null);
            return;
        }

        // Only one pending callback is kept. A second call before the response replaces the first
        // callback.
        _requestCallBack = callBack;
        var ret = HTTP.SubmitProto("unionComp/applyInfo", new UnionCompetitionApplyInfoReq(), OnRequestUnionCompetitionApplyInfoCallBack);
        if (isLock)
        {
            GameStateUtils.ActiveLoadingUntil(ret);
        }
    }

    void OnRequestUnionCompetitionApplyInfoCallBack(JsonData json, object protoData)
    {
        _applyInfoRsp = (UnionCompetitionApplyInfoRsp)protoData;
        if(_applyInfoRsp != null && _applyInfoRsp.ret == 0)
        {
            _remainTimeMax = _applyInfoRsp.enterBeforeStandby;
            _remainTime = _applyInfoRsp.timeRemain;
            if (_remainTime > 0)
            {
                // The previous countdown is stopped first so that two coroutines never decrement
                // the same counter.
                CoroutineProxy.Stop(_remainTImeCoroutine);
                _remainTImeCoroutine = CoroutineProxy.Start(UpdateRemainTime());
            }
            // On response, the reminder shows only when a caller supplied a callback. Daily and
            // startup refreshes show no prompt.
            if(CanEnterCompetition() && _requestCallBack != null)
            {
                ShowRemindEnterCompetition();
            }
        }
        // The callback also runs on failure, receiving the raw response or null, and is cleared so
        // it fires once.
        if(_requestCallBack != null)
        {
            _requestCallBack(_applyInfoRsp);
            _requestCallBack = null;
        }
    }

    IEnumerator UpdateRemainTime()
    {
        var terator = new WaitForSeconds(1);
        while (_remainTime > 0)
        {
            SetRemainTime();
            yield return terator;
        }
    }

    void SetRemainTime()
    {
        if (_remainTime <= 0)
            return;
        _remainTime--;
        // The reminder fires when the countdown crosses the threshold: with a threshold of 3, the
        // step from 4 to 3 shows it.
        if(_remainTime == _remainTimeMax)
        {
            ShowRemindEnterCompetition();
        }
        else if(_remainTime <= 0)
        {
            _remainTime = 0;
        }
        if(OnRemainTimeChanged != null)
        {
            OnRemainTimeChanged(_remainTime);
        }
    }

    void ShowRemindEnterCompetition()
    {
        // If the union main panel is open, a confirm dialog offers to enter. Otherwise a general
        // inform panel is shown.
        if(MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UnionMainPanel))
        {
            CoroutineProxy.Start(UIConfirmOption.Show(new ConfirmOptionParam(Language.GetText("UnionCompetition.tips.canenter"), OnConfirmEnterCompetition)));
        }
        else
        {
            CoroutineProxy.Start(UIInform.Show(new InformDataUnionCompetition()));
        }
    }

    void OnConfirmEnterCompetition(bool isSure)
    {
        if(isSure)
        {
            UnionCompetitionModule.Instance.Enter();
        }
    }

}
