/*
 * Replays server frame-sync actions in order to advance a team race simulation. It keeps one live
 * runtime context and, every RuntimeCacheUnit frames, a copied snapshot of it. Initialize stores
 * the frame-sync manager, map model and team data and seeds the live context from _initContext.
 * CalcFrameAuto or CalcFrameTo then pulls frames one at a time from the manager, applies each
 * action to the live context, steps the simulation with the map callbacks and raises the collected
 * triggers as public events. Per-team member operation results are kept only for teams registered
 * through AddTeamMemberOperationResultMonitor, and a finish action freezes the simulation at its
 * frame until Reset.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 公会竞速前后救护帧同步处理逻辑
/// </summary>
public class UnionCompetitionFrameSync
{
    #region Define

    /// <summary>
    /// 缓存单元，75帧，即3秒
    /// </summary>
    private const int RuntimeCacheUnit = 75;

    #endregion

    #region Fields

    /// <summary>
    /// 总模型
    /// </summary>
    private UnionCompetitionModelMap _unionCompetitionModelMap;

    /// <summary>
    /// 全部队伍数据
    /// </summary>
    private Dictionary<uint, pb.UnionCompetitionTeamInfo> _dicTeams = new Dictionary<uint, pb.UnionCompetitionTeamInfo>();

    /// <summary>
    /// 初始化前上下文
    /// </summary>
    private UnionCompetitionFrameContext _initContext = new UnionCompetitionFrameContext();

    /// <summary>
    /// 结算后里程碑上下文集合
    /// key: frame index
    /// value: runtime
    /// </summary>
    private Dictionary<uint, UnionCompetitionFrameContext> _dicRtMilestoneCache = new Dictionary<uint, UnionCompetitionFrameContext>();

    /// <summary>
    /// 帧同步管理器
    /// </summary>
    private FSyncManager _fSyncManager;

    /// <summary>
    /// 总地图模型
    /// </summary>
    private UnionCompetitionModelMap _mapModel;

    /// <summary>
    /// 已经计算的最大帧同步帧索引
    /// </summary>
    private uint _calculatedMaxFrameIndex;

    /// <summary>
    /// 触发收集器
    /// </summary>
    private UnionCompetitionFrameTriggerCollector _triggerCollector = new UnionCompetitionFrameTriggerCollector();

    /// <summary>
    /// 前后救护模式下的运行时状态
    /// </summary>
    private UnionCompetitionFrameContext _runtimeContext = new UnionCompetitionFrameContext();

    /// <summary>
    /// 队伍成员操作结果监视
    /// 主队伍ID -> （操作者ID -> 操作是否正确） 成员集合
    /// </summary>
    private Dictionary<uint, Dictionary<uint, bool>> _dicTeamMemberOperationResult = new Dictionary<uint, Dictionary<uint, bool>>();

    /// <summary>
    /// 是否比赛已经结束
    /// </summary>
    private bool _competitionFinish;

    /// <summary>
    /// 比赛结束帧标记
    /// </summary>
    private uint _competitionFinishAt;

    #endregion

    #region Event

    /// <summary>
    /// 队伍碰撞事件 (teamId, frameIndex)
    /// </summary>
    public event Action<uint, uint> OnTeamCollide;

    /// <summary>
    /// 队伍到达终点事件
    /// </summary>
    public event Action<uint, uint> OnTeamReachFinishLine;

    /// <summary>
    /// 队伍贡献结果发生变化事件（bool -> 是否操作正确）
    /// </summary>
    public event Action<uint, Dictionary<uint, bool>> OnMemberOperationResultChanged;

    /// <summary>
    /// 比赛结束事件
    /// </summary>
    public event Action OnCompetitionFinish;

    #endregion

    /// <summary>
    /// 初始化帧同步逻辑
    /// </summary>
    /// <param name="fSyncManager">帧同步管理器</param>
    /// <param name="mapModel">地图总模型</param>
    /// <param name="initArenaInfo">初始化的场地类型信息</param>
    /// <param name="onInitializeResult">True代表初始化OK，否则初始化FAIL</param>
    /// <returns></returns>
    public IEnumerator Initialize(FSyncManager fSyncManager, pb.UnionCompetitionArenaInfo initArenaInfo, UnionCompetitionModelMap mapModel, Action<bool> onInitializeResult)
    {
        // Initialize must run before CalcFrameAuto or CalcFrameTo, since those use _fSyncManager
        // and _mapModel without null checks.
        _fSyncManager = fSyncManager;
        _mapModel = mapModel;

        for (int i = 0; i < initArenaInfo.teams.Count; i++)
        {
            // Teams are keyed by baseInfo.teamId, so a later entry with the same id replaces an
            // earlier one; each stored entry is the result of ProtocolHelper.Copy rather than the
            // incoming object.
            _dicTeams[initArenaInfo.teams[i].baseInfo.teamId] = ProtocolHelper.Copy(initArenaInfo.teams[i]);
        }

        // The live context is rebuilt from _initContext and the calculated index returns to 0, so
        // the next CalcFrameTo starts again from frame 1.
        _runtimeContext = new UnionCompetitionFrameContext(_initContext);
        _calculatedMaxFrameIndex = 0;

        // The coroutine finishes in its first step, and the callback is only ever given true here.
        onInitializeResult(true);

        yield break;
    }

    /// <summary>
    /// 获取队伍动态信息
    /// </summary>
    /// <param name="teamId">主队伍ID</param>
    public UnionCompetitionFrameTeamRuntime GetTeamRuntime(uint teamId)
    {
        // Reads the live context, so the result reflects the last frame that CalcFrameTo computed.
        return _runtimeContext.GetTeamRuntime(teamId);
    }

    #region Frame Trigger Event Handler

    /// <summary>
    /// Clears triggers left from earlier frames, including any gathered while triggers were
    /// disabled, and tags the collector with the frame being computed.
    /// </summary>
    private void EnterFrame(uint frameIndex)
    {
        _triggerCollector.ClearAll();
        _triggerCollector.FrameIndex = frameIndex;
    }

    /// <summary>
    /// Clears the collector after its triggers have fired and sets FrameIndex to 0, a value no
    /// computed frame uses because computation starts at frame 1.
    /// </summary>
    private void ExitFrame(uint frameIndex)
    {
        _triggerCollector.ClearAll();
        _triggerCollector.FrameIndex = 0;
    }

    #endregion

    #region Frame Calculation

    /// <summary>
    /// 自动计算帧
    /// </summary>
    public void CalcFrameAuto()
    {
        // Targets the highest frame the manager has received; a missing frame below that still
        // stops the run early.
        var maxFrameIndex = _fSyncManager.GetMaxReceivedFrameIndex();
        CalcFrameTo(maxFrameIndex);
    }

    /// <summary>
    /// 计算帧
    /// </summary>
    /// <param name="toFrameIndex">计算到指定帧</param>
    /// <param name="triggerEnable">是否处理触发器</param>
    public uint CalcFrameTo(uint toFrameIndex, bool triggerEnable = true)
    {
        // 每次只处理有限的帧数,防止策划一次给比赛开始很长时间的帧导致整个奔溃
        uint frameCalcLimitToFrame = Math.Min(toFrameIndex, _calculatedMaxFrameIndex + 1 + 16384u);

        // Each call resumes just after the last computed frame and handles at most 16385 frames,
        // because the cap is last + 1 + 16384 inclusive; for example, with nothing computed and
        // toFrameIndex 20000 the limit is min(20000, 16385), so frames 1 to 16385 run and the rest
        // wait for the next call.
        for (var frameIndex = _calculatedMaxFrameIndex + 1; frameIndex <= frameCalcLimitToFrame; frameIndex++)
        {
            // 比赛结束后剩余的缓冲帧丢弃
            if (_competitionFinish && frameIndex > _competitionFinishAt)
            {
                // Once the finish frame has been computed, every later call stops here at once, so
                // the return value stays at the finish frame.
                break;
            }

            // With triggerEnable false the frame still advances and member results still update,
            // but the triggers collected for it are never raised as events.
            if (triggerEnable)
            {
                // 进入帧	
                EnterFrame(frameIndex);
            }

            // 获取
            var frame = _fSyncManager.GetFrame(frameIndex);

            // A missing frame ends the run without advancing _calculatedMaxFrameIndex, so the next
            // call retries that same frame and no frame is skipped.
            if (frame != null)
            {
                // 执行操作
                for (int actionIndex = 0; actionIndex < frame.actionList.Count; actionIndex++)
                {
                    // Actions are applied in list order before the simulation step; a finish
                    // action in this list sets _competitionFinish for this same frame, which the
                    // check below relies on.
                    PerformAction(frameIndex, frame.actionList[actionIndex], _runtimeContext, _triggerCollector);
                }

                // True only for the frame that carried the finish action, because
                // PerformCompetitionFinishAction has just recorded this index.
                var isCompetitionFinishFrame = _competitionFinish && _competitionFinishAt == frameIndex;

                // On the finish frame speeds are zeroed instead of stepping the simulation, so no
                // team moves in that frame; every other frame calls ExecuteOneFrame with the map
                // lookups and passes it the trigger collector.
                if (isCompetitionFinishFrame)
                {
                    // 归零全部队伍运行时数据
                    _runtimeContext.ZeroAllTeamRuntimeSpeed();
                }
                else
                {
                    // 计算
                    _runtimeContext.ExecuteOneFrame(frameIndex, 
                        _mapModel.TryGetGridIndexByLongValue, 
                        _mapModel.GetGridState, 
                        _mapModel.ReachFinishLine, 
                        _triggerCollector);
                }

                if (isCompetitionFinishFrame)
                {
                    // Set after the zeroing step, so the context records the finish before any
                    // milestone copy of this frame is taken.
                    _runtimeContext.SetCompetitionFinish(true);
                }

                // 根据里程碑记录状态
                if (frameIndex % RuntimeCacheUnit == 0)
                {
                    // Snapshots are taken only on multiples of 75, for example frames 75 and 150;
                    // frame 0 is never computed, so no snapshot of the starting state is stored
                    // here.
                    _dicRtMilestoneCache[frameIndex] = _runtimeContext.Copy();
                }

                if (triggerEnable)
                {
                    // 执行触发器
                    ExecuteFrameTrigger(frameIndex);

                    // 退出帧
                    ExitFrame(frameIndex);
                }

                // Connection checking stops only after the triggers have run, so
                // OnCompetitionFinish handlers run before it.
                if (isCompetitionFinishFrame)
                {
                    // 比赛结束后将帧检测服务给终止掉
                    _fSyncManager.StopConnectChecking();
                }

                // 记录最后计算的帧索引
                _calculatedMaxFrameIndex = frameIndex;
            }
            else
            {
                // 中断进度，等待后续帧数据
                break;
            }
        }

        // Returns the last computed frame, which can be lower than toFrameIndex when the cap, a
        // missing frame or the finish stopped the loop.
        return _calculatedMaxFrameIndex;
    }

    /// <summary>
    /// 演变帧输入操作
    /// </summary>
    /// <param name="frameIndex">帧索引</param>
    /// <param name="action">操作体</param>
    /// <param name="runtimeContext">版本运行时数据</param>
    /// <param name="triggerCollector">触发器收集器</param>
    private void PerformAction(uint frameIndex, pb.FSyncAction action, UnionCompetitionFrameContext runtimeContext, UnionCompetitionFrameTriggerCollector triggerCollector)
    {
        // param1 carries the member uid and param2 the team id for every action type, while param3
        // is read only for team joins, as the position index.
        var uid = action.param1;
        var teamId = action.param2;

        // Action types not listed here fall through without any effect.
        switch ((pb.UnionCompetitionFSyncActionType)action.actType)
        {
            case pb.UnionCompetitionFSyncActionType.FrameActionTypeTeamJoin:
                PerformTeamJoinAction(uid, teamId, action.param3, _runtimeContext);
                break;
            case pb.UnionCompetitionFSyncActionType.FrameActionTypeMemberOperationCorrect:
                // The effect depends on the team's latest captain command. The result is recorded
                // only for monitored teams and is keyed by uid, so a repeat from the same member
                // overwrites that member's earlier result.
                PerformMemberOperationCorrectAction(uid, teamId, _runtimeContext);
                if (_dicTeamMemberOperationResult.ContainsKey(teamId))
                {
                    _dicTeamMemberOperationResult[teamId][uid] = true;
                    triggerCollector.AddMemberOperationResultTrigger(teamId);
                }
                break;
            case pb.UnionCompetitionFSyncActionType.FrameActionTypeMemberOperationWrong:
                PerformMemberOperationWrongAction(uid, teamId, _runtimeContext);
                if (_dicTeamMemberOperationResult.ContainsKey(teamId))
                {
                    _dicTeamMemberOperationResult[teamId][uid] = false;
                    triggerCollector.AddMemberOperationResultTrigger(teamId);
                }
                break;
            case pb.UnionCompetitionFSyncActionType.FrameActionTypeCaptainCommandSpeedUp:
            case pb.UnionCompetitionFSyncActionType.FrameActionTypeCaptainCommandTurnLeft:
            case pb.UnionCompetitionFSyncActionType.FrameActionTypeCaptainCommandTurnRight:
                // A new captain command starts a new round: the team's monitored results are
                // emptied, and the change is still reported.
                PerformCaptainCommandAction(uid, teamId, _runtimeContext, (pb.UnionCompetitionFSyncActionType)action.actType);
                if (_dicTeamMemberOperationResult.ContainsKey(teamId))
                {
                    _dicTeamMemberOperationResult[teamId].Clear();
                    triggerCollector.AddMemberOperationResultTrigger(teamId);
                }
                break;
            case pb.UnionCompetitionFSyncActionType.FrameActionTypeMemberInsufficient:
                // A shortage of members sets the team's speed to 0, while the sufficient case has
                // no effect here.
                PerformMemberInsufficientAction(uid, teamId, _runtimeContext);
                break;
            case pb.UnionCompetitionFSyncActionType.FrameActionTypeMemberSufficient:
                PerformMemberSufficientAction(uid, teamId, _runtimeContext);
                break;
            case pb.UnionCompetitionFSyncActionType.FrameActionTypeCompetitionFinish:
                // Marks this frame as the last one CalcFrameTo will compute and queues the finish
                // trigger for it.
                PerformCompetitionFinishAction(frameIndex, uid, teamId, _runtimeContext);
                triggerCollector.AddCompetitionFinishTrigger();
                break;
        }
    }

    /// <summary>
    /// 演变比赛结束事件
    /// </summary>
    /// <param name="frameIndex">帧索引</param>
    /// <param name="uid">个人UID</param>
    /// <param name="teamId">队伍ID</param>
    /// <param name="runtimeContext">版本运行时数据</param>
    private void PerformCompetitionFinishAction(uint frameIndex, uint uid, uint teamId, UnionCompetitionFrameContext runtimeContext)
    {
        // Once these are set, CalcFrameTo computes no frame after frameIndex until Reset clears
        // the flag.
        _competitionFinish = true;
        _competitionFinishAt = frameIndex;
    }

    /// <summary>
    /// 演变队伍队员加入操作
    /// </summary>
    /// <param name="uid">队员个人ID</param>
    /// <param name="teamId">队伍ID</param>
    /// <param name="posIndex">队伍位置索引</param>
    /// <param name="runtimeContext">版本运行时数据</param>
    private void PerformTeamJoinAction(uint uid, uint teamId, uint posIndex, UnionCompetitionFrameContext runtimeContext)
    {
        runtimeContext.JoinOneTeam(teamId, posIndex, _mapModel);
    }

    /// <summary>
    /// 演变队员数量满足事件
    /// </summary>
    /// <param name="uid">队员个人ID</param>
    /// <param name="teamId">队伍ID</param>
    /// <param name="context">版本运行时数据</param>
    private void PerformMemberSufficientAction(uint uid, uint teamId, UnionCompetitionFrameContext context)
    {
        // ----- 目前无需额外处理 -----
    }

    /// <summary>
    /// 演变队员数量不足的事件
    /// </summary>
    /// <param name="uid">队员个人ID</param>
    /// <param name="teamId">队伍ID</param>
    /// <param name="context">版本运行时数据</param>
    private void PerformMemberInsufficientAction(uint uid, uint teamId, UnionCompetitionFrameContext context)
    {
        // 人员不足归零速度
        context.SetRuntimeSpeed(teamId, 0);
    }

    /// <summary>
    /// 演变队员队长操作
    /// </summary>
    /// <param name="uid">队员个人ID</param>
    /// <param name="teamId">队伍ID</param>
    /// <param name="context">版本运行时数据</param>
    /// <param name="command">队长命令</param>
    private void PerformCaptainCommandAction(uint uid, uint teamId, UnionCompetitionFrameContext context, pb.UnionCompetitionFSyncActionType command)
    {
        // Later correct or wrong member operations are judged against this stored command until
        // another captain command replaces it.
        context.SetLatestCaptainCommand(teamId, command);
    }

    /// <summary>
    /// 演变队员操作正确
    /// </summary>
    /// <param name="uid">队员个人ID</param>
    /// <param name="teamId">队伍ID</param>
    /// <param name="context">版本运行时数据</param>
    private void PerformMemberOperationCorrectAction(uint uid, uint teamId, UnionCompetitionFrameContext context)
    {
        // Example: after TurnLeft, each correct member operation adds 45 to the rotation, so three
        // correct members turn the team by 135; a command outside the three cases changes nothing.
        var command = context.GetLatestCaptainCommand(teamId);
        switch (command)
        {
            case pb.UnionCompetitionFSyncActionType.FrameActionTypeCaptainCommandSpeedUp:
                context.AddRuntimeSpeed(teamId, UnionCompetitionFrameConst.SpeedUpUnit);
                break;
            case pb.UnionCompetitionFSyncActionType.FrameActionTypeCaptainCommandTurnLeft:
                context.AddRuntimeRotation(teamId, 45);
                break;
            case pb.UnionCompetitionFSyncActionType.FrameActionTypeCaptainCommandTurnRight:
                context.AddRuntimeRotation(teamId, -45);
                break;
        }
    }

    /// <summary>
    /// 演变队员操作错误
    /// </summary>
    /// <param name="uid">队员个人ID</param>
    /// <param name="teamId">队伍ID</param>
    /// <param name="context">版本运行时数据</param>
    private void PerformMemberOperationWrongAction(uint uid, uint teamId, UnionCompetitionFrameContext context)
    {
        // Only a wrong speed-up has an effect, adding SpeedDownUnit to the speed; wrong turns
        // leave the rotation as it is.
        var command = context.GetLatestCaptainCommand(teamId);
        switch (command)
        {
            case pb.UnionCompetitionFSyncActionType.FrameActionTypeCaptainCommandSpeedUp:
                context.AddRuntimeSpeed(teamId, UnionCompetitionFrameConst.SpeedDownUnit);
                break;
            case pb.UnionCompetitionFSyncActionType.FrameActionTypeCaptainCommandTurnLeft:
                // 方向错误目前没有添加处理逻辑
                break;
            case pb.UnionCompetitionFSyncActionType.FrameActionTypeCaptainCommandTurnRight:
                // 方向错误目前没有添加处理逻辑
                break;
        }
    }

    /// <summary>
    /// 执行帧触发器
    /// </summary>
    /// <param name="frameIndex">帧索引</param>
    private void ExecuteFrameTrigger(uint frameIndex)
    {
        // Runs each collected trigger through PerformFrameTrigger, so events fire after the
        // frame's actions and simulation step.
        _triggerCollector.LoopAllTriggerDo(trigger => { PerformFrameTrigger(frameIndex, trigger); });
    }

    /// <summary>
    /// 执行帧触发器
    /// </summary>
    /// <param name="frameIndex">帧索引</param>
    /// <param name="trigger">触发器</param>
    private void PerformFrameTrigger(uint frameIndex, UnionCompetitionFrameTrigger trigger)
    {
        // Collide and finish-line events pass param1 as the team id, along with the frame index.
        switch (trigger.triggerType)
        {
            case UnionCompetitionFrameTrigger.TriggerType.Collide:
                OnTeamCollide?.Invoke(trigger.param1, frameIndex);
                break;
            case UnionCompetitionFrameTrigger.TriggerType.ReachFinishLine:
                OnTeamReachFinishLine?.Invoke(trigger.param1, frameIndex);
                break;
            case UnionCompetitionFrameTrigger.TriggerType.MemberOperationResultChanged:
                // The lookup relies on the team being monitored, which holds because PerformAction
                // adds this trigger only for teams in the dictionary; handlers receive the live
                // dictionary, which a later captain command clears.
                OnMemberOperationResultChanged?.Invoke(trigger.param1, _dicTeamMemberOperationResult[trigger.param1]);
                break;
            case UnionCompetitionFrameTrigger.TriggerType.CompetitionFinish:
                OnCompetitionFinish?.Invoke();
                break;
        }
    }

    #endregion

    #region Other Function

    /// <summary>
    /// 添加队伍队员操作监控
    /// </summary>
    /// <param name="teamId">队伍ID</param>
    public void AddTeamMemberOperationResultMonitor(uint teamId)
    {
        // Registering twice keeps the existing results. Only registered teams get results recorded
        // and MemberOperationResultChanged events.
        if (!_dicTeamMemberOperationResult.ContainsKey(teamId))
        {
            _dicTeamMemberOperationResult[teamId] = new Dictionary<uint, bool>();
        }
    }

    #endregion

    #region Main Control

    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        // Returns to the state before Initialize, except that _fSyncManager and _mapModel stay
        // assigned; the manager is reset as well when one is present.
        _dicTeams.Clear();
        _initContext.Reset();

        foreach (var kv in _dicRtMilestoneCache)
        {
            // Each snapshot is reset before the cache is emptied.
            kv.Value.Reset();
        }
        _dicRtMilestoneCache.Clear();

        if (_fSyncManager != null)
        {
            _fSyncManager.Reset();
        }

        _calculatedMaxFrameIndex = 0;
        _triggerCollector.Reset();
        _runtimeContext.Reset();

        foreach (var pair in _dicTeamMemberOperationResult)
        {
            pair.Value.Clear();
        }

        // Monitors are removed here, so AddTeamMemberOperationResultMonitor must be called again
        // after a reset.
        _dicTeamMemberOperationResult.Clear();
        // _competitionFinishAt is left as it is, since it is read only while _competitionFinish is
        // true.
        _competitionFinish = false;
    }

    /// <summary>
    /// 销毁
    /// </summary>
    public void Destroy()
    {
        Reset();
    }

    /// <summary>
    /// 启动
    /// </summary>
    public void Start()
    {
        // Does nothing before Initialize has supplied a manager.
        if (_fSyncManager != null)
        {
            _fSyncManager.Start();
        }
    }

    #endregion
}
