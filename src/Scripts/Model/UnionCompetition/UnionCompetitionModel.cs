/*
 * Client-side model for a team competition in which teams race to a finish line, covering both TCP
 * and UDP networking. It enters the arena and builds team, map, timer, round-process, frame-sync
 * and runtime-ranking sub-models from server data. Callers run Connect, then
 * SendEnterRequestAndInit (which runs Initialize and AnalyseServerData), optionally
 * WaitForRestoringComplete, then Update once per frame, and finally Destroy. Server notifications
 * reach handlers registered in the constructor; until entry succeeds they are parked in a cache
 * and replayed afterwards. A round-type change resets the model and frame sync. Kick-out
 * notifications are held back while a settlement panel is pending.
 */
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using UI.UnionCompetition;
using UnityEngine;

/// <summary>
/// 联盟争霸模型
/// </summary>
public class UnionCompetitionModel
{
	//私有域区############################################################################################################
	private const long AheadStartTime = 5000;
	/// <summary>
	/// Sub-models are created in the constructor and initialized one after another in Initialize.
	/// Destroy nulls the frame-sync, runtime-ranking and protocol-cache ones, so none of these may
	/// be used after it.
	/// </summary>
	private UnionCompetitionModelMap _mapModel;
	private UnionCompetitionModelTimer _modelTimer;
	private UnionCompetitionModelProcessInfo _processInfo;
	private UnionCompetitionFrameSync _frameSyncModel;
	private UnionCompetitionModelRuntimeRanking _runtimeRanking;
	/// <summary>
	/// Stores each notification that arrives before _ptlReceiveReady is set, paired with the
	/// handler that should process it later.
	/// </summary>
	private UnionCompetitionModelPtlDataCache _ptlDataCache;

	/// <summary>
	/// Last arena info passed to AnalyseArenaInfo; it can be null when the server sent none.
	/// </summary>
	private pb.UnionCompetitionArenaInfo _unionCompetitionArenaInfo;
	/// <summary>
	/// Recomputed by GetMyTeam from _myTeamIndex each time RegenerateTeamList runs; it is null when
	/// that index is out of range for the team list.
	/// </summary>
	private UnionCompetitionModelTeam _myTeam;
	/// <summary>
	/// Last full settlement notify; ResetModel clears it, and HasSettlementData reports whether it
	/// is set.
	/// </summary>
	private pb.UnionCompetitionSettlementNotify _settlementNotify;
	/// <summary>
	/// Kept even while kick-outs are disabled, so the settlement panel callback can apply it once
	/// the panel has opened.
	/// </summary>
	private pb.UnionCompetitionKickOutNotify _lastKickOutNotify;

	/// <summary>
	/// Settlement teams keyed by roomRank; a later entry with the same rank overwrites the earlier
	/// one, whether it comes from a full or an incremental notify.
	/// </summary>
	private Dictionary<uint, pb.UnionCompetitionSettlementTeam> _dicSettlementTeams;
	/// <summary>
	/// Teams in server order, so _myTeamIndex indexes into this list; new joiners are appended at
	/// the end.
	/// </summary>
	private List<UnionCompetitionModelTeam> _listTeams;
	/// <summary>
	/// The same team objects keyed by team id; used to reject duplicate joins and to destroy old
	/// teams on a rebuild.
	/// </summary>
	private Dictionary<uint, UnionCompetitionModelTeam> _dicTeams;
	/// <summary>
	/// Refilled by Update about once a second and returned by reference from GetRuntimeRankingList,
	/// so callers see it change in place.
	/// </summary>
	private List<uint> _runtimeRankingListCache;
	private bool _isMeReachFinishLineWhenRuntimeRanking;

	/// <summary>
	/// uint.MaxValue means no team index is known; GetMyTeam then returns null.
	/// </summary>
	private uint _myTeamIndex;
	/// <summary>
	/// Server time in milliseconds taken from the enter response.
	/// </summary>
	private ulong _enterServerMilli;
	private string _unionCompetitionTcpServerAddr;
	private uint _unionCompetitionTcpServerPort;
	private string _unionCompetitionUdpServerAddr;
	private uint _unionCompetitionUdpServerPort;
	private TcpCommunicationChannel _tcpCommunicationChannel;
	private UdpCommunicationChannel _udpCommunicationChannel;
	/// <summary>
	/// Encryption settings copied from Global by SetupSymCryptConfig; they must be set before
	/// either channel is initialized.
	/// </summary>
	private string _symCryptKey;
	private bool _doSymCrypt;
	/// <summary>
	/// Created in Initialize rather than the constructor, so it stays null until
	/// SendEnterRequestAndInit reaches that step.
	/// </summary>
	private FSyncManager _frameSyncMgr;
	/// <summary>
	/// Latest member-operation result for my team, handed to the team by Update;
	/// _needResetOperationResult marks that a new one is waiting.
	/// </summary>
	private Dictionary<uint, bool> _latestMemberOperationResult;
	private bool _needResetOperationResult;
	/// <summary>
	/// Round type of the last processed round info, written at the end of DoProcessRoundProcessInfo
	/// so that comparisons inside it see the previous round.
	/// </summary>
	private pb.EnumUnionCompetitionRoundType _lastRoundType;

	/// <summary>
	/// Seconds since the last operation-result hand-off; it only resets when a hand-off happens.
	/// </summary>
	private float _memChangeAccTime;
	/// <summary>
	/// Seconds since the last ranking dump.
	/// </summary>
	private float _runtimeRankingAccTime;
	/// <summary>
	/// Server milliseconds at which my team reached the finish line; ResetModel sets it back to 0.
	/// </summary>
	private ulong _myTeamEndAt;

	/// <summary>
	/// At most one delayed round-process run is pending; a new one cancels the old.
	/// </summary>
	private Coroutine _delayProcessRoundProcessCoroutine;
	/// <summary>
	/// These two flags are ORed together into the network-busy state.
	/// </summary>
	private bool _frameResending;
	private bool _tcpChannelReconnecting;
	/// <summary>
	/// Server time when the last full settlement arrived; 0 after a reset.
	/// </summary>
	private ulong _lastSettlementNofifyRecvMilli;
	/// <summary>
	/// Set when the local verified frame lags the server's frame count at entry by more than 20.
	/// </summary>
	private bool _needRestoreOnInit;
	private uint _restoreToMaxFrameIndex;
	/// <summary>
	/// Keeps the WaitForRestoringComplete loop running; cleared on a round-type change or by
	/// Destroy.
	/// </summary>
	private bool _waitForRestoringEnabled;
	/// <summary>
	/// Dirty flag raised by the resending and reconnect handlers. Update consumes it and calls
	/// CheckNetworkBuzyState.
	/// </summary>
	private bool _needCheckNetworkBuzyState;
	private Coroutine _reenterHintCoroutine;
	/// <summary>
	/// True at start; false from a settlement notify until the settlement panel has opened.
	/// </summary>
	private bool _kickOutEnabled;
	/// <summary>
	/// False until entry completes; every notify handler queues its input while it is false.
	/// </summary>
	private bool _ptlReceiveReady;
	//公共域区############################################################################################################
	public List<System.Func<pb.UnionCompetitionRoundProcessInfo, long>> OnPrePerformProcessInfoCallbackList;
	//事件定义区############################################################################################################
	public event System.Action OnArenaInfoChangedEvent;
	/// <summary>
	/// Raised only for my own team, and only when it has subscribers.
	/// </summary>
	public event System.Action OnReachFinishLineEvent;
	public event System.Action OnCompetitionResetEvent;
	public event System.Action OnCompetitionForceResetEvent;
	public event System.Action OnRoundFinishEvent;
	public event System.Action OnCompetitionFinishEvent;
	/// <summary>
	/// Raised only on the delayed path, after DelayDoProcessRoundProcessInfo has applied the round
	/// info; immediate processing does not raise it.
	/// </summary>
	public event System.Action<pb.UnionCompetitionRoundProcessInfo> OnAfterPerformProcessInfoEvent;
	public event System.Action OnRuntimeRankingChangedEvent;
	/// <summary>
	/// The payload is the boxed nonzero ret code from the member-operation response.
	/// </summary>
	public event System.Action<object> OnMemberOperationRecvErrorCodeEvent;
	/// <summary>
	/// The payload is an object[] holding actType and captainCommand, in that order.
	/// </summary>
	public event System.Action<object> OnMemberOperationResultedEvent;
	/// <summary>
	/// Raised with the settlement notify as soon as it is handled, before the settlement panel
	/// opens.
	/// </summary>
	public event System.Action<object> OnSettlementNotifyDataGotEvent;
	/// <summary>
	/// Raised with the settlement notify after OpenWin for the settlement window has finished.
	/// </summary>
	public event System.Action<object> OnSettlementPanelShowEvent;
	//属性访问器############################################################################################################
	public List<UnionCompetitionModelTeam> TeamsList { get { return _listTeams; } }
	public UnionCompetitionModelMap MapModel { get { return _mapModel; } }
	public UnionCompetitionModelProcessInfo ProcessInfo { get { return _processInfo; } }
	public UnionCompetitionModelTimer ModelTimer { get { return _modelTimer; } }
	public bool IsMeReachFinishLineWhenRuntimeRanking { get { return _isMeReachFinishLineWhenRuntimeRanking; } }

