using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public enum GuideID
{
    None = 0,
    Pet = 1,//宠物引导
    Dungeon = 2,
    UnionTask = 4,//公会任务引导
    Bet = 5,//利益引导
    AttackFriend = 6,//攻击好友引导
    OreIsland = 7, // 矿岛
    MiniShield = 8, //小品护盾
    Novice = 11,//新手引导
    NoviceMainTask = 12,
    FucUnlock = 14,
    Union = 15,//公会引导
    SuperWheel = 16, // 超级转盘引导
    Puzzle = 17, // 拼图活动引导
    Usectopus = 18, //章鱼之灾
    HandBookBefore = 20, //图鉴套影
    AngryBird = 22, // 愤怒小鸟合成活动引导
    Wanted = 23, //通缉令物品引导
    DungeonInvite = 24, // 副本组队弹窗
    ChangeSuperWheel = 26, // 超级转盘换皮引导
    AngryBirdGift = 27, // 愤怒的小鸟礼包退换引导
    BrokeProtect = 28, // 坍塌防护引导
    PrizePoolGuide = 29, // 奖池红点引导
    CarnivalBombAttackGuide = 30, // 拆弹活动攻击引导
    CarnivalBombAttackEntranceGuide = 31, // 拆弹活动攻击炸弹入口引导
    CarnivalBombDefuseBegin = 32, // 拆弹活动拆弹开始引导
    CarnivalBombDefuseProcess = 33, // 拆弹活动拆弹过程引导
    CarnivalBombBoomMsg = 34, // 拆弹活动炸弹爆炸引导
    BetUnlockMultiple = 35, //点金倍率到达某个倍数时触发的引导
    WheelAutoPlayGuide,//自动手指引导
    HelpUnlock, //帮助解锁
    CarnivalCollectCoins, // 嘉年华收集金币引导
    FriendHelpUseGuide, // 好友帮助使用引导
}
public enum GuideType
{
    None = 0,
    PetGuide = 1,//宠物引导
    DungeonGuide = 2,
    MapGuide = 3,
    UnionGuide = 4,//公会任务引导
    MapGoldGuide = 5, // 点金
    BetGuide = 6,//利益引导
    AttackFriendGuide = 7,//攻击好友引导
    MiniShieldGuide = 8, // 小品护盾
    HandbookGuide = 9,//图鉴
    UseFishExtGuide=10,//使用金鱼钳
}

public enum GuidePropertyType
{
    None = 0,
    Force = 1,
    Optional = 2,
}

public enum GuideTargetType
{
    UI = 0,
    Scene = 1,
    SpecialScene = 2,
    WheelButton = 3,
}

public enum GuideUIType
{
    None = 0,
    Finger = 1,
    Dialog = 2,
    Swipe = 3,
    Drage = 4,
}

public enum GuideTextType
{
    None = 0,
    Dialog = 1,
    Steal = 2,
    Shield = 3,
    IslandRole = 4,
}

public enum GuideTargetID
{
    None = 0,
    Wheel = 1,
    BuildButton = 2,
    BuyBuilding = 3,
    BuyBuildBg = 4,
    RevengeTab = 5,
    AttackFriendsTab = 6,
    RevengeButton = 7,
    AttackSelect = 8,
    ConfirmButton = 9, // 转盘确认
    ConfirmMain = 10, // MainCamera 确认
    RepairButton = 13, // 修理按钮
    HandbookRewadBtn = 15,//图鉴任务按钮

    TaskButton = 16, // 任务中心按钮
    MainTaskRewardBtn = 17, // 主线任务领取按钮
    TaskCenterCloseBtn = 18, // 任务中心领取后的关闭按钮
    MainTaskInfo = 19, // 任务中心 主线任务 Button
    MainMenuBtn = 20, // 第一次打开菜单按钮
    MainMenuFriendBtn = 21, // 菜单里的好友按钮
    MainMenuMapGoldBtn = 23, // 菜单里面的点金按钮
    SendEnergyBtn = 24, //菜单赠送码矿按钮
    SendEnergyWiget = 25, // 赠送码矿
    ActivityUnlockBtn = 26, // 活动解锁按钮
    Money = 27, // 金币定位
    HandbookRole = 28, // 图鉴角色定位
    HandbookStory = 29, // 图鉴故事定位
    SelectSharkSkill = 30, // 选择鲨鱼技能
    PetButton = 31, // 宠物按钮
    PetCarryArea = 32, // 上阵区域
    PetClickPet = 33, // 一只宠物
    PetEngery = 35, // 精力
    PetEngeryBtn = 36, // 恢复宠物
    PetPatch = 37, // 宠物合成
    PetLeveUp = 38, // 宠物升级
    PetFirstClose = 39, // 宠物第一次关闭之后
    UnionButton = 40, // 点击进入公会的按钮
    WheelButtonTarget = 41, // 通用的转盘关闭按钮
    UIInformConfirmBtn = 42, // 弹窗
    HandbookReward = 43,
    PetSecondClose = 44, // 宠物第二次关闭
    PetOctopus = 45, // 身份引荐

