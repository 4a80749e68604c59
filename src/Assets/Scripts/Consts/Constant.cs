using UnityEngine;

using LitJson;

public class MainMissionType
{
    /// <summary>
    /// 完成新手引导
    /// </summary>
    public const string FinishGuide = "finishGuide";
    /// <summary>
    /// 消耗能量
    /// </summary>
    public const string UseEnergy = "consumeEnergy";
    /// <summary>
    /// 进行一次超级转盘
    /// </summary>
    public const string PlaySuperWheel = "playMagicWheel";
    /// <summary>
    /// 领取能量
    /// </summary>
    public const string ReceiveEnergy = "recvTili";
    /// <summary>
    /// 获取金币
    /// </summary>
    public const string GetMoney = "getMoney";
    /// <summary>
    /// 消耗金币
    /// </summary>
    public const string UseMoney = "cost_money";
    /// <summary>
    /// 进入下一个岛屿
    /// </summary>
    public const string GoNextIsland = "goNext";
    /// <summary>
    /// 完成图鉴
    /// </summary>
    public const string FinishHandBook = "handBook";
    /// <summary>
    /// 点亮功能次数
    /// </summary>
    public const string UnlockAction = "unLock";
    /// <summary>
    /// 挑战噩梦副本N次
    /// </summary>
    public const string AttackDungeonByCount = "attackDun";
    /// <summary>
    /// 噩梦副本造成N点伤害
    /// </summary>
    public const string AttackDungeonByDamage = "damageDun";
    /// <summary>
    /// 地图攻击
    /// </summary>
    public const string Attack = "attack";
    /// <summary>
    /// 获得一只宠物
    /// </summary>
    public const string GetPet = "addPet";
    /// <summary>
    /// 强化宠物
    /// </summary>
    public const string UpgradePet = "petFeedExp";
    /// <summary>
    /// 现有宠物(满足个数即可)
    /// </summary>
    public const string OwnPet = "getPet";
    /// <summary>
    /// 射中彩金盒子
    /// </summary>
    public const string ShootHitBox = "shotGiftBox";
    /// <summary>
    /// 使用下注功能
    /// </summary>
    public const string UseBet = "useBetPlay";
    /// <summary>
    /// 升级超级矿机
    /// </summary>
    public const string UpgradeMine = "buyMiner";
    /// <summary>
    /// 修改占卜星球
    /// </summary>
    public const string ChangeFate = "changeFate";

    /// <summary>
    /// 创建聊天
    /// </summary>
    public const string ChatInFate = "chatFate";

    /// <summary>
    /// 收集鱼卡
    /// </summary>
    public const string CollectFish = "collectFish";

    /// <summary>
    /// 完成拼图
    /// </summary>
    public const string CompletePuzzle = "picFinish";

    /// <summary>
    /// 多倍龙
    /// </summary>
    public const string ShootHitDragon = "shotGiftBoxBoom";


    /// <summary>
    /// 射击兑换奖励
    /// </summary>
    public const string ShootExchangeReward = "shotReward";

    /// <summary>
    /// 财富之王
    /// </summary>
    public const string CashKing = "cashKing";
}
