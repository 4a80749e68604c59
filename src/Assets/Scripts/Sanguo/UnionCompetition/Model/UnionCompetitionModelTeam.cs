/*
 * Client-side state for teams in a union competition race: a chain of member classes caches server
 * protobuf records, and a runtime class turns frame-sync data into positions for the view. The
 * captain class extends the member class, which extends the member base. Each level's
 * AnalyseServerData stores its own record and passes the nested baseInfo on to a base overload.
 * Each Destroy clears its own fields before calling its base. Push handlers overwrite a cached
 * command, side or result and then raise a parameterless event, so listeners re-read through the
 * getters. The runtime class needs its map model, frame-sync model and team id or index set before
 * Update runs each frame.
 */
using UnityEngine;
using System;

/// <summary>
/// 船长的数据
/// </summary>
public class UnionCompetitionModelTeamCaptain : UnionCompetitionModelTeamMember
{
	/// <summary>
	/// Captain record; while it is null the name and uid getters return empty and 0.
	/// </summary>
	private pb.UnionCompetitionTeamCaptainInfo _unionCompetitionTeamCaptainInfo;
    private pb.EnumUnionCompetitionCaptainCommand _lastCommand;  //船长最后指令（喝止，强制口令）
    private pb.UnionCompetitionCaptainCommandNotify _lastCommandNotify;
	private ulong _nextCommandTime;                     //下一次自动下指令的时间

    /// <summary>
    /// 船长命令改变事件
    /// </summary>
    public event Action OnCaptainCommandChangedEvent;

    /// <summary>
    /// 下一次命令时间改变触发事件
    /// </summary>
    public event Action OnNextCommandTimeChangedEvent;

    /// <summary>
    /// 分析船长服务器数据
    /// </summary>
    public void AnalyseServerData(pb.UnionCompetitionTeamCaptainInfo unionCompetitionTeamCaptainInfo)
	{
		_unionCompetitionTeamCaptainInfo = unionCompetitionTeamCaptainInfo;
		// The null check only guards the baseInfo read: which base overload runs depends on
		// baseInfo's declared type, and it receives null when no record came.
		this.AnalyseServerData(_unionCompetitionTeamCaptainInfo == null ? null : unionCompetitionTeamCaptainInfo.baseInfo);
		if(_unionCompetitionTeamCaptainInfo != null)
		{
			// A null record leaves _lastCommand unchanged and raises no command event.
			ResetLastCaptainCommand(_unionCompetitionTeamCaptainInfo.lastCommand);
		}
	}

    /// <summary>
    /// 重置船长指令
    /// </summary>
    private void ResetLastCaptainCommand(pb.EnumUnionCompetitionCaptainCommand lastCommand)
    {
        // The event fires on every call, even when the command equals the previous one.
        _lastCommand = lastCommand;
        if (OnCaptainCommandChangedEvent != null)
        {
            OnCaptainCommandChangedEvent();
        }
    }

    /// <summary>
    /// 处理联盟竞速船长下指令推送
    /// </summary>
    public void HandleUnionCompetitionCaptainCommandNotify(pb.UnionCompetitionCaptainCommandNotify notifyCommand)
    {
        // The whole message is kept so GetLastCaptainCommandNotify can expose its other fields.
        // The command goes through the shared path so listeners are notified.
        _lastCommandNotify = notifyCommand;
        ResetLastCaptainCommand(notifyCommand.command);
    }

    /// <summary>
    /// 获取船长的指令
    /// </summary>
    public pb.EnumUnionCompetitionCaptainCommand GetLastCaptainCommand()
    {
        return _lastCommand;
    }

    /// <summary>
    /// 获取下指令通知消息
    /// </summary>
    /// <returns></returns>
    public pb.UnionCompetitionCaptainCommandNotify GetLastCaptainCommandNotify()
    {
        return _lastCommandNotify;
    }

	/// <summary>
	/// 船长名字
	/// </summary>
	/// <returns>The name.</returns>
	public string GetCaptainName()
	{
		// Returns empty only when no captain record is cached; otherwise it reads baseInfo.name
		// with no further check.
		return _unionCompetitionTeamCaptainInfo == null ? string.Empty : _unionCompetitionTeamCaptainInfo.baseInfo.name;
	}

