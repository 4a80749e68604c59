/*
 * Keeps the per-frame runtime state of every team in a frame-synchronized race, keyed by team id,
 * and applies player input to it. Teams are registered through InitByProto or JoinOneTeam at the
 * map's start point. The Add/Set input methods change position, rotation and speed only for teams
 * that have not reached the finish line, and each change marks that team's input as changed.
 * ExecuteOneFrame then advances each unfinished team, reports first finishes and collisions to the
 * trigger collector, and clears every input-changed flag. SetCompetitionFinish stops all teams,
 * and Reset destroys and removes them.
 */
using System.Collections.Generic;

public partial class UnionCompetitionFrameContext
{
    private uint _frameIndex;

    public UnionCompetitionFrameContext()
    {
    }

    public uint FrameIndex
    {
        get
        {
            return this._frameIndex;
        }
        set
        {
            this._frameIndex = value;
        }
    }

    /// <summary>
    /// Each team in the proto starts at the map's start point with its own posIndex. A null
    /// arenaInfo leaves the context unchanged. Dictionary.Add throws if two teams share an id or an
    /// id is already registered.
    /// </summary>
    public void InitByProto(pb.UnionCompetitionArenaInfo arenaInfo, UnionCompetitionModelMap mapModel)
    {
        if (arenaInfo != null)
        {
            for (int i = 0; i < arenaInfo.teams.Count; i++)
            {
                this._dicTeamRuntimePos.Add(arenaInfo.teams[i].baseInfo.teamId, UnionCompetitionFrameTeamRuntime.CreateFromProto(arenaInfo.teams[i].posIndex, mapModel.GetStartPoint()));
            }
        }
    }

    /// <summary>
    /// Unlike InitByProto, this ignores team id 0 and ids already present. A repeated join
    /// therefore keeps the existing runtime and its current position.
    /// </summary>
    public void JoinOneTeam(uint teamId, uint posIndex, UnionCompetitionModelMap mapModel)
    {
        if (teamId > 0u && !this._dicTeamRuntimePos.ContainsKey(teamId))
        {
            this._dicTeamRuntimePos.Add(teamId, UnionCompetitionFrameTeamRuntime.CreateFromProto(posIndex, mapModel.GetStartPoint()));
        }
    }

    /// <summary>
    /// An unregistered team reads as FrameActionTypeNone rather than failing.
    /// </summary>
    public pb.UnionCompetitionFSyncActionType GetLatestCaptainCommand(uint teamId)
    {
        return (!this._dicTeamRuntimePos.ContainsKey(teamId)) ? pb.UnionCompetitionFSyncActionType.FrameActionTypeNone : this._dicTeamRuntimePos[teamId].GetLatestCaptainCommand();
    }

    public void SetLatestCaptainCommand(uint teamId, pb.UnionCompetitionFSyncActionType command)
    {
        UnionCompetitionFrameTeamRuntime teamRuntime = this.GetTeamRuntime(teamId);
        if (teamRuntime != null)
        {
            teamRuntime.SetLatestCaptainCommand(command);
        }
    }

    private UnionCompetitionFrameTeamRuntime EnsureTeamRuntime(uint teamId)
    {
        UnionCompetitionFrameTeamRuntime result;
        if (!this._dicTeamRuntimePos.ContainsKey(teamId))
        {
            UnionCompetitionFrameTeamRuntime unionCompetitionFrameTeamRuntime = new UnionCompetitionFrameTeamRuntime();
            this._dicTeamRuntimePos.Add(teamId, unionCompetitionFrameTeamRuntime);
            result = unionCompetitionFrameTeamRuntime;
        }
        else
        {
            result = this._dicTeamRuntimePos[teamId];
        }
        return result;
    }

    /// <summary>
    /// Deltas are signed, so a team can move either way. For example, x = 100 with xDelta = -30
    /// gives x = 70.
    /// </summary>
    public void AddRuntimePos(uint teamId, long xDelta, long yDelta)
    {
        UnionCompetitionFrameTeamRuntime teamRuntime = this.GetTeamRuntime(teamId);
        if (teamRuntime != null && !teamRuntime.reachFinishLine)
        {
            teamRuntime.x += xDelta;
            teamRuntime.y += yDelta;
            teamRuntime.SetInputChanged(true);
        }
    }

    /// <summary>
    /// Absolute placement, unlike AddRuntimePos. It still has no effect once the team has crossed
    /// the finish line.
    /// </summary>
    public void SetRuntimePos(uint teamId, uint x, uint y)
    {
        UnionCompetitionFrameTeamRuntime teamRuntime = this.GetTeamRuntime(teamId);
        if (teamRuntime != null && !teamRuntime.reachFinishLine)
        {
            teamRuntime.x = x;
            teamRuntime.y = y;
            teamRuntime.SetInputChanged(true);
        }
    }

    /// <summary>
    /// Turning only applies while the team is moving (Speed not 0). The summed angle is passed
    /// through RectifyRotation before it is stored.
    /// </summary>
    public void AddRuntimeRotation(uint teamId, int rotationAddition)
    {
        UnionCompetitionFrameTeamRuntime teamRuntime = this.GetTeamRuntime(teamId);
        if (teamRuntime != null && !teamRuntime.reachFinishLine && teamRuntime.Speed != 0L)
        {
            teamRuntime.Rotation = UnionCompetitionFrameUtil.RectifyRotation(teamRuntime.Rotation + rotationAddition);
            teamRuntime.SetInputChanged(true);
        }
    }

