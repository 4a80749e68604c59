/*
 * Keeps the client's cache of friends, incoming friend applications and paged recommended players,
 * and wraps the HTTP calls that read and change them. The friend cache is refreshed through
 * RequestFriendBaseData. That refresh is started by the pre-game loading event, union membership
 * events, "agree" pushes, reconnection, a periodic timer in Update and throttled lookup misses.
 * Applications come from relation/get/ and are ordered so pending ones come first. Recommendations
 * are stored by page number 0 to 2 and flattened by index for the UI. The IsRequesting flags block
 * overlapping requests, and ClearDataAndStatus resets them together with the cached data.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public partial class FriendMgr : MonoSingleton<FriendMgr>
{
	/// <summary>
	/// Seconds the add-friend toptip stays on screen; ShowToptip passes it to TopTip.Show.
	/// </summary>
	private const float AddFriendToptipStayTime = 3f;

	/// <summary>
	/// Seconds between add-friend toptips; IsShowInIntervaTime checks the same 60-second spacing
	/// against Time.time.
	/// </summary>
	private const int AddFriendToptipInterval = 60;

	/// <summary>
	/// Friends keyed by uid, including entries that are only union members; HasFriendExceptUnion
	/// filters those out.
	/// </summary>
	private Dictionary<int, FriendData> _friendDict = new Dictionary<int, FriendData>();

	/// <summary>
	/// Only entries with status getApply or pass from relation/get/ are kept, with getApply entries
	/// placed before pass entries.
	/// </summary>
	private List<RelationData> _applicationList = new List<RelationData>();

	/// <summary>
	/// Recommendation pages keyed by page number. A missing, null or empty page counts as not
	/// loaded for HasMoreRecommend and TryGetMoreRecommendData.
	/// </summary>
	private Dictionary<int, List<RelationData>> _recommendList = new Dictionary<int, List<RelationData>>();

	/// <summary>
	/// Uids for which an add request succeeded or returned 124010; read by HasApplyAddFriend and
	/// emptied only by ClearDataAndStatus.
	/// </summary>
	private HashSet<int> _applyAddUidSet = new HashSet<int>();

	private bool _isRequestingFriendList;

	private bool _requestBadNet;

	/// <summary>
	/// Time of the last refresh started by a lookup miss; RefreshDataOnInconsistency allows another
	/// only after more than 60 units of NewDays.LocalTimeStamp.
	/// </summary>
	private long _getDataFailTimestamp;

	/// <summary>
	/// Set only when a page-0 request made through the public RequestFriendRecommendData succeeds.
	/// DateTime.MinValue after a clear makes NeedRefreshRecommend true.
	/// </summary>
	private DateTime _recommendBack;

	/// <summary>
	/// Seconds from the server's "refresh" field; int.MinValue after a clear forces the next page-0
	/// request.
	/// </summary>
	private int _refreshRecommendGap;

	/// <summary>
	/// Server's total recommendation "count". It stays int.MaxValue until known, so
	/// HasMoreRecommend does not stop early.
	/// </summary>
	private int _recommendTotle = int.MaxValue;

	/// <summary>
	/// Periodic friend refresh interval, replaced by SetRefresh from the server config.
	/// </summary>
	private int _refreshFriendGap = 1800;

	/// <summary>
	/// long.MaxValue keeps Update from firing until SetRefresh schedules the first refresh.
	/// </summary>
	private long _refreshTimeStamp = long.MaxValue;

	private readonly int MaxRetryRequestTimes = 2;

	/// <summary>
	/// Time.time of the last shown add-friend toptip; -1 means none has been shown yet.
	/// </summary>
	private float _lastAddFriendToptipTime = -1f;

	/// <summary>
	/// Count of new applications from the "new" field; CleanFriendApplyNotice sets it to 0 locally.
	/// </summary>
	public int NewApply
	{
		get;
		private set;
	}

	public bool IsFriendDataBack
	{
		get;
		private set;
	}

	public bool IsRequestingApplyList
	{
		get;
		private set;
	}

	public bool IsRequestApplyListBack
	{
		get;
		private set;
	}

	public bool IsRequestingRecommendList
	{
		get;
		private set;
	}

	public bool IsRequestRecommendListBack
	{
		get;
		private set;
	}

	/// <summary>
	/// Limit taken from "friendLimit". It is 0 after a clear, and 20 is the fallback when the
	/// server omits the field and no earlier value exists.
	/// </summary>
	public int MaxFriendCount
	{
		get;
		private set;
	}

	/// <summary>
	/// Example: with refresh = 300, this turns true 301 seconds after the last successful page-0
	/// load.
	/// </summary>
	private bool NeedRefreshRecommend
	{
		get
		{
			return (DateTime.Now - this._recommendBack).TotalSeconds > (double)this._refreshRecommendGap;
		}
	}

	/// <summary>
	/// True when fewer than 5 Nearby or Search friends exist and the daily
	/// "dailyRecommendFriendTab" flag is still fresh.
	/// </summary>
	public bool NeedShowRecommendNotice
	{
		get
		{
			return this.GetAddedFriendsNum() < 5 && CSharpSingleton<DailyFlag>.Instance.IsFresh("dailyRecommendFriendTab");
		}
	}

	/// <summary>
	/// Resets state before registering listeners, so events arriving afterwards see the default
	/// flags and empty collections.
	/// </summary>
	protected override void OnAwake()
	{
		base.OnAwake();
		this.ClearDataAndStatus();
		EventCenter.AddListener("PreGameStartLoadingPhase3", new UnityAction<object>(this.OnPreGameStartLoading));
		EventCenter.AddListener("OnPushFriendEvent", new UnityAction<object>(this.OnFriendListChange));
		EventCenter.AddListener("UnionJoin", new UnityAction<object>(this.OnFamilyFriendChange));
		EventCenter.AddListener("UnionQuit", new UnityAction<object>(this.OnFamilyFriendChange));
		EventCenter.AddListener("UnionMemberJoin", new UnityAction<object>(this.OnFamilyFriendChange));
		EventCenter.AddListener("UnionMemberExit", new UnityAction<object>(this.OnFamilyFriendChange));
	}

	/// <summary>
	/// Recommendation pages, NewApply and the periodic refresh schedule are kept. The recommend
	/// timestamp and gap are reset, so the next RequestFriendRecommendData fetches page 0 again.
	/// </summary>
	public override void ClearDataAndStatus()
	{
		base.ClearDataAndStatus();
		this._friendDict.Clear();
		this._applicationList.Clear();
		this._applyAddUidSet.Clear();
		this._requestBadNet = false;
		this._isRequestingFriendList = false;
		this._getDataFailTimestamp = NewDays.LocalTimeStamp;
		this.IsFriendDataBack = false;
		this.IsRequestingApplyList = false;
		this.IsRequestApplyListBack = false;
		this.IsRequestingRecommendList = false;
		this.IsRequestRecommendListBack = false;
		this.MaxFriendCount = 0;
		this._recommendBack = DateTime.MinValue;
		this._refreshRecommendGap = int.MinValue;
		this._recommendTotle = int.MaxValue;
	}

	/// <summary>
	/// Starts the friend refresh and the application-list request together; neither waits for the
	/// other.
	/// </summary>
	private void OnPreGameStartLoading(object obj)
	{
		base.StartCoroutine(this.RequestFriendBaseData(0f));
		this.RequestFriendApplyData();
	}

	private void OnFamilyFriendChange(object obj)
	{
		base.StartCoroutine(this.RequestFriendBaseData(0f));
	}

	/// <summary>
	/// Stores a default-constructed FriendData under whatever uid its constructor gives, replacing
	/// any entry with that uid.
	/// </summary>
	private FriendData FormatNpcData()
	{
		FriendData friendData = new FriendData();
		this._friendDict[friendData.uid] = friendData;
		return friendData;
	}

	/// <summary>
	/// Unregisters itself from "RequestSuccess" first, so it handles one success per registration,
	/// then refreshes after a random delay of 0 to 1 second.
	/// </summary>
	private void OnReconnectionSuccess(object obj)
	{
		EventCenter.RemoveListener("RequestSuccess", new UnityAction<object>(this.OnReconnectionSuccess));
		this._requestBadNet = false;
		base.StartCoroutine(this.RequestFriendBaseData(UnityEngine.Random.Range(0f, 1f)));
	}

	/// <summary>
	/// Works apart from the paged cache: results are only handed to the callback, never stored. A
	/// failed request or a missing "list" gives an empty list.
	/// </summary>
	public IEnumerator RequestRecommendFriends(bool isSamePlat, int requestNum, Action<List<RelationData>> callback)
	{
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("samePlat", (!isSamePlat) ? 0 : 1);
		wWWForm.AddField("friendNum", requestNum);
		HTTPOperation operation = HTTP.Submit("relation/recommend/", wWWForm, true);
		yield return GameStateUtils.ActiveLoadingUntil(operation);
		List<RelationData> list = new List<RelationData>();
		JsonData[] array = JsonUtils.GetArray(operation.GetJsonData(), "list");
		if (array != null && array.Length > 0)
		{
			for (int i = 0; i < array.Length; i++)
			{
				list.Add(new RelationData(array[i]));
			}
		}
		if (callback != null)
		{
			callback(list);
		}
	}

	/// <summary>
	/// IsRequestingApplyList is cleared on any response, but IsRequestApplyListBack is set and the
	/// list rebuilt only on success; on failure the old list stays.
	/// </summary>
	public void RequestFriendApplyData()
	{
		if (this.IsRequestingApplyList)
		{
			return;
		}
		this.IsRequestingApplyList = true;
		HTTP.Submit("relation/get/", null, delegate(JsonData json, object protoData)
		{
			this.IsRequestingApplyList = false;
			if (JsonUtils.GetRequestRet(json) != 0)
			{
				return;
			}
			this.IsRequestApplyListBack = true;
			this._applicationList.Clear();
			// Example: with no "friendLimit" in the response and MaxFriendCount at 0 after a
			// clear, the limit becomes 20.
			this.MaxFriendCount = JsonUtils.GetInt(json, "friendLimit", (this.MaxFriendCount <= 0) ? 20 : this.MaxFriendCount);
			this.NewApply = JsonUtils.GetInt(json, "new", 0);
			// Insert position for pending applicants under the limit. Trace pass A, getApply B
			// (below limit), C (at limit), D (below): [A], [B,A], [B,C,A], [B,D,C,A]. Below-limit
			// applicants keep arrival order, at-limit ones follow in reverse order, and passed
			// entries come last.
			int num = 0;
			foreach (JsonData json2 in JsonUtils.GetArray(json, "data"))
			{
				RelationData relationData = new RelationData(json2);
				if (relationData.status == RelationData.inviteStatus.pass)
				{
					this._applicationList.Add(relationData);
				}
				if (relationData.status == RelationData.inviteStatus.getApply)
				{
					if (relationData.FriCount < this.MaxFriendCount)
					{
						this._applicationList.Insert(num, relationData);
						num++;
					}
					if (relationData.FriCount >= this.MaxFriendCount)
					{
						this._applicationList.Insert(num, relationData);
					}
				}
			}
			EventCenter.Invoke("OnRefreshFriendApplyList", null);
			// The entrance notice is updated only when the list is not empty.
			if (this.ApplyListCount > 0)
			{
				MonoSingleton<FriendsEnterMgr>.Instance.UpdateEntranceNotice();
			}
		}, false);
	}

	/// <summary>
	/// Zeroes the counter before the server answers; the server's reply is ignored.
	/// </summary>
	public void CleanFriendApplyNotice()
	{
		this.NewApply = 0;
		HTTP.Submit("relation/clear/", null, delegate(JsonData json, object resultObject)
		{
		}, false);
	}

	/// <summary>
	/// Always requests page 0, and only when no recommend request is in flight and the server's
	/// refresh gap has passed. A failure clears every cached page, not just page 0.
	/// </summary>
	public void RequestFriendRecommendData()
	{
		if (this.IsRequestingRecommendList || !this.NeedRefreshRecommend)
		{
			return;
		}
		this.RequestFriendRecommendData(0, delegate(bool succ)
		{
			if (succ)
			{
				this._recommendBack = DateTime.Now;
				this.IsRequestRecommendListBack = true;
			}
			else
			{
				this.IsRequestRecommendListBack = false;
				this._recommendList.Clear();
			}
		});
	}

	/// <summary>
	/// False while a request is in flight, once the cached count reaches the server total, or once
	/// page 2 holds entries. This caps loading at three pages. Example: count 25 with 20 cached in
	/// pages 0 and 1 gives true.
	/// </summary>
	public bool HasMoreRecommend()
	{
		return !this.IsRequestingRecommendList && this.RecommendListCount < this._recommendTotle && (!this._recommendList.ContainsKey(2) || this._recommendList[2] == null || this._recommendList[2].Count <= 0);
	}

	/// <summary>
	/// Requests the first page from 0 to 2 that is missing or empty and returns true when it starts
	/// that request. Successes here do not update _recommendBack.
	/// </summary>
	public bool TryGetMoreRecommendData(Action<bool> callBack)
	{
		if (!this.HasMoreRecommend())
		{
			return false;
		}
		for (int i = 0; i < 3; i++)
		{
			if (!this._recommendList.ContainsKey(i) || this._recommendList[i] == null || this._recommendList[i].Count <= 0)
			{
				this.RequestFriendRecommendData(i, callBack);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// On success the page is replaced and every entry is marked recommend, whatever status the
	/// server sent. On failure the cached pages and totals are left unchanged.
	/// </summary>
	private void RequestFriendRecommendData(int page, Action<bool> callBack)
	{
		if (this.IsRequestingRecommendList)
		{
			return;
		}
		this.IsRequestingRecommendList = true;
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("page", page);
		HTTP.Submit("relation/recommend/", wWWForm, delegate(JsonData json, object protoData)
		{
			this.IsRequestingRecommendList = false;
			if (JsonUtils.GetRequestRet(json) != 0)
			{
				if (callBack != null)
				{
					callBack(false);
				}
				return;
			}
			this._recommendTotle = JsonUtils.GetInt(json, "count", int.MaxValue);
			this._refreshRecommendGap = JsonUtils.GetInt(json, "refresh", 0);
			this._recommendList[page] = new List<RelationData>();
			foreach (JsonData json2 in JsonUtils.GetArray(json, "list"))
			{
				this._recommendList[page].Add(new RelationData(json2));
			}
			for (int i = 0; i < this._recommendList[page].Count; i++)
			{
				this._recommendList[page][i].status = RelationData.inviteStatus.recommend;
			}
			if (callBack != null)
			{
				callBack(true);
			}
		}, false);
	}

	/// <summary>
	/// Handles push payloads by their "action" field. add shows the toptip and reloads
	/// applications. agree refreshes friends and records one addFriend daily mission. del drops the
	/// entry unless it is union-only. Unknown actions are ignored. ApplyAddFriend also calls this
	/// with a locally built "agree" payload.
	/// </summary>
	private void OnFriendListChange(object obj)
	{
		JsonData json = (JsonData)obj;
		string @string = JsonUtils.GetString(json, "action", string.Empty);
		if (@string != null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(3);
			dictionary.Add("add", 0);
			dictionary.Add("agree", 1);
			dictionary.Add("del", 2);
			int num;
			if (dictionary.TryGetValue(@string, out num))
			{
				switch (num)
				{
				case 0:
					this.ShowAddFriendToptip();
					this.RequestFriendApplyData();
					break;
				case 1:
					base.StartCoroutine(this.RequestFriendBaseData(0f));
					MonoSingleton<MissionMgr>.Instance.RecordDailyMission("addFriend", 1);
					break;
				case 2:
				{
					int @int = JsonUtils.GetInt(json, "uid", 0);
					if (this.HasFriendExceptUnion(@int))
					{
						this._friendDict.Remove(@int);
						MyChatMgr.Instance.CleanSomeMsgRecord();
						EventCenter.Invoke("OnRefreshFriendList", null);
					}
					break;
				}
				}
			}
		}
	}

	/// <summary>
	/// Throttles refreshes started by lookup misses. Example: with the stamp at 1000, a miss at
	/// 1050 is ignored, while a miss at 1061 refreshes and moves the stamp to 1061.
	/// </summary>
	private void RefreshDataOnInconsistency()
	{
		if (NewDays.LocalTimeStamp - this._getDataFailTimestamp <= 60L)
		{
			return;
		}
		this._getDataFailTimestamp = NewDays.LocalTimeStamp;
		base.StartCoroutine(this.RequestFriendBaseData(0f));
	}

	/// <summary>
	/// Answers from local data for the player and for non-union friends, and asks userinfo/get for
	/// anyone else. A server reply has its uid forced to the requested one and is marked recommend;
	/// an error shows a toptip and passes null.
	/// </summary>
	public void GetUserInfo(int uid, Action<RelationData> callBack)
	{
		if (uid == Global.userData.uid)
		{
			if (callBack != null)
			{
				callBack(this.MakeSelfRelationData());
			}
			return;
		}
		if (this.HasFriendExceptUnion(uid))
		{
			if (callBack != null)
			{
				callBack(this.MakeFriendRelationData(uid));
			}
			return;
		}
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("fuid", uid);
		HTTP.Submit("userinfo/get", wWWForm, delegate(JsonData json, object protoData)
		{
			int requestRet = JsonUtils.GetRequestRet(json);
			if (requestRet != 0)
			{
				UIMyFriends.ShowAddFriendToptip(requestRet);
				callBack(null);
				return;
			}
			if (callBack != null)
			{
				RelationData relationData = new RelationData(json);
				relationData.uid = uid;
				relationData.status = RelationData.inviteStatus.recommend;
				callBack(relationData);
			}
		}, false);
	}

	/// <summary>
	/// Uses the preset avatar path when head is above 0, for example head 7 gives "head/7";
	/// otherwise it uses the custom headUrl.
	/// </summary>
	private RelationData MakeSelfRelationData()
	{
		return new RelationData(null)
		{
			uid = Global.userData.uid,
			nick = Global.userData.nick,
			isVIP = (Global.userData.Vip.Status == VIPStatus.vip),
			star = Global.userData.stars,
			headUrl = ((Global.userData.head <= 0) ? Global.userData.headUrl : string.Format("head/{0}", Global.userData.head)),
			status = RelationData.inviteStatus.pass,
			sex = MyChatMgr.Instance.Sex
		};
	}

	/// <summary>
	/// Returns an empty RelationData when the uid is not cached. Union-only entries are accepted
	/// here.
	/// </summary>
	private RelationData MakeFriendRelationData(int uid)
	{
		if (!this.HasFriendIncludingUnion(uid))
		{
			return new RelationData(null);
		}
		FriendData friendByUid = this.GetFriendByUid(uid);
		return new RelationData(null)
		{
			uid = friendByUid.uid,
			nick = friendByUid.name,
			isVIP = friendByUid.isVip,
			star = friendByUid.star,
			headUrl = friendByUid.headUrl,
			status = RelationData.inviteStatus.pass,
			sex = friendByUid.sex
		};
	}

	/// <summary>
	/// Schedules the first periodic refresh friendInterval units after now.
	/// </summary>
	public void SetRefresh(pb.SpineConfig config)
	{
		this._refreshFriendGap = config.friendInterval;
		this._refreshTimeStamp = NewDays.LocalTimeStamp + (long)this._refreshFriendGap;
	}

	/// <summary>
	/// Advances the stamp by one gap per frame rather than to now plus gap. Example: gap 1800,
	/// stamp 1000, now 5000 gives refreshes on three frames as the stamp moves to 2800, 4600 and
	/// 6400.
	/// </summary>
	private void Update()
	{
		if (NewDays.LocalTimeStamp > this._refreshTimeStamp)
		{
			this._refreshTimeStamp += (long)this._refreshFriendGap;
			base.StartCoroutine(this.RequestFriendBaseData(0f));
		}
	}

	/// <summary>
	/// The toptip waits for normal play: no running guide, a camera near play or island, and
	/// content enabled.
	/// </summary>
	private bool IsShowAddFriendToptip
	{
		get
		{
			return Global.gameStatus == GameStatus.Playing && !GuideMgr.Instance.IsGuideing && Global.Camera.IsAlmostPlayOrIsland && GameStateMgr.Instance.ContentEnabled;
		}
	}

	/// <summary>
	/// True before the first toptip, or more than 60 seconds of Time.time after the last one.
	/// </summary>
	private bool IsShowInIntervaTime
	{
		get
		{
			return this._lastAddFriendToptipTime < 0f || Time.time - this._lastAddFriendToptipTime > 60f;
		}
	}

	/// <summary>
	/// Skips when a friend screen is open. The interval stamp is only set once a tip is shown, so
	/// several "add" pushes during a wait can each start a waiting coroutine.
	/// </summary>
	private void ShowAddFriendToptip()
	{
		if (!this.IsShowInIntervaTime)
		{
			return;
		}
		if (UIMyFriendsSpins.isActive || UIMyNewFriends.Visible)
		{
			return;
		}
		base.StartCoroutine(this.ShowToptip());
	}

	private IEnumerator ShowToptip()
	{
		yield return new WaitUntil(() => this.IsShowAddFriendToptip);
		TopTip.Show(Language.GetText("UI.MyFriends.Toptip.friendInvite", true), AddFriendToptipStayTime, null);
		this._lastAddFriendToptipTime = Time.time;
	}

	/// <summary>
	/// CheckCanAdd runs first and reports false without a request. Codes 0 and 124010 count as
	/// success and mark the uid as applied. With autoAgree = 1 the application is treated like an
	/// "agree" push; otherwise a toptip is shown for the result code.
	/// </summary>
	public void ApplyAddFriend(int uid, FriendType type, bool isRecommend, bool activeLoading, Action<bool> resultHandler, bool isFromRoomChat = false)
	{
		if (!this.CheckCanAdd(uid))
		{
			resultHandler(false);
			return;
		}
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("fuid", uid);
		// The source is the lower-cased enum name, for example FriendType.Search becomes "search".
		wWWForm.AddField("src", type.ToString().ToLower());
		wWWForm.AddField("rcd", (!isRecommend) ? 0 : 1);
		wWWForm.AddField("tag", (!isFromRoomChat) ? 0 : 1);
		Coroutine coroutine = HTTP.Submit("relation/add/", wWWForm, delegate(JsonData json, object protoData)
		{
			int requestRet = JsonUtils.GetRequestRet(json);
			if (requestRet == 0 || requestRet == 124010)
			{
				this.ResetAddFriendData(uid);
			}
			if (JsonUtils.GetInt(json, "autoAgree", 0) == 1)
			{
				JsonData jsonData = new JsonData();
				jsonData["action"] = "agree";
				this.RemoveInApplyList(new List<string>
				{
					uid.ToString()
				});
				this.OnFriendListChange(jsonData);
				TopTip.Show(Language.GetText("UI.MyFriends.acceptSucc", true), 2f, null);
			}
			else
			{
				UIMyFriends.ShowAddFriendToptip(requestRet);
			}
			resultHandler(requestRet == 0 || requestRet == 124010);
		}, false);
		if (activeLoading)
		{
			GameStateUtils.ActiveLoadingUntil(coroutine);
		}
	}

	/// <summary>
	/// Checks run in this order: self (silent), already a non-union friend (toptip for code
	/// 124009), Nearby and Search count at the limit, then uid of 0 or less. While MaxFriendCount
	/// is 0, every add fails with the full message.
	/// </summary>
	private bool CheckCanAdd(int uid)
	{
		if (Global.userData.uid == uid)
		{
			return false;
		}
		if (this.HasFriendExceptUnion(uid))
		{
			UIMyFriends.ShowAddFriendToptip(124009);
			return false;
		}
		if (this.GetAddedFriendsNum() >= this.MaxFriendCount)
		{
			TopTip.Show(Language.GetText("UI.MyFriends.fullOfAdded", true), 2f, null);
			return false;
		}
		if (uid <= 0)
		{
			TopTip.Show(Language.GetText("UI.MyFriends.addEmpty", true), 2f, null);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only Nearby and Search entries count toward MaxFriendCount; union and other types are
	/// ignored.
	/// </summary>
	private int GetAddedFriendsNum()
	{
		int num = 0;
		using (Dictionary<int, FriendData>.Enumerator enumerator = this._friendDict.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.Value.IsType(new FriendType[]
				{
					FriendType.Nearby,
					FriendType.Search
				}))
				{
					num++;
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Walks pages by keys 0 to Count-1, the keys TryGetMoreRecommendData uses, and marks the first
	/// match in each page as recommendApply so the UI shows it as applied.
	/// </summary>
	private void ResetAddFriendData(int uid)
	{
		for (int i = 0; i < this._recommendList.Count; i++)
		{
			if (this._recommendList[i] != null)
			{
				int j = 0;
				int count = this._recommendList[i].Count;
				while (j < count)
				{
					if (this._recommendList[i][j].uid == uid)
					{
						this._recommendList[i][j].status = RelationData.inviteStatus.recommendApply;
						break;
					}
					j++;
				}
			}
		}
		if (!this._applyAddUidSet.Contains(uid))
		{
			this._applyAddUidSet.Add(uid);
		}
	}

	/// <summary>
	/// Accepts every pending getApply applicant in one request; with none pending it reports false
	/// without contacting the server.
	/// </summary>
	public IEnumerator AcceptAllFriendApplicontion(Action<bool> resultHandler)
	{
		List<string> notManagedUid = this.GetNotManagedUid();
		if (notManagedUid.Count <= 0)
		{
			if (resultHandler != null)
			{
				resultHandler(false);
			}
			yield break;
		}
		yield return this.AcceptFriendApply(resultHandler, notManagedUid.ToArray());
	}

	/// <summary>
	/// Uids are returned as strings because the accept and reject calls join them into one form
	/// field.
	/// </summary>
	private List<string> GetNotManagedUid()
	{
		List<string> list = new List<string>();
		for (int i = 0; i < this._applicationList.Count; i++)
		{
			if (this._applicationList[i].status == RelationData.inviteStatus.getApply)
			{
				list.Add(this._applicationList[i].uid.ToString());
			}
		}
		return list;
	}

	/// <summary>
	/// Uids are joined by commas, for example {"12","34"} becomes "12,34". On error only code
	/// 124009 reports success. On success it waits for a full friend refresh and for
	/// FriendSendEnergyMgr to finish its spins request, then records one mission per application
	/// actually removed.
	/// </summary>
	public IEnumerator AcceptFriendApply(Action<bool> resultHandler, params string[] uid)
	{
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("fuid", string.Join(",", uid));
		HTTPOperation operation = HTTP.Submit("relation/agree/", wWWForm, false);
		yield return operation;
		JsonData jsonData = operation.GetJsonData();
		int requestRet = JsonUtils.GetRequestRet(jsonData);
		if (requestRet != 0)
		{
			UIMyFriends.ShowAddFriendToptip(requestRet);
			resultHandler(requestRet == 124009);
			yield break;
		}
		TopTip.Show(Language.GetText("UI.MyFriends.acceptSucc", true), 2f, null);
		yield return this.RequestFriendBaseData(0f);
		while (FriendSendEnergyMgr.Instance.isRequestingSpins)
		{
			yield return null;
		}
		MonoSingleton<MissionMgr>.Instance.RecordDailyMission("addFriend", this.RemoveInApplyList(new List<string>(uid)));
		resultHandler(true);
	}

	/// <summary>
	/// Steps i back after RemoveAt so the element shifted into slot i is still checked; returns how
	/// many entries were removed.
	/// </summary>
	private int RemoveInApplyList(List<string> uidList)
	{
		int num = 0;
		for (int i = 0; i < this._applicationList.Count; i++)
		{
			if (uidList.Contains(this._applicationList[i].uid.ToString()))
			{
				this._applicationList.RemoveAt(i);
				i--;
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Same flow as AcceptAllFriendApplicontion, but rejecting instead.
	/// </summary>
	public IEnumerator IgnoreAllFriendApplication(Action<bool> resultHandler)
	{
		List<string> notManagedUid = this.GetNotManagedUid();
		if (notManagedUid.Count <= 0)
		{
			if (resultHandler != null)
			{
				resultHandler(false);
			}
			yield break;
		}
		yield return this.IgnoreFriendApplication(resultHandler, notManagedUid.ToArray());
	}

	/// <summary>
	/// On success it drops the rejected uids from the application list, walking backwards so
	/// removals do not shift unvisited entries. The friend cache is not touched.
	/// </summary>
	public IEnumerator IgnoreFriendApplication(Action<bool> resultHandler, params string[] uid)
	{
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("fuid", string.Join(",", uid));
		HTTPOperation operation = HTTP.Submit("relation/reject/", wWWForm, true);
		yield return operation;
		JsonData jsonData = operation.GetJsonData();
		if (JsonUtils.GetRequestRet(jsonData) != 0)
		{
			resultHandler(false);
			yield break;
		}
		List<string> list = new List<string>(uid);
		for (int i = this._applicationList.Count - 1; i >= 0; i--)
		{
			if (list.Contains(this._applicationList[i].uid.ToString()))
			{
				this._applicationList.RemoveAt(i);
			}
		}
		resultHandler(true);
	}

	/// <summary>
	/// Only non-union-only friends whose IsCanDelete allows it are sent to relation/del/. After
	/// success only Nearby and Search entries leave the cache; others stay until the next refresh.
	/// Broken keeps its current value when the response lacks "broken".
	/// </summary>
	public void DeleteFriend(int uid, Action<bool> resultHandler)
	{
		if (!this.HasFriendExceptUnion(uid) || !this._friendDict[uid].IsCanDelete())
		{
			resultHandler(false);
			return;
		}
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("fuid", uid);
		if (this._friendDict[uid].IsType(new FriendType[]
		{
			FriendType.SocialInvite
		}))
		{
			wWWForm.AddField("frdSrc", 11);
		}
		HTTP.Submit("relation/del/", wWWForm, delegate(JsonData json, object protoData)
		{
			if (JsonUtils.GetRequestRet(json) != 0)
			{
				resultHandler(false);
				return;
			}
			TopTip.Show(Language.GetText("UI.MyFriends.deleteSucc", true), 2f, null);
			if (this._friendDict[uid].IsType(new FriendType[]
			{
				FriendType.Nearby,
				FriendType.Search
			}))
			{
				this._friendDict.Remove(uid);
				FriendSendEnergyMgr.Instance.OnDeleteFriend(uid);
			}
			Global.userData.Broken.Value = JsonUtils.GetInt(json, "broken", Global.userData.Broken.ValueInt);
			EventCenter.Invoke("OnRefreshFriendList", null);
			resultHandler(true);
		}, true);
	}

	/// <summary>
	/// Unknown uids are ignored, so status pushes for non-friends add no entries.
	/// </summary>
	public void SetOnlineStatus(int uid, bool isOnline)
	{
		if (!this._friendDict.ContainsKey(uid))
		{
			return;
		}
		this._friendDict[uid].isOnline = isOnline;
	}

	/// <summary>
	/// int.Parse throws on non-numeric text.
	/// </summary>
	public bool HasFriendExceptUnion(string uid)
	{
		return this.HasFriendExceptUnion(int.Parse(uid));
	}

	/// <summary>
	/// Entries whose IsSingleType(FriendType.union) is true are excluded, so union-only members do
	/// not count as friends.
	/// </summary>
	public bool HasFriendExceptUnion(int uid)
	{
		return this._friendDict.ContainsKey(uid) && !this._friendDict[uid].IsSingleType(FriendType.union);
	}

	public bool HasFriendIncludingUnion(int uid)
	{
		return this._friendDict.ContainsKey(uid);
	}

	/// <summary>
	/// Stops at the first non-union friend in the list.
	/// </summary>
	public bool HasAnyoneFriendInUidList(List<int> uidList)
	{
		for (int i = 0; i < uidList.Count; i++)
		{
			if (this.HasFriendExceptUnion(uidList[i]))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Linear scan. A miss starts the throttled refresh and returns a new, uncached FriendData(0)
	/// rather than null.
	/// </summary>
	public FriendData GetFriendByPlatformId(string platformId)
	{
		using (Dictionary<int, FriendData>.Enumerator enumerator = this._friendDict.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, FriendData> current = enumerator.Current;
				if (current.Value.platformId == platformId)
				{
					return enumerator.Current.Value;
				}
			}
		}
		this.RefreshDataOnInconsistency();
		return new FriendData(0);
	}

	/// <summary>
	/// A miss returns an uncached placeholder carrying the requested uid and starts the throttled
	/// refresh.
	/// </summary>
	public FriendData GetFriendByUid(int uid)
	{
		if (this.HasFriendIncludingUnion(uid))
		{
			return this._friendDict[uid];
		}
		this.RefreshDataOnInconsistency();
		return new FriendData(uid);
	}

	/// <summary>
	/// Returns the first non-union friend's uid, or 0 when none matches.
	/// </summary>
	public int GetFriendUidFromList(List<int> uidList)
	{
		for (int i = 0; i < uidList.Count; i++)
		{
			if (this.HasFriendExceptUnion(uidList[i]))
			{
				return uidList[i];
			}
		}
		return 0;
	}

	/// <summary>
	/// The list is new, but it holds the same FriendData objects as the cache.
	/// </summary>
	public List<FriendData> GetAllFriendList()
	{
		return new List<FriendData>(this._friendDict.Values);
	}

	/// <summary>
	/// Case-insensitive match on name only; an empty keyword matches every entry.
	/// </summary>
	public List<FriendData> GetFriendListByName(string keyWord)
	{
		keyWord = keyWord.ToLower();
		List<FriendData> list = new List<FriendData>();
		using (Dictionary<int, FriendData>.Enumerator enumerator = this._friendDict.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, FriendData> current = enumerator.Current;
				if (current.Value.name.ToLower().Contains(keyWord))
				{
					list.Add(enumerator.Current.Value);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Matches name or remarkName and skips items without FriendData; a null list or an empty
	/// keyword returns an empty list.
	/// </summary>
	public List<T> GetFriendListByName<T>(List<T> wholeList, string keyWord) where T : IFriendData
	{
		List<T> list = new List<T>();
		if (wholeList == null || string.IsNullOrEmpty(keyWord))
		{
			return list;
		}
		keyWord = keyWord.ToLower();
		int i = 0;
		int count = wholeList.Count;
		while (i < count)
		{
			FriendData friendData = wholeList[i].FriendData;
			if (friendData != null)
			{
				if ((friendData.name != null && friendData.name.ToLower().Contains(keyWord)) || (friendData.remarkName != null && friendData.remarkName.ToLower().Contains(keyWord)))
				{
					list.Add(wholeList[i]);
				}
			}
			i++;
		}
		return list;
	}

	/// <summary>
	/// Decides union membership by comparing familyId with the player's current union, not by
	/// friend type.
	/// </summary>
	private bool IsUnionFriend(FriendData friend)
	{
		return CSharpSingleton<UnionManager>.Instance.IsHaveUnion && friend.familyId == CSharpSingleton<UnionData>.Instance.UnionId;
	}

	/// <summary>
	/// When union is requested, entries in the player's union are included even without the union
	/// type. Empty or null types give an empty list.
	/// </summary>
	public List<FriendData> GetFriendListByType(params FriendType[] types)
	{
		List<FriendData> list = new List<FriendData>();
		if (types == null || types.Length <= 0)
		{
			return list;
		}
		bool flag = Array.IndexOf<FriendType>(types, FriendType.union) >= 0;
		using (Dictionary<int, FriendData>.Enumerator enumerator = this._friendDict.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (flag && this.IsUnionFriend(enumerator.Current.Value))
				{
					list.Add(enumerator.Current.Value);
				}
				else
				{
					KeyValuePair<int, FriendData> current = enumerator.Current;
					if (current.Value.IsType(types))
					{
						list.Add(enumerator.Current.Value);
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Empty or null types return every friend; this has no familyId special case for union.
	/// </summary>
	public List<FriendData> GetFriendListExceptType(params FriendType[] types)
	{
		if (types == null || types.Length <= 0)
		{
			return this.GetAllFriendList();
		}
		List<FriendData> list = new List<FriendData>();
		using (Dictionary<int, FriendData>.Enumerator enumerator = this._friendDict.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, FriendData> current = enumerator.Current;
				if (!current.Value.IsType(types))
				{
					list.Add(enumerator.Current.Value);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Empty or null types mean any cached entry counts.
	/// </summary>
	public bool HasAnyFriend(params FriendType[] types)
	{
		if (this._friendDict.Count <= 0)
		{
			return false;
		}
		if (types == null || types.Length <= 0)
		{
			return true;
		}
		bool flag = Array.IndexOf<FriendType>(types, FriendType.union) >= 0;
		using (Dictionary<int, FriendData>.Enumerator enumerator = this._friendDict.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (flag && this.IsUnionFriend(enumerator.Current.Value))
				{
					return true;
				}
				if (enumerator.Current.Value.IsType(types))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True if any entry has none of the excluded types; empty excepts return true when the cache
	/// is not empty.
	/// </summary>
	public bool HasAnyFriendExcept(params FriendType[] excepts)
	{
		if (this._friendDict.Count <= 0)
		{
			return false;
		}
		if (excepts == null || excepts.Length <= 0)
		{
			return true;
		}
		using (Dictionary<int, FriendData>.Enumerator enumerator = this._friendDict.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (!enumerator.Current.Value.IsType(excepts))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Order matters: self, then non-union friend, then union-only entry ("family"), then "none".
	/// </summary>
	public string GetFriendTypeKey(int uid)
	{
		if (uid == Global.userData.uid)
		{
			return "self";
		}
		if (this.HasFriendExceptUnion(uid))
		{
			return "friend";
		}
		if (this.HasFriendIncludingUnion(uid))
		{
			return "family";
		}
		return "none";
	}

	public bool HasApplyAddFriend(int uid)
	{
		return this._applyAddUidSet.Contains(uid);
	}

	/// <summary>
	/// Non-numeric parts are skipped, for example "1,x,3" gives two types. Numbers are cast to
	/// FriendType without a range check.
	/// </summary>
	public FriendType[] ParseFriendType(string typeText)
	{
		string[] array = typeText.Split(new char[]
		{
			','
		});
		List<FriendType> list = new List<FriendType>();
		int num;
		for (int i = 0; i < array.Length; i++)
		{
			if (int.TryParse(array[i], out num))
			{
				list.Add((FriendType)num);
			}
		}
		return list.ToArray();
	}

	public int ApplyListCount
	{
		get
		{
			return this._applicationList.Count;
		}
	}

	/// <summary>
	/// True if any application is still pending (getApply).
	/// </summary>
	public bool HasFriendApplyNotManaged()
	{
		for (int i = 0; i < this._applicationList.Count; i++)
		{
			if (this._applicationList[i].status == RelationData.inviteStatus.getApply)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// An out-of-range index returns a fresh RelationData built from empty JsonData instead of
	/// throwing.
	/// </summary>
	public RelationData GetApplyDataByIndex(int index)
	{
		if (index < 0 || index >= this.ApplyListCount)
		{
			return new RelationData(new JsonData());
		}
		return this._applicationList[index];
	}

	/// <summary>
	/// Sums entries across all pages, skipping null pages.
	/// </summary>
	public int RecommendListCount
	{
		get
		{
			int num = 0;
			using (Dictionary<int, List<RelationData>>.ValueCollection.Enumerator enumerator = this._recommendList.Values.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					if (enumerator.Current != null)
					{
						num += enumerator.Current.Count;
					}
				}
			}
			return num;
		}
	}

	/// <summary>
	/// Flattens pages in the order the dictionary enumerates them. Example: pages of 10 and 8 with
	/// index 13 skip the first page and return item 3 of the second. Past the end, an empty
	/// RelationData is returned.
	/// </summary>
	public RelationData GetRecommendDataByIndex(int index)
	{
		if (index < 0)
		{
			return new RelationData(new JsonData());
		}
		using (Dictionary<int, List<RelationData>>.ValueCollection.Enumerator enumerator = this._recommendList.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (index >= enumerator.Current.Count)
				{
					index -= enumerator.Current.Count;
				}
				else
				{
					return enumerator.Current[index];
				}
			}
		}
		return new RelationData(new JsonData());
	}

	/// <summary>
	/// Returns the cached page-0 list itself, not a copy; changes to it alter the cache.
	/// </summary>
	public List<RelationData> GetRecommendsIn1stPage()
	{
		if (!this._recommendList.ContainsKey(0) || this._recommendList[0] == null)
		{
			return new List<RelationData>();
		}
		return this._recommendList[0];
	}
}