	/// <summary>
	/// 船长Uid
	/// </summary>
	/// <returns>The uid.</returns>
	public uint GetCaptainUid()
	{
		return _unionCompetitionTeamCaptainInfo == null ? 0 : _unionCompetitionTeamCaptainInfo.baseInfo.uid;
	}

	/// <summary>
	/// Raises the event on every call, whether or not the value changed.
	/// </summary>
	public void SetNextCommandTime(ulong nextCommandTime)
	{
		_nextCommandTime = nextCommandTime;
		if(OnNextCommandTimeChangedEvent != null)
		{
			OnNextCommandTimeChangedEvent();
		}
	}

	public ulong GetNextCommandTime()
	{
		return _nextCommandTime;
	}

	/// <summary>
	/// Clears the command, the timer and, through the base, the operation result, but keeps the
	/// cached records and the last notify message; no event is raised, so listeners must re-read on
	/// their own.
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		_lastCommand = pb.EnumUnionCompetitionCaptainCommand.CaptainCommandNone;
		_nextCommandTime = 0;
	}

	/// <summary>
	/// Only the records are dropped here; _lastCommand and _nextCommandTime keep their values until
	/// Reset.
	/// </summary>
	public override void Destroy ()
	{
		_unionCompetitionTeamCaptainInfo = null;
        _lastCommandNotify = null;
		base.Destroy();
	}
}

/// <summary>
/// 船员的数据
/// </summary>
public class UnionCompetitionModelTeamMember : UnionCompetitionModelTeamMemberBase
{
	/// <summary>
	/// Member record; its side field is changed in place by switch-side pushes.
	/// </summary>
	private pb.UnionCompetitionTeamMemberInfo _unionCompetitionTeamMemberInfo;
	private pb.EnumUnionCompetitionMemberOperationResult _lastOperationResult;

	/// <summary>
	/// 成员数据发生变化的事件
	/// </summary>
	public event Action OnMemberModelChangedEvent;

	/// <summary>
	/// 成员操作结果的事件
	/// </summary>
	public event Action OnMemberOperationResultChangedEvent;

    /// <summary>
    /// 成员位置发生变化的事件
    /// </summary>
    public event Action OnMemberSideChangedEvent;

	/// <summary>
	/// 分析船员服务器数据
	/// </summary>
	public void AnalyseServerData(pb.UnionCompetitionTeamMemberInfo unionCompetitionTeamMemberInfo)
	{
		_unionCompetitionTeamMemberInfo = unionCompetitionTeamMemberInfo;
		// Unlike the captain overload, this reads baseInfo without a null check, so the record
		// passed in must not be null.
		this.AnalyseServerData(unionCompetitionTeamMemberInfo.baseInfo);
		if(OnMemberModelChangedEvent != null)
		{
			OnMemberModelChangedEvent();
		}
	}

    /// <summary>
    /// 处理船员切换位置推送
    /// </summary>
    public void HandleUnionCompetitionSwitchSideNotify(pb.UnionCompetitionSwitchSideNotify notify)
    {
        // The new side is stored only if a record exists, but the event fires either way; without
        // a record, listeners then read ShipSideNone.
        if (_unionCompetitionTeamMemberInfo != null)
        {
            _unionCompetitionTeamMemberInfo.side = notify.side;
        }
        if (OnMemberSideChangedEvent != null)
        {
            OnMemberSideChangedEvent();
        }
    }

    /// <summary>
    /// 处理船员收到的接收口令结果推送
    /// </summary>
    public void HandleUnionCompetitionMemberOperationNotify(pb.UnionCompetitionMemberOperationResult notifyResult)
    {
        _lastOperationResult = notifyResult.result;
        if (OnMemberOperationResultChangedEvent != null)
        {
            OnMemberOperationResultChangedEvent();
        }
    }

	/// <summary>
	/// 收到的完成口令(船员) Local操作，需要立刻推送(口令/喝止) 正确的结果
	/// </summary>
	/// <param name="correct">If set to<c>true</c> correct.</param>
	public void HandleUnionCompetitionMemberOperationResult(bool correct)
	{
		// A local result is shown at once without waiting for the server; a later operation push
		// overwrites it.
		this._lastOperationResult = correct ? pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultCorrect : pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultWrong;
		if(OnMemberOperationResultChangedEvent != null)
		{
			OnMemberOperationResultChangedEvent();
		}
	}

