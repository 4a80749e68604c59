/*
 * Runs an in-app purchase from start to reward display through one platform channel kept in static
 * state. Pay shows a loading screen and asks the channel to place an order. The order callback
 * starts the native payment and, except on iPhone, a timeout coroutine. StopPay ends every attempt
 * and reports failures, while OnPaySuccess shows rewards, runs any queued auto-trade and finally
 * cleans the channel. Init should run first, since it picks the iOS channel and hooks the pause
 * and delivery events.
 */
using System.Collections;
using UnityEngine;

public static class PayController
{
    public enum resultType
    {
        succ,
        fail,
        cancel,
        timeOut
    }


    public const float SDK_PAY_CALLBACK_TIMEOUT = 8;    //计时暂定 8S

    private static bool s_IsAutoTrading;
    /// <summary>
    /// Only Android builds outside the Tencent platform consult the native billing check, which
    /// shows a tip with its code when billing is unsupported. The editor and every other platform
    /// report support.
    /// </summary>
    public static bool CheckSupported()
    {
        if (Utils.IsEditor)return true;
        if (Utils.IsAndroid() && Global.platform != Platform.Tencent)
        {
            if (!AndroidNative.IsSupported)
                TopTip.Show(Language.GetText("Common.payUnavailable") + "(errorCode = " + AndroidNative.SupportCode + ")");
            return AndroidNative.IsSupported;
        }
        return true;
    }

    public static bool IsAutoTrading
    {
        get { return s_IsAutoTrading; }
        private set { s_IsAutoTrading = value; }
    }

    private static PayBase s_payChannel = new PayGoogle();

    private static string s_tradePID = null;
    private static int s_tradeTimes = 1;

    private static Coroutine s_sdkPayTimer = null;
    private static float s_payStartTime = 0;
    /// <summary>
    /// True from Pay until StopPay. It holds the loading screen and also tells OnPaySuccess whether
    /// a purchase was in progress.
    /// </summary>
    private static bool s_showLoading = false;

    public static void Init()
    {
        s_sdkPayTimer = null;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            s_payChannel = new PayIOS();
        GameManager.Instance.OnGamePauseEvent += OnGamePause;
        EventCenter.AddListener("PaymentDelivery", OnPlatformDelivery);
    }

    private static void OnPlatformDelivery(object obj)
    {
        if (s_payChannel == null)
            return;

        s_payChannel.OnPlatformDelivery(obj);
    }

    private static void OnGamePause(bool isPause)
    {
        // Any pause or resume while the timer runs restarts its count, so time spent outside the
        // game is not counted toward the timeout.
        if (s_sdkPayTimer != null && s_payStartTime != 0)
            s_payStartTime = Time.time;
    }

    public static void Pay(ShopListItem item, ReportModules reportModules, string autoTrade = null, int times = 1)
    {
        // Item types whose numeric value is below 100 are not paid here. For example, a type
        // valued 5 returns at once, with no loading screen and no order.
        int itemNum = (int)item.buyType;
        if(itemNum < 100) return;
        
        s_tradePID = autoTrade;
        s_tradeTimes = times;
        s_showLoading = true;
        // The loading screen stays until StopPay clears s_showLoading, so each path through a
        // payment has to end in StopPay.
        GameStateUtils.ActiveLoadingUntil(delegate () { return !s_showLoading; });
        if (Application.isEditor)
        {
            EditorTest(item, reportModules);
        }
        else
        {
            s_payChannel.Order(item, reportModules, OnOrderCallBack);
        }
    }

    private static void OnOrderCallBack(bool succ)
    {
        if (!succ)
        {
            StopPay(resultType.fail);
        }
        else
        {
            if (s_payChannel.Pay())
            {
                // iPhone payments get no timeout timer.
                if (Application.platform != RuntimePlatform.IPhonePlayer)
                {
                    s_sdkPayTimer = CoroutineProxy.Start(PayTimer());      //计时协程
                }
            }
        }
    }


    static IEnumerator PayTimer()
    {
        s_payStartTime = Time.time;
        float duration = 0;
        while (true)
        {
            yield return null;
            // While the game lacks focus, the start time keeps moving forward. The limit therefore
            // needs more than 8 continuous focused seconds: after 5 focused seconds and a
            // 30-second loss of focus, the count starts again from zero.
            if (!GameManager.Instance.IsOnFocus)
            {
                s_payStartTime = Time.time;
            }
            else
            {
                duration = Time.time - s_payStartTime;
                if (duration > SDK_PAY_CALLBACK_TIMEOUT)
                    break;
            }
        }
        // The elapsed time is passed as text, such as "8.02", and StopPay logs it in its timeout
        // branch.
        StopPay(resultType.timeOut, duration.ToString());
        s_payStartTime = 0;
    }

    static void ExitPayTimer()
    {
        if (s_sdkPayTimer != null)
        {
            CoroutineProxy.Stop(s_sdkPayTimer);
        }
        s_sdkPayTimer = null;
        s_payStartTime = 0;
    }