	//逻辑函数############################################################################################################
	public UnionCompetitionModel(string unionCompetitionTcpServerAddr, uint unionCompetitionTcpServerPort, string unionCompetitionUdpServerAddr, uint unionCompetitionUdpServerPort)
	{
		// Sub-models are only constructed here; their asynchronous setup happens later in
		// Initialize.
		_mapModel = new UnionCompetitionModelMap();
		_modelTimer = new UnionCompetitionModelTimer();
		_processInfo = new UnionCompetitionModelProcessInfo();
		_frameSyncModel = new UnionCompetitionFrameSync();
		_runtimeRanking = new UnionCompetitionModelRuntimeRanking();
		_ptlDataCache = new UnionCompetitionModelPtlDataCache();

		_dicSettlementTeams = new Dictionary<uint, pb.UnionCompetitionSettlementTeam>();
		_listTeams = new List<UnionCompetitionModelTeam>();
		_dicTeams = new Dictionary<uint, UnionCompetitionModelTeam>();
		_runtimeRankingListCache = new List<uint>();
		// No team is known until arena info arrives.
		_myTeamIndex = uint.MaxValue;

		// Kick-outs apply immediately until a settlement notify disables them.
		_kickOutEnabled = true;

		OnPrePerformProcessInfoCallbackList = new List<System.Func<pb.UnionCompetitionRoundProcessInfo, long>>();
		_unionCompetitionTcpServerAddr = unionCompetitionTcpServerAddr;
		_unionCompetitionTcpServerPort = unionCompetitionTcpServerPort;
		_unionCompetitionUdpServerAddr = unionCompetitionUdpServerAddr;
		_unionCompetitionUdpServerPort = unionCompetitionUdpServerPort;
		Debug.Log("UC:ModelCreateStep 1 @", System.DateTime.Now);
		_tcpCommunicationChannel = new TcpCommunicationChannel();
		// This must come before the channel Initialize calls, which take the crypt flag and key it
		// fills in.
		SetupSymCryptConfig();
		Debug.Log("UC:ModelCreateStep 2 @", System.DateTime.Now);
		_tcpCommunicationChannel.Initialize(_unionCompetitionTcpServerAddr, (int)_unionCompetitionTcpServerPort, _doSymCrypt, _symCryptKey);
		// A TCP reconnect triggers a restore request; reconnect state changes feed the
		// network-busy flag.
		_tcpCommunicationChannel.OnReconnectedEvent += OnTcpChannelReconnected;
		_tcpCommunicationChannel.OnReconnectStateChangedEvent += OnReconnectStateChanged;
		// Handlers are registered now but queue their input until _ptlReceiveReady is set.
		InitializeNotifyListeners();
		_udpCommunicationChannel = new UdpCommunicationChannel();
		// A UDP setup failure shows a tip and logs the error, but construction still completes and
		// the channel object stays assigned.
		try
		{
			Debug.Log("UC:ModelCreateStep 3 @", System.DateTime.Now);
			_udpCommunicationChannel.Initialize(null, 0, _unionCompetitionUdpServerAddr, (int)_unionCompetitionUdpServerPort, _doSymCrypt, _symCryptKey);
		}
		catch(System.Exception ex)
		{
			TopTip.Show(Language.GetText("UnionCompetition.LocalNetworkInitFailed"));
			Debug.LogError(ex.Message);
		}
		Debug.Log("UC:ModelCreateStep 4 @", System.DateTime.Now);
	}
	/// <summary>
	/// Applies the enter response: it sets the timer from the response time, then analyses round
	/// and arena state. It uses the server-given team index rather than searching for the player.
	/// Frame sync starts only in stand-by or running, and runtime ranking is enabled only while
	/// running.
	/// </summary>
	public void AnalyseServerData(pb.UnionCompetitionArenaInfo unionCompetitionArenaInfo, pb.UnionCompetitionRoundProcessInfo processInfo, ulong rspDataServerMilli)
	{
		_enterServerMilli = rspDataServerMilli;
		_modelTimer.UpdateServerMilli(_enterServerMilli);
		_processInfo.AnalyseServerData(processInfo);
		AnalyseArenaInfo(unionCompetitionArenaInfo, false);
		if(_processInfo.GetCompetitionRoundScheduleType() == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeStandBy || _processInfo.GetCompetitionRoundScheduleType() == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning)
		{
			_frameSyncModel.Start();
		}
		_runtimeRanking.Enabled = _processInfo.GetCompetitionRoundScheduleType() == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning;
	}
	/// <summary>
	/// When checkOutTeamIndexSelf is true, the player's own uid is searched for instead of trusting
	/// the server's index. A null arena info leaves the teams untouched but still raises
	/// OnArenaInfoChangedEvent.
	/// </summary>
	private void AnalyseArenaInfo(pb.UnionCompetitionArenaInfo unionCompetitionArenaInfo, bool checkOutTeamIndexSelf)
	{
		_unionCompetitionArenaInfo = unionCompetitionArenaInfo;
		if(_unionCompetitionArenaInfo != null)
		{
			if(checkOutTeamIndexSelf)
			{
				_myTeamIndex = FindMyTeamIndex(_unionCompetitionArenaInfo.teams, _unionCompetitionArenaInfo.myTeamIndex);
			}
			else
			{
				_myTeamIndex = _unionCompetitionArenaInfo.myTeamIndex;
			}
			_listTeams = RegenerateTeamList(_unionCompetitionArenaInfo.teams);
			// RegenerateTeamList has already updated _myTeam by this point, so the ranking copy
			// sees the new team.
			_runtimeRanking.CopyTeamRuntime(TeamsList, _myTeam);
		}
		if(OnArenaInfoChangedEvent != null)
		{
			OnArenaInfoChangedEvent();
		}
	}
	/// <summary>
	/// Walks teams in order and returns the index of the first team whose captain or any member has
	/// the player's uid; within a team the captain is checked first. Example: with teams [A with
	/// captain 7, B with members 9 and 12] and uid 12, it returns 1. If there is no match or teams
	/// is null, it returns the server's index unchanged.
	/// </summary>
	private uint FindMyTeamIndex(List<pb.UnionCompetitionTeamInfo> teams, uint myTeamIndex)
	{
		if(teams != null)
		{
			uint myUid = (uint)Global.userData.uid;
			for(int i = 0; i < teams.Count; i++)
			{
				if(teams[i].captain != null && teams[i].captain.baseInfo != null && teams[i].captain.baseInfo.uid == myUid)
				{
					return (uint)i;
				}
				for(int j = 0; j < teams[i].teamMemberList.Count; j++)
				{
					pb.UnionCompetitionTeamMemberInfo member = teams[i].teamMemberList[j];
					if(member.baseInfo != null && member.baseInfo.uid == myUid)
					{
						return (uint)i;
					}
				}
			}
		}
		return myTeamIndex;
	}

	/// <summary>
	/// Creates and starts the frame-sync manager on both channels, then initializes the sub-models
	/// one at a time, each yielding until done. The timer comes before process info, and the map
	/// comes before frame sync and ranking, which receive it. The result is the AND of all steps,
	/// but a failed step does not stop later ones. Event subscriptions are made whatever the
	/// result, and onInitializeResult is called once at the end.
	/// </summary>
	public IEnumerator Initialize(pb.UnionCompetitionEnterRsp rspData, System.Action<bool> onInitializeResult)
	{
		_frameSyncMgr = new FSyncManager();
		_frameSyncMgr.Initialize(_tcpCommunicationChannel, _udpCommunicationChannel);
		_frameSyncMgr.OnResendingStateChangedEvent += OnResendingStateChanged;
		_frameSyncMgr.Start();
		bool result = true;
		yield return _modelTimer.Initialize((bool initRet) => { result = result && initRet; });
		yield return _processInfo.Initialize(_modelTimer, (bool initRet) => { result = result && initRet; });
		yield return _mapModel.Initialize((bool initRet) => { result = result && initRet; });
		yield return _frameSyncModel.Initialize(_frameSyncMgr, rspData.arenaInfo, _mapModel, (bool initRet) => { result = result && initRet; });
		yield return _runtimeRanking.Initialize(_mapModel, (bool initRet) => { result = result && initRet; });
		_frameSyncModel.OnTeamCollide += OnTeamCollide;
		_frameSyncModel.OnTeamReachFinishLine += OnTeamReachFinishLine;
		_frameSyncModel.OnMemberOperationResultChanged += OnMemberOperationResultChanged;
		_frameSyncModel.OnCompetitionFinish += OnFSyncCompetitionFinish;
		_udpCommunicationChannel.OnReceiverEstablishedEvent += OnUdpReceiverEstablished;
		onInitializeResult(result);
	}
	/// <summary>
	/// Only a real change marks the busy state dirty; the event itself is raised later from Update.
	/// </summary>
	private void OnResendingStateChanged(bool resending)
	{
		if(_frameResending != resending)
		{
			_frameResending = resending;
			_needCheckNetworkBuzyState = true;
		}
	}
	private void OnReconnectStateChanged(bool reconnecting)
	{
		if(_tcpChannelReconnecting != reconnecting)
		{
			_tcpChannelReconnecting = reconnecting;
			_needCheckNetworkBuzyState = true;
		}
	}