	/// <summary>
	/// Unlike Reset, this clearing raises the result event, so the view updates.
	/// </summary>
	public void ResetOperationResult()
	{
		this._lastOperationResult = pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultNone;
		if(OnMemberOperationResultChangedEvent != null)
		{
			OnMemberOperationResultChangedEvent();
		}
	}

	/// <summary>
	/// 船员的船位置
	/// </summary>
	/// <returns>The side.</returns>
	public pb.EnumUnionCompetitionShipSide GetSide()
	{
		return _unionCompetitionTeamMemberInfo == null ? pb.EnumUnionCompetitionShipSide.ShipSideNone : _unionCompetitionTeamMemberInfo.side;
	}

	/// <summary>
	/// 船员的名字
	/// </summary>
	/// <returns>The member name.</returns>
	public string GetMemberName()
	{
		return _unionCompetitionTeamMemberInfo != null && _unionCompetitionTeamMemberInfo.baseInfo != null ? _unionCompetitionTeamMemberInfo.baseInfo.name : string.Empty;
	}

	/// <summary>
	/// 船员的Uid
	/// </summary>
	/// <returns>The member uid.</returns>
	public uint GetMemberUid()
	{
		return _unionCompetitionTeamMemberInfo != null && _unionCompetitionTeamMemberInfo.baseInfo != null ? _unionCompetitionTeamMemberInfo.baseInfo.uid : 0;
	}

	/// <summary>
	/// 船员船位置
	/// </summary>
	/// <returns>The member side.</returns>
	public pb.EnumUnionCompetitionShipSide GetMemberSide()
	{
		// Returns ShipSideNone when baseInfo is missing even if a side is stored; GetSide checks
		// only the record.
		return _unionCompetitionTeamMemberInfo != null && _unionCompetitionTeamMemberInfo.baseInfo != null ? _unionCompetitionTeamMemberInfo.side : pb.EnumUnionCompetitionShipSide.ShipSideNone;
	}

	/// <summary>
	/// 成员最近口令结果
	/// </summary>
	/// <returns>The member last operation result.</returns>
	public pb.EnumUnionCompetitionMemberOperationResult GetMemberLastOperationResult()
	{
		return _lastOperationResult;
	}

	/// <summary>
	/// Clears the result without notifying listeners.
	/// </summary>
	public virtual void Reset()
	{
		this._lastOperationResult = pb.EnumUnionCompetitionMemberOperationResult.MemberOperationResultNone;
	}

	public override void Destroy ()
	{
		_unionCompetitionTeamMemberInfo = null;
		base.Destroy();
	}
}

/// <summary>
/// 联盟竞速船员 船长基类数据
/// </summary>
public class UnionCompetitionModelTeamMemberBase : ModelDataStorer
{
	/// <summary>
	/// Shared identity record; GetUid returns 0 while it is null.
	/// </summary>
	private pb.UnionCompetitionTeamMemberBaseInfo _unionCompetitionTeamMemberBaseInfo;

	/// <summary>
	/// 分析服务器船员船长的数据
	/// </summary>
	public   void AnalyseServerData(pb.UnionCompetitionTeamMemberBaseInfo unionCompetitionTeamMemberBaseInfo)
	{
		_unionCompetitionTeamMemberBaseInfo = unionCompetitionTeamMemberBaseInfo;
	}

	/// <summary>
	/// 船员船长的Uid
	/// </summary>
	/// <returns>The uid.</returns>
	public uint GetUid()
	{
		return _unionCompetitionTeamMemberBaseInfo == null ? 0 : _unionCompetitionTeamMemberBaseInfo.uid;
	}

	/// <summary>
	/// Called last in the Destroy chain, after the derived classes have cleared their own records.
	/// </summary>
	public virtual void Destroy ()
	{
		_unionCompetitionTeamMemberBaseInfo = null;
	}
}

