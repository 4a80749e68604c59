/*
 * Loads the activity list from the server with retries, builds a typed ActivityData per entry from
 * its id, and files each one in a master dictionary plus a per-position dictionary. UI code then
 * reads sorted lists, red-point state and lookups from these dictionaries, and RefreshActData
 * pushes per-activity changes back to the activity buttons. A successful load adds fixed task,
 * action-entry and function-unlock entries, and then fetches the recommended-activity list. That
 * list drives a popup that AutoShowActivityPanel opens at most three times per local day.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActivityCenterMgr : MonoSingleton<ActivityCenterMgr>
{
	private const int RetryCount = 5;

	private const int ActionEntryActOrder = 2;

	private const int FucUnlockActOrder = 50;

	private const int ShowTimeMax = 3;

	/// <summary>
	/// Every known activity keyed by id, including SocialShareList entries and any position not
	/// routed to a category dictionary; the dictionaries below are subsets of it.
	/// </summary>
	private Dictionary<string, ActivityData> _allActDataDic;

	private Dictionary<string, ActivityData> _innerActDataDic;

	private Dictionary<string, ActivityData> _outerActDataDic;

	private Dictionary<string, ActivityData> _taskActDataDic;

	private Dictionary<string, ActivityData> _limitTimeActDataDic;

	private Dictionary<string, ActivityData> _longTimeActDataDic;

	public bool isDataBack;

	public List<RecommendActionData> recommedActList;

	public bool isRecommendDataBack;

	public bool isAutoShowRecommendAct;

	public bool isShowRecommendActRedPoint;

	private GameTask _task;

	public ActivityCenterMgr()
	{
		_allActDataDic = new Dictionary<string, ActivityData>();
		_innerActDataDic = new Dictionary<string, ActivityData>();
		_outerActDataDic = new Dictionary<string, ActivityData>();
		_taskActDataDic = new Dictionary<string, ActivityData>();
		_limitTimeActDataDic = new Dictionary<string, ActivityData>();
		_longTimeActDataDic = new Dictionary<string, ActivityData>();
		recommedActList = new List<RecommendActionData>();
		// Starts true, so the recommend red point shows until other code clears it.
		isShowRecommendActRedPoint = true;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		EventCenter.AddListener<object>("NewIsland", OnNewIsland);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		EventCenter.RemoveListener<object>("NewIsland", OnNewIsland);
	}

	/// <summary>
	/// Retries with a growing delay: callTimes 1..5 gives waits of 1, 2, 3, 4 and 5 seconds, so
	/// five failed attempts (15 s of waiting) end the loop. It then waits for the next
	/// "RequestSuccess" event and starts over instead of polling.
	/// </summary>
	public IEnumerator RequestActDatas()
	{
		int callTimes = 1;
		HTTPOperation request;
		JsonData json;
		while (true)
		{
			request = HTTP.Submit("action/get/", false);
			yield return request;
			json = request.GetJsonData();
			if (json != null && JsonUtils.GetRequestRet(json) == 0)
			{
				break;
			}
			yield return new WaitForSeconds(callTimes++);
			if (callTimes > 5)
			{
				EventCenter.AddListener<object>("RequestSuccess", RetryRequestData);
				yield break;
			}
		}
		// Parsing happens only after a success with ret 0, and "ActivityDataReady" fires even when
		// the list is empty and isDataBack ends up false.
		ParseData(json);
		EventCenter.Invoke("ActivityDataReady", null);
		StartCoroutine(RequestRecommendActData());
	}

	private void RetryRequestData(object obj)
	{
		// The listener is removed before restarting so that later "RequestSuccess" events don't
		// start duplicate requests.
		EventCenter.RemoveListener<object>("RequestSuccess", RetryRequestData);
		StartCoroutine(RequestActDatas());
	}

	/// <summary>
	/// An empty or missing "lists" array leaves isDataBack false and skips the fixed task, action
	/// and unlock entries.
	/// </summary>
	private void ParseData(JsonData json)
	{
		JsonData[] array = JsonUtils.GetArray(json, "lists");
		if (array == null || array.Length == 0)
		{
			isDataBack = false;
			return;
		}
		isDataBack = true;
		int i = 0;
		for (int num = array.Length; i < num; i++)
		{
			ActivityData activityData = ConstructActData(array[i]);
			// A duplicate id overwrites the earlier entry here and in its category dictionary.
			_allActDataDic[activityData.id] = activityData;
			activityData.OnInitData();
			DispatchAct(activityData);
		}
		ConstructTaskAndUnlockData();
	}

	/// <summary>
	/// Fixed keys replace any server entry with the same id; int.MinValue makes the task entry sort
	/// before all others in the outer list, ahead of "Action" (2) and "unlock" (50).
	/// </summary>
	private void ConstructTaskAndUnlockData()
	{
		ActDataTaskCenter actDataTaskCenter = new ActDataTaskCenter("task", ActivityType.OuterExtList, int.MinValue);
		actDataTaskCenter.NoticeCondition();
		_allActDataDic["task"] = actDataTaskCenter;
		DispatchAct(actDataTaskCenter);
		ActDataActionEntry actDataActionEntry = new ActDataActionEntry("Action", ActivityType.OuterExtList, 2);
		actDataActionEntry.NoticeCondition();
		_allActDataDic["Action"] = actDataActionEntry;
		DispatchAct(actDataActionEntry);
		// The unlock entry is added only while some function is still locked.
		if (!MonoSingleton<FucUnlockMgr>.Instance.AllUnlock())
		{
			_allActDataDic["unlock"] = new ActDataFucUnlock("unlock", ActivityType.OuterExtList, FucUnlockActOrder);
			DispatchAct(_allActDataDic["unlock"]);
		}
	}

	/// <summary>
	/// SocialShareList data is handed to SocialShareMgr as raw JSON rather than stored, and
	/// positions not listed here stay only in the master dictionary.
	/// </summary>
	private void DispatchAct(ActivityData data)
	{
		switch (data.position)
		{
		case ActivityType.SocialShareList:
			MonoSingleton<SocialShareMgr>.Instance.ParseShareData(data.originalJson);
			break;
		case ActivityType.OuterExtList:
			_outerActDataDic[data.id] = data;
			break;
		case ActivityType.InnerActList:
			_innerActDataDic[data.id] = data;
			break;
		case ActivityType.TaskList:
			_taskActDataDic[data.id] = data;
			break;
		case ActivityType.LimitTimeActList:
			_limitTimeActDataDic[data.id] = data;
			break;
		case ActivityType.LongTimeActList:
			_longTimeActDataDic[data.id] = data;
			break;
		}
	}

	/// <summary>
	/// Picks the subclass by the JSON "id"; unknown or missing ids fall back to a plain
	/// ActivityData, and every result gets NoticeCondition called before it is returned.
	/// </summary>
	private ActivityData ConstructActData(JsonData json)
	{
		string @string = JsonUtils.GetString(json, "id", string.Empty);
		ActivityData activityData;
		switch (@string)
		{
		case "dailyTask":
			activityData = new ActDataDailyTask(json);
			break;
		case "invite":
			activityData = new ActDataInvite(json);
			break;
		case "closeFriend":
			activityData = new ActDataCrony(json);
			break;
		case "weeklyPaper":
			activityData = new ActivityDataWeekly(json);
			break;
		case "callBack":
			activityData = new ActivityDataCallback(json);
			break;
		case "newerSignIn":
			activityData = new NewbieLoginActivityData(json);
			break;
		case "pet":
			activityData = new ActDataPet(json);
			break;
		case "family":
			activityData = new ActDataUnion(json);
			break;
		case "firstPay":
			activityData = new ActDataFirstPay(json);
			break;
		case "bigItem":
			activityData = new ActDataSuperGiftBag(json);
			break;
		case "preview":
			activityData = new ActDataPreviewVersion(json);
			break;
		case "dungeon":
			activityData = new ActDataDungeon(json);
			break;
		case "pic":
			activityData = new ActDataPic(json);
			break;
		case "olTime":
			activityData = new LuckRewardActivityData(json);
			break;
		case "slingshot":
			activityData = new ActDataAngryBird(json);
			break;
		case "vip":
			activityData = new ActDataVIP(json);
			break;
		case "box":
			activityData = new ActDataOnlineBox(json);
			break;
		case "starUp":
			activityData = new ActDataStarUp(json);
			break;
		case "WxSubscribe":
			activityData = new ActDataWxSubscription(json);
			break;
		case "carnival":
			activityData = new CarnivalActivityData(json);
			break;
		case "fightFriend":
			activityData = new ActivityDataFightFriend(json);
			break;
		case "cumuRecharge":
			activityData = new ActDataPayCumulation(json);
			break;
		case "happy":
			activityData = new ActDataConsume(json);
			break;
		default:
			activityData = new ActivityData(json);
			break;
		}
		activityData.NoticeCondition();
		return activityData;
	}

	public List<ActivityData> GetInnerActDataList()
	{
		return MakeList(_innerActDataDic);
	}

	public List<ActivityData> GetOuterActDataList()
	{
		return MakeList(_outerActDataDic);
	}

	private List<ActivityData> GetTaskDataList()
	{
		return MakeList(_taskActDataDic);
	}

	public List<ActivityData> GetLimitTimeActDataList()
	{
		return MakeList(_limitTimeActDataDic);
	}

	public List<ActivityData> GetLongTimeActDataList()
	{
		return MakeList(_longTimeActDataDic);
	}

	/// <summary>
	/// Returns a new list each call, sorted by ascending order; List.Sort is unstable, so entries
	/// with equal order can come back in any relative order.
	/// </summary>
	private List<ActivityData> MakeList(Dictionary<string, ActivityData> dic)
	{
		List<ActivityData> list = new List<ActivityData>();
		foreach (ActivityData value in dic.Values)
		{
			list.Add(value);
		}
		list.Sort((ActivityData x, ActivityData y) => x.order.CompareTo(y.order));
		return list;
	}

	private void OnNewIsland(object obj)
	{
		MonoSingleton<LuckRewardMgr>.Instance.isDataBack = false;
	}

	/// <summary>
	/// Null, empty or unknown ids are ignored. Besides the activity's own button, task entries also
	/// refresh the "task" button and limited or long-time entries refresh the "Action" button, so
	/// their aggregate red points follow.
	/// </summary>
	public void RefreshActData(string actID, bool notice = false, bool reward = false, bool done = false)
	{
		if (!string.IsNullOrEmpty(actID) && _allActDataDic.ContainsKey(actID))
		{
			ActivityData activityData = _allActDataDic[actID];
			activityData.Refresh(notice, reward, done);
			if (_taskActDataDic.ContainsKey(actID))
			{
				EventCenter.Invoke("RefreshTaskCenterRedPoint", actID);
				ActivityCenterUI.Instance.RefreshActBtn("task");
			}
			if (_limitTimeActDataDic.ContainsKey(actID) || _longTimeActDataDic.ContainsKey(actID))
			{
				EventCenter.Invoke("RefreshActivityItem", actID);
				ActivityCenterUI.Instance.RefreshActBtn("Action");
			}
			ActivityCenterUI.Instance.RefreshActBtn(actID);
		}
	}

	/// <summary>
	/// Only the four category types are checked; any other type leaves the list empty and returns
	/// false. A red point needs an entry that both notices and shows.
	/// </summary>
	public bool IsEntryRedPoint(ActivityType type)
	{
		List<ActivityData> list = new List<ActivityData>();
		switch (type)
		{
		case ActivityType.InnerActList:
			list = GetInnerActDataList();
			break;
		case ActivityType.TaskList:
			list = GetTaskDataList();
			break;
		case ActivityType.LimitTimeActList:
			list = GetLimitTimeActDataList();
			break;
		case ActivityType.LongTimeActList:
			list = GetLongTimeActDataList();
			break;
		}
		if (list.Count <= 0)
		{
			return false;
		}
		foreach (ActivityData item in list)
		{
			if (item.IsNotice && item.IsShow)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// An unknown id yields a fresh placeholder that is not stored, so state set on it is lost and
	/// each call returns a new object.
	/// </summary>
	public ActivityData GetActDataByID(string actID)
	{
		if (!_allActDataDic.ContainsKey(actID))
		{
			return new ActivityData(actID);
		}
		return _allActDataDic[actID];
	}

	public bool IsActDataShow(string actID)
	{
		if (!_allActDataDic.ContainsKey(actID))
		{
			return false;
		}
		return _allActDataDic[actID].IsShow;
	}

	public ActivityType GetActTypeByID(string actID)
	{
		if (!_allActDataDic.ContainsKey(actID))
		{
			return ActivityType.None;
		}
		return _allActDataDic[actID].position;
	}

	/// <summary>
	/// Only inner and outer positions are accepted; an existing entry with the same id is replaced,
	/// and a button is inserted in the activity center UI.
	/// </summary>
	public void RefreshFucUnlock(FucUnlockData data)
	{
		if (data.position != ActivityType.InnerActList && data.position != ActivityType.OuterExtList)
		{
			return;
		}
		ActivityData activityData = CanstructFuncUnlockActData(data.id, data.position, data.order);
		_allActDataDic[activityData.id] = activityData;
		DispatchAct(activityData);
		ActivityCenterUI.Instance.InsertActButton(activityData);
	}

	/// <summary>
	/// Only dungeon, pet, family and slingshot get typed classes here; other ids become plain
	/// ActivityData.
	/// </summary>
	private ActivityData CanstructFuncUnlockActData(string actId, ActivityType actType, int actOrder)
	{
		switch (actId)
		{
		case "dungeon":
			return new ActDataDungeon(actId, actType, actOrder);
		case "pet":
			return new ActDataPet(actId, actType, actOrder);
		case "family":
			return new ActDataUnion(actId, actType, actOrder);
		case "slingshot":
			return new ActDataAngryBird(actId, actType, actOrder);
		default:
			return new ActivityData(actId, actType, actOrder);
		}
	}

	/// <summary>
	/// Stores the current local timestamp as text under a per-activity key, read back by
	/// HasCheckDetailToday.
	/// </summary>
	public void RecordCheckDetailTimestamp(string activityId)
	{
		UserPrefs.SetString(GetCheckActivityDetailPrefsKey(activityId), NewDays.LocalTimeStamp.ToString());
	}

	public bool HasCheckDetailToday(string activityId)
	{
		// When nothing is stored the default "0" parses to 0 and is passed to
		// NewDays.IsTodayForTimestamp; a stored value that isn't a number returns false.
		string @string = UserPrefs.GetString(GetCheckActivityDetailPrefsKey(activityId), "0");
		long result = 0L;
		if (!long.TryParse(@string, out result))
		{
			return false;
		}
		return NewDays.IsTodayForTimestamp(result);
	}

	private string GetCheckActivityDetailPrefsKey(string activityId)
	{
		return string.Format("CheckActivityDetailTimestamp_{0}", activityId);
	}

	public void ShowActNotOpenTip(string id)
	{
		string text = Language.GetText("ActivityName.Name." + id);
		TopTip.Show(string.Format(Language.GetText("Activity.Tips.NotOpen"), text), 2f, null);
	}

	/// <summary>
	/// Each entry in "pic" is appended to recommedActList, so the list holds entries from every
	/// call.
	/// </summary>
	public IEnumerator RequestRecommendActData()
	{
		HTTPOperation hTTPOperation = HTTP.Submit("action/recommend/", true);
		yield return hTTPOperation;
		JsonData jsonData = hTTPOperation.GetJsonData();
		if (jsonData == null)
		{
			isRecommendDataBack = false;
		}
		int requestRet = JsonUtils.GetRequestRet(jsonData);
		// The flag needs ret 0 and then at least one "pic" entry; "pop" above 0 enables the
		// automatic popup.
		isRecommendDataBack = 0 == requestRet;
		if (requestRet == 0)
		{
			JsonData json = JsonUtils.GetJson(jsonData, "data");
			isAutoShowRecommendAct = JsonUtils.GetInt(json, "pop", 0) > 0;
			JsonData[] array = JsonUtils.GetArray(json, "pic");
			isRecommendDataBack = array != null && array.Length > 0;
			if (array != null)
			{
				int i = 0;
				for (int num = array.Length; i < num; i++)
				{
					RecommendActionData item = new RecommendActionData(array[i]);
					recommedActList.Add(item);
				}
			}
		}
	}

	/// <summary>
	/// The GameTask is created on first use and then reused; its delegate opens the activity panel
	/// and completes the task.
	/// </summary>
	public IEnumerator AutoShowActivityPanel()
	{
		// Because of short-circuit evaluation the daily counter below is only consumed when data
		// is back and auto-show is enabled.
		if (isRecommendDataBack && isAutoShowRecommendAct && IsAutoShowActPanelMax())
		{
			_task = _task ?? new GameTask(delegate
			{
				StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIActivityPanel));
				_task.Complete();
			}, 100);
			_task.Invoke();
		}
		yield break;
	}

	/// <summary>
	/// Counts shows per local calendar day under a date-stamped key; each true result increments
	/// it, e.g. stored 0, 1 and 2 give true (now 1, 2, 3), and from 3 on it returns false until the
	/// date changes.
	/// </summary>
	private bool IsAutoShowActPanelMax()
	{
		string text = string.Format("UIAcivityPanelAutoShowTimes{0}", DateTime.Now.ToString("yyyy-MM-dd"));
		int @int = UserPrefs.GetInt(text, 0);
		if (@int < 3)
		{
			UserPrefs.SetInt(text, ++@int);
			return true;
		}
		return false;
	}
}
