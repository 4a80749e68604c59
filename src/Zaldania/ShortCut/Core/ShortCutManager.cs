/*
 * Decides what opens when the player is short of money or energy. A guide window opens while
 * island building or wheel guidance still applies; otherwise a quick-pay window opens, with
 * OpenFriendPanel passed along as its callback. CheckEnergy is a coroutine that acts only at zero
 * energy. If the camera is not in Play, it subscribes to "CameraStatus" and restarts itself once
 * Play is reached. Show stores the shop type, report modules and auto-show flag that ShowQuickPay
 * reads, and DisableAutoShowQuickPay clears that flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ShortCutManager : CSharpSingleton<ShortCutManager>
{
    private long _quickPayMoney;

    private ShopType _shopType;

    private ReportModules _modules;

    private bool _autoShowQuickPay;

    public long QuickPayMoney
    {
        get
        {
            return _quickPayMoney;
        }
        private set
        {
            _quickPayMoney = value;
        }
    }

    public ShortCutManager()
    {
        EventCenter.AddListener("Logout", OnLogout);
    }

    private void OnLogout(object obj)
    {
        // The listener is removed before Reset, so a second "Logout" does not call this handler
        // again.
        EventCenter.RemoveListener("Logout", OnLogout);
        Reset();
    }

    public void SetQuickPayMoney(long money)
    {
        QuickPayMoney = money;
    }

    public void Show(ShopType type, ReportModules modules)
    {
        // While a guide is running nothing opens, and the shop state from the last call is left as
        // it was.
        if (GuideMgr.Instance.IsGuideing)
        {
            return;
        }
        // The counter lets this guide open at most twice: it passes at 0 and at 1, goes up to 2,
        // and after that falls through to the checks below.
        if (Global.Camera.Status == CameraStatus.Play 
            && UIIslandUpgrade.CanBuildNum > 0 
            && UIGuideConsume.Guide2Island <= 1)
        {
            UIGuideConsume.Guide2Island++;
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIGuideConsume, null, 0));
            return;
        }
        // This is the same two-time limit as above, on its own counter, and it opens the guide
        // window with argument 1 instead of 0.
        if (Global.Camera.Status == CameraStatus.Island 
            && Global.userData.Energy.Value > 0L 
            && UIGuideConsume.Guide2Wheel <= 1)
        {
            UIGuideConsume.Guide2Wheel++;
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIGuideConsume, null, 1));
            return;
        }
        _shopType = type;
        _modules = modules;
        _autoShowQuickPay = true;
        ShowQuickPay(null);
    }

    public void DisableAutoShowQuickPay()
    {
        _autoShowQuickPay = false;
    }

    private void ShowQuickPay(object obj)
    {
        if (!_autoShowQuickPay)
        {
            return;
        }
        QuickPaymentOpenParam param;
        // Only Money carries the stored amount; every other shop type is sent as Energy with an
        // amount of 0.
        if (_shopType == ShopType.Money)
        {
            param = new QuickPaymentOpenParam(ShopType.Money, QuickPayMoney);
        }
        else
        {
            param = new QuickPaymentOpenParam(ShopType.Energy, 0L);
        }
        param.SetReport(_modules);
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIQuickPay, OpenFriendPanel, param));
    }

    private void OpenFriendPanel(object obj)
    {
        if (MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("closeFriend") && CSharpSingleton<CronyMgr>.Instance.CanInviteByType(CronyType.Normal))
        {
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UICronyWithBoxPanel, null, CronyType.Normal));
            return;
        }
        // The invite UI opens when the stored "SendInviteSuccDate" timestamp is not today, which
        // includes the default "0" when nothing is stored, or when some send reward is still
        // uncollected.
        if (!NewDays.IsTodayForTimestamp(long.Parse(UserPrefs.GetString("SendInviteSuccDate", "0"))) || !MonoSingleton<InviteMgr>.Instance.HasGetAllSendReward())
        {
            CSharpSingleton<PlatformSocialMgr>.Instance.OpenInviteUI(null);
        }
    }

    public IEnumerator CheckEnergy(ReportModules modules)
    {
        // All three must hold: energy exactly 0, content enabled and no guide running; otherwise
        // the coroutine ends without doing anything.
        if (Global.userData.Energy.ValueInt == 0 && GameStateMgr.Instance.ContentEnabled && !GuideMgr.Instance.IsGuideing )
        {
            if (Global.Camera.Status != CameraStatus.Play)
            {
                // OnCameraChanged later restarts this coroutine, and the restart checks every
                // condition again.
                EventCenter.AddListener("CameraStatus", OnCameraChanged);
            }
            else if (UIIslandUpgrade.CanBuildNum > 0 && UIGuideConsume.Guide2Island <= 1)
            {
                UIGuideConsume.Guide2Island++;
                CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIGuideConsume, null, 0));
            }
            else
            {
                // Waits one frame at a time until the super wheel ends, so the energy shop does
                // not open over it.
                while (Wheel.OnSuperWheel)
                {
                    yield return null;
                }
                Show(ShopType.Energy, modules);
            }
        }
    }

    private void OnCameraChanged(object args)
    {
        // The event argument arrives as a boxed int and is unboxed before the enum cast.
        CameraStatus status = (CameraStatus)((int)args);
        if (status == CameraStatus.Play)
        {
            // Unsubscribing before the restart means one registration leads to at most one rerun;
            // the rerun reports the play module rather than the modules first passed in.
            EventCenter.RemoveListener("CameraStatus", OnCameraChanged);
            CoroutineProxy.Start(CheckEnergy(new ReportModules(ReportPrimaryModuleID.play)));
        }
    }
}