/// <summary>
/// 联盟竞速队伍实时信息
/// </summary>
public class UnionCompetitionModelTeamRuntimeInfo : ModelDataStorer
{
    /// <summary>
    /// Supplies the grid lookup, grid state, finish-line test and start point that Update uses.
    /// </summary>
    private UnionCompetitionModelMap _mapModel;
    private UnionCompetitionFrameSync _frameSyncModel;
    private uint _teamId;
    /// <summary>
    /// Last speed reported, so OnSpeedChangedEvent fires only when the frame-sync speed differs.
    /// </summary>
    private long _currentSpeed;
    private int _teamIndex;
    /// <summary>
    /// True once the frame-sync model has a runtime for this team; false while the start-point
    /// fallback is used.
    /// </summary>
    private bool _synchronizing;    // 是否与服务器完成同步
    /// <summary>
    /// Fallback runtime built from the start point before server data exists; it is rebuilt lazily
    /// after the team id or index changes.
    /// </summary>
    private UnionCompetitionFrameTeamRuntime _simRuntimeOnInit;
    private bool _simulateRunning;
    /// <summary>
    /// Private copy of the server's forward data that is advanced between server frames.
    /// </summary>
    private UnionCompetitionFrameTeamRuntime.SimulateForwardData _forwardData;
    /// <summary>
    /// Time of the last simulated step, on the same clock as ElapsedMilliseconds and
    /// LastUpdateTick.
    /// </summary>
    private long _lastSimulateMilli;
    /// <summary>
    /// Position last sent to the runtime listener; it is written only when a listener is attached.
    /// </summary>
    private long runtimeXCache;
    private long runtimeYCache;

    public UnionCompetitionModelTeamRuntimeInfo()
    {
        _simulateRunning = true;
    }

    /// <summary>
    /// Arguments are x, y, rotation and speed.
    /// </summary>
    public event Action<long, long, long, long> OnRunTimeInfoChangedEvent;
    public event Action<long> OnSpeedChangedEvent;

    public bool SimulateRunning
    {
        get
        {
            return _simulateRunning;
        }
        set
        {
            _simulateRunning = value;
        }
    }

    public void Update()
    {
        // _frameSyncModel must be set first; Update does not check it for null.
        UnionCompetitionFrameTeamRuntime fsRt = _frameSyncModel.GetTeamRuntime(_teamId);
        if (fsRt != null)
        {
            _synchronizing = true;
            long lastUpdateDa = fsRt.GetTickSinceLastUpdate();
            // Extrapolates only while the last server update is at most 2000 ticks old, as counted
            // by GetTickSinceLastUpdate; older data stops the simulation.
            if (lastUpdateDa <= 2000)
            {
                // Do simulating.
                if (_forwardData == null)
                {
                    _forwardData = new UnionCompetitionFrameTeamRuntime.SimulateForwardData(false);
                    _forwardData.CopyFrom(fsRt.ForwardData);
                    _lastSimulateMilli = fsRt.ForwardData.LastUpdateTick;
                }
                // When the server has moved to a new frame index, the local copy is reset to the
                // authoritative data and the step clock restarts at that update's tick, which
                // discards the extrapolated drift.
                if (!fsRt.ForwardData.IsFrameIndexEqual(_forwardData))
                {
                    _forwardData.CopyFrom(fsRt.ForwardData);
                    _lastSimulateMilli = fsRt.ForwardData.LastUpdateTick;
                }
                // Each step covers only the time since the previous one. For example, with
                // _lastSimulateMilli 1000 and currentMilli 1033, the copy advances 33 and the next
                // step starts from 1033.
                long currentMilli = fsRt.ForwardData.ElapsedMilliseconds();
                fsRt.SimulateForward(_forwardData, currentMilli - _lastSimulateMilli, _mapModel.TryGetGridIndexByLongValue, _mapModel.GetGridState, _mapModel.ReachFinishLine);
                _lastSimulateMilli = currentMilli;
                SimulateRunning = true;
                if (OnRunTimeInfoChangedEvent != null)
                {
                    runtimeXCache = _forwardData.x;
                    runtimeYCache = _forwardData.y;
                    OnRunTimeInfoChangedEvent(_forwardData.x, _forwardData.y, _forwardData.rotation, _forwardData.speed);
                }
            }
            else
            {
                // Simulation stops.
                SimulateRunning = fsRt.competitionFinished;
            }
            // The speed check runs in both branches, so speed changes are reported even while
            // extrapolation is stopped.
            if (_currentSpeed != fsRt.Speed)
            {
                _currentSpeed = fsRt.Speed;
                if (OnSpeedChangedEvent != null)
                {
                    OnSpeedChangedEvent(_currentSpeed);
                }
            }
        }
        else
        {
            if (_simRuntimeOnInit == null)
            {
                // Built once from the team index and the map's start point, then reused on every
                // frame until server data arrives.
                _simRuntimeOnInit = UnionCompetitionFrameTeamRuntime.CreateFromProto((uint)_teamIndex, _mapModel.GetStartPoint());
            }
            if (OnRunTimeInfoChangedEvent != null)
            {
                runtimeXCache = _simRuntimeOnInit.x;
                runtimeYCache = _simRuntimeOnInit.y;
                OnRunTimeInfoChangedEvent(_simRuntimeOnInit.x, _simRuntimeOnInit.y, _simRuntimeOnInit.Rotation, _simRuntimeOnInit.Speed);
            }
            SimulateRunning = true;
            _synchronizing = false;
        }
    }