	/// <summary>
	/// Publishes whether frame resending or TCP reconnecting is in progress. While busy, it keeps a
	/// single 30-second hint coroutine running and stops it once neither condition holds. Example:
	/// resending starts at 0 s and ends at 10 s, so the coroutine is stopped and no re-enter hint
	/// appears.
	/// </summary>
	public void CheckNetworkBuzyState()
	{
		bool networkBuzy = _frameResending || _tcpChannelReconnecting;
		EventCenter.Invoke(UnionCompetitionInnerEvents.NetworkBuzyStateChanged, networkBuzy);
		if(networkBuzy && _reenterHintCoroutine == null)
		{
			_reenterHintCoroutine = CoroutineProxy.Start(StartCheckReenterHintInCoroutine());
		}
		else if(!networkBuzy && _reenterHintCoroutine != null)
		{
			StopReconnectHintCoroutine();
		}
	}

	/// <summary>
	/// After 30 seconds of continuous busy state it suggests re-entering, then clears the handle.
	/// Another hint therefore needs the busy state to be raised again through
	/// CheckNetworkBuzyState.
	/// </summary>
	private IEnumerator StartCheckReenterHintInCoroutine()
	{
		Debug.Log("UC:StartCheckReconnectHintInCoroutine");
		yield return new WaitForSeconds(30f);
		EventCenter.Invoke(UnionCompetitionInnerEvents.SuggestReenterOnNetworkInterrupted);
		_reenterHintCoroutine = null;
	}

	private void StopReconnectHintCoroutine()
	{
		if(_reenterHintCoroutine != null)
		{
			CoroutineProxy.Stop(_reenterHintCoroutine);
			_reenterHintCoroutine = null;
		}
	}

