/*
 * Drives the daily-task page of the task center. On enable it either reuses mission data that is
 * already loaded or runs a coroutine that asks MissionMgr to load and polls until loading ends,
 * with a loading anchor shown in the meantime. Once data exists, SetContent sorts the daily
 * mission list, rebuilds the virtual list (whose items OnRequestItem fills on demand), and
 * refreshes the main mission view and the day-reward box. The flags _firstShow and _isLoadingData
 * carry state between enables and are reset when "OnTaskCenterClose" arrives, which also hides the
 * page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TaskCenterContentTask : MonoBehaviour
{
    /// <summary>
    /// Shown while daily task data is loading and hidden by SetContent or once the load coroutine
    /// finishes.
    /// </summary>
    [SerializeField]
    private GameObject _loadingParentGO;
    private Transform _transform;
    private Text _dayRewardCountText;
    private VirtualList _virtualList;
    private SkeletonGraphic _dayRewardSpine;
    private GameObject _hasGetDayRewardGO;
    private MainMissionUI _mainMissionUI;
    /// <summary>
    /// Stays true until a load returns at least one daily mission; while it is true, OnEnable goes
    /// through LoadDailyTaskData instead of refreshing directly.
    /// </summary>
    private bool _firstShow;
    /// <summary>
    /// True only while LoadDailyTaskData runs, so that re-enabling the page does not start a second
    /// coroutine.
    /// </summary>
    private bool _isLoadingData;

    private void InitUI()
    {
        this._transform = this.transform;
        this._mainMissionUI = this._transform.Find("MainMission").GetComponent<MainMissionUI>();
        this.InitDailyTaskUI(_transform.Find("DailyTask"));
    }

    private void InitDailyTaskUI(Transform parent)
    {
        // Children are matched by name and any other name is ignored.
        for (int i = 0, count = parent.childCount; i < count; i++)
        {
            var child = parent.GetChild(i);
            Transform trans;
            switch (child.name)
            {
                case "DayAward":
                    trans = child.Find("Get");
                    trans.GetComponent<Button>().onClick.AddListener(OnClickDayRewardBox);
                    this._dayRewardCountText = trans.Find("Count").GetComponent<Text>();
                    this._hasGetDayRewardGO = trans.Find("HasGet").gameObject;
                    this._dayRewardSpine = trans.Find("Spine").GetComponent<SkeletonGraphic>();
                    break;
                case "Scroll":
                    this._virtualList = child.GetComponent<VirtualList>();
                    this._virtualList.RequestInterval = 0;
                    // The virtual list asks for each visible item through this callback, passing
                    // the item's index.
                    this._virtualList.OnRequestItem = OnRequestItem;
                    break;
            }
        }
    }

    private void Awake()
    {
        // UI references must be bound before the listeners go in, because SetContent reads them.
        this.InitUI();
        this.SetupFlag();
        EventCenter.AddListener("OnTaskCenterClose", OnTaskCenterClose);
        EventCenter.AddListener("RefreshTaskPanel", this.SetContent);
        EventCenter.AddListener("GetMainMissionRewardDone", OnGetMainMissionRewardDone);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("OnTaskCenterClose", OnTaskCenterClose);
        EventCenter.RemoveListener("RefreshTaskPanel", this.SetContent);
        EventCenter.RemoveListener("GetMainMissionRewardDone", OnGetMainMissionRewardDone);
    }

    private void SetupFlag()
    {
        this._firstShow = true;
        this._isLoadingData = false;
    }

    private void OnTaskCenterClose(object obj)
    {
        // With _firstShow reset, the next enable goes through LoadDailyTaskData, which asks for a
        // new load only if MissionMgr has no data and is not already loading.
        this.SetupFlag();
        this.gameObject.SetActive(false);
    }

    private void OnRequestItem(VirtualListItem vItem)
    {
        // The index points into dailyMissionList, which SetContent sorts before Rebuild, so item i
        // shows the i-th mission in sorted order.
        vItem.gameObject.GetComponent<UIDailyTaskItem>().Init(MonoSingleton<MissionMgr>.Instance.dailyMissionList[vItem.Index]);
    }

    private void OnEnable()
    {
        // A load is already running; its coroutine will call SetContent when it ends, so only the
        // loading anchor is shown here.
        if (this._isLoadingData)
        {
            this._loadingParentGO.SetActive(true);
            return;
        }

        // For example, on the second open after a successful load, _firstShow is false and
        // IsDataBack is true, so the page refreshes at once.
        if (!this._firstShow && MonoSingleton<MissionMgr>.Instance.IsDataBack)
        {
            this.SetContent();
            return;
        }

        CoroutineProxy.Start(LoadDailyTaskData());
    }

    private IEnumerator LoadDailyTaskData()
    {
        this._isLoadingData = true;
        this._loadingParentGO.SetActive(true);
        // Avoids a second load request when MissionMgr is already loading or already holds data.
        if (!MonoSingleton<MissionMgr>.Instance.IsLoading && !MonoSingleton<MissionMgr>.Instance.IsDataBack)
        {
            MonoSingleton<MissionMgr>.Instance.LoadDatas();
        }

        // Waits one frame per check until MissionMgr reports the load has ended.
        while (MonoSingleton<MissionMgr>.Instance.IsLoading)
        {
            yield return null;
        }

        var count = MonoSingleton<MissionMgr>.Instance.dailyMissionList.Count;
        // An empty result keeps _firstShow true, so the next enable tries to load again; for
        // example, a count of 0 gives true and a count of 5 gives false.
        this._firstShow = count <= 0;
        this._isLoadingData = false;

        // If the page was hidden during the load, the flags are already updated; the loading
        // anchor stays active until a later SetContent hides it.
        if (!this.gameObject.activeSelf) 
        {
            yield break;
        }
        
        this._loadingParentGO.SetActive(false);
        MonoSingleton<ActivityCenterMgr>.Instance.RecordCheckDetailTimestamp("dailyTask");
        MonoSingleton<MissionMgr>.Instance.SetupRedPoint();
        if (count <= 0)
        {
            // Zero missions is reported as a bad network, but SetContent still runs and builds an
            // empty list.
            NetUtils.BadNetwork();
        }

        this.SetContent();
    }

    private void SetContent(object obj = null)
    {
        this._loadingParentGO.SetActive(false);
        StartCoroutine(this._mainMissionUI.SetupContent(false));

        MonoSingleton<MissionMgr>.Instance.dailyMissionList.Sort();
        this._virtualList.Rebuild(MonoSingleton<MissionMgr>.Instance.dailyMissionList.Count);
        // A vertical normalized position of 1 scrolls the list to the top.
        this._virtualList.scrollRect.verticalNormalizedPosition = 1;
        this.SetDayRewardStatus();
    }

    private void SetDayRewardStatus()
    {
        // Shows finished over total, for example "3/5".
        this._dayRewardCountText.text = string.Format("{0}/{1}",MonoSingleton<MissionMgr>.Instance.GetFinishDailyMissionCount(), MonoSingleton<MissionMgr>.Instance.dailyMissionList.Count);

        this._hasGetDayRewardGO.SetActive(MonoSingleton<MissionMgr>.Instance.HasGetDayAward);
        // A claimed reward shows box1, all tasks finished but unclaimed shows box2, and anything
        // else shows box1.
        if (MonoSingleton<MissionMgr>.Instance.HasGetDayAward)
        {
            this._dayRewardSpine.ChangeAnimation("box1", true, 1f);
        }
        else if (MonoSingleton<MissionMgr>.Instance.HasFinishAllTask)
        {
            this._dayRewardSpine.ChangeAnimation("box2", true, 1f);
        }
        else
        {
            this._dayRewardSpine.ChangeAnimation("box1", true, 1f);
        }
    }

    private void OnClickDayRewardBox()
    {
        // Clicks do nothing once the day award has been claimed; before all tasks are finished
        // they only show a tip.
        if (MonoSingleton<MissionMgr>.Instance.HasGetDayAward)
            return;
        if (!MonoSingleton<MissionMgr>.Instance.HasFinishAllTask)
        {
            TopTip.Show(Language.GetText("UI.DailyTask.DayAward.UnDoneTips"),2);
            return;
        }
            
        MonoSingleton<MissionMgr>.Instance.GetDayReward();
    }

    private void OnGetMainMissionRewardDone(object args)
    {
        // The event argument must be a bool, or the cast throws; true rebuilds the main mission
        // content, and false only updates its status from mainMissionData.
        bool isCanShowNextMission = (bool) args;
        
        if (isCanShowNextMission)
        {
            StartCoroutine(_mainMissionUI.SetupContent(true));
            return;
        }
        
        _mainMissionUI.SetupStatus(MonoSingleton<MissionMgr>.Instance.mainMissionData);
    }
}