    /// <summary>
    /// Returns the cached position from the last Update that had a listener, or 0 and 0 before
    /// that.
    /// </summary>
    public void GetCurrentPos(out long x, out long y)
    {
        x = runtimeXCache;
        y = runtimeYCache;
    }

    /// <summary>
    /// Reads the live frame-sync speed, not _currentSpeed.
    /// </summary>
    public long GetCurrentSpeed()
    {
        UnionCompetitionFrameTeamRuntime fsRt = _frameSyncModel.GetTeamRuntime(_teamId);
        return fsRt == null ? 0 : fsRt.Speed;
    }

    /// <summary>
    /// Pushes the server runtime's values, not the extrapolated copy, and does nothing until that
    /// runtime exists.
    /// </summary>
    public void TriggerInfoChangedListener(Action<long, long, long, long> onRunTimeInfoChanged)
    {
        UnionCompetitionFrameTeamRuntime fsRt = _frameSyncModel.GetTeamRuntime(_teamId);
        if (fsRt != null)
        {
            onRunTimeInfoChanged(fsRt.x, fsRt.y, fsRt.Rotation, fsRt.Speed);
        }
    }

    public void TriggerSpeedChangedListener(Action<long> onSpeedChanged)
    {
        UnionCompetitionFrameTeamRuntime fsRt = _frameSyncModel.GetTeamRuntime(_teamId);
        if (fsRt != null)
        {
            onSpeedChanged(GetCurrentSpeed());
        }
    }

	public void SetMapModel(UnionCompetitionModelMap mapModel)
    {
        _mapModel = mapModel;
    }

    public void SetTeamRuntimeModel(UnionCompetitionFrameSync frameSyncModel)
    {
        _frameSyncModel = frameSyncModel;
    }

	/// <summary>
	/// Clearing the fallback makes the next Update rebuild it for the new team.
	/// </summary>
	public void SetTeamId(uint teamId)
    {
        _teamId = teamId;
        _simRuntimeOnInit = null;
    }

	public void SetTeamIndex(int teamIndex)
	{
		_teamIndex = teamIndex;
        _simRuntimeOnInit = null;
    }

	public bool IsSynchronizing()
	{
		return _synchronizing;
	}

	public bool ReachFinishLine()
	{
        // Null-safe on the frame-sync model, unlike Update; returns false when no runtime exists.
        UnionCompetitionFrameTeamRuntime fsRt = _frameSyncModel == null ? null : _frameSyncModel.GetTeamRuntime(_teamId);
		return fsRt == null ? false : fsRt.reachFinishLine;
	}

    /// <summary>
    /// Restarts the simulation state but keeps the models, team id, index and position cache.
    /// </summary>
    public void Reset()
    {
        _currentSpeed = 0;
        _synchronizing = false;
        _simRuntimeOnInit = null;
        _simulateRunning = true;
        _forwardData = null;
        _lastSimulateMilli = 0;
    }

    /// <summary>
    /// Drops both models, so Update must not run again until they are set.
    /// </summary>
    public void Destroy()
    {
        _mapModel = null;
        _frameSyncModel = null;
        if (_simRuntimeOnInit != null)
        {
            _simRuntimeOnInit.Destroy();
            _simRuntimeOnInit = null;
        }
    }
}
