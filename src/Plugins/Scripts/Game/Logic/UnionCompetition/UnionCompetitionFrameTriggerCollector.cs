/*
 * Collects the trigger events raised during a frame and recycles trigger objects through pools
 * kept per type. Each Add method takes a pooled or new trigger of its type, sets the team id and
 * appends it to the current list. LoopAllTriggerDo hands every current trigger to a callback, and
 * ClearAll returns them to their pools. Reset drops both the current triggers and the pools.
 */
using System;
using System.Collections.Generic;


public class UnionCompetitionFrameTriggerCollector
{
    private List<UnionCompetitionFrameTrigger> _triggerList = new List<UnionCompetitionFrameTrigger>();

    /// <summary>
    /// Pools of spent triggers, keyed by the trigger type cast to uint.
    /// </summary>
    private Dictionary<uint, List<UnionCompetitionFrameTrigger>> _dicTriggerListCache = new Dictionary<uint, List<UnionCompetitionFrameTrigger>>();

    /// <summary>
    /// 当前帧index，用于同步给所有不同的角色
    /// </summary>
    public uint FrameIndex { get; set; }

    public void ClearAll()
    {
        // Moves each current trigger into its type's pool rather than dropping it, so that later
        // Add calls can reuse it; param1 keeps its old value until it is overwritten.
        for (int i = 0; i < _triggerList.Count; i++)
        {
            var list = EnsureTriggerCacheItem(_triggerList[i].triggerType);
            list.Add(_triggerList[i]);
        }

        _triggerList.Clear();
    }

    /// <summary>
    /// 确保triggerType对应的缓存列表存在
    /// </summary>
    private List<UnionCompetitionFrameTrigger> EnsureTriggerCacheItem(UnionCompetitionFrameTrigger.TriggerType triggerType)
    {
        if (!_dicTriggerListCache.ContainsKey((uint)triggerType))
        {
            var list = new List<UnionCompetitionFrameTrigger>();
            _dicTriggerListCache[(uint)triggerType] = list;
            return list;
        }
        return _dicTriggerListCache[(uint)triggerType];
    }

    /// <summary>
    /// 添加一种类型的trigger
    /// </summary>
    private UnionCompetitionFrameTrigger AddTriggerByType(UnionCompetitionFrameTrigger.TriggerType type)
    {   
        var cacheB = EnsureTriggerCacheItem(type);
        UnionCompetitionFrameTrigger item;
        // Reuses the first pooled instance; a new trigger is allocated only when the pool is
        // empty.
        if (cacheB.Count > 0)
        {
            item = cacheB[0];
            cacheB.RemoveAt(0);
        }
        else
        {
            item = new UnionCompetitionFrameTrigger();
        }

        item.triggerType = type;
        _triggerList.Add(item);
        return item;
    }

    public void AddCollideTrigger(uint teamId)
    {
        var trigger = AddTriggerByType(UnionCompetitionFrameTrigger.TriggerType.Collide);
        trigger.param1 = teamId;
    }

    public void AddReachFinishLineTrigger(uint teamId)
    {
        var trigger = AddTriggerByType(UnionCompetitionFrameTrigger.TriggerType.ReachFinishLine);
        trigger.param1 = teamId;
    }

    public void AddMemberOperationResultTrigger(uint teamId)
    {
        var trigger = AddTriggerByType(UnionCompetitionFrameTrigger.TriggerType.MemberOperationResultChanged);
        trigger.param1 = teamId;
    }


    public void AddCompetitionFinishTrigger()
    {
        // Sets no param1, so a reused instance keeps its previous value.
        AddTriggerByType(UnionCompetitionFrameTrigger.TriggerType.CompetitionFinish);
    }

    public void LoopAllTriggerDo(Action<UnionCompetitionFrameTrigger> action)
    {
        for (int i = 0; i < _triggerList.Count; i++)
        {
            action(_triggerList[i]);
        }
    }

    /// <summary>
    /// 重置时调用
    /// </summary>
    public void Reset()
    {
        _triggerList.Clear();
        foreach (var kv in _dicTriggerListCache)
        {
            kv.Value.Clear();
        }
        // The pools are emptied and removed, so the next Add calls allocate fresh triggers.
        _dicTriggerListCache.Clear();
    }
}
