/*
 * Tracks how much money the VIP card has produced and decides which VIP panel to show. A singleton
 * is created on first use. ParseData stores a server snapshot together with the local time it
 * arrived, so cur and countDownSec are worked out from elapsed wall-clock time rather than asked
 * for again. The first parsed snapshot starts a Timer coroutine that checks about once a second:
 * it marks the store full and auto-claims once the card is overdue. ShowPanel records which screen
 * opened the VIP UI so JumpBack can return there, and a Logout event discards the singleton.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using LitJson;
using pb;
using XLua;

public class VIPMgr
{
    private static VIPMgr _instance = null;

    int _cur;
    /// <summary>
    /// Snapshot plus speed-per-hour times elapsed hours since backTime, clamped to 0..max; for
    /// example _cur 100, speed 360 and 30 seconds elapsed give 100 + 0.1 * 30 = 103.
    /// </summary>
    public int cur
    {
        get { return Mathf.Clamp((int)((_cur + (speed / 3600f) * (DateTime.Now - backTime).TotalSeconds)), 0, max); }
    }

    int _max = 0;
    public int max { get { return _max; } private set { _max = value; } }
    int _speed = 0;

    public int speed { get { return _speed; } private set { _speed = value; } }
    int downTime = 0;

    /// <summary>
    /// Seconds of downTime left since backTime, never below 0: downTime 3600 after 600 seconds
    /// gives 3000, and downTime -1 gives 0.
    /// </summary>
    public int countDownSec { get { return Mathf.Max(0, downTime - (int)(DateTime.Now - backTime).TotalSeconds); } }
    public string countDown { get { return Utils.SecondToHMS(countDownSec); } }

    public enum Source : int
    {
        none,
        shop,
        quickEnergy,
        quickMoney,
        leaderBoard
    }

    DateTime backTime;
    UIVIPEarning uiEarning;

    private Source _source = Source.none;

    /// <summary>
    /// The constructor assigns _instance itself, so the instance getter only has to call it.
    /// </summary>
    private VIPMgr()
    {
        _instance = this;
        EventCenter.AddListener("Logout", new UnityAction<object>(OnLogout));
        EventCenter.AddListener("NewIsland", new UnityAction<object>(OnNewIsland));
    }

    Coroutine cTimer;

    private static VIPMgr instance
    {
        get
        {
            if (_instance == null)
                new VIPMgr();
            return _instance;
        }
    }

    /// <summary>
    /// Stops the timer and clears _instance, so the next static call builds a new manager that
    /// registers its listeners again.
    /// </summary>
    private void OnLogout(object obj)
    {
        EventCenter.RemoveListener("Logout", new UnityAction<object>(OnLogout));
        EventCenter.RemoveListener("NewIsland", new UnityAction<object>(OnNewIsland));
        if (cTimer != null)
            CoroutineProxy.Stop(cTimer);
        _instance = null;
    }

    private void OnNewIsland(object obj)
    {
        LoadData();
    }

    bool isLoading = false;
    /// <summary>
    /// Requests a snapshot only for active VIP users with no request in flight; isLoading clears as
    /// soon as any reply arrives, so a failed request can be retried, and an error is shown only
    /// while the earnings panel is visible.
    /// </summary>
    public static void LoadData()
    {
        if (instance.isLoading || Global.userData.Vip.Status != VIPStatus.vip)
        {
            return;
        }
        instance.isLoading = true;
        HTTP.Submit("userinfo/nobleCard", null, (json, protoData) =>
        {
            instance.isLoading = false;
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                if(UIVIPEarning.Visible)
                    ErrorCodeHelper.ProcessErrorCodeGenerally(JsonUtils.GetRequestRet(json));
                return;
            }
            instance.ParseData(json, false);
        }, false);
    }

    public void ParseData(JsonData json, bool isRealValue)
    {
        // backTime is reset first so extrapolation restarts from this snapshot.
        backTime = DateTime.Now;
        _cur = JsonUtils.GetInt(json, "output", _cur);
        max = JsonUtils.GetInt(json, "max", max);
        speed = JsonUtils.GetInt(json, "perHour", speed);
        downTime = JsonUtils.GetInt(json, "downTime", downTime);

        // Claim and AutoClaim pass true and write realValue; the load path passes false and writes
        // Value.
        if(isRealValue)
            Global.userData.Money.realValue = JsonUtils.GetLong(json, "money", Global.userData.Money.Value);
        else
            Global.userData.Money.Value = JsonUtils.GetLong(json, "money", Global.userData.Money.Value);

        if (cTimer == null)
            cTimer = CoroutineProxy.Start(Timer());
    }

    IEnumerator Timer()
    {
        WaitForSeconds Sec = new WaitForSeconds(1);
        while (true)
        {
            // Output at max with downTime -1 freezes the snapshot at max with a one-hour
            // countdown; downTime is then no longer -1, so the tip and activity refresh fire once.
            if (cur >= max && downTime == -1)
            {
                downTime = 60 * 60;
                _cur = max;
                backTime = DateTime.Now;
                TopTip.Show(Language.GetText("UI.VIP.fullTopip"));
                MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("vip");
            }
            yield return Sec;
            // An overdue card claims what is left and the coroutine ends; the panel hears of
            // success only if it is still shown.
            if (Global.userData.Vip.Status == VIPStatus.overdue)
            {
                Claim(
                    (bool succ) =>
                    {
                        if (succ && UIVIPEarning.Visible && uiEarning != null)
                        {
                            uiEarning.OnClaimSucc();
                        }
                    }
                );
                yield break;
            }
        }
    }

    /// <summary>
    /// On success the reply is parsed as a snapshot before callBack(true); on a nonzero result
    /// callBack(false) runs and no state changes.
    /// </summary>
    public void Claim(Action<bool> callBack)
    {
        HTTP.Submit("userinfo/obtainNoble", null, (json, protoData) =>
        {
            if (JsonUtils.GetRequestRet(json) != 0)
            {
                if (callBack != null)
                    callBack(false);
                return;
            }
            ParseData(json, true);
            if (callBack != null)
                callBack(true);
        }, true);
    }

    public static void SetUIEarning(UIVIPEarning earning)
    {
        instance.uiEarning = earning;
    }

    /// <summary>
    /// VIP users get the earnings panel unless they came from the shop, others get the UIVIP
    /// window; both close through JumpBack.
    /// </summary>
    public static void ShowPanel(Source source, float delay = 0)
    {
        instance._source = source;
        if (Global.userData.Vip.Status == VIPStatus.vip && source != Source.shop)
        {
            CoroutineProxy.Start(UIVIPEarning.Show(instance, instance.JumpBack, delay));
        }
        else
        {
            var param = new UIVIP.Params(true);
            param.onCloseCallBack = instance.JumpBack;
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIVIP, null, param));
        }
    }

    public static void ShowPrivilege()
    {
        var param = new UIVIP.Params(true);
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIVIP, null, param));
    }

    public static void HideAllPanel()
    {
        // With the source reset, a later JumpBack opens nothing.
        instance._source = Source.none;
        MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIVIP);
        UIVIPEarning.Hide();
    }

    public static void AutoClaim(JsonData json)
    {
        // Output is zeroed before parsing; with the earnings panel shown the reply is parsed
        // twice, first writing realValue and notifying the panel, then writing Value.
        instance._cur = 0;
        if (instance.uiEarning != null && UIVIPEarning.Visible)
        {
            instance.ParseData(json, true);
            instance.uiEarning.OnClaimSucc();
        }
        instance.ParseData(json, false);
    }

    void JumpBack()
    {
        switch (_source)
        {
            case Source.shop:
                UIShop.Show(3);
                break;
            case Source.quickEnergy:
                CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIQuickPay, null, new QuickPaymentOpenParam(ShopType.Energy, 0)));
                break;
            case Source.quickMoney:
                QuickPaymentOpenParam param = new QuickPaymentOpenParam(ShopType.Money, 0);
                CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIQuickPay, null, param));
                break;
            case Source.leaderBoard:
                CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.LeaderboardPanel, null, true));
                break;
        }
    }
}
