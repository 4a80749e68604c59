/*
 * Shows or removes the relation-net message bottle in the scene to match activity state.
 * CheckMessageBottleShowState is the one decision point, run at Init, on activity data, after the
 * newbie guide and after a reset; it either starts the load coroutine or tears everything down.
 * s_isLoading blocks duplicate loads, s_loadVersion lets a teardown cancel a coroutine already in
 * flight, and s_bottleInstance and s_assetRequest hold what teardown releases. Clicking the bottle
 * opens the activity and stores today, so later loads that day start without the highlight.
 */
using System;
using System.Collections;
using UnityEngine;

public class RelationNetMessageBottleController : CSharpSingleton<RelationNetMessageBottleController>
{
    private const string PrefKeyMessageBottleOpenDay = "NoticeNews.MsgBottle.PrefKeyMessageBottleOpenDay";
    private static GameObject s_bottleInstance;
    private static GameAssetRequest s_assetRequest;
    private static bool s_isLoading;
    /// <summary>
    /// Each teardown bumps it; a load coroutine captures it at start and exits at its next check
    /// once the two differ.
    /// </summary>
    private static int s_loadVersion;

    public static void Init()
    {
        s_isLoading = false;
        EventCenter.AddListener("NewbieGuideFinish", OnNewbieGuideFinish);
        EventCenter.AddListener("ActivityDataReady", OnActivityDataReady);
        CheckMessageBottleShowState();
    }

    private static void OnActivityDataReady(object arg0)
    {
        CheckMessageBottleShowState();
    }

    private static void OnNewbieGuideFinish(object arg0)
    {
        // The listener is removed only when no bottle exists yet; otherwise the event is ignored
        // and the listener stays registered.
        if (s_bottleInstance == null)
        {
            EventCenter.RemoveListener("NewbieGuideFinish", OnNewbieGuideFinish);
            CheckMessageBottleShowState();
        }
    }

    public static void CheckMessageBottleShowState()
    {
        bool shouldShowBottle = false;
        // Any of these three flags hides the bottle; otherwise it needs userRelation activity data
        // with IsReward true.
        if (!Global.userData.IsOnNoviceGuide
                && !Global.IsAppStoreVerify
                && !Global.isTencentGuest)
        {
            var relationNetActData = MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID("userRelation");
            shouldShowBottle = relationNetActData != null && relationNetActData.IsReward;
        }
        if (shouldShowBottle)
        {
            ShowMessageBottle();
        }
        else
        {
            DestroyMessageBottle();
        }
    }

    public static void ResetMessageBottleStateAndHide()
    {
        var relationNetActData = MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID("userRelation");
        if (relationNetActData != null)
        {
            relationNetActData.IsReward = false;
        }
        CheckMessageBottleShowState();
    }

    private static void ShowMessageBottle()
    {
        if (s_bottleInstance == null && !s_isLoading)
        {
            s_isLoading = true;
            CoroutineProxy.Start(LoadMessageBottlePrefab());
        }
    }

    private static void DestroyMessageBottle()
    {
        s_loadVersion++;
        // Cleared here so a later show can start a fresh load even when the cancelled coroutine
        // never reaches its own reset.
        s_isLoading = false;
        if (s_bottleInstance != null)
        {
            UnityEngine.Object.Destroy(s_bottleInstance);
            s_bottleInstance = null;
        }
        if (s_assetRequest != null)
        {
            s_assetRequest.Unload();
            s_assetRequest = null;
        }
    }

    private static IEnumerator LoadMessageBottlePrefab()
    {
        int version = s_loadVersion;
        // Polls every half second until content is enabled and the camera reports play or island;
        // if both already hold, the wait is skipped.
        while (true)
        {
            // 比如看节目转切换视角时会卡
            if (GameStateMgr.Instance.ContentEnabled && Global.Camera.IsAlmostPlayOrIsland)
            {
                break;
            }
            // 等个几秒钟，优化游戏内首屏加载速度
            yield return new WaitForSeconds(0.5f);
            if (version != s_loadVersion) yield break;
        }

        yield return new WaitForSeconds(0.8f);
        if (version != s_loadVersion) yield break;

        s_assetRequest = GameAssets.LoadAsync<GameObject>("RelationNetReport/RelationNetMessageBottle");
        yield return s_assetRequest;
        // A teardown during any wait or during the async load makes the coroutine exit without
        // instantiating.
        if (version != s_loadVersion) yield break;
        s_isLoading = false;
        s_bottleInstance = UnityEngine.Object.Instantiate(s_assetRequest.asset as GameObject);
        var bottleStub = s_bottleInstance.GetComponent<RelationNetMessageBottleRefStub>();
        if (bottleStub != null)
        {
            bottleStub.EnableHighlightAnimator(!HasOpenedToday());
            bottleStub.RaycastHelper.OnClick = OnMessageBottleClick;
        }
    }

    private static int GetDayStamp(DateTime date)
    {
        // Packs the date as decimal YYYYMMDD: month 3, day 7 adds 307 to year times 10000, so
        // equal stamps mean the same local day.
        return date.Year * 10000 + date.Month * 100 + date.Day;
    }

    private static void WriteLastOpenDay()
    {
        UserPrefs.SetInt(PrefKeyMessageBottleOpenDay, GetDayStamp(DateTime.Now));
    }

    private static bool HasOpenedToday()
    {
        var day = UserPrefs.GetInt(PrefKeyMessageBottleOpenDay, 0);
        // Zero is the default for a missing key and counts as never opened.
        return day != 0 && GetDayStamp(DateTime.Now) == day;
    }

    private static void OnMessageBottleClick()
    {
        // During a guide the click does nothing: no report, no open and no day record.
        if (GuideMgr.Instance.IsGuideing)
        {
            return;
        }

        ReportHelper.ReportAction(new ReportOptionalData(ReportAction.Click,
            ReportOperationType.Active,
            new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.userRelation)
        ));

        var relationNetActData = MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID("userRelation");
        // A non-empty activity url opens through the login platform; otherwise the in-game report
        // window opens.
        if (relationNetActData != null && !string.IsNullOrEmpty(relationNetActData.url))
        {
            LoginPlatformManager.Instance.CurrentLoginPlatform.OpenUrl(relationNetActData.url);
        }
        else
        {
            CoroutineProxy.Start(UIManager.Instance.OpenWin(WinID.UIRelationNetReport));
        }

        var bottleStub = s_bottleInstance.GetComponent<RelationNetMessageBottleRefStub>();
        if (bottleStub != null)
        {
            bottleStub.EnableHighlightAnimator(false);
        }
        WriteLastOpenDay();
    }
}