	/// <summary>
	/// A newly established UDP receiver gets a single login attempt; the result is only logged.
	/// </summary>
	private void OnUdpReceiverEstablished()
	{
		Debug.Log("Start SendUdpLoginMsg");
		SendUdpLoginMsg(1, (bool succeed) =>
		{
			Debug.Log("SendUdpLoginMsg:", succeed);
		});
	}
	private void OnFSyncCompetitionFinish()
	{
		Debug.Log("UnionCompetitionModel,", "FSync Finish");
	}
	/// <summary>
	/// Only my team's result is kept. A newer result replaces an unapplied older one, and Update
	/// applies it with throttling.
	/// </summary>
	private void OnMemberOperationResultChanged(uint teamId, Dictionary<uint, bool> memberOperationResult)
	{
		if(_myTeam != null && teamId == _myTeam.GetTeamId())
		{
			_latestMemberOperationResult = memberOperationResult;
			_needResetOperationResult = true;
		}
	}
	/// <summary>
	/// Every team reported by frame sync is sent to the server over TCP, not only my own.
	/// </summary>
	private void OnTeamReachFinishLine(uint teamId, uint frameIndex)
	{
		Debug.Log("TeamReachFinishLine:" + teamId);
		if(_tcpCommunicationChannel != null)
		{
			pb.UnionCompetitionReachFinishLineReq req = new pb.UnionCompetitionReachFinishLineReq();
			req.teamId = teamId;
			req.frameIndex = frameIndex;
			_tcpCommunicationChannel.SendMsg(req);
		}
		// Recorded so DelayShowSettlementPanel can measure how long ago my team finished.
		if(_myTeam != null && teamId == _myTeam.GetTeamId())
		{
			_myTeamEndAt = _modelTimer.GetCurrentServerMilli();
		}
		// Runtime ranking is switched off and cleared only inside this branch, which also requires
		// a subscriber to the event.
		if(_myTeam != null && teamId == _myTeam.GetTeamId() && OnReachFinishLineEvent != null)
		{
			_runtimeRanking.Enabled = false;
			_runtimeRanking.ClearRankingList();
			OnReachFinishLineEvent();
		}
	}
	private void OnTeamCollide(uint teamId, uint frameIndex)
	{
		if(teamId == _myTeam.GetTeamId())
		{
		}
	}
	/// <summary>
	/// Appends a joining team without rebuilding, so existing indexes including _myTeamIndex stay
	/// valid and _myTeam is not recomputed. Teams whose id is already known are logged and ignored.
	/// </summary>
	private void AddNewTeamOnTeamJoinNotify(pb.UnionCompetitionTeamInfo teamInfo)
	{
		if(teamInfo != null && teamInfo.baseInfo != null)
		{
			if(!_dicTeams.ContainsKey(teamInfo.baseInfo.teamId))
			{
				UnionCompetitionModelTeam team = new UnionCompetitionModelTeam();
				team.SetMapModel(_mapModel);
				team.SetTeamRuntimeModel(_frameSyncModel);
				team.AnalyseServerData((int)teamInfo.posIndex, teamInfo);
				_dicTeams[teamInfo.baseInfo.teamId] = team;
				_listTeams.Add(team);
				_runtimeRanking.CopyTeamRuntime(TeamsList, _myTeam);
				Debug.Log("AddNewTeamOnTeamJoinNotify,", "New team add succeed:" + teamInfo.baseInfo.teamName, "_listTeams.Count=:" + _listTeams.Count);
				if(OnArenaInfoChangedEvent != null)
				{
					OnArenaInfoChangedEvent();
				}
			}
			else
			{
				Debug.LogError("AddNewTeamOnTeamJoinNotify,", "Duplicated team of:", teamInfo.baseInfo.teamId);
			}
		}
		else
		{
			Debug.LogError("AddNewTeamOnTeamJoinNotify,", "teamInfo = null or teamInfo.baseInfo = null");
		}
	}
	/// <summary>
	/// Destroys every current team and rebuilds both collections in server order from the data
	/// list. It then resolves _myTeam from _myTeamIndex, so that index must be set before this
	/// call. It returns the same _listTeams instance, cleared and refilled.
	/// </summary>
	private List<UnionCompetitionModelTeam> RegenerateTeamList(List<pb.UnionCompetitionTeamInfo> teamDataList)
	{
		foreach(var kvp in _dicTeams)
		{
			kvp.Value.Destroy();
		}
		_listTeams.Clear();
		_dicTeams.Clear();
		for(int i = 0; i < teamDataList.Count; i++)
		{
			UnionCompetitionModelTeam team = new UnionCompetitionModelTeam();
			team.SetMapModel(_mapModel);
			team.SetTeamRuntimeModel(_frameSyncModel);
			team.AnalyseServerData((int)teamDataList[i].posIndex, teamDataList[i]);
			_listTeams.Add(team);
			_dicTeams[team.GetTeamId()] = team;
		}
		_myTeam = GetMyTeam();
		if(_myTeam != null)
		{
			// Frame sync reports operation results only for teams it monitors, and
			// OnMemberOperationResultChanged keeps only this team's results.
			_frameSyncModel.AddTeamMemberOperationResultMonitor(_myTeam.GetTeamId());
		}
		else
		{
			Debug.LogError("RegenerateTeamList,", "Can not find myTeam,_myTeamIndex=", _myTeamIndex);
		}
		return _listTeams;
	}
	public List<uint> GetRuntimeRankingList()
	{
		return _runtimeRankingListCache;
	}
	/// <summary>
	/// The per-frame driver. It advances frame sync, updates the teams, applies any pending
	/// operation result at most every 0.5 s, dumps the ranking about once a second, starts frame
	/// sync early near the end of stand-by, and raises any pending busy-state change.
	/// </summary>
	public void Update()
	{
		if(_frameSyncModel != null)
		{
			_frameSyncModel.CalcFrameAuto();
		}
		for(int i = 0; i < _listTeams.Count; i++)
		{
			_listTeams[i].Update();
		}
		// The accumulator keeps growing while nothing is pending. Example: after 3 s with no
		// result, a new result is applied on the next frame and the accumulator drops to 0.
		_memChangeAccTime += Time.deltaTime;
		if(_memChangeAccTime > 0.5f && _needResetOperationResult)
		{
			_memChangeAccTime = 0;
			_needResetOperationResult = false;
			if(_myTeam != null)
			{
				_myTeam.HandleUnionCompetitionMemberOperationResult(_latestMemberOperationResult);
			}
		}
		_runtimeRankingAccTime += Time.deltaTime;
		// A dump is skipped while the ranking reports Ranking. The changed event fires on every
		// dump, whether or not the order changed.
		if(_runtimeRankingAccTime > 1 && !_runtimeRanking.Ranking)
		{
			_runtimeRanking.DumpRankingList(_runtimeRankingListCache, out _isMeReachFinishLineWhenRuntimeRanking);
			_runtimeRankingAccTime = 0;
			if(OnRuntimeRankingChangedEvent != null)
			{
				OnRuntimeRankingChangedEvent();
			}
		}
		// Frame sync is started once less than AheadStartTime remains in stand-by; inside that
		// window the call repeats every frame.
		if(ProcessInfo.GetCompetitionRoundScheduleType() == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeStandBy
			&& ProcessInfo.GetTimeRemainsBeforeNextState() < AheadStartTime
			&& _frameSyncModel != null)
		{
			_frameSyncModel.Start();
		}
		if(_needCheckNetworkBuzyState)
		{
			// The flag is cleared before the check, so a change raised during the check is handled
			// on the next frame.
			_needCheckNetworkBuzyState = false;
			CheckNetworkBuzyState();
		}
	}
	/// <summary>
	/// Returns 0 when the player's team is not known.
	/// </summary>
	public uint GetMyTeamId()
	{
		return _myTeam == null ? 0 : _myTeam.GetTeamId();
	}
	public UnionCompetitionModelTeam GetMyTeam()
	{
		// Example: an index of 2 with only 2 teams returns null rather than throwing.
		if(_myTeamIndex != uint.MaxValue && _listTeams != null && (uint)_listTeams.Count > _myTeamIndex)
		{
			return _listTeams[(int)_myTeamIndex];
		}
		return null;
	}
	/// <summary>
	/// Linear scan by team id; it returns the first match or null.
	/// </summary>
	public UnionCompetitionModelTeam GetTeam(uint teamId)
	{
		if(_listTeams != null)
		{
			for(int i = 0; i < _listTeams.Count; i++)
			{
				if(_listTeams[i].GetTeamBaseInfo().teamId == teamId)
				{
					return _listTeams[i];
				}
			}
		}
		return null;
	}
	//协议回调------------------------------------------------------------------------------------------------------------
	public void HandleUnionCompetitionArenaTeamJoinNotify(IExtensible notifyRaw)
	{
		// Each handler in this section queues the raw notify with itself as the callback and
		// returns. CheckPtlCache later replays it through the same handler, which then passes this
		// check.
		if(!_ptlReceiveReady)
		{
			_ptlDataCache.AddPtlToCache(notifyRaw, HandleUnionCompetitionArenaTeamJoinNotify);
			return;
		}
		// A message of another type casts to null and is only logged.
		pb.UnionCompetitionArenaTeamJoinNotify notify = notifyRaw as pb.UnionCompetitionArenaTeamJoinNotify;
		if(notify != null)
		{
			// Every handled notify advances the model timer with the server time it carries.
			_modelTimer.UpdateServerMilli(notify.serverMilli);
			AddNewTeamOnTeamJoinNotify(notify.teamInfo);
		}
		else
		{
			Debug.LogError("HandleUnionCompetitionArenaTeamJoinNotify,", "notify=null");
		}
	}
	public void HandleUnionCompetitionArenaInfoNotify(IExtensible notifyRaw)
	{
		if(!_ptlReceiveReady)
		{
			_ptlDataCache.AddPtlToCache(notifyRaw, HandleUnionCompetitionArenaInfoNotify);
			return;
		}
		pb.UnionCompetitionArenaInfoNotify notify = notifyRaw as pb.UnionCompetitionArenaInfoNotify;
		if(notify != null)
		{
			_modelTimer.UpdateServerMilli(notify.serverMilli);
			// Unlike entry, an arena notify searches for the player's own uid to pick the team
			// index.
			AnalyseArenaInfo(notify.arenaInfo, true);
		}
		else
		{
			Debug.LogError("HandleUnionCompetitionArenaInfoNotify,", "notify=null");
		}
	}
	public void HandleUnionCompetitionSwitchSideNotify(IExtensible notifyRaw)
	{
		if(!_ptlReceiveReady)
		{
			_ptlDataCache.AddPtlToCache(notifyRaw, HandleUnionCompetitionSwitchSideNotify);
			return;
		}
		pb.UnionCompetitionSwitchSideNotify notify = notifyRaw as pb.UnionCompetitionSwitchSideNotify;
		if(notify != null)
		{
			// Side, member, captain and command notifies apply only to my team and are dropped
			// when it is unknown; the timer is updated afterwards.
			if(_myTeam != null)
			{
				_myTeam.HandleUnionCompetitionSwitchSideNotify(notify);
			}
			_modelTimer.UpdateServerMilli(notify.serverMilli);
		}
		else
		{
			Debug.LogError("HandleUnionCompetitionSwitchSideNotify,", "notify=null");
		}
	}
	public void HandleUnionCompetitionMemberChangedNotify(IExtensible notifyRaw)
	{
		if(!_ptlReceiveReady)
		{
			_ptlDataCache.AddPtlToCache(notifyRaw, HandleUnionCompetitionMemberChangedNotify);
			return;
		}
		pb.UnionCompetitionMemberChangedNotify notify = notifyRaw as pb.UnionCompetitionMemberChangedNotify;
		if(notify != null)
		{
			if(_myTeam != null)
			{
				_myTeam.HandleUnionCompetitionMemberChangedNotify(notify.memberList);
			}
			_modelTimer.UpdateServerMilli(notify.serverMilli);
		}
		else
		{
			Debug.LogError("HandleUnionCompetitionMemberChangedNotify,", "notify=null");
		}
	}
	public void HandleUnionCompetitionCaptainChangedNotify(IExtensible notifyRaw)
	{
		if(!_ptlReceiveReady)
		{
			_ptlDataCache.AddPtlToCache(notifyRaw, HandleUnionCompetitionCaptainChangedNotify);
			return;
		}
		pb.UnionCompetitionCaptainChangedNotify notify = notifyRaw as pb.UnionCompetitionCaptainChangedNotify;
		if(notify != null)
		{
			if(_myTeam != null)
			{
				_myTeam.HandleUnionCompetitionCaptainChangedNotify(notify.captain);
			}
			_modelTimer.UpdateServerMilli(notify.serverMilli);
		}
		else
		{
			Debug.LogError("HandleUnionCompetitionCaptainChangedNotify,", "notify=null");
		}
	}
	public void HandleUnionCompetitionCaptainCommandNotify(IExtensible notifyRaw)
	{
		if(!_ptlReceiveReady)
		{
			_ptlDataCache.AddPtlToCache(notifyRaw, HandleUnionCompetitionCaptainCommandNotify);
			return;
		}
		pb.UnionCompetitionCaptainCommandNotify notify = notifyRaw as pb.UnionCompetitionCaptainCommandNotify;
		if(notify != null)
		{
			if(_myTeam != null)
			{
				_myTeam.HandleUnionCompetitionCaptainCommandNotify(notify);
			}
			_modelTimer.UpdateServerMilli(notify.serverMilli);
		}
		else
		{
			Debug.LogError("HandleUnionCompetitionCaptainCommandNotify,", "notify=null");
		}
	}
	/// <summary>
	/// Applies round info. When a known previous round type differs from the new one, it resets
	/// frame sync and the model, restarting frame sync in stand-by or running. It then raises
	/// round-finish on a Finish schedule and competition-finish when a Final round is followed by
	/// NotStarted. Example: last Final, incoming schedule NotStarted, so OnCompetitionFinishEvent
	/// fires after any reset.
	/// </summary>
	private void DoProcessRoundProcessInfo(pb.UnionCompetitionRoundProcessInfo roundProcessInfo)
	{
		if(roundProcessInfo == null)
		{
			Debug.LogError("DoProcessRoundProcessInfo,", "roundProcessInfo=null");
			return;
		}
		_processInfo.AnalyseServerData(roundProcessInfo);
		if(_lastRoundType != pb.EnumUnionCompetitionRoundType.CompetitionRoundTypeNone && roundProcessInfo.roundType != _lastRoundType)
		{
			_frameSyncModel.Reset();
			if(roundProcessInfo.roundScheduleType == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeStandBy || roundProcessInfo.roundScheduleType == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning)
			{
				_frameSyncModel.Start();
			}
			ResetModel();
			if(OnCompetitionResetEvent != null)
			{
				OnCompetitionResetEvent();
			}
		}
		if(OnRoundFinishEvent != null && roundProcessInfo.roundScheduleType == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeFinish)
		{
			OnRoundFinishEvent();
		}
		if(OnCompetitionFinishEvent != null && _lastRoundType == pb.EnumUnionCompetitionRoundType.CompetitionRoundTypeFinal && roundProcessInfo.roundScheduleType == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeNotStarted)
		{
			OnCompetitionFinishEvent();
		}
		// Runtime ranking stays enabled only while the schedule is Running.
		CheckRuntimeRankingEnableState(roundProcessInfo);
		_lastRoundType = roundProcessInfo.roundType;
	}
	private void CheckRuntimeRankingEnableState(pb.UnionCompetitionRoundProcessInfo roundProcessInfo)
	{
		_runtimeRanking.Enabled = roundProcessInfo.roundScheduleType == pb.EnumUnionCompetitionRoundScheduleType.CompetitionRoundScheduleTypeRunning;
	}
	/// <summary>
	/// Waits, applies the round info, then raises OnAfterPerformProcessInfoEvent.
	/// </summary>
	private IEnumerator DelayDoProcessRoundProcessInfo(float delayTime, pb.UnionCompetitionRoundProcessInfo roundProcessInfo)
	{
		yield return new WaitForSeconds(delayTime);
		DoProcessRoundProcessInfo(roundProcessInfo);
		if(OnAfterPerformProcessInfoEvent != null)
		{
			OnAfterPerformProcessInfoEvent(roundProcessInfo);
		}
	}
	/// <summary>
	/// Null callbacks and delegates already in the list are ignored.
	/// </summary>
	public void AddPrePerformProcessInfoCallback(System.Func<pb.UnionCompetitionRoundProcessInfo, long> callback)
	{
		if(callback != null && OnPrePerformProcessInfoCallbackList.IndexOf(callback) < 0)
		{
			OnPrePerformProcessInfoCallbackList.Add(callback);
		}
	}
	public void RemovePrePerformProcessInfoCallback(System.Func<pb.UnionCompetitionRoundProcessInfo, long> callback)
	{
		if(callback != null)
		{
			int index = OnPrePerformProcessInfoCallbackList.IndexOf(callback);
			if(index >= 0)
			{
				OnPrePerformProcessInfoCallbackList.RemoveAt(index);
			}
		}
	}
	/// <summary>
	/// Each pre-perform callback returns a delay in milliseconds, and the largest is used; starting
	/// from 0 means negative returns are ignored. Example: callbacks returning 800 and 1500 give a
	/// 1.5 s wait. Any pending delayed run is cancelled first, so only the latest round info is
	/// applied.
	/// </summary>
	private void ProcessRoundProcessInfo(pb.UnionCompetitionRoundProcessInfo roundProcessInfo)
	{
		if(roundProcessInfo != null)
		{
			long delayPerformMilli = 0;
			if(OnPrePerformProcessInfoCallbackList.Count > 0)
			{
				for(int i = 0; i < OnPrePerformProcessInfoCallbackList.Count; i++)
				{
					delayPerformMilli = System.Math.Max(delayPerformMilli, OnPrePerformProcessInfoCallbackList[i](roundProcessInfo));
				}
			}
			StopDelayProcessRoundProcessCoroutine();
			// Ranking is disabled and cleared at once, even when the round info itself is applied
			// later.
			_runtimeRanking.Enabled = false;
			_runtimeRanking.ClearRankingList();
			if(delayPerformMilli > 0)
			{
				_delayProcessRoundProcessCoroutine = CoroutineProxy.Start(DelayDoProcessRoundProcessInfo(delayPerformMilli / 1000f, roundProcessInfo));
			}
			else
			{
				DoProcessRoundProcessInfo(roundProcessInfo);
			}
			
		}
	}
	private void StopDelayProcessRoundProcessCoroutine()
	{
		if(_delayProcessRoundProcessCoroutine != null)
		{
			CoroutineProxy.Stop(_delayProcessRoundProcessCoroutine);
			_delayProcessRoundProcessCoroutine = null;
		}
	}
	/// <summary>
	/// A changed round type ends any WaitForRestoringComplete loop. The timer is updated after
	/// processing.
	/// </summary>
	public void HandleUnionCompetitionProcessInfoNotify(IExtensible notifyRaw)
	{
		if(!_ptlReceiveReady)
		{
			_ptlDataCache.AddPtlToCache(notifyRaw, HandleUnionCompetitionProcessInfoNotify);
			return;
		}
		pb.UnionCompetitionProcessInfoNotify notify = notifyRaw as pb.UnionCompetitionProcessInfoNotify;
		if(notify != null)
		{
			if(_lastRoundType != notify.roundProcessInfo.roundType)
			{
				_waitForRestoringEnabled = false;
			}
			ProcessRoundProcessInfo(notify.roundProcessInfo);
			_modelTimer.UpdateServerMilli(notify.serverMilli);
		}
		else
		{
			Debug.LogError("HandleUnionCompetitionProcessInfoNotify,", "notify=null");
		}
	}

