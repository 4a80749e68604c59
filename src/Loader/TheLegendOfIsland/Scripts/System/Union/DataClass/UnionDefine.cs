/*
 * Static union settings: whether the feature is open, the island id that unlocks it, defaults and
 * bounds for creating a union, and counts and reward tables for donations, star rewards and deputy
 * appointments. Every field is public static and not readonly, so any code can overwrite these
 * values at run time.
 */
using UnityEngine;
using LitJson;
using XLua;

[Hotfix]
public class UnionDefine
{
    public static bool IsUnionOpen = true;
    /// <summary>
    /// Created with DataCDTime's parameterless constructor when the class is first used.
    /// </summary>
    public static DataCDTime StartTime = new DataCDTime();

    public static int UnlockUnionIslandId = 4;
    /********union create data default condition*********/
    //unionCreate
    public static int UnionDefaultFlag = 1;
    public static UnionApproveType UnionDefaultApprove = UnionApproveType.AnyOne;
    /// <summary>
    /// The min and max bounds are two different approval types, with AnyOne as the default.
    /// </summary>
    public static UnionApproveType UnionMinApprove = UnionApproveType.NeedApprove;
    public static UnionApproveType UnionMaxApprove = UnionApproveType.NotAllow;
    public static int UnionMinNeedStarIndex = 0;
    public static int UnionMaxMemberNum = 30;
    /// <summary>
    /// The "max" member type is numerically lower than the "min": 1 versus 4.
    /// </summary>
    public static int UnionMaxMemberType = 1;
    public static int UnionMinMemberType = 4;
    /// <summary>
    /// Holds the same value as UnionCreateCost but is a separate field, so changing one leaves the
    /// other at 300.
    /// </summary>
    public static int UnionCreateNeedDiamond = 300;
    public static int UnionDefaultNeedStar = 0;

    /******式神/团贡相关*********/
    ///创建公会花费金钻
    public static int UnionCreateCost = 300;
    ///副会长可以捐献的式神次数
    public static int DeptyFireNum = 10;
    ///长老可以捐献式神次数
    public static int ElderFireNum = 5;
    ///捐献式神每日可以获得的礼物
    public static int UnionDailGiftConfig = 200;
    ///捐献式神每周1，3，5可以领取礼物
    public static int[] UnionWeekGiftConfig = new int[3] { 100, 200, 300 };
    ///团队达到不同星级次数，钻石奖励
    public static int[] UnionStarConfig = new int[9] { 90, 150, 200, 300, 400, 500, 600, 700, 800 };
    ///副会长任命副会长次数限制
    public static int UnionDeputiseLimit = 2;
    /// <summary>
    /// 更新任务需要花费的钻石
    /// </summary>
    public static int UpdateTaskNeedDiamandNum = 60;
    /// <summary>
    /// 绑定群的奖励
    /// </summary>
    public static RewardData BindDiamond;

}
