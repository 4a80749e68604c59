/*
 * Runs a scripted dungeon guide in which the NPC entry (uid 0) in the shared DungeonMgr damage
 * list attacks the boss. ParseGuide starts the guide when the server flags it, and HideNpcDamage
 * parks the NPC entry in s_npcInfo before PlayFireBoss restores it. PlayFireBoss splits the boss's
 * remaining HP into chunks and moves each one from _damageList to _damageListForShow. OnShellBomb
 * then takes chunks from the front of _damageListForShow, adds them to the NPC's shown damage and
 * lowers joinRemainHp. HideNpcDamage must run before PlayFireBoss, which adds s_npcInfo back
 * unchecked.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class DungeonInviteGuideData
{
    static DungeonInviteGuideData mInstance;

    /// <summary>
    /// Nothing in this class reads or writes this field.
    /// </summary>
    public JsonData RewardJson;
    static DungeonDamageInfo s_npcInfo;
    /// <summary>
    /// Sum of every chunk passed to SetNpcDamage. It only grows, since nothing in this class resets
    /// it; for example, chunks of 400 then 200 show 600.
    /// </summary>
    int totalDamage;
    /// <summary>
    /// Chunks still waiting to be fired, with the front one fired next.
    /// </summary>
    private List<int> _damageList;
    /// <summary>
    /// Chunks already fired, shown in order as OnShellBomb runs.
    /// </summary>
    private List<int> _damageListForShow;

    #region Instance

    public static DungeonInviteGuideData Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new DungeonInviteGuideData();
            }

            return mInstance;
        }
    }

    #endregion

    public DungeonInviteGuideData()
    {
        _damageList = new List<int>();
        _damageListForShow = new List<int>();
    }

    #region Guide

    public void ParseGuide(JsonData json)
    {
        // The guide only starts when the server sends dunGuide equal to 1 and the DungeonInvite
        // guide is not already running.
        var b = JsonUtils.GetInt(json, "dunGuide", 0) == 1;
        if (b && !GuideMgr.Instance.IsGuideingById(GuideID.DungeonInvite))
        {
            // Seeds joinRemainHp with the NPC's current damage value; OnShellBomb later subtracts
            // from it.
            MonoSingleton<DungeonMgr>.Instance.Data.joinRemainHp = MonoSingleton<DungeonMgr>.Instance.Data.GetDamageInfoFromUid(0).damage;
            GuideMgr.Instance.ActiveGuide(GuideID.DungeonInvite);
        }
    }

    public void HideNpcDamage()
    {
        // 先暂存NPC信息, 之前直接remove导致回调函数没触发
        s_npcInfo = MonoSingleton<DungeonMgr>.Instance.Data.GetDamageInfoFromUid(0);
        if (s_npcInfo != null)
        {
            MonoSingleton<DungeonMgr>.Instance.Data.damageList.Remove(s_npcInfo);
        }
    }

    public IEnumerator PlayFireBoss()
    {
        yield return new WaitForSeconds(1f);
        // Chunks the boss's remaining HP as it stands after the one-second pause.
        FormatDamageList(MonoSingleton<DungeonSceneManager>.Instance.BossHp.remainHp);

        // 播放NPC攻击Boss动画
        MonoSingleton<DungeonMgr>.Instance.Data.damageList.Add(s_npcInfo);   // 将NPC添加回伤害列表
        // GetDamage returns the front chunk, so the loop runs once per chunk and stops when the
        // list is empty. It also stops at once if the front chunk is 0, as when the boss had 0 HP.
        while (GetDamage() > 0)
        {
            var info = MonoSingleton<DungeonMgr>.Instance.Data.GetDamageInfoFromUid(0);
            if (info == null)
            {
                // Ends the sequence early if no uid-0 entry is in the damage list.
                yield break;
            }

            MonoSingleton<DungeonMgr>.Instance.Data.GetDamageInfoFromUid(0).hasChange = true;
            EventCenter.Invoke("DungeonFriendAttack", GetDamage());

            // Each fired chunk is queued for OnShellBomb, one every 0.4 s.
            RemoveDamageFromList();

            yield return new WaitForSeconds(0.4f);
        }

        yield return new WaitForSeconds(3f);
    }

    public void OnShellBomb(object parms = null)
    {
        // 导师模式, 每次炮弹动画伤害都是固定的, 如果这里不做处理, 会导致HP滚动处伤害不准, 这里直接取需要飘字的伤害值
        if (_damageListForShow.Count <= 0)
        {
            return;
        }
        var damage = _damageListForShow[0];
        SetNpcDamage(damage);
        // 同上, 扣除BossHp的数值直接扣客户端记录的伤害值
        MonoSingleton<DungeonMgr>.Instance.Data.joinRemainHp = Mathf.Max(MonoSingleton<DungeonMgr>.Instance.Data.joinRemainHp - damage, 0);
        _damageListForShow.RemoveAt(0);
        // When the second entry has more damage than the first, the first entry moves to the end.
        // With two entries, this puts the larger one first.
        if (MonoSingleton<DungeonMgr>.Instance.Data.damageList[1].damage > MonoSingleton<DungeonMgr>.Instance.Data.damageList[0].damage)
        {
            MonoSingleton<DungeonMgr>.Instance.Data.damageList.Add(MonoSingleton<DungeonMgr>.Instance.Data.damageList[0]);
            MonoSingleton<DungeonMgr>.Instance.Data.damageList.RemoveAt(0);
        }
    }

    public void SetNpcDamage(int damage)
    {
        // 这里用totalDamage暂存伤害是为了解决在前面隐藏NPC信息后list里可能会没有NPC信息的问题.
        totalDamage += damage;
        for (var i = 0; i < MonoSingleton<DungeonMgr>.Instance.Data.damageList.Count; i++)
        {
            if (!MonoSingleton<DungeonMgr>.Instance.Data.damageList.Contains(s_npcInfo))
            {
                MonoSingleton<DungeonMgr>.Instance.Data.damageList.Add(s_npcInfo);
            }
            // The NPC entry is found by comparing uid with the string "0".
            if (MonoSingleton<DungeonMgr>.Instance.Data.damageList[i].uid == 0.ToString())
            {
                MonoSingleton<DungeonMgr>.Instance.Data.damageList[i].damage = totalDamage;
                MonoSingleton<DungeonMgr>.Instance.Data.damageList[i].name = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(0).name;
            }
        }
    }

    /// <summary>
    /// Splits damage into 400-sized pieces plus a remainder. For 1000 this gives 400, 400, 200;
    /// exactly 400 gives one chunk of 400, because the test is strictly greater; 0 adds a single 0.
    /// </summary>
    void FormatDamageList(int damage)
    {
        // 伤害做出分组, 将被扣减过的Hp分成400个一组, 保证伤害时无碰撞
        while (damage > 400)
        {
            _damageList.Add(400);
            damage -= 400;
        }
        _damageList.Add(damage);
    }

    /// <summary>
    /// Peeks at the front chunk without removing it, and returns 0 when none are left.
    /// </summary>
    int GetDamage()
    {
        if (_damageList.Count > 0)
        {
            var res = _damageList[0];
            return res;
        }
        return 0;
    }

    void RemoveDamageFromList()
    {
        if (_damageList.Count == 0)
        {
            return;
        }
        // 被删除的分组会被记录下来, 在SHELL BOMB动画中进行飘字
        _damageListForShow.Add(_damageList[0]);
        _damageList.RemoveAt(0);
    }

    #endregion
}