    public static IEnumerator OnPaySuccess(LitJson.JsonData json = null)
    {
        while (Global.gameStatus != GameStatus.Playing)
            yield return null;

        HTTPOperation httpOpt = null;
        if (!string.IsNullOrEmpty(s_tradePID))
        {
            IsAutoTrading = true;
            httpOpt = TradeController.RequestTrade(s_tradePID, s_payChannel.modules, s_tradeTimes);
        }
        if (UIShopTrade.NeedAutoShowShop)
        {
            UIShop.Show(2);
        }
        // This must be read before StopPay clears it. True means the success follows a Pay call
        // and shows purchase rewards. False means a delivery arrived with no payment in progress,
        // and it is shown as a restore.
        bool buyFlag = s_showLoading;
        StopPay(resultType.succ);

        if (buyFlag)
        {
            // The diamond animation plays only when no auto-trade request is pending.
            yield return FinishPay(json, httpOpt == null);
        }
        else
        {
            yield return FinishRestore(json);
        }

        if (httpOpt != null)
        {
            yield return FinishTrade(httpOpt);
            IsAutoTrading = false;
        }


        // This runs after the displays and the trade because they still read the channel's item,
        // and Clean comes last for the same reason.
        if (s_payChannel.item.IsOnlyOneTime)
            PaymentData.DeleteItem(s_payChannel.item.pid);

        EventCenter.Invoke("PaySucc", s_payChannel.item);
        CSharpSingleton<PayReportCache>.Instance.Report(ReportAction.PaySucc, s_payChannel.item);

        //重新检测活动开启状态
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("firstPay");

        s_payChannel.Clean();
    }

    static IEnumerator FinishPay(LitJson.JsonData json, bool playDiamond)
    {
        var item = s_payChannel.item;
        if (item != null && !Utils.IsEditor)
        {
            GameManager.Instance.TrackRevenue(item.adjustAmount);
        }

        EventCenter.Invoke("PaySuccessBeforeShowReward", item);

        if (json != null)
        {
            // Reward data from the server under "data" takes priority over the amount computed
            // locally.
            yield return MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data")).Display(playDiamond).WaitForComplete();
        }
        else if (item != null)
        {
            if (item.buyType == ShopType.Diamond)
            {
                // A first-double sale wins over any bonus. With BuyNum 100, a firstDouble sale
                // shows 200; with addDiamond 20 and no first-double sale, it shows 120.
                int diamond = item.BuyNum;
                if (item.sale == saleType.firstDouble)
                    diamond *= 2;
                else if (item.addDiamond > 0)
                    diamond += item.addDiamond;

                yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForDiamond(diamond).Display(playDiamond).WaitForComplete();
            }
            else
            {
                yield return MonoSingleton<RewardMgr>.Instance.GetDisplayParamsForVip(item.BuyNum).Display(playDiamond).WaitForComplete();
            }
        }
        if (item != null)
            PaymentData.RemoveFirstDoubleMark(item.pid);
    }

    static IEnumerator FinishRestore(LitJson.JsonData json)
    {
        if (json != null)
        {
            while (Global.gameStatus != GameStatus.Playing)
                yield return null;

            TopTip.Show(Language.GetText("UI.shop.paySucc"));
            yield return MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data")).Display().WaitForComplete();
        }
    }

    static IEnumerator FinishTrade(HTTPOperation operation)
    {
        if (operation != null)
        {
            // Holds the loading screen until the trade request completes, then plays the trade
            // effect and clears the pending trade id. With no operation, it does nothing.
            yield return GameStateUtils.ActiveLoadingUntil(operation);
            LitJson.JsonData json = operation.GetJsonData();
            yield return TradeController.PlayEffect(json, s_tradePID);
            s_tradePID = null;
            yield break;
        }
    }


    /// <summary>
    /// The single exit for every payment attempt. When obj is given it must be a string, because it
    /// is cast directly; it becomes the error code in reports and tips.
    /// </summary>
    public static void StopPay(resultType type, object obj = null)
    {
        s_showLoading = false;

        ExitPayTimer();
        string errorStr = string.Empty;
        if(obj != null)
        {
            errorStr = (string)obj;
        }

        // Every non-success result cleans the channel and sends a payFail report whose subType is
        // the enum name, such as "timeOut". On success, cleanup is left to OnPaySuccess.
        if (type != resultType.succ)
        {
            s_payChannel.Clean();
            WWWForm form = new WWWForm();
            form.AddField("type", "payFail");
            form.AddField("subType", type.ToString());
            form.AddField("errCode", errorStr);
            Utils.Report(form);
        }

        switch (type)
        {
            case resultType.succ:
                UIPayVerify.Hide();
                VIPMgr.HideAllPanel();
                MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIQuickPay);
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("had_pay", 1);
                MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("starUp");
                TopTip.Show(Language.GetText("UI.shop.paySucc"));
                Global.userData.payer = true;
                break;
            case resultType.fail:
                new OperationFailureFeedbackController(OperationFailureFeedbackType.Pay);
                TopTip.Show(Language.GetText("UI.shop.payFail") + "(errorCode = " + errorStr + ")");
                break;
            case resultType.cancel:
                TopTip.Show(Language.GetText("UI.shop.payFail") + "(errorCode = " + errorStr + ")");
                break;
            case resultType.timeOut:
                Debug.LogError("SDK_PAY_TIMER: timeout, duration=" + (string)obj);
                TopTip.Show(Language.GetText("UI.shop.payFail"));
                break;
        }
    }

    static void EditorTest(ShopListItem item, ReportModules modules)
    {
        s_payChannel.SetItem(item, modules);
        CoroutineProxy.Start(OnPaySuccess());
    }
}
