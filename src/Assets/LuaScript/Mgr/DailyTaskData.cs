/*
 * Models one server-sent daily task and holds the string ids that name tasks. DailyTaskData reads
 * its id, target, progress, claimed flag and reward from a JSON object. From cur, max and
 * hasReward it derives a progress ratio, completion and claimability. It keeps its position in the
 * server list so a sort can put claimable tasks first while keeping server order among equals.
 * DailyMissionNames holds the id strings that callers pass when recording progress or claiming
 * rewards.
 */
using System;
using LitJson;
using UnityEngine;
using XLua;

[Hotfix]
public class DailyTaskData : IComparable<DailyTaskData>
{
	/// <summary>
	/// Position of this task in the server's list, set by the caller; used only as the final
	/// tie-break in CompareTo.
	/// </summary>
	private int _index;
	public string id;
	public RewardData rewards;

	/// <summary>
	/// True once the reward is claimed; the manager also sets it locally after a successful claim,
	/// and a claimed task no longer takes progress from RecordDailyMission.
	/// </summary>
	public bool hasReward;
	public int max;
	public int cur;
	/// <summary>
	/// Progress as a 0..1 fraction: cur 3 of max 5 gives 0.6, and cur 7 of max 5 is clamped to 1.
	/// </summary>
	public float schedule
	{
		get
		{
			return Mathf.Clamp01((float)cur / max);
		}
	}
	public bool isDone { get { return cur >= max; } }
	/// <summary>
	/// Claimable only when finished and not yet claimed; this drives the red point and the sort
	/// order.
	/// </summary>
	public bool canClaim { get { return !hasReward && isDone; } }

	public DailyTaskData(LitJson.JsonData json, int index)
	{
		_index = index;

		id = JsonUtils.GetString(json, "id");
		max = JsonUtils.GetInt(json, "max");

		// The server sends progress under the key done.
		cur = JsonUtils.GetInt(json, "done");

		// For a non-VIP user the vip task is treated as already claimed whatever the server says,
		// so it never becomes claimable and progress recording skips it.
		if(id.Equals("vip") && Global.userData.Vip.Status == VIPStatus.notVIP)
            hasReward = true;
        else
			hasReward = JsonUtils.GetInt(json, "has_reward") == 1;
		rewards = new RewardData(JsonUtils.GetJson(json, "reward"));
	}

	/// <summary>
	/// Sorts claimable tasks first, then unclaimed unfinished ones, then claimed ones, and
	/// otherwise keeps server order. Example: A at index 3 is claimable and B at index 0 is
	/// unfinished, so A comes first; if both are claimed, index 0 precedes index 3. Equal indices
	/// count as the same task.
	/// </summary>
	int IComparable<DailyTaskData>.CompareTo(DailyTaskData other)
	{
		if (_index == other._index) return 0;

		if (canClaim != other.canClaim) return canClaim ? -1 : 1;

		if (hasReward != other.hasReward) return hasReward ? 1 : -1;

		return _index < other._index ? -1 : 1;
	}
}

[Hotfix]
public class DailyMissionNames
{
	/// <summary>
	/// Each value must equal the id field of a task as sent by the server, since RecordDailyMission
	/// and HasDailyMission match on exact, case-sensitive text.
	/// </summary>
	public const string FRIEND_CALL = "friend_call";
	public const string VIP = "vip";

	public const string INVITE = "invite";

	public const string FRIEND_GIFT = "friend_gift";
	public const string COLLECT_MINE = "collectMine";
	public const string BUY_SHELL = "buyShell";

	public const string COLLECT_FISH = "collectFish";

	public const string ACT_OLTIME = "act_oltime";
	public const string COST_MONEY = "cost_money";
	public const string BUILDING = "building";
	public const string PET_FEED_EXP = "petFeedExp";
	public const string STEAL = "steal";
	public const string ATTACK = "attack";
	public const string HAD_PAY = "had_pay";
	public const string RANK_BEYOUND = "rankBeyondFri";
	public const string BIND = "bind";