    public void SetRuntimeRotation(uint teamId, int rotation)
    {
        UnionCompetitionFrameTeamRuntime teamRuntime = this.GetTeamRuntime(teamId);
        if (teamRuntime != null && !teamRuntime.reachFinishLine)
        {
            teamRuntime.Rotation = rotation;
            teamRuntime.SetInputChanged(true);
        }
    }

    /// <summary>
    /// A stopped team ignores negative additions. With speed 0, an addition of -5 is skipped, but
    /// an addition of 5 is applied and the result is passed through RectifySpeed.
    /// </summary>
    public void AddRuntimeSpeed(uint teamId, long speedAddition)
    {
        UnionCompetitionFrameTeamRuntime teamRuntime = this.GetTeamRuntime(teamId);
        if (teamRuntime != null && !teamRuntime.reachFinishLine && (speedAddition > 0L || teamRuntime.Speed != 0L))
        {
            teamRuntime.Speed = UnionCompetitionFrameUtil.RectifySpeed(teamRuntime.Speed = teamRuntime.Speed + speedAddition);
            teamRuntime.SetInputChanged(true);
        }
    }

    /// <summary>
    /// Bypasses both the moving check and RectifySpeed, so the caller is responsible for the
    /// value's range.
    /// </summary>
    public void SetRuntimeSpeed(uint teamId, long speed)
    {
        UnionCompetitionFrameTeamRuntime teamRuntime = this.GetTeamRuntime(teamId);
        if (teamRuntime != null && !teamRuntime.reachFinishLine)
        {
            teamRuntime.Speed = speed;
            teamRuntime.SetInputChanged(true);
        }
    }

    /// <summary>
    /// Teams that have already finished keep their speed.
    /// </summary>
    public void ZeroAllTeamRuntimeSpeed()
    {
        foreach (KeyValuePair<uint, UnionCompetitionFrameTeamRuntime> keyValuePair in this._dicTeamRuntimePos)
        {
            if (!keyValuePair.Value.reachFinishLine)
            {
                keyValuePair.Value.Speed = 0L;
                keyValuePair.Value.SetInputChanged(true);
            }
        }
    }

    /// <summary>
    /// The frame index is copied onto the new context after construction.
    /// </summary>
    public UnionCompetitionFrameContext Copy()
    {
        UnionCompetitionFrameContext result = new UnionCompetitionFrameContext(this._dicTeamRuntimePos);
        result.FrameIndex = this.FrameIndex;
        return result;
    }

    /// <summary>
    /// Teams marked competition-finished are skipped but still have their input flag cleared. The
    /// collector receives at most one finish trigger and one collide trigger per team per frame,
    /// based on that team's flags after it steps.
    /// </summary>
    public void ExecuteOneFrame(uint frameIndex, UnionCompetitionFrameTeamRuntime.TryGetGridIndexDelegate tryGetGridIndexFunc, UnionCompetitionFrameTeamRuntime.GetGridStateDelegate getGridStateFunc, UnionCompetitionFrameTeamRuntime.ReachFinishLineDelegate reachFinishLineDelegateFunc, UnionCompetitionFrameTriggerCollector triggerCollector)
    {
        foreach (KeyValuePair<uint, UnionCompetitionFrameTeamRuntime> keyValuePair in this._dicTeamRuntimePos)
        {
            UnionCompetitionFrameTeamRuntime value = keyValuePair.Value;
            if (!value.competitionFinished)
            {
                value.ExecuteOneFrame(frameIndex, tryGetGridIndexFunc, getGridStateFunc, reachFinishLineDelegateFunc, triggerCollector);
                if (value.firstReachFinishLine)
                {
                    triggerCollector.AddReachFinishLineTrigger(keyValuePair.Key);
                }
                if (value.collide)
                {
                    triggerCollector.AddCollideTrigger(keyValuePair.Key);
                }
            }
            // The flag is reset for every team, so next frame's inputs start from an unchanged
            // state.
            value.SetInputChanged(false);
        }
    }

    /// <summary>
    /// Returns null for unknown ids, so every setter silently ignores teams that were never
    /// registered.
    /// </summary>
    public UnionCompetitionFrameTeamRuntime GetTeamRuntime(uint teamId)
    {
        return (!this._dicTeamRuntimePos.ContainsKey(teamId)) ? null : this._dicTeamRuntimePos[teamId];
    }

    /// <summary>
    /// Passing false only stores the flag. Teams already marked finished are not unmarked.
    /// </summary>
    public void SetCompetitionFinish(bool competitionFinish)
    {
        this._competitionFinish = competitionFinish;
        if (this._competitionFinish)
        {
            foreach (KeyValuePair<uint, UnionCompetitionFrameTeamRuntime> keyValuePair in this._dicTeamRuntimePos)
            {
                UnionCompetitionFrameTeamRuntime value = keyValuePair.Value;
                value.SetCompetitionFinished();
            }
        }
    }

    /// <summary>
    /// Each runtime is destroyed before the dictionary is cleared. Afterwards, teams must be
    /// registered again before input or frames affect them.
    /// </summary>
    public void Reset()
    {
        foreach (KeyValuePair<uint, UnionCompetitionFrameTeamRuntime> keyValuePair in this._dicTeamRuntimePos)
        {
            keyValuePair.Value.Destroy();
        }
        this._dicTeamRuntimePos.Clear();
    }

    private bool _competitionFinish;

    private Dictionary<uint, UnionCompetitionFrameTeamRuntime> _dicTeamRuntimePos = new Dictionary<uint, UnionCompetitionFrameTeamRuntime>();
}
