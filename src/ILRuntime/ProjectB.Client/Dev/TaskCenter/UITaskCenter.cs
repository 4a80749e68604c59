/*
 * Implements the task-center window, a tab strip whose tabs map to activity ids and whose selected
 * index picks a content page. On awake it binds the children of "Container" by name and places a
 * loading prefab instance under the loading anchor. Each open reports an enter action, shows only
 * the tabs whose activity is visible, sorts them by activity order and moves them to that order in
 * the hierarchy, then selects the requested tab or the first active one. Tab changes toggle
 * content pages and play a guide clip at most once per tab per opening, and closing broadcasts
 * "OnTaskCenterClose".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Carries the tab that OnOpen should select.
/// </summary>
public class TaskCenterOpenParam
{
	public UITaskCenter.TabType tabType;
	
	public TaskCenterOpenParam(UITaskCenter.TabType selectType)
	{
		tabType = selectType;
	}
}

public class UITaskCenter : UIWin
{
	/// <summary>
	/// A guide audio clip name, with a flag recording whether it has played since the window was
	/// opened.
	/// </summary>
	private class AudioInfo
	{
		public string name;
		public bool hasPlay;
		
		public AudioInfo(string audioName)
		{
			name = audioName;
			hasPlay = false;
		}
	}
    
    /// <summary>
    /// Links a tab's transform and red point to an activity id and its ActivityData, and sorts by
    /// activity order.
    /// </summary>
    private class TabInfo : IComparable
    {
        public string activityId;
        public ActivityData activityData;
        public TabType tabType;
        public Transform tabTrans;
        public GameObject tabGO;
        public GameObject redPointGO;
        public GameObject animAnchorGO;
        
        /// <summary>
        /// Child index within the tab group at creation, used as the tie-breaker when orders are
        /// equal.
        /// </summary>
        private int _initialIndex;
        
        public TabInfo(int index, TabType type, string activityName, Transform trans)
        {
            _initialIndex = index;
            tabType = type;
            tabTrans = trans;
            tabGO = trans.gameObject;
            var animAnchorTrans = trans.Find("AnimAnchor");
            animAnchorGO = animAnchorTrans.gameObject;
            redPointGO = animAnchorTrans.Find("RedPoint").gameObject;
            activityId = activityName;
            // Fetched once here; CompareTo reads its order field.
            this.activityData = MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID(this.activityId);
        }

        /// <summary>
        /// Equal ids compare as equal, a lower order sorts first, and equal orders fall back to the
        /// initial index; for example, orders 2 and 1 put the order-1 tab first, and equal orders
        /// with indices 0 and 2 put index 0 first.
        /// </summary>
        public int CompareTo(object obj)
        {
            var tabInfo = obj as TabInfo;
            
            if(tabInfo == null)
            {
                return -1;
            }

            if(activityId.Equals(tabInfo.activityId))
            {
                return 0;
            }
            if(activityData.order != tabInfo.activityData.order)
            {
                return activityData.order < tabInfo.activityData.order ? -1 : 1;
            }

            return _initialIndex > tabInfo._initialIndex ? 1 : -1;
        }
    }

	/// <summary>
	/// The int value of each member serves as the tab index passed to and read from TabGroup and as
	/// the key for matching content pages.
	/// </summary>
	public enum TabType
	{
		Task,
        Invite,
        Recall,
        Crony,
	}

	private GameObject _loadingParentGO;
	private TabGroup _tabGroup;
    private UIGroupAppear _tabGroupAppear;
    
    /// <summary>
    /// Keyed by activity id, which is also the key used for red point events and ActivityCenterMgr
    /// lookups.
    /// </summary>
    private Dictionary<string, TabInfo> _tabInfoDict;
    private Dictionary<TabType, GameObject> _contentDict;
    private Dictionary<TabType, AudioInfo> _audioInfoDict;
    /// <summary>
    /// Rebuilt on every open, holding only the visible tabs in sorted order.
    /// </summary>
    private List<TabInfo> _activeTabList;

    public UITaskCenter()
    {
        this._tabInfoDict = new Dictionary<string, TabInfo>();
        this._contentDict = new Dictionary<TabType, GameObject>();
        this._audioInfoDict = new Dictionary<TabType, AudioInfo>();
        this._activeTabList = new List<TabInfo>();
    }

	/// <summary>
	/// The open parameter passes through OpenWin and reaches OnOpen.
	/// </summary>
	public static IEnumerator Show(TaskCenterOpenParam openParam = null, Action<System.Object> onWinClose = null)
	{
		yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UITaskCenter, onWinClose, openParam);
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		InitUI(_transform.Find("Container"));
		// Depends on InitUI having set _loadingParentGO; passing false to SetParent keeps the
		// prefab's local transform.
		var go = GameObject.Instantiate(Global.assets.loadingPrefab);
		go.transform.SetParent(_loadingParentGO.transform, false);
	}

	private void InitUI(Transform containerTrans)
	{
		for (var i = 0; i < containerTrans.childCount; ++i)
		{
			var trans = containerTrans.GetChild(i);
			switch (trans.name)
			{
                case "Close":
                    trans.GetComponent<Button>().onClick.AddListener(() => Close(null));
                    break;
				case "Tab":
					InitTabUI(trans.Find("Group"));
					break;
				case "Content":
					InitContentUI(trans);
					break;
				case "LoadingAnchor":
					_loadingParentGO = trans.gameObject;
					break;
			}
		}
	}
	
	private void InitTabUI(Transform tabTrans)
	{
		this._tabGroupAppear = tabTrans.GetComponent<UIGroupAppear>();
		this._tabGroup = tabTrans.GetComponent<TabGroup>();
		this._tabGroup.onChanged = OnTabChange;

        for (var i = 0; i < tabTrans.childCount; ++i)
        {
            var trans = tabTrans.GetChild(i);
            switch (trans.name)
            {
                case "Task":
                    this._tabInfoDict["dailyTask"] = new TabInfo(i, TabType.Task, "dailyTask", trans);
                    break;
                case "Invite":
                    this._tabInfoDict["invite"] = new TabInfo(i, TabType.Invite, "invite", trans);
                    break;
                case "Recall":
                    this._tabInfoDict["callBack"] = new TabInfo(i, TabType.Recall, "callBack", trans);
                    break;
                case "Crony":
                    this._tabInfoDict["closeFriend"] = new TabInfo(i, TabType.Crony, "closeFriend", trans);
                    break;
            }
        }
	}
	
	private void InitContentUI(Transform contentTrans)
	{
		for (var i = 0; i < contentTrans.childCount; ++i)
		{
			var trans = contentTrans.GetChild(i);
            switch (trans.name)
            {
                case "Task":
                    // Add throws if two children share one of these names.
                    this._contentDict.Add(TabType.Task, trans.gameObject);
                    break;
                case "Invite":
                    this._contentDict.Add(TabType.Invite, trans.gameObject);
                    break;
                case "Recall":
                    this._contentDict.Add(TabType.Recall, trans.gameObject);
                    break;
                case "Crony":
                    this._contentDict.Add(TabType.Crony, trans.gameObject);
                    break;
            }
		}
	}

	private void OnTabChange(int index)
	{
		foreach (var keyValuePair in _contentDict)
		{
			var type = keyValuePair.Key;
			// A page is shown only when its enum value equals the selected index; for example,
			// index 1 shows Invite and hides the rest, and -1 hides every page.
			var isCurTabContent = index == (int) type;
			keyValuePair.Value.SetActive(isCurTabContent);
			
			if (!isCurTabContent) continue;
			// During the novice main task guide the clip is skipped without setting hasPlay, so it
			// can still play on a later tab change.
			if (GuideMgr.Instance.IsGuideingById(GuideID.NoviceMainTask)) continue;
			if (!_audioInfoDict.ContainsKey(type)) continue;
			if (_audioInfoDict[type].hasPlay) continue;
			_audioInfoDict[type].hasPlay = true;
			GuideAudioPlayer.Instance.PlayActAudio(_audioInfoDict[type].name, 0f);
		}
	}

	protected override void OnWinEnable()
	{
		base.OnWinEnable();
		// Red point updates are received only while the window is enabled.
		EventCenter.AddListener("RefreshTaskCenterRedPoint", OnRedPointStatusChange);
	}

	protected override void OnWinDisable()
	{
		base.OnWinDisable();
        EventCenter.RemoveListener("RefreshTaskCenterRedPoint", OnRedPointStatusChange);
	}

	private void OnRedPointStatusChange(object obj)
	{
        // The argument is expected to be an activity id; any other type becomes null, and
        // SetRedPoint then returns.
        SetRedPoint(obj as string);
	}

	protected override void OnOpen(object openParams)
	{
		base.OnOpen(openParams);
        var reportOptData = new ReportOptionalData(ReportAction.Enter, ReportOperationType.Active, new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.taskCenter));
        ReportHelper.ReportAction(reportOptData, null);
        
        this.SetupTab();
        // Recreated on each open, which resets the played flags.
        this.SetupAudioInfo();
        
        // An explicit parameter takes priority; otherwise the first sorted active tab is used, or
        // Task when no tab is active.
        var tab = (openParams != null) ? (openParams as TaskCenterOpenParam).tabType : GetFirstTab();
        this._tabGroup.SelectedIndex = (int) tab;
	}

	private TabType GetFirstTab()
	{
        return this._activeTabList.Count > 0 ? this._activeTabList[0].tabType : TabType.Task;
	}

	private void SetupAudioInfo()
	{
		this._audioInfoDict[TabType.Task] = new AudioInfo("dailyTask.mp3");
		this._audioInfoDict[TabType.Invite] = new AudioInfo("Invite.mp3");
	}

    private void SetupTab()
    {
        this._activeTabList.Clear();
        var tabAppearItemList = new List<GameObject>();

        foreach (var tabInfo in this._tabInfoDict.Values)
        {
            var isActive = MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow(tabInfo.activityId);
            tabInfo.tabGO.SetActive(isActive);
            if (!isActive) continue;
            this._activeTabList.Add(tabInfo);
            this.SetRedPoint(tabInfo.activityId);
        }

        this._activeTabList.Sort();
        // Walking backwards and moving each tab to the front leaves the active tabs first in
        // sorted order; for sorted A, B, C the sequence is C, then B C, then A B C, and Insert(0)
        // builds the appear list in the same order.
        for (var i = this._activeTabList.Count - 1; i >= 0; i--)
        {
            this._activeTabList[i].tabTrans.SetAsFirstSibling();
            tabAppearItemList.Insert(0, this._activeTabList[i].animAnchorGO);
        }
        
        this._tabGroupAppear.SetupItems(tabAppearItemList.ToArray());
        this._tabGroupAppear.Show();
    }

    private void SetRedPoint(string activityName)
    {
        if (string.IsNullOrEmpty(activityName) || !this._tabInfoDict.ContainsKey(activityName)) return;
        // Shown only when the activity is visible and its data has IsNotice set.
        var isShow = MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow(activityName) &&
                     MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID(activityName).IsNotice;
        this._tabInfoDict[activityName].redPointGO.SetActive(isShow);
    }

	protected override void OnClose()
	{
		base.OnClose();
		// -1 matches no TabType value; the "OnTaskCenterClose" event then makes the daily task
		// page reset its flags and hide.
		this._tabGroup.SelectedIndex = -1;
		EventCenter.Invoke("OnTaskCenterClose", null);
		// Main mission tips are hidden only while the main mission is not done.
		if (!MonoSingleton<MissionMgr>.Instance.IsMainMissionDone())
		{
			MainMissionTips.Hide();
		}
	}
}