	public const string FRIEND_CONMING = "friendComing";
	public const string FRIEND_ATTACK = "attackFriend";
	public const string FRIEND_VIEW = "viewFriLand";
	public const string FRIEND_ADD = "addFriend";

	public const string DUNGEON_ASSIS = "assistDun";
	public const string SHARE = "share";
	public const string DESTROY = "destroyBuild";
	public const string CASHKING = "cashKing";

	public const string REVENGE = "revenge";
	public const string SKILL_SHARK = "sharkSkill";
	public const string SKILL_STAR_FISH = "seaStarSkill";
	public const string SKILL_OCTOPUS = "octopusSkill";
	public const string SKILL_TURTLE = "turtleSkill";
	public const string SKILL_EEL = "eleSkill";
	public const string SKILL_GOLD_FISH = "goldfishSkill";

	public const string STAR_UP = "starUp";
	public const string FROM_GAME_CENTER = "gameCenter";

	#region 2018年11月22日新增字段
	public const string ATTACK_SELF_DUN = "attackSelfDun";
	public const string ATTACK_SHARE = "attackShare";
	public const string CONSUME_ENERGY = "cosumeEnergy";
	public const string DAILY_BOUNS = "daiyBouns";
	public const string MANTA_DESTROY = "decShield";
	public const string HANDBOOK_SHARE = "drawShare";
	public const string EEL_DESTROY = "eleDestroy";
	public const string FINISH_SELF_DUN = "finishSelfiDun";
	public const string FRIEND_BACK = "friendBack";
	public const string GOLD_FISH_GAIN = "goldfishMoney";
	public const string HELP_FINISH_FRIEND_DUN = "helpFriDun";
	public const string INVITE_FRIEND_2_DUN = "inviteAllDun";
	public const string PUZZLE_SHARE = "picShare";
	public const string BEYOND_FRIEND_SHARE = "ranKFriShare";
	public const string PUZZLE_SEND = "sendPic";
	public const string ASK_UMBRELLA = "sendUmbrella";
	public const string SHARK_GET_MONEY_NUM = "sharkAddMoney";
	public const string STEAL_SHARE = "stealShare";
	public const string TAKE_PHOTO_SHARE = "takePicShare";
	public const string NEW_ISLAND_SHARE = "upIslandShare";
	public const string USE_BET = "useBetPlay";
	public const string PET_FEED = "useHeart";
	public const string USE_MERCY = "useMercy";
	public const string USE_MINI_SHIELD = "useMiniShield";
	public const string USE_POLICE = "usePolice";
	public const string PUZZLE_USE_POW = "usePowPic";
	public const string USE_UMBRELLA = "useUmbrella";
	public const string USE_WANTED = "useWanted";
	public const string WANTED_SHARE = "wantShare";
	public const string WHEEL_PLAY_NUM = "zhuanPanPlay";
	public const string ATTACK_FRIEND_DUN_NUM = "attackFriDun";
	public const string BOX_REWARD = "boxReward";
	public const string BUY_FISHER = "buyFisher";
	public const string SUMMON_DUN = "createDun";
	public const string DUN_SHARE = "dunShare";
	public const string WORLD_CHAT_NUM = "worldChat";
	public const string FREE_ENERGY = "freeEnergy";
	public const string OCTOPUS_GAIN = "octpusAddMoney";
	public const string SEND_SLINGSHOT = "sendSlingShot";
	#endregion

	public const string SETUP_BOMB = "addBoom";

	public const string DEFUSE_BOMB = "disableBoom";

	/// <summary>
	/// Carnival task ids; like the rest, they only have an effect when the server's list contains a
	/// task with the same id.
	/// </summary>
	public const string CARNIVAL_COST_ENERGY = "consumeCarnivalEnergy";
	public const string PLAY_CARNIVAL_COLLECT_COINS = "gainCoin";
	public const string CARNIVAL_COLLECT_COINS_WITHOUT_BOOM = "gainCoinNobomb";

	/// <summary>
	/// 领取每日任务的最终奖励
	/// </summary>
	public const string DAY_AWARD = "all";
}
