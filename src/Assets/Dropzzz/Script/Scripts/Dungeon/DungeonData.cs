/*
 * Holds the client-side state of the dungeon boss feature for two kinds of dungeon: the player's
 * own summoned dungeon (id, totalHp, remainHp, selfBoss timer) and the dungeon currently joined
 * for battle (joinId, joinHp fields, joinBattle timer). Server replies fill this state through the
 * Parse methods, one per request type, and ParseWebsocket merges attack and over pushes into it.
 * Relative durations from the server are stored as absolute end stamps based on
 * NewDays.LocalTimeStamp, and the read-only properties convert them back to remaining time. Shell
 * and summon counts are not stored here; they are read from and written to Global.userData.
 * AttackDataEncryption builds the digit string for an attack.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class DungeonData
{

    /// <summary>
    /// 副本ID
    /// </summary>
    public string id = string.Empty;

    /// <summary>
    /// 加入副本的ID
    /// </summary>
    public string joinId = string.Empty;

    /// <summary>
    /// 自己的UID
    /// </summary>
    public int uid;

    /// <summary>
    /// 加入副本的倍率 用于下面公式计算
    /// joinExtraRewardRate * 1 / 奖励倍率 = n-victory中拥有的拼图块数量
    /// </summary>
    public int joinExtraRewardRate;

    public bool isGuiding;

    /// <summary>
    /// 创建副本的总血量
    /// </summary>
    public int totalHp;

    /// <summary>
    /// 创建副本的剩余血量
    /// </summary>
    public int remainHp;

    /// <summary>
    /// 加入副本的总血量
    /// </summary>
    public int joinTotalHp;

    /// <summary>
    /// 加入副本的剩余血量
    /// </summary>
    public int joinRemainHp;

    /// <summary>
    /// 每天攻击次数
    /// </summary>
    public int shellNumEveryDay;

    /// <summary>
    /// 每天免费召唤次数
    /// </summary>
    public int freeSummonNum = 0;

    public int freeSummonEveryDay;

    /// <summary>
    /// Despite the name, this field holds an absolute stamp: ParseEntrance adds the server's
    /// get_call_time to the current local stamp.
    /// </summary>
    public long freeSummonGetTimeRemain;

    /// <summary>
    /// 召唤消耗
    /// </summary>
    public int summonConsume;

    /// <summary>
    /// Boss状态
    /// </summary>
    public int bossStatus;

    public bool hasInvite = false;

    /// <summary>
    /// 过期时间
    /// </summary>
    public long expireTime;

    /// <summary>
    /// 虚弱剩余时间
    /// </summary>
    public long remainWeakTime;

    /// <summary>
    /// 狂暴时间
    /// </summary>
    public int remainRageTime;

    /// <summary>
    /// 创建副本下降时间
    /// </summary>
    private long selfBossOverTime;

    /// <summary>
    /// 加入副本下降时间
    /// </summary>
    private long joinBattleOverTime;

    public long joinBattleRemainTime
    {
        // Clamped at zero, so after the end stamp this reads 0 and never goes negative. For
        // example, an end of 1300 read at a stamp of 1100 gives 200, and read at 1400 gives 0.
        get { return (long)Mathf.Max(0, joinBattleOverTime - NewDays.LocalTimeStamp); }
    }

    public long selfBossRemainTime
    {
        get { return (long)Mathf.Max(0, selfBossOverTime - NewDays.LocalTimeStamp); }
    }

    /// <summary>
    /// 新的时间初始化
    /// </summary>
    /// <param name="time"></param>
    private void SetSelfBossRemainTime(long time)
    {
        // Converts a relative duration into an end stamp. For example, a duration of 300 received
        // at a local stamp of 1000 stores an end of 1300.
        selfBossOverTime = NewDays.LocalTimeStamp + time;
    }

    private void SetJoinBattleBossRemainTime(long time)
    {
        joinBattleOverTime = NewDays.LocalTimeStamp + time;
    }

    /// <summary>
    /// Creating a battle makes the player's own dungeon and the joined dungeon the same one, so
    /// both timers get the same end stamp.
    /// </summary>
    private void SetCreateBattleBossRemainTime(long time)
    {
        SetSelfBossRemainTime(time);
        SetJoinBattleBossRemainTime(time);
    }

    public DungeonRewardInfo LastRewardInfo;

    public FriendType[] askHelpFriendTypes;

    /// <summary>
    /// 我打的伤害
    /// </summary>
    public int damage;

    /// <summary>
    /// 当前副本奖励规则
    /// </summary>
    public DungeonRewardRules RewardRules;

    /// <summary>
    /// 多倍奖励
    /// </summary>
    public DungeonMultipleInfo MultipleInfo;

    /// <summary>
    /// 参与副本打击的玩家
    /// </summary>
    public List<DungeonDamageInfo> damageList = new List<DungeonDamageInfo>();

    public List<DungeonRewardInfoItem> rewardInfo = new List<DungeonRewardInfoItem>();

    public bool hasReward
    {
        get
        {
            // A reward is pending when the reward list has at least one item of type "reward", or
            // when the entrance reply flagged a reward. ParseRewardList clears that flag.
            return GetRewardCount() > 0 || hasEntranceReward;
        }
    }

    /// <summary>
    /// 玩家当前拥有的拼图块数量 
    /// </summary>
    public int shellNum
    {
        get { return Global.userData.Shell.ValueInt; }
        set { Global.userData.Shell.Value = value; }
    }

    /// <summary>
    /// 玩家当前拥有魔法眼数量
    /// </summary>
    public int summonNum
    {
        get { return Global.userData.Summon.ValueInt; }
        set { Global.userData.Summon.Value = value; }
    }

    public bool hasEntranceReward;

    public bool IsBossWeak
    {
        // A bossStatus value of 1 together with weak time left counts as weak. Once remainWeakTime
        // reaches 0, the boss stops counting as weak even if the status is still 1.
        get { return bossStatus == 1 && remainWeakTime > 0; }
    }

    public bool IsBossDeafeat
    {
        get { return joinRemainHp <= 0; }
    }

    public void ParseEntrance(LitJson.JsonData json)
    {
        // All fields below are read from the "data" child of the reply. Missing keys fall back to
        // the listed defaults, such as 0 or an empty string.
        json = JsonUtils.GetJson(json, "data");

        isGuiding = JsonUtils.GetInt(json, "dunGuide", 0) == 1;

        id = JsonUtils.GetString(json, "my_dungeon", string.Empty);

        totalHp = JsonUtils.GetInt(json, "hp", 0);

        remainHp = JsonUtils.GetInt(json, "remain_hp", 0);

        shellNum = JsonUtils.GetInt(json, "remain_attack", 0);

        summonConsume = JsonUtils.GetInt(json, "summon_num", 0);

        // The summon count is the sum of the prop summons and the free call count. For example, 2
        // props plus 1 free call gives 3.
        summonNum = JsonUtils.GetInt(json, "props_summon", 0) + JsonUtils.GetInt(json, "call_num", 0);

        shellNumEveryDay = JsonUtils.GetInt(json, "attack_num", 0);

        expireTime = JsonUtils.GetLong(json, "dungeon_expire", 0);

        // Stored as an absolute stamp, in the same way as the boss timers.
        freeSummonGetTimeRemain = JsonUtils.GetLong(json, "get_call_time", 0) + NewDays.LocalTimeStamp;

        freeSummonEveryDay = JsonUtils.GetInt(json, "call_limit", 0);

        freeSummonNum = JsonUtils.GetInt(json, "call_num", 0);

        SetSelfBossRemainTime(JsonUtils.GetLong(json, "downTime", 0));

        hasEntranceReward = JsonUtils.GetInt(json, "has_reward", 0) == 1;

        askHelpFriendTypes = FriendMgr.Instance.ParseFriendType(JsonUtils.GetString(json, "platFriend", string.Empty));

        MultipleInfo = new DungeonMultipleInfo(JsonUtils.GetJson(json, "multiple"));

        RewardRules = new DungeonRewardRules(json);
        // LastRewardInfo is replaced only when the reply carries a reward; otherwise the previous
        // result is kept.
        if(DungeonRewardInfo.HasReward(json))
            LastRewardInfo = new DungeonRewardInfo(json);
    }

    /// <summary>
    /// 解析创建副本请求
    /// </summary>
    /// <param name="json"></param>
    public void ParseCreateBattle(LitJson.JsonData json)
    {
        damageList.Clear();

        json = JsonUtils.GetJson(json, "data");
        /// 是否开启新手引导模式
        isGuiding = JsonUtils.GetInt(json, "dunGuide", 0) == 1;
        // The new dungeon is both the player's own dungeon and the joined battle, so id and joinId
        // take the same value. For the same reason, remainHp and joinRemainHp are set together
        // just below.
        id = joinId = JsonUtils.GetString(json, "dungeon_id", string.Empty);
        joinExtraRewardRate = JsonUtils.GetInt(json, "addRate", 0);
        summonNum = JsonUtils.GetInt(json, "props_summon", 0) + JsonUtils.GetInt(json, "call_num", 0);
        joinTotalHp = JsonUtils.GetInt(json, "hp", 0);
        remainHp = joinRemainHp = JsonUtils.GetInt(json, "remain_hp", 0);
        SetCreateBattleBossRemainTime(JsonUtils.GetLong(json, "remain_time", 0));
        freeSummonNum = JsonUtils.GetInt(json, "call_num", 0);
        // Unlike the other parse methods, these two reads default to the values already held, so a
        // reply that lacks the keys leaves the counts unchanged.
        shellNumEveryDay = JsonUtils.GetInt(json, "attack_num", shellNumEveryDay);
        shellNum = JsonUtils.GetInt(json, "remain_attack", shellNum);
    }

    /// <summary>
    /// 解析加入副本请求
    /// </summary>
    /// <param name="json"></param>
    public void ParseJoinBattle(int uid, LitJson.JsonData json)
    {
        this.uid = uid;
        json = JsonUtils.GetJson(json, "data");
        joinId = JsonUtils.GetString(json, "dungeon_id", string.Empty);
        joinExtraRewardRate = JsonUtils.GetInt(json, "addRate", 0);
        joinTotalHp = JsonUtils.GetInt(json, "hp", 0);
        joinRemainHp = JsonUtils.GetInt(json, "remain_hp", 0);
        SetJoinBattleBossRemainTime(JsonUtils.GetLong(json, "remain_time", 0));
        shellNumEveryDay = JsonUtils.GetInt(json, "attack_num", 0);
        shellNum = JsonUtils.GetInt(json, "remain_attack", 0);

        // The player list is rebuilt from scratch, in server order.
        damageList.Clear();
        LitJson.JsonData[] array = JsonUtils.GetArray(json, "player_list");
        foreach (var item in array)
        {
            damageList.Add(new DungeonDamageInfo(item));
        }

        {
            // The player's own damage from the list becomes the baseline. ParseAttackData later
            // reports only the increase over this value.
            var info = GetDamageInfoFromUid(Global.userData.uid);
            this.damage = (info != null) ? info.damage : 0;
        }
    }

    /// <summary>
    /// 解析攻击过副本的数据
    /// </summary>
    /// <param name="json"></param>
    public void ParseAttackData(LitJson.JsonData json)
    {
        // While the DungeonInvite guide is running, attack replies are ignored completely, so no
        // field or mission counter changes.
        if(GuideMgr.Instance.IsGuideingById(GuideID.DungeonInvite))
        {
            return;
        }
        json = JsonUtils.GetJson(json, "data");

        /// 处理过期攻击 直接丢弃
        if (this.joinRemainHp < JsonUtils.GetInt(json, "remain_hp", 0))
        {
            return;
        }

        /// 上一次攻击的结果
        if (DungeonRewardInfo.HasReward(json))
            LastRewardInfo = new DungeonRewardInfo(joinId, json);


        joinExtraRewardRate = JsonUtils.GetInt(json, "addRate", 0);
        joinTotalHp = JsonUtils.GetInt(json, "hp", 0);
        joinRemainHp = JsonUtils.GetInt(json, "remain_hp", 0);
        shellNumEveryDay = JsonUtils.GetInt(json, "attack_num", 0);
        shellNum = JsonUtils.GetInt(json, "remain_attack", 0);
        bossStatus = JsonUtils.GetInt(json, "status", 0);
        remainWeakTime = JsonUtils.GetInt(json, "weak_time", 0);
        remainRageTime = JsonUtils.GetInt(json, "doubleTime", 0);

        /// 参与玩家攻击的玩家
        LitJson.JsonData[] array = JsonUtils.GetArray(json, "player_list");

        /// 增减无法取到值的玩家
        while (damageList.Count != array.Length)
        {
            if (damageList.Count > array.Length)
                damageList.RemoveAt(0);
            else
                damageList.Add(new DungeonDamageInfo(json));

        }

        /// 填充玩家Info
        bool assisted = false;
        for (int i = 0; i < damageList.Count && i < array.Length; i++)
        {
            
            damageList[i].uid = JsonUtils.GetString(array[i], "uid", string.Empty);
            // Own entries are flagged as changed. Any entry from another player marks the attack
            // as assisted, and the daily mission is then recorded once per reply, not once per
            // player.
            if (damageList[i].uid.Equals(Global.userData.uid + ""))
            {
                damageList[i].hasChange = true;
            }
            else
            {
                assisted = true;
            }
            damageList[i].name = JsonUtils.GetString(array[i], "name", string.Empty);
            damageList[i].damage = JsonUtils.GetInt(array[i], "damage", 0);
        }
        if (assisted)
        {
            MissionMgr.Instance.RecordDailyMission("assistDun", 1);
        }
        DungeonInviteGuideData.Instance.ParseGuide(json);
        MissionMgr.Instance.RecordMainMission("attackDun", 1L, FriendMgr.Instance.GetFriendTypeKey(uid));
        /// 取到自己的伤害数值
        DungeonDamageInfo my = GetDamageInfoFromUid(Global.userData.uid);
        if (my != null)
        {
            // Only the increase since the last known damage is recorded, clamped at 0. For
            // example, a previous value of 120 and a new value of 200 record 80.
            MissionMgr.Instance.RecordMainMission("damageDun", Mathf.Max(0, my.damage - damage), FriendMgr.Instance.GetFriendTypeKey(uid));
            this.damage = my.damage;
        }
         
    }

    public void ParseBattleDetail(LitJson.JsonData json)
    {
        damageList.Clear();

        // Replaces the player list with the detail reply's "data" array, in the order the server
        // sends it.
        foreach (LitJson.JsonData item in JsonUtils.GetArray(json, "data"))
        {
            DungeonDamageInfo info = new DungeonDamageInfo(item);
            damageList.Add(info);
        }
    }

    public void ParseRewardList(LitJson.JsonData json)
    {
        // The fetched list now stands for the rewards, so the entrance flag is dropped and
        // hasReward depends only on the list.
        hasEntranceReward = false;
        rewardInfo.Clear();

        foreach (LitJson.JsonData item in JsonUtils.GetArray(json, "data"))
        {
            rewardInfo.Add(new DungeonRewardInfoItem(item));
        }
    }

    public DungeonDamageInfo GetDamageInfoFromUid(int uid)
    {
        for (int i = 0; i < damageList.Count; i++)
        {
            // The uid is compared as a string, because DungeonDamageInfo keeps uid as text.
            if (damageList[i].uid == uid.ToString())
                return damageList[i];
        }
        return null;
    }

    public bool HasSummon
    {
        // An own dungeon is considered summoned whenever id is non-empty. ParseEntrance sets id
        // from "my_dungeon", and ParseCreateBattle sets it from "dungeon_id".
        get { return this.id != string.Empty; }
    }

    public int GetRewardCount()
    {
        int num = 0;
        for (int i = 0; i < rewardInfo.Count; i++)
        {
            if (rewardInfo[i].type == "reward")
                num++;
        }
        return num;
    }

    public bool IsMyDungeon(string id)
    {
        return this.id == id;
    }

    public bool IsJoinDungeonId(string id)
    {
        return this.joinId == id;
    }

    /// <summary>
    /// 解析通过Websocket主动推送来的信息
    /// </summary>
    /// <param name="json"></param>
    public void ParseWebsocket(LitJson.JsonData json)
    {
        string type = JsonUtils.GetString(json, "type", string.Empty);
        if (type != null) {
            if (type == "attack")
            {
                // The push uses the key "ramain_hp", and it is read as spelled.
                int ramain_hp = JsonUtils.GetInt(json, "ramain_hp", 0);

                string dungeon_id = JsonUtils.GetString(json, "dungeon_id", string.Empty);
                // Outside battle, a push counts only for the player's own dungeon and updates
                // remainHp. Inside battle, it counts only for the joined dungeon. In both cases, a
                // push that reports more HP than held is dropped as stale.
                if (!MonoSingleton<DungeonMgr>.Instance.IsInBattle())
                {
                    if (!IsMyDungeon(dungeon_id) || ramain_hp > this.remainHp)
                        return;

                    this.remainHp = ramain_hp;
                }
                else
                {
                    if (!IsJoinDungeonId(dungeon_id) || ramain_hp > this.joinRemainHp)
                        return;
                }

                int damage = JsonUtils.GetInt(json, "damage", 0);
                if (MonoSingleton<DungeonMgr>.Instance.IsInBattle())
                {
                    joinRemainHp = ramain_hp;
                    joinExtraRewardRate = JsonUtils.GetInt(json, "addRate", 0);
                    bossStatus = JsonUtils.GetInt(json, "status", 0);
                    remainWeakTime = JsonUtils.GetInt(json, "weak_time", 0);

                    bool isNew = true;
                    // Damage is added to the matching player's running total. If no entry has the
                    // pushed uid, a new entry is built from the push itself.
                    foreach (var item in damageList)
                    {
                        if (item.uid == JsonUtils.GetString(json, "uid", string.Empty))
                        {
                            item.damage += damage;
                            item.hasChange = true;
                            isNew = false;
                        }
                    }

                    if (isNew)
                    {
                        DungeonDamageInfo info = new DungeonDamageInfo(json);
                        info.hasChange = true;
                        damageList.Add(info);
                    }

                    // Sorts the list so the highest damage comes first. Entries with equal damage
                    // have no fixed order.
                    damageList.Sort((x, y) =>
                    {
                        if (x.damage > y.damage)
                            return -1;
                        else
                            return 1;
                    });
                }

                // Fires for every accepted attack push, both inside and outside battle, with the
                // damage from this single push.
                EventCenter.Invoke("DungeonFriendAttack", damage);
            }
            else if (type == "over")
            {
                // An over push always replaces LastRewardInfo, whichever dungeon it names. The
                // daily mission is recorded only when the push names the player's own dungeon.
                LastRewardInfo = new DungeonRewardInfo(json);
                if (IsMyDungeon(JsonUtils.GetString(json, "dungeon_id", string.Empty)))
                {
                    MissionMgr.Instance.RecordDailyMission("finishSelfiDun", 1);
                }
            }
        }
    }

    public static string AttackDataEncryption(int hurt, int hurtMultiple)
    {
        int type = 1;
        int multiple = hurtMultiple;

        // The string is built as the type digit, then the hurt value padded to 4 digits, then the
        // multiplier padded to 2 digits, then the local stamp. For example, hurt 25 with
        // multiplier 3 starts "1002503". Values longer than the pad width are not cut, so the
        // fields then shift.
        string result = type.ToString() + hurt.ToString().PadLeft(4, '0') + multiple.ToString().PadLeft(2, '0') + NewDays.LocalTimeStamp;

        result = Replace(result);

        return result;
    }

    private static string Replace(string data)
    {
        string result = data;

        // Each character is replaced in place by removing it and inserting its substitute at the
        // same index, so the length never changes. Characters other than digits are removed and
        // not put back, but that cannot happen for the numeric strings built above.
        for (int i = 0; i < data.Length; i++)
        {
            var temp = result.Substring(i, 1);
            result = result.Remove(i, 1);

            switch(temp)
            {
                case "0":
                    result = result.Insert(i, "3");
                    break;
                case "1":
                    result = result.Insert(i, "4");
                    break;
                case "2":
                    result = result.Insert(i, "6");
                    break;
                case "3":
                    result = result.Insert(i, "9");
                    break;
                case "4":
                    result = result.Insert(i, "7");
                    break;
                case "5":
                    result = result.Insert(i, "2");
                    break;
                case "6":
                    result = result.Insert(i, "1");
                    break;
                case "7":
                    result = result.Insert(i, "0");
                    break;
                case "8":
                    result = result.Insert(i, "5");
                    break;
                case "9":
                    result = result.Insert(i, "8");
                    break;
            }
        }
        
        return result;
    }
}
