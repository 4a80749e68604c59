/*
 * Singleton that fetches the player's daily tasks and main mission from the server, keeps their
 * progress in memory and claims their rewards. LoadDatas requests the task list, guarded by
 * IsLoading and IsDataBack. ParseData then rebuilds dailyMissionList, the main mission and the
 * multiplier info, and SetupRedPoint publishes whether anything can be claimed. Gameplay code
 * reports progress through RecordDailyMission and RecordMainMission, which update local state and
 * the red point. The claim methods post to the reward endpoints and refresh their flags from the
 * reply, and the NewDays event clears IsDataBack so the next LoadDatas fetches fresh data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using XLua;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;


[Hotfix]
public class MissionMgr : MonoSingleton<MissionMgr>
{
	/// <summary>
	/// Order follows the server's data array; each entry's index is its position here when parsed.
	/// </summary>
	public List<DailyTaskData> dailyMissionList = new List<DailyTaskData>();
	public MainMissionData mainMissionData;
	public ActivityMultipleInfo multipleInfo;
	private bool _isLoading = false;
	private bool _isDataBack = false;
	private bool _hasFinishAll = false;
	private bool _hasGetDayAward = false;

	public bool IsLoading { get => _isLoading; private set => _isLoading = value; }
	public bool IsDataBack { get => _isDataBack; private set => _isDataBack = value; }
	public bool HasFinishAllTask { get => _hasFinishAll; private set => _hasFinishAll = value; }
	public bool HasGetDayAward { get => _hasGetDayAward; private set => _hasGetDayAward = value; }

	/// <summary>
	/// Once every task is finished, only the unclaimed day award counts; otherwise this is true if
	/// any task is claimable. Unlike SetupRedPoint, it does not consider the main mission.
	/// </summary>
	public bool CanGetReward
	{
		get
		{

			if (HasFinishAllTask)
				return !HasGetDayAward;

			for (int i = 0, max = dailyMissionList.Count; i < max; i++)
				if (dailyMissionList[i].canClaim)
					return true;

			return false;
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		EventCenter.AddListener("NewbieGuideFinish", new UnityAction<object>(OnNewbieGuideFinish));
		EventCenter.AddListener("NewDays", new UnityAction<object>(OnNewDay));
	}

	/// <summary>
	/// Resetting IsDataBack lets LoadDatas fetch again; the finish and day-award flags and
	/// multipleInfo stay until the next parse overwrites them.
	/// </summary>
	public override void ClearDataAndStatus()
	{
		base.ClearDataAndStatus();
		dailyMissionList.Clear();
		mainMissionData = null;
		IsDataBack = false;
		return;
	}

	void OnNewbieGuideFinish(object obj)
	{
		//新手引导提前结束 同网络没有交互情况下 强制推送一次数据
		if (MonoSingleton<ActivityCenterMgr>.Instance.isDataBack)
			LoadDatas();
	}

	/// <summary>
	/// Only marks the data as stale; the old list stays in use until a later LoadDatas replaces it.
	/// </summary>
	void OnNewDay(object obj)
	{
		IsDataBack = false;
		return;
	}

	/// <summary>
	/// Skips while a request is running or the data is current. IsLoading clears on any reply, so a
	/// failed request can be retried, and the events fire only after ParseData.
	/// </summary>
	public void LoadDatas()
	{
		if (IsLoading || IsDataBack)
			return;
		IsLoading = true;
		HTTP.Submit("task/list/", null, (JsonData json, object protoData) =>
		{
			IsLoading = false;

			if (JsonUtils.GetRequestRet(json) != 0)
				return;

			IsDataBack = true;
			ParseData(json);
			EventCenter.Invoke("DailyTaskDataLoadFinish");
			EventCenter.Invoke("RefreshTaskPanel");
		});
	}

	void ParseData(JsonData json)
	{
		// The int.MinValue default makes a missing key read as false; finish must be 1 and fReward
		// must be 2.
		HasFinishAllTask = 1 == JsonUtils.GetInt(json, "finish", int.MinValue);
		HasGetDayAward = 2 == JsonUtils.GetInt(json, "fReward", int.MinValue);


		dailyMissionList.Clear();
		foreach (var item in JsonUtils.GetArray(json, "data"))
		{
			// Taking Count before Add gives indices 0, 1, 2 in server order.
			dailyMissionList.Add(new DailyTaskData(item, dailyMissionList.Count));
			//特定関卡玩家 每日首次进入游戏中心，默认完成 每日玩一局游戏 任务

			if (Global.userData.privilegeEnter > 0 && dailyMissionList[dailyMissionList.Count - 1].id.Equals("gameCenter"))
				RecordDailyMission("gameCenter");

		}

		//解析主线任务数据
		if (json.Keys.Contains("mainTask"))
		{
			mainMissionData = new MainMissionData(JsonUtils.GetJson(json, "mainTask"));
			if (Global.userData.dailyFirstIn || IsMainMissionDone())
				CoroutineProxy.Start(MainMissionTips.Show(true));
		}

		multipleInfo = new ActivityMultipleInfo(JsonUtils.GetJson(json, "multiple"));

		SetupRedPoint();
	}

	/// <summary>
	/// Checks in order whether the main mission is done, whether all tasks are finished with the
	/// day award unclaimed, or whether any single task is claimable, then pushes the result to
	/// ActivityCenterMgr under dailyTask.
	/// </summary>
	public void SetupRedPoint()
	{
		bool flag = false;
		if (IsMainMissionDone())
			flag = true;
		else if (!HasGetDayAward && HasFinishAllTask)
			flag = true;
		else
			foreach (var item in dailyMissionList)
				if (item.canClaim)
				{
					flag = true;
					break;
				}
		MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("dailyTask", flag);
	}

	/// <summary>
	/// 根据任务进度领取奖励
	/// </summary>
	public IEnumerator GetDailyMissionReward(DailyTaskData data, Action onGetRewardSuccess)
	{
		// Must run as a coroutine. On success, only this task and the finish flag are updated
		// locally; the callback runs before the reward popup, and RefreshTaskPanel fires after the
		// popup completes. On failure nothing changes.
		WWWForm form = new WWWForm();
		form.AddField("id", data.id);
		HTTPOperation op = HTTP.Submit("task/reward/", form, true);
		yield return GameStateUtils.ActiveLoadingUntil(op);

		JsonData json = op.GetJsonData();
		if (json != null && JsonUtils.GetRequestRet(json) == 0)
		{
			data.hasReward = true;
			HasFinishAllTask = 1 == JsonUtils.GetInt(json, "finish", int.MinValue);
			SetupRedPoint();
			if (onGetRewardSuccess != null)
				onGetRewardSuccess();
			yield return MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data")).SetMaskAlpha(0.8f).Display().WaitForComplete();
			EventCenter.Invoke("RefreshTaskPanel");
		}
	}

	/// <summary>
	/// 领取当日完成所有任务的额外奖励
	/// </summary>
	public void GetDayReward()
	{
		WWWForm form = new WWWForm();
		form.AddField("id", DailyMissionNames.DAY_AWARD);

		// Uses the same endpoint as single tasks, with the all id; any puzzle pieces in the reward
		// are passed to PuzzleGuideData.
		Coroutine op = HTTP.Submit("task/reward/", form, (JsonData json, object protoData) =>
		{
			if (JsonUtils.GetRequestRet(json) == 0)
			{
				HasGetDayAward = 2 == JsonUtils.GetInt(json, "fReward", int.MinValue);
				var rewardInfo = MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data"));
				rewardInfo.MultipleWithBox(string.Empty, "box3").Display();

				int pieceCount = rewardInfo.commonRewardData.PieceCount;

				if (pieceCount > 0)
				{
					PuzzleGuideData.Instance.AddAcquirePieces(pieceCount);
					PuzzleGuideData.Instance.TryRequest();
				}

				SetupRedPoint();
				EventCenter.Invoke("RefreshTaskPanel");
			}
		}, true);

		GameStateUtils.ActiveLoadingUntil(op);
	}

	/// <summary>
	/// 记录每日任务
	/// </summary>
	public void RecordDailyMission(string missionId, int count = 1)
	{
		// Updates only the first unclaimed task with this id and clamps its progress to 0..max, so
		// cur 4, max 5 and count 3 give 5. Report runs only when a task matched, but the red point
		// refreshes either way.
		if (string.IsNullOrEmpty(missionId))
			return;

		DailyTaskData data;
		for (int i = 0, max = dailyMissionList.Count; i < max; i++)
		{
			data = dailyMissionList[i];
			if (data.hasReward || !data.id.Equals(missionId))
				continue;
			data.cur = Mathf.Clamp(data.cur + count, 0, data.max);
			Report(missionId);
			break;
		}
		SetupRedPoint();
	}

	void Report(string key)
	{
		WWWForm form = new WWWForm();
		form.AddField("id", key);

		// Only these two ids are sent to task/report/; progress on any other id stays local.
		switch (key)
		{
			case DailyMissionNames.USE_BET:
			case DailyMissionNames.FROM_GAME_CENTER:
				HTTP.Submit("task/report/", form);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// 获取完成每日任务数量
	/// </summary>
	/// <returns></returns>
	public int GetFinishDailyMissionCount()
	{
		// Counts claimed tasks, not merely finished ones, so a non-VIP user's vip task is counted.
		int count = 0;
		foreach (var item in dailyMissionList)
		{
			if (item.hasReward)
				count++;
		}
		return count;
	}

	/// <summary>
	/// 就否存在此Key的每日任务
	/// </summary>
	public bool HasDailyMission(string dailyMissionName)
	{
		for (int i = 0, max = dailyMissionList.Count; i < max; i++)
			if (dailyMissionList[i].id.Equals(dailyMissionName))
				return true;
		return false;
	}

	public void GetMainMissionReward()
	{
		WWWForm form = new WWWForm();
		// Expects mainMissionData to be set.
		form.AddField("id", mainMissionData.id);

		TencentRewardHelper.Report(ref form);

		Coroutine op = HTTP.Submit("task/mainReward", form, (JsonData json, object protoData) =>
		{
			int code = JsonUtils.GetRequestRet(json);
			if (code != 0)
			{
				// For this error code the reply carries the server's real progress and target,
				// which overwrite the local values.
				if (code == 122101)
				{
					JsonData task = JsonUtils.GetJson(json, "task");
					mainMissionData.current = JsonUtils.GetLong(task, "real");
					mainMissionData.target = JsonUtils.GetLong(task, "target");
					EventCenter.Invoke("GetMainMissionRewardDone", false);
				}
				SetupRedPoint();
				ShowMainMissionTips();
				return;
			}

			// On success, the reply's task, if present, becomes the next main mission; without it
			// the main mission is cleared.
			mainMissionData = !json.Keys.Contains("task") ? null : new MainMissionData(JsonUtils.GetJson(json, "task"));
			SetupRedPoint();
			ShowMainMissionTips();
			MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data")).SetMaskAlpha(0.8f).SetCompleteCallback(() =>
			{
				EventCenter.Invoke("GetMainMissionRewardDone", true);
				GuideMgr.Instance.InvokeEvent(GuideEvent.MainTaskRewadFinish);
			}).Display();
		}, true);
		GameStateUtils.ActiveLoadingUntil(op);
	}

	public void RecordMainMission(string type, long count = 1, string key = "")
	{
		// Does nothing until a main mission has been parsed.
		if (mainMissionData == null)
			return;
		mainMissionData.RecordProgress(type, count, key);
		SetupRedPoint();
		ShowMainMissionTips();
	}

	public bool IsMainMissionDone()
	{
		return mainMissionData != null && mainMissionData.IsDone();
	}

	void ShowMainMissionTips()
	{
		if (IsMainMissionDone())
			CoroutineProxy.Start(MainMissionTips.Show(false));
		else
			MainMissionTips.Hide();
	}

	public bool IsFinishGuideMission()
	{
		// Without a main mission, the guide mission counts as finished.
		if (mainMissionData == null)
			return true;
		else
			return !string.Equals("finishGuide", mainMissionData.type);
	}
}
