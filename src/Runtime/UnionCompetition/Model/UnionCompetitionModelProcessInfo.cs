/*
 * Holds the latest round process info from the server and announces each update through
 * OnRoundProcessInfoChangedEvent. It derives timings from that info against the server clock of
 * the timer passed to Initialize.
 */
using System;
using System.Collections;

public class UnionCompetitionModelProcessInfo
{
    private pb.UnionCompetitionRoundProcessInfo _unionCompetitionRoundProcessInfo;
    private UnionCompetitionModelTimer _modelTimer;
    
    public event Action OnRoundProcessInfoChangedEvent;

    public UnionCompetitionModelProcessInfo()
    {
        
    }

    /// <summary>
    /// Replaces the stored info and then raises the event, so subscribers read the new values.
    /// </summary>
    public void AnalyseServerData(pb.UnionCompetitionRoundProcessInfo unionCompetitionRoundProcessInfo)
    {
        _unionCompetitionRoundProcessInfo = unionCompetitionRoundProcessInfo;
        if (OnRoundProcessInfoChangedEvent != null)
        {
            OnRoundProcessInfoChangedEvent();
        }
    }

    public pb.EnumUnionCompetitionRoundType GetCompetitionRoundType()
    {
        // Falls back to enum value 0 until server data has arrived.
        return _unionCompetitionRoundProcessInfo != null ? _unionCompetitionRoundProcessInfo.roundType : 0;
    }

    public pb.EnumUnionCompetitionRoundScheduleType GetCompetitionRoundScheduleType()
    {
        return _unionCompetitionRoundProcessInfo != null ? _unionCompetitionRoundProcessInfo.roundScheduleType : 0;
    }

    /// <summary>
    /// Milliseconds from the current server time until timeEndAt, or -1 before any server data.
    /// </summary>
    public long GetTimeRemainsBeforeNextState()
    {
        return _unionCompetitionRoundProcessInfo != null ? 
            (int) (_unionCompetitionRoundProcessInfo.timeEndAt - _modelTimer.GetCurrentServerMilli()) : -1;
    }

    public long GetTimeRemainsElapsedCurrentState()
    {
        return _unionCompetitionRoundProcessInfo != null ? 
            (int) (_modelTimer.GetCurrentServerMilli() - _unionCompetitionRoundProcessInfo.timeStartAt) : -1;
    }

    public long GetTimeEndAt()
    {
        return _unionCompetitionRoundProcessInfo != null ? (long) _unionCompetitionRoundProcessInfo.timeEndAt : -1;
    }

    /// <summary>
    /// Only stores the timer and reports success at once; the timing getters need the timer set
    /// before use.
    /// </summary>
    public IEnumerator Initialize(UnionCompetitionModelTimer modelTimer, Action<bool> onInitializeResult)
    {
        _modelTimer = modelTimer;
        onInitializeResult(true);
        yield break;
    }

}