	/// <summary>
	/// Stores the settlement, indexes its teams by roomRank and disables kick-outs until the
	/// settlement panel has opened. The data event is raised immediately, while the panel opens
	/// from a coroutine.
	/// </summary>
	public void HandleUnionCompetitionSettlementNotify(IExtensible notifyRaw)
	{
		if(!_ptlReceiveReady)
		{
			_ptlDataCache.AddPtlToCache(notifyRaw, HandleUnionCompetitionSettlementNotify);
			return;
		}
		pb.UnionCompetitionSettlementNotify notify = notifyRaw as pb.UnionCompetitionSettlementNotify;
		if(notify != null)
		{
			_settlementNotify = notify;
			// The receive time is taken before the timer is updated with this notify's server
			// time.
			_lastSettlementNofifyRecvMilli = _modelTimer.GetCurrentServerMilli();
			_modelTimer.UpdateServerMilli(notify.serverMilli);
			for(int i = 0; i < _settlementNotify.teamList.Count; i++)
			{
				if(_settlementNotify.teamList[i] != null)
				{
					_dicSettlementTeams[_settlementNotify.teamList[i].roomRank] = _settlementNotify.teamList[i];
				}
			}
			_kickOutEnabled = false;
			CoroutineProxy.Start(DelayShowSettlementPanel(notify));
			if(OnSettlementNotifyDataGotEvent != null)
			{
				OnSettlementNotifyDataGotEvent(notify);
			}
		}
		else
		{
			Debug.LogError("HandleUnionCompetitionSettlementNotify,", "notify=null");
		}
	}
	/// <summary>
	/// 延迟显示总结算界面
	/// </summary>
	private IEnumerator DelayShowSettlementPanel(pb.UnionCompetitionSettlementNotify notify)
	{
		// The round type is captured before any wait, so a round change during the wait does not
		// affect the outcome.
		bool isFinalRound = ProcessInfo.GetCompetitionRoundType() == pb.EnumUnionCompetitionRoundType.CompetitionRoundTypeFinal;
		// Example: my team finished 1000 ms ago, so the panel waits 2200 ms to make the gap up to
		// 3200 ms; 3200 ms or more means no wait.
		long passMilli = (long)(_modelTimer.GetCurrentServerMilli() - _myTeamEndAt);
		long minimumWaitMilli = 3200;
		if(passMilli < minimumWaitMilli)
		{
			// Min caps the wait at 3200 ms when passMilli comes out negative.
			long remains = System.Math.Min(minimumWaitMilli - passMilli, minimumWaitMilli);
			yield return new WaitForSeconds(remains / 1000f);
		}
		// Promoted when my team's settlement entry has a nonzero promoted value.
		bool promoted = false;
		if(notify != null && _myTeam != null)
		{
			uint myTeamId = _myTeam.GetTeamId();
			for(int i = 0; i < notify.teamList.Count; i++)
			{
				if(notify.teamList[i].baseInfo.teamId == myTeamId && notify.teamList[i].promoted != 0)
				{
					promoted = true;
				}
			}
		}
		Debug.Log("UC:UnionCompetitionModel.DelayShowSettlementPanel,promoted=", promoted);
		// Once the window has opened, a final round kicks out with game-over and an unpromoted
		// team kicks out with unpromoted. Otherwise any held server kick-out is applied. Kick-outs
		// are re-enabled in every case.
		yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionCompetitionSettlement, (param) =>
			{
				Debug.Log("UC:DelayShowSettlementPanel Show Complete, promoted = " + promoted);	

				bool inFinalKickOutProcess = false;
				if(isFinalRound)
				{
					inFinalKickOutProcess = true;
					DoKickoutByReason(pb.EnumUnionCompetitionKickOutReason.KickOutGameOver);
				}
				else if(!promoted)
				{
					inFinalKickOutProcess = true;
					DoKickoutByReason(pb.EnumUnionCompetitionKickOutReason.KickOutUnpromoted);
				}

				_kickOutEnabled = true;
				if(!inFinalKickOutProcess && _lastKickOutNotify != null)
				{
					KickOutByServer(_lastKickOutNotify);
				}
			}, this, notify, true);
		if(OnSettlementPanelShowEvent != null)
		{
			OnSettlementPanelShowEvent(notify);
		}
	}

	/// <summary>
	/// Server milliseconds since the last full settlement; with none since the last reset, the
	/// receive time is 0, so this is the current server time.
	/// </summary>
	public ulong GetLastSettlementNotifyElapsedTime()
	{
		return ModelTimer.GetCurrentServerMilli() - _lastSettlementNofifyRecvMilli;
	}

	/// <summary>
	/// An incremental notify without a team is dropped silently and does not update the timer.
	/// </summary>
	public void HandleUnionCompetitionSettlementIncrementalNotify(IExtensible notifyRaw)
	{
		if(!_ptlReceiveReady)
		{
			_ptlDataCache.AddPtlToCache(notifyRaw, HandleUnionCompetitionSettlementIncrementalNotify);
			return;
		}
		pb.UnionCompetitionSettlementIncrementalNotify notify = notifyRaw as pb.UnionCompetitionSettlementIncrementalNotify;
		if(notify != null)
		{
			if(notify.team != null)
			{
				_dicSettlementTeams[notify.team.roomRank] = notify.team;
				_modelTimer.UpdateServerMilli(notify.serverMilli);
				EventCenter.Invoke("UnionCompetitionSettlementTeamAdd", (int)notify.team.roomRank, notify.team);
			}
		}
		else
		{
			Debug.LogError("HandleUnionCompetitionSettlementIncrementalNotify,", "notify=null");
		}
	}
	public bool HasSettlementData()
	{
		return _settlementNotify != null;
	}
	public pb.UnionCompetitionSettlementNotify GetLastSettlementData()
	{
		return _settlementNotify;
	}
	public Dictionary<uint, pb.UnionCompetitionSettlementTeam> GetLastSettlementDic()
	{
		return _dicSettlementTeams;
	}
	/// <summary>
	/// The latest kick-out is always kept, but it is acted on only while kick-outs are enabled.
	/// </summary>
	private void HandleUnionCompetitionKickOutNotify(IExtensible notifyRaw)
	{
		if(!_ptlReceiveReady)
		{
			_ptlDataCache.AddPtlToCache(notifyRaw, HandleUnionCompetitionKickOutNotify);
			return;
		}
		pb.UnionCompetitionKickOutNotify notify = notifyRaw as pb.UnionCompetitionKickOutNotify;
		if(notify != null)
		{
			_lastKickOutNotify = notify;
			if(_kickOutEnabled)
			{
				KickOutByServer(_lastKickOutNotify);
			}
		}
		else
		{
			Debug.LogError("HandleUnionCompetitionKickOutNotify,", "notify=null");
		}
	}
	private void KickOutByServer(pb.UnionCompetitionKickOutNotify kickOutNotify)
	{
		if(kickOutNotify != null)
		{
			DoKickoutByReason(kickOutNotify.reason);
		}
	}
	/// <summary>
	/// Looks up a hint keyed by the reason's enum name and falls back to a generic text when the
	/// lookup yields null. It then shows the hint and asks for exit through the event center.
	/// </summary>
	private void DoKickoutByReason(pb.EnumUnionCompetitionKickOutReason kickOutReason)
	{
		Debug.Log("UC:DoKickoutByReason,", kickOutReason);
		string hintStr;
		Language.TryGetText("UnionCompetition.Hints.KickOutBy." + kickOutReason, out hintStr);
		if(hintStr == null)
		{
			hintStr = Language.GetText("UnionCompetition.Hints.KickOutBy._Undefined_");
		}
		TopTip.Show(hintStr);
		EventCenter.Invoke(UnionCompetitionInnerEvents.WantExit);
	}
	/// <summary>
	/// Accepts server speed settings only if speedUpUnit and speedMax are positive, speedMin is
	/// non-negative, and speedDownUnit and speedDownOnCollide are not positive; otherwise it
	/// restores the default speeds and fails. Example: 2, -1, 10, 0, -3 is accepted. A response
	/// without a config leaves the constants unchanged and counts as success.
	/// </summary>
	private bool TryInitRuntimeConfigByServer(pb.UnionCompetitionEnterRsp rspData)
	{
		if(rspData != null && rspData.clientRuntimeConfig != null)
		{
			if(rspData.clientRuntimeConfig.speedUpUnit <= 0
				|| rspData.clientRuntimeConfig.speedDownUnit > 0
				|| rspData.clientRuntimeConfig.speedMax <= 0
				|| rspData.clientRuntimeConfig.speedMin < 0
				|| rspData.clientRuntimeConfig.speedDownOnCollide > 0)
			{
				UnionCompetitionFrameConst.RestoreSpeedConfig();
				return false;
			}
			UnionCompetitionFrameConst.SpeedUpUnit = rspData.clientRuntimeConfig.speedUpUnit;
			UnionCompetitionFrameConst.SpeedDownUnit = rspData.clientRuntimeConfig.speedDownUnit;
			UnionCompetitionFrameConst.SpeedMax = rspData.clientRuntimeConfig.speedMax;
			UnionCompetitionFrameConst.SpeedMin = rspData.clientRuntimeConfig.speedMin;
			UnionCompetitionFrameConst.CollideSpeedDown = rspData.clientRuntimeConfig.speedDownOnCollide;
			return true;
		}
		return true;
	}
	/// <summary>
	/// Entry sequence: send the enter request, wait for the reply, log in over UDP, apply the speed
	/// config, then Initialize and AnalyseServerData. It then works out restore needs, reports the
	/// result and replays queued notifications. Any failure before Initialize reports false and
	/// stops.
	/// </summary>
	public IEnumerator SendEnterRequestAndInit(System.Action<bool> resultCallback)
	{
		bool respRecv = false;
		pb.UnionCompetitionEnterRsp rspData = null;
		pb.UnionCompetitionEnterReq req = new pb.UnionCompetitionEnterReq();
		req.clientVersion = GetClientVersion();
		_tcpCommunicationChannel.SendMsg(req, (IExtensible rspRaw) =>
			{
				rspData = rspRaw as pb.UnionCompetitionEnterRsp;
				respRecv = true;
			});
		// Polls once per frame until the response callback runs.
		while(!respRecv)
		{
			yield return null;
		}
		if(rspData != null && rspData.ret == 0)
		{
			bool succeed = false;
			bool succeedFlag = false;
			// The login gets up to three attempts.
			SendUdpLoginMsg(3, (bool s) =>
				{
					succeed = s;
					succeedFlag = true;
				});
			while(!succeedFlag)
			{
				yield return null;
			}
			if(!succeed)
			{
				resultCallback(false);
				yield break;
			}
			if(!TryInitRuntimeConfigByServer(rspData))
			{
				string hintStr = "UC:TryInitRuntimeConfigByServer:ServerConfigIncorrect:" + ProtocolHelper.ToString(rspData.GetType(), rspData);
				Debug.LogError(hintStr);
				GameCrashHelper.Instance.Log(hintStr);
				resultCallback(false);
				yield break;
			}
			bool result = false;
			yield return Initialize(rspData, (initRet) => { result = initRet; });
			if(result)
			{
				// Server data is applied only when Initialize succeeded, but the steps below run
				// either way.
				AnalyseServerData(rspData.arenaInfo, rspData.roundProcessInfo, rspData.serverMilli);
			}
			_runtimeRanking.Start();
			// Example: verified frame 100 with a server maximum of 130 gives 120 < 130, so a
			// restore is needed.
			_needRestoreOnInit = (_frameSyncMgr.GetMaxVerifiedFrameIndex() + 20 < rspData.maxFrameIndex);
			_waitForRestoringEnabled = true;
			_restoreToMaxFrameIndex = rspData.maxFrameIndex;
			// The result is reported before _ptlReceiveReady is set. Queued notifications are then
			// replayed on top of the state from the enter response.
			resultCallback(result);
			_ptlReceiveReady = true;
			CheckPtlCache();
			SendJoinUnionCompetitionReport();
		}
		else
		{
			// A null response reports failure without an error code.
			if(rspData != null && rspData.ret != 0)
			{
				ErrorCodeHelper.ProcessErrorCodeGenerally((int)rspData.ret);
			}
			resultCallback(false);
		}
		yield return null;
	}
	private void CheckPtlCache()
	{
		_ptlDataCache.DoCallbackHandlerAndClear();
	}
	/// <summary>
	/// Posts a join report over HTTP once entry finishes.
	/// </summary>
	private void SendJoinUnionCompetitionReport()
	{
		WWWForm form = new WWWForm();
		form.AddField("taskType", "joinUnionComp");
		form.AddField("num", 1);
		HTTP.Submit("report/task/", form, null);
	}
	private uint GetClientVersion()
	{
		return 1;
	}

	public bool NeedRestoreOnInit()
	{
		return _needRestoreOnInit;
	}

	/// <summary>
	/// The target frame is the larger of the received and the entry maximum. The loop waits while
	/// the verified frame is below the larger of received-minus-50 and the entry maximum. Progress
	/// is measured from the verified frame at the start. Example: starting at 100 with a target of
	/// 300, verified 200 reports 0.5. The loop also ends when _waitForRestoringEnabled is cleared.
	/// </summary>
	public IEnumerator WaitForRestoringComplete(System.Action<float> onRestoringProgress)
	{
		uint restoreMaxFrameIndex = System.Math.Max(_frameSyncMgr.GetMaxReceivedFrameIndex(), _restoreToMaxFrameIndex);
		_frameSyncMgr.SetMaxFrameIndex(restoreMaxFrameIndex);
		_frameSyncMgr.StartCheckResendInCoroutine();
		if(_frameSyncMgr.GetMaxVerifiedFrameIndex() < restoreMaxFrameIndex)
		{
			uint initRecvVerifyFrameIndex = _frameSyncMgr.GetMaxVerifiedFrameIndex();
			while(_waitForRestoringEnabled && _frameSyncMgr != null && _frameSyncMgr.GetMaxVerifiedFrameIndex() < System.Math.Max((int)(_frameSyncMgr.GetMaxReceivedFrameIndex() - 50), _restoreToMaxFrameIndex))
			{
				uint restoreCurrentMaxFrameIndex = System.Math.Max(_frameSyncMgr.GetMaxReceivedFrameIndex(), _restoreToMaxFrameIndex);
				float restoringValue = (float)(_frameSyncMgr.GetMaxVerifiedFrameIndex() - initRecvVerifyFrameIndex) / (float)(restoreCurrentMaxFrameIndex - initRecvVerifyFrameIndex);
				Debug.Log("Restoring:" + restoringValue);
				// The clamp keeps the reported progress between 0 and 1.
				onRestoringProgress(Mathf.Clamp01(restoringValue));
				yield return Yielders.GetWaitForSeconds(0.1f);
			}
		}
	}

	private void SetupSymCryptConfig()
	{
		_doSymCrypt = Global.IsEnableSymCrypt;
		_symCryptKey = Global.userData.cryptKey;
    }

	/// <summary>
	/// After a TCP reconnect it asks the server for the full current state; a null response is only
	/// logged.
	/// </summary>
	private void OnTcpChannelReconnected()
	{
		_tcpCommunicationChannel.SendMsg(new pb.UnionCompetitionRestoreReq(), (rsp) =>
			{
				if(rsp != null)
				{
					RestoreModelOnReconnnected(rsp as pb.UnionCompetitionRestoreRsp);
				}
				else
				{
					Debug.LogError("UnionCompetitionRestore Failed");
				}
			});
	}

	/// <summary>
	/// Both infos must be present, and both the previous and new round types must be known, for the
	/// covered reset to run. Otherwise the state is applied directly without a reset.
	/// </summary>
	private void RestoreModelOnReconnnected(pb.UnionCompetitionRestoreRsp rsp)
	{
		bool needDoAnimation = false;
		if(rsp.arenaInfo != null && rsp.roundProcessInfo != null)
		{
			if(_lastRoundType != pb.EnumUnionCompetitionRoundType.CompetitionRoundTypeNone
				&& rsp.roundProcessInfo.roundType != pb.EnumUnionCompetitionRoundType.CompetitionRoundTypeNone)
			{
				needDoAnimation = true;
				CoroutineProxy.StartWithoutStop(DoRestoreModelOnReconnnectedInCoroutine(rsp));
			}
		}
		if(!needDoAnimation)
		{
			DoRestoreModelOnReconnnected(rsp);
		}
	}
	/// <summary>
	/// Covers the screen, resets frame sync and the model, raises the force-reset event, applies
	/// the restored state, and uncovers it after 2 seconds.
	/// </summary>
	private IEnumerator DoRestoreModelOnReconnnectedInCoroutine(pb.UnionCompetitionRestoreRsp rsp)
	{
		Debug.Log("UC:RestoreModelOnReconnnected:", "DoRestoreModelOnReconnnectedInCoroutine");
		yield return Global.Camera.Cloud.Show();
		_frameSyncModel.Reset();
		ResetModel();
		if(OnCompetitionForceResetEvent != null)
		{
			OnCompetitionForceResetEvent();
		}
		DoRestoreModelOnReconnnected(rsp);
		yield return new WaitForSeconds(2);
		Global.Camera.Cloud.Hide();
	}

	/// <summary>
	/// Round info goes through DoProcessRoundProcessInfo directly, so pre-perform delays and
	/// callbacks are skipped.
	/// </summary>
	private void DoRestoreModelOnReconnnected(pb.UnionCompetitionRestoreRsp rsp)
	{
		Debug.Log("UC:RestoreModelOnReconnnected:", "DoRestoreModelOnReconnnected");
		if(rsp.arenaInfo != null)
		{
			AnalyseArenaInfo(rsp.arenaInfo, true);
		}
		DoProcessRoundProcessInfo(rsp.roundProcessInfo);
		_modelTimer.UpdateServerMilli(rsp.serverMilli);
	}

	//通知监听初始化
	private void InitializeNotifyListeners()
	{
		// Maps each protocol id to its handler; RemoveNotifyListeners must remove exactly the same
		// pairs.
		if(_tcpCommunicationChannel != null)
		{
			// This protocol is handled by the arena-info handler, which rebuilds every team.
			_tcpCommunicationChannel.AddMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_JOIN_NOTIFY_PTL, HandleUnionCompetitionArenaInfoNotify);
			_tcpCommunicationChannel.AddMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_TEAM_JOIN_NOTIFY_PTL, HandleUnionCompetitionArenaTeamJoinNotify);
			_tcpCommunicationChannel.AddMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_SIDE_NOTIFY_PTL, HandleUnionCompetitionSwitchSideNotify);
			_tcpCommunicationChannel.AddMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_MEMBERS_NOTIFY_PTL, HandleUnionCompetitionMemberChangedNotify);
			_tcpCommunicationChannel.AddMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_CAPTAIN_NOTIFY_PTL, HandleUnionCompetitionCaptainChangedNotify);
			_tcpCommunicationChannel.AddMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_CAPTAIN_COMMAND_NOTIFY_PTL, HandleUnionCompetitionCaptainCommandNotify);
			_tcpCommunicationChannel.AddMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_PROCESS_INFO_NOTIFY_PTL, HandleUnionCompetitionProcessInfoNotify);
			_tcpCommunicationChannel.AddMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_SETTLEMENT_NOTIFY_PTL, HandleUnionCompetitionSettlementNotify);
			_tcpCommunicationChannel.AddMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_SETTLEMENT_INCREMENT_NOTIFY_PTL, HandleUnionCompetitionSettlementIncrementalNotify);
			_tcpCommunicationChannel.AddMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_KICKOUT_NOTIFY_PTL, HandleUnionCompetitionKickOutNotify);
		}
	}
	//通知监听移除
	private void RemoveNotifyListeners()
	{
		if(_tcpCommunicationChannel != null)
		{
			_tcpCommunicationChannel.RemoveMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_JOIN_NOTIFY_PTL, HandleUnionCompetitionArenaInfoNotify);
			_tcpCommunicationChannel.RemoveMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_TEAM_JOIN_NOTIFY_PTL, HandleUnionCompetitionArenaTeamJoinNotify);
			_tcpCommunicationChannel.RemoveMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_SIDE_NOTIFY_PTL, HandleUnionCompetitionSwitchSideNotify);
			_tcpCommunicationChannel.RemoveMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_MEMBERS_NOTIFY_PTL, HandleUnionCompetitionMemberChangedNotify);
			_tcpCommunicationChannel.RemoveMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_CAPTAIN_NOTIFY_PTL, HandleUnionCompetitionCaptainChangedNotify);
			_tcpCommunicationChannel.RemoveMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_CAPTAIN_COMMAND_NOTIFY_PTL, HandleUnionCompetitionCaptainCommandNotify);
			_tcpCommunicationChannel.RemoveMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_PROCESS_INFO_NOTIFY_PTL, HandleUnionCompetitionProcessInfoNotify);
			_tcpCommunicationChannel.RemoveMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_SETTLEMENT_NOTIFY_PTL, HandleUnionCompetitionSettlementNotify);
			_tcpCommunicationChannel.RemoveMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_SETTLEMENT_INCREMENT_NOTIFY_PTL, HandleUnionCompetitionSettlementIncrementalNotify);
			_tcpCommunicationChannel.RemoveMsgListener((uint)pb.UNION_COMPETITION_PTL.UN_KICKOUT_NOTIFY_PTL, HandleUnionCompetitionKickOutNotify);
		}
	}
	/// <summary>
	/// Opens TCP in a parallel coroutine while UDP is opened and pinged up to three times. It waits
	/// for the ping result, then for the TCP coroutine, and succeeds only if both work. Failure
	/// reasons are appended to msg with a '#' prefix. On failure both channels are closed and
	/// disposed after the callback runs.
	/// </summary>
	public IEnumerator Connect(System.Action<bool, string> onConnectResultCallback)
	{
		bool result = true;
		string msg = string.Empty;
		Coroutine coroutineHandle = CoroutineProxy.Start(_tcpCommunicationChannel.OpenInCoroutine(true, 3));
		_udpCommunicationChannel.Open();
		bool udpPingResultRecv = false;
		SendUdpPingMsg(3, (bool succeed) =>
		{
			udpPingResultRecv = true;
			result = result && succeed;
			if(!succeed)
			{
				msg += "#Udp ping has no rsp, reach max times";
			}
		});
		while(!udpPingResultRecv)
		{
			yield return null;
		}
		yield return coroutineHandle;
		bool tcpConnected = _tcpCommunicationChannel.IsConnected();
		if(!tcpConnected)
		{
			msg += "#Tcp connect failed";
		}
		result = result && tcpConnected;
		onConnectResultCallback(result, msg);
		if(!result)
		{
			_tcpCommunicationChannel.Close();
			_udpCommunicationChannel.Close();
			_tcpCommunicationChannel.Dispose();
			_udpCommunicationChannel.Dispose();
		}
	}

	/// <summary>
	/// A null or non-ping response counts as a failed attempt and is retried with a smaller count.
	/// Example: 3 means at most three sends, with false reported after the third fails.
	/// </summary>
	private void SendUdpPingMsg(int maxSendTimes, System.Action<bool> onSendResultCallback)
	{
		pb.UnionCompetitionUDPPingReq req = new pb.UnionCompetitionUDPPingReq();
		_udpCommunicationChannel.SendMsg(req, (rawRsp) =>
			{
				pb.UnionCompetitionUDPPingRsp rsp = rawRsp as pb.UnionCompetitionUDPPingRsp;
				if(rsp != null)
				{
					onSendResultCallback(true);
				}
				else
				{
					maxSendTimes--;
					if(maxSendTimes > 0)
					{
						Debug.LogError("SendUdpPingMsg:Recv timeout, resending...");
						SendUdpPingMsg(maxSendTimes, onSendResultCallback);
					}
					else
					{
						Debug.LogError("SendUdpPingMsg:Recv beyond max times");
						onSendResultCallback(false);
					}
				}
			});
	}

	/// <summary>
	/// Retries only when no valid response arrives; a response with a nonzero ret goes to the error
	/// handler and fails at once.
	/// </summary>
	private void SendUdpLoginMsg(int maxSendTimes, System.Action<bool> onSendResultCallback)
	{
		pb.UnionCompetitionUDPPingReq req = new pb.UnionCompetitionUDPPingReq();
		_udpCommunicationChannel.SendMsg(req, (rawRsp) =>
		{
			pb.UnionCompetitionUDPPingRsp rsp = rawRsp as pb.UnionCompetitionUDPPingRsp;
			if(rsp != null)
			{
				if(rsp.ret == 0)
				{
					onSendResultCallback(true);
				}
				else
				{
					ErrorCodeHelper.ProcessErrorCodeGenerally((int)rsp.ret);
					onSendResultCallback(false);
				}
			}
			else
			{
				maxSendTimes--;
				if(maxSendTimes > 0)
				{
					Debug.LogError("SendUdpLoginMsg:Recv timeout, resending...");
					SendUdpLoginMsg(maxSendTimes, onSendResultCallback);
				}
				else
				{
					Debug.LogError("SendUdpLoginMsg:Recv beyond max times");
					onSendResultCallback(false);
				}
			}
		});
	}
	/// <summary>
	/// The request is not awaited; only a nonzero ret is acted on.
	/// </summary>
	public void SendExitRequest()
	{
		if(_tcpCommunicationChannel != null)
		{
			_tcpCommunicationChannel.SendMsg(new pb.UnionCompetitionWantExitReq(), (rspRaw) =>
				{
					pb.UnionCompetitionWantExitRsp rsp = rspRaw as pb.UnionCompetitionWantExitRsp;
					if(rsp != null && rsp.ret != 0)
					{
						ErrorCodeHelper.ProcessErrorCodeGenerally((int)rsp.ret);
					}
				});
		}
	}
	public void SendSwitchSideRequest()
	{
		if(_tcpCommunicationChannel != null)
		{
			_tcpCommunicationChannel.SendMsg(new pb.UnionCompetitionSwitchSideReq(), (rspRaw) =>
				{
					pb.UnionCompetitionSwitchSideRsp rsp = rspRaw as pb.UnionCompetitionSwitchSideRsp;
					if(rsp != null && rsp.ret != 0)
					{
						ErrorCodeHelper.ProcessErrorCodeGenerally((int)rsp.ret);
					}
				});
		}
	}
	public void SendCaptainCommandReq(pb.EnumUnionCompetitionCaptainCommand command)
	{
		if(_tcpCommunicationChannel != null)
		{
			pb.UnionCompetitionCaptainCommandReq req = new pb.UnionCompetitionCaptainCommandReq();
			req.command = command;
			_tcpCommunicationChannel.SendMsg(req, (rspRaw) =>
				{
					pb.UnionCompetitionCaptainCommandRsp rsp = rspRaw as pb.UnionCompetitionCaptainCommandRsp;
					if(_myTeam != null && rsp != null)
					{
						// The next command time is applied even when ret reports an error.
						_myTeam.CaptainModel.SetNextCommandTime(rsp.nextCommandTime);
						if(rsp.ret != 0)
						{
							ErrorCodeHelper.ProcessErrorCodeGenerally((int)rsp.ret);
						}
					}
				});
		}
	}
	/// <summary>
	/// A nonzero ret goes to the error event and a zero ret to the result event; a null response
	/// raises neither.
	/// </summary>
	public void SendMemberOperationReq(pb.EnumUnionCompetitionMemberOperation command)
	{
		if(_tcpCommunicationChannel != null)
		{
			pb.UnionCompetitionMemberOperationReq req = new pb.UnionCompetitionMemberOperationReq();
			req.operation = command;
			_tcpCommunicationChannel.SendMsg(req, (rspRaw) =>
				{
					pb.UnionCompetitionMemberOperationRsp rsp = rspRaw as pb.UnionCompetitionMemberOperationRsp;
					if(rsp != null)
					{
						if(rsp.ret != 0)
						{
							if(OnMemberOperationRecvErrorCodeEvent != null)
							{
								OnMemberOperationRecvErrorCodeEvent(rsp.ret);
							}
						}
						else
						{
							if(OnMemberOperationResultedEvent != null)
							{
								OnMemberOperationResultedEvent(new object[] { rsp.actType, rsp.captainCommand });
							}
						}
					}
				});
		}
	}
	/// <summary>
	/// Stops restore waiting first, then resets the model while the sub-models still exist.
	/// Listeners are removed before the channels close, and each subscription is undone before its
	/// owner is destroyed. Teams are destroyed last.
	/// </summary>
	public void Destroy()
	{
		_waitForRestoringEnabled = false;
		ResetModel();
		RemoveNotifyListeners();
		StopDelayProcessRoundProcessCoroutine();
		StopReconnectHintCoroutine();
		if(_runtimeRanking != null)
		{
			_runtimeRanking.Destroy();
			_runtimeRanking = null;
		}
		if(_frameSyncModel != null)
		{
			_frameSyncModel.OnTeamCollide -= OnTeamCollide;
			_frameSyncModel.OnTeamReachFinishLine -= OnTeamReachFinishLine;
			_frameSyncModel.OnMemberOperationResultChanged -= OnMemberOperationResultChanged;
			_frameSyncModel.OnCompetitionFinish -= OnFSyncCompetitionFinish;
			_frameSyncModel.Destroy();
			_frameSyncModel = null;
		}
		if(_frameSyncMgr != null)
		{
			_frameSyncMgr.OnResendingStateChangedEvent -= OnResendingStateChanged;
			_frameSyncMgr.Destroy();
			_frameSyncMgr = null;
		}
		if(_tcpCommunicationChannel != null)
		{
			_udpCommunicationChannel.OnReceiverEstablishedEvent -= OnUdpReceiverEstablished;
			_tcpCommunicationChannel.OnReconnectedEvent -= OnTcpChannelReconnected;
			_tcpCommunicationChannel.OnReconnectStateChangedEvent -= OnReconnectStateChanged;
			_tcpCommunicationChannel.Close();
			_tcpCommunicationChannel.Dispose();
			_tcpCommunicationChannel = null;
		}
		if(_udpCommunicationChannel != null)
		{
			_udpCommunicationChannel.Close();
			_udpCommunicationChannel.Dispose();
			_udpCommunicationChannel = null;
		}
		if(_listTeams != null)
		{
			for(int i = 0; i < _listTeams.Count; i++)
			{
				_listTeams[i].Destroy();
			}
			_listTeams = null;
		}
		if(_ptlDataCache != null)
		{
			_ptlDataCache.Dispose();
			_ptlDataCache = null;
		}
	}
	/// <summary>
	/// Clears per-round state while keeping teams (each reset in place), channels and listeners. It
	/// re-registers my team's operation-result monitor, because frame sync may have been reset just
	/// before.
	/// </summary>
	private void ResetModel()
	{
		_myTeamEndAt = 0;
		_mapModel.Reset();
		_modelTimer.Reset();
		_lastSettlementNofifyRecvMilli = 0;
		if(_listTeams != null)
		{
			for(int i = 0; i < _listTeams.Count; i++)
			{
				_listTeams[i].Reset();
			}
			_runtimeRanking.CopyTeamRuntime(TeamsList, _myTeam);
		}
		_settlementNotify = null;
		_latestMemberOperationResult = null;
		_needResetOperationResult = false;
		_memChangeAccTime = 0;
		if(_myTeam != null)
		{
			_frameSyncModel.AddTeamMemberOperationResultMonitor(_myTeam.GetTeamId());
		}
		_dicSettlementTeams.Clear();
	}
}