    HandbookEntInBuild = 46, // 图鉴岛屿配方
    SuperWheelBtn = 52, //超级转盘按钮

    MapGoldUpgradeEnsureBtn = 57, // 提示升级正式升级
    MapGoldUpgradeLevelBtn = 58, // 升级
    MapGoldClaimBtnn = 59, // 领取按钮
    ActivitySpread = 60, // 活动列表
    ActivityDungeonBtn = 61, // 迷宫活动
    ActivityPuzzleBtn = 62, // 拼图活动
    AngryBirdBtn = 63, // 愤怒的小鸟入口按钮
    DungeonClickSummon = 64, // 点召唤
    DungeonClickOpenBtn = 65, // 点开启
    DungeonCannon = 66, // 选中大炮
    PuzzleInfo = 67, // 获取方式按钮
    PuzzleBottomList = 68, // 背包栏位
    WantedGuideItem = 69,//通缉令物品引导店
    WantedGuideItemShowBtn = 70,//通缉令物品引导确认、拒绝按钮
    RingRect = 71, // 环状遮罩
    DungeonInviteBtn = 72, // 副本弹窗
    UIDungeonInviteBtn = 73, // ToFriendListPanel 全开
    MiniShieldRectBtn = 74, // 小品护盾按钮
    MiniShieldGuideBuilging = 75, // 小品护盾动画
    GetOkButtonForGuide = 76, // 确认按钮
    AngryBirdGiftSpine = 77, // 愤怒的小鸟礼物
    PrizePoolRewardBtn = 78, // 奖池奖励按钮
    CarnivalBombEntrance = 79, // 嘉年华炸弹活动入口
    CarnivalBombBubble = 80, // 嘉年华炸弹活动泡泡
    CarnivalBombCutLine = 81, // 嘉年华炸弹活动剪线
    CarnivalBombAskHelp = 82, // 嘉年华炸弹活动求救
    CarnivalBombBoomMsg = 83, // 嘉年华炸弹活动爆炸消息
    HelpCard = 84, //新手引导界面上的卡片
    HelpCardMiddle = 85, //新手引导界面上的卡片
    CarnivalCollecter = 86, // 嘉年华炸弹活动燃料棒收集器
}

public enum GuideEvent
{
    WheelRotating = 0,
    WheelPlaying = 1,
    BuildActive = 2,
    BuildActiveComplete = 3,
    AttackTabChanged = 4,
    AttackTabChanging = 5,
    AttackSelectShow = 6,
    AttackSelectHide = 7,
    SkipGuide = 8,
    AttackInvite = 9,
    MainTaskRewadFinish = 10,
    MainMenuShow = 11,
    UISkillSelectorShow = 12,
    UIPetShow = 13,
    UIMenuActive = 14,
    UIMapShipUpgradeShow = 15,
    EnterDungeonBattle = 16,
    CarnivalBombEntranceClick = 17,
    UIInformAcitve=18
}

public class GuideUtil
{
    // 最后一步引导完成配置的 text_key
    public const string LAST_FINISH_GUIDE_I18N_KEY = "Guide_WheelEnd";
    //Highlight是否强制确认
    public static bool isForceToClick;


    /// <summary>
    /// 设置是否强制确认
    /// </summary>
    /// <param name="isForceToClick"></param>
    public static void SetForceToClick(bool isForceToClick)
    {
        GuideUtil.isForceToClick = isForceToClick;
    }


    /// <summary>
    /// 获取是否强制确认
    /// </summary>
    public static bool GetForceToClick()
    {
        return GuideUtil.isForceToClick;
    }

}
