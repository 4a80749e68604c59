/// <summary>
/// Names game events as string constants, grouped under area headings such as wheel, attack, union
/// and pay. At runtime code can compare only the values. In several entries, among them OpenWindow,
/// ChatNewMsg, PlatformDelivery and MapGoldClaim, the value differs from the constant name, so a
/// literal written elsewhere must match the value. No two entries share a value, and a new entry
/// should not repeat an existing one, because two identical strings cannot be told apart. As const
/// fields, the values are compiled into the code that reads them.
/// </summary>
public class EventName
{
    //request
    public const string RequestSuccess = "RequestSuccess";

    //application
    public const string LoginSuccess = "LoginSuccess";
    /// <summary>
    /// The phase number is part of each value, so the four phases are four distinct names, not one
    /// name with an argument.
    /// </summary>
    public const string PreGameStartLoadingPhase1 = "PreGameStartLoadingPhase1";  //预加载阶段,分阶段加载各个所需资源
    public const string PreGameStartLoadingPhase2 = "PreGameStartLoadingPhase2";  //预加载阶段,分阶段加载各个所需资源
    public const string PreGameStartLoadingPhase3 = "PreGameStartLoadingPhase3";  //预加载阶段,分阶段加载各个所需资源
    public const string PreGameStartLoadingPhase4 = "PreGameStartLoadingPhase4";  //预加载阶段,分阶段加载各个所需资源
    public const string GameStart = "GameStart";                  //游戏开始,加载完成之后显示UI,主场景从Login转到Island开始
    public const string Logout = "Logout";

    //game
    public const string CameraStatus = "CameraStatus";
    public const string GameUpdated = "GameUpdated";
    /// <summary>
    /// The value is "WindowChange", while CloseWindow's value is its own name, so the pair does not
    /// follow one pattern.
    /// </summary>
    public const string OpenWindow = "WindowChange";
    public const string CloseWindow = "CloseWindow";
    public const string NewDays = "NewDays";

    //player
    public const string MoneyChanged = "MoneyChanged";
    public const string MoneyCost = "MoneyCost";
    public const string HeartChanged = "HeartChanged";
    public const string SummonChanged = "SummonChanged";
    public const string ShotBirdChanged = "ShotBirdChanged";
    public const string MagicStickChanged = "MagicStickChanged";
    /// <summary>
    /// These four keep an underscore after FunProp in both name and value. The fun prop group
    /// further down has none, so the FunProp_ and FunProp prefixes are different strings.
    /// </summary>
    public const string FunProp_MercyChanged = "FunProp_MercyChanged";
    public const string FunProp_PoliceChanged = "FunProp_PoliceChanged";
    public const string FunProp_ProtectChanged = "FunProp_ProtectChanged";
    public const string FunProp_DetailRefresh = "FunProp_DetailRefresh";
    public const string PowPicChanged = "PowPicChanged";
    public const string ShellChanged = "ShellChanged";
    public const string StarChanged = "StarChanged";
    public const string EnergyChanged = "EnergyChanged";
    public const string DiamondChanged = "DiamondChanged";
    /// <summary>
    /// The value adds an On prefix and the word Count, which the constant name lacks.
    /// </summary>
    public const string WantedChanged = "OnWantedCountChange"; //通缉数量变化
    public const string PetPatchChanged = "PetPatchChanged";   //卡片碎片变化
    public const string MiniShieldChanged = "MiniShieldChanged"; //迷你盾牌信息变化
    public const string BrokenChanged = "BrokenChanged";  //破碎的船只数量变化
    /// <summary>
    /// The name says Speaker, but the value says ChatHorn.
    /// </summary>
    public const string SpeakerChanged = "ChatHornChange";  //小喇叭的数量变化
    /// <summary>
    /// The value is "TweenWheelButton", a different string from WheelActive and
    /// WheelButtonAnimation in the wheel group.
    /// </summary>
    public const string WheelButtonActive = "TweenWheelButton";
    public const string CashKingChange = "CashKingChange";

    //wheel
    public const string ShieldFly = "ShieldFly";
    public const string StarFly = "StarFly";
    public const string WheelShieldToSpin = "WheelShieldToSpin";
    public const string WheelActive = "WheelActive";
    public const string WheelButtonAnimation = "WheelButtonAnimation";
    public const string SpinTheWheel = "SpinTheWheel";//点击了转盘页面转动按钮
    public const string RefreshWheelPower = "RefreshWheelPower";//转盘力量发生变化
    /// <summary>
    /// This value starts with WheelAniStatusChange and ends in ForSuperWheel, while
    /// SuperWheelAniStatusChange below starts with SuperWheel; they are two different names.
    /// </summary>
    public const string WheelAniStatusChangeForSuperWheel = "WheelAniStatusChangeForSuperWheel";
    public const string WheelChangeItem = "WheelChangeItem";
    public const string WheelMultipleChange = "WheelMultipleChange";
    public const string WheelPlayBetRewardEffect = "WheelPlayBetRewardEffect";
    public const string SuperWheelAniStatusChange = "SuperWheelAniStatusChange";
    public const string SuperWheelEnergyChange = "SuperWheelEnergyChange";
    public const string AddEnergy = "AddEnergy";//暴击等级为0时的动态进度条
    public const string TiliEffect = "TiliEffect";//体力的飘动特效
    public const string AddEnergyEffect = "AddEnergyEffect";//充能的飘动特效
    public const string ClickWheelButton = "ClickWheelButton";
    public const string OnSelectedWheelIcon = "OnSelectedWheelIcon";

    //attack
    public const string AttackStatus = "AttackStatus"; //攻击状态完成
    public const string AttackSwitchTarget = "AttackSwitchTarget";//攻击面板点击换靶
    public const string AttackSelect = "AttackSelect";
    public const string AttackFriendActionDetailUpdate = "AttackFriendActionDetailUpdate";

    //steal
    public const string StealInitialize = "StealInitialize";
    public const string Steal = "Steal";
    public const string StealStatus = "StealStatus";
    public const string StealSeparateHead = "StealSeparateHead";
    public const string StealCopyHead = "StealCopyHead";
    public const string ShowStealEffectOnWheel = "ShowStealEffectOnWheel";
    /// <summary>
    /// SelfBeAttacked sits under the steal heading, apart from ShieldAttacked and
    /// MiniShieldBeAttacked further down.
    /// </summary>
    public const string SelfBeAttacked = "SelfBeAttacked";

    //build
    public const string Build = "Build";
    public const string BuildUpdate = "BuildUpdate";
    public const string RecoverBuilding = "RecoverBuilding";
    public const string RequestRepair = "RequestRepair";
    public const string BuildEffect = "BuildEffect";
    public const string BuildCloseActive = "BuildCloseActive";

    //shield
    public const string GetShield = "GetShield";
    public const string ShieldAttacked = "ShieldAttacked";

    //mini shield
    public const string InsetMiniShield = "InsetMiniShield"; //放置迷你保护盾
    public const string SelectMiniShieldProtect = "SelectMiniShieldProtect"; //选择可保护的目标
    public const string MiniShieldSelectMaskHide = "MiniShieldSelectMaskHide";
    public const string HideMiniShieldUseUI = "HideMiniShieldUseUI";
    public const string MiniShieldBeAttacked = "MiniShieldBeAttacked";
    public const string MiniShieldViewUpdate = "MiniShieldViewUpdate";

    //friend
    public const string FindNewIsland = "FindNewIsland";
    /// <summary>
    /// The InEditor suffix exists only in the constant name; the value is "DirectFindNewIsland".
    /// </summary>
    public const string DirectFindNewIslandInEditor = "DirectFindNewIsland";
    public const string NewIsland = "NewIsland";
    public const string ToSelfIsland = "ToSelfIsland";
    public const string ToFriendIsland = "ToFriendIsland";
    public const string FriendIslandDataBack = "FriendIslandDataBack";
    public const string HideFriendIsland = "HideFriendIsland";
    public const string ShowNotification = "ShowNotification";
    public const string IslandButtonClick = "IslandButtonClick";

    //datas
    public const string NewbieGuideFinish = "NewbieGuideFinish";
    
    public const string GuideStepChanged = "GuideStepChanged";
    public const string WheelGuideAnimation = "WheelGuideAnimation";//转盘新手引导动画

    //pay
    public const string ProductInfoBack = "ProductInfoBack";
    /// <summary>
    /// The value is "PaymentDelivery", not "PlatformDelivery".
    /// </summary>
    public const string PlatformDelivery = "PaymentDelivery";
    public const string ExchangeSuccess = "ExchangeSuccess";
    public const string TradeGoodsSucc = "TradeGoodsSucc";
    /// <summary>
    /// The BeforeShowReward entries spell Success in full, while TradeGoodsSucc and PaySucc use
    /// Succ, so each must be matched with its own spelling.
    /// </summary>
    public const string TradeSuccessBeforeShowReward = "TradeSuccessBeforeShowReward";
    public const string PaySucc = "PaySucc";
    public const string PaySuccessBeforeShowReward = "PaySuccessBeforeShowReward";

    // pet
    public const string PetDataChange = "PetDataChange";
    public const string PetUseSkill = "PetUseSkill";
    public const string PetRawImg = "PetRawImg";//宠物渲染图片
    public const string PetCarryEffect = "PetCarryEffect"; //宠物能量进度飘字

    //vip
    public const string VIPGoldClaim = "VIPGoldClaim";
    public const string SetVIPEarningMaskTarget = "SetVIPEarningMaskTarget";
    public const string VIPDaysIncrease = "VIPDaysIncrease";

    //my friend
    public const string OnPushFriendEvent = "OnPushFriendEvent";
    public const string MyFriendDataChange = "MyFriendDataChange";
    /// <summary>
    /// The value adds an On prefix: "OnRefreshFriendApplyList".
    /// </summary>
    public const string RefreshFriendApplyList = "OnRefreshFriendApplyList";
    public const string MyFriendClaimSpinUpdate = "MyFriendClaimSpinUpdate";
    /// <summary>
    /// Here the constant name already carries the On prefix, so name and value agree.
    /// </summary>
    public const string OnRefreshFriendList = "OnRefreshFriendList";

    //chat
    public const string ChatNewMsg = "MyFriendNewMsg";
    /// <summary>
    /// ChatNewMsg just above has the value "MyFriendNewMsg", which differs from both its name and
    /// its chat heading.
    /// </summary>
    public const string OpenPrivateChat = "OpenPrivateChat";
    public const string ChatMsgChangeRequestID = "ChatMsgChangeRequestID";
    public const string ChatRequestFail = "ChatRequestFail";

    //dungeon
    public const string DungeonShellBomb = "DungeonShellBomb";
    public const string DungeonTimeout = "DungeonTimeout";
    public const string DungeonBattleViewUpdate = "DungeonBattleViewUpdate";
    public const string DungeonBossWeak = "DungeonBossWeak";
    public const string ExitDungeon = "ExitDungeon";
    public const string ExitDungeonBattle = "ExitDungeonBattle";
    public const string DungeonFriendAttack = "DungeonFriendAttack";
    /// <summary>
    /// EnterDungeonBattle and ExitDungeonBattle form a pair, while ExitDungeon is a separate,
    /// shorter name.
    /// </summary>
    public const string EnterDungeonBattle = "EnterDungeonBattle";
    public const string DungeonGetAssistReward = "DungeonGetAssistReward";
    public const string DungeonRage = "DungeonRage";
    public const string DungeonMiss = "DungeonMiss";

    //angry bird
    public const string AngryBirdEnter = "AngryBirdEnter";
    public const string AngryBirdUpdateProp = "AngryBirdUpdateProp";
    public const string RefreshAngryBirdMsg = "RefreshAngryBirdMsg";
    /// <summary>
    /// RefreshAngryBirdMsg is a prefix of this value, yet the two are distinct under exact
    /// comparison.
    /// </summary>
    public const string RefreshAngryBirdMsgRedPoint = "RefreshAngryBirdMsgRedPoint";

    //task
    public const string RefreshTaskCenterRedPoint = "RefreshTaskCenterRedPoint";
    public const string OnTaskCenterClose = "OnTaskCenterClose";
    public const string RefreshTaskPanel = "RefreshTaskPanel";
    public const string GetMainMissionRewardDone = "GetMainMissionRewardDone";
    public const string DailyTaskDataLoadFinish = "DailyTaskDataLoadFinish";

    //invite & crony
    public const string RefreshRecallPanel = "RefreshRecallPanel";
    public const string GetInviteRewardSuccess = "GetInviteRewardSuccess";
    public const string CronyInviteFinish = "CronyInviteFinish";
    public const string CronyGetBoxRewardFinish = "CronyGetBoxRewardFinish";
    public const string OnCronySelectAllChange = "OnCronySelectAllChange";

    //message
    public const string UpdateMessageSize = "UpdateUIMessageSize";
    /// <summary>
    /// UpdateMessageSize just above has the value "UpdateUIMessageSize"; UpdateMailSize matches its
    /// own name.
    /// </summary>
    public const string UpdateMailSize = "UpdateMailSize";
    public const string RefreshMessageCenterRedPoint = "RefreshMessageCenterRedPoint";
    public const string OnHandleMessageData = "OnHandleMessageData";
    public const string OnHandleMailData = "OnHandleMailData";

    //activity
    public const string OnActivityCenterVisiableChange = "OnActivityCenterVisiableChange";
    public const string ActivityDataReady = "ActivityDataReady";
    public const string RefreshActivityItem = "RefreshActivityItem";
    /// <summary>
    /// The value is the shorter "ToActivityItem".
    /// </summary>
    public const string MoveToActivityItem = "ToActivityItem";
    public const string StarUpGetBoxReward = "StarUpGetBoxReward";
    public const string UnlockIconUpdate = "UnlockIconUpdate";
    public const string OlTimeShareRewardRefresh = "OlTimeShareRewardRefresh";

    //union
    public const string UnionFlagChange = "UnionFlagChange";
    public const string UnionApplyBack = "UnionApplyBack";
    public const string UnionMemberExit = "UnionMemberExit";
    public const string UnionQuit = "UnionQuit";
    public const string UnionJoin = "UnionJoin";
    public const string UnionMemberJoin = "UnionMemberJoin";
    /// <summary>
    /// The lower-case c in change appears in both the name and the value.
    /// </summary>
    public const string UnionMemberCountchange = "UnionMemberCountchange";
    /// <summary>
    /// PositionChangeSelf and PositionChangeMember carry no Union prefix, although they are listed
    /// under union.
    /// </summary>
    public const string PositionChangeSelf = "PositionChangeSelf";
    public const string PositionChangeMember = "PositionChangeMember";
    public const string OpenUnion = "OpenUnion";
    public const string CloseUnion = "CloseUnion";
    public const string ToUnionPanel = "ToUnionPanel";
    public const string UnloadPuzzle = "UnloadPuzzle";
    public const string UnloadPuzzleFinish = "UnloadPuzzleFinish";
    public const string UnionModify = "UnionModify";
    public const string UnionAgreeJoin = "UnionAgreeJoin";
    public const string UnionCanReward = "UnionCanReward";
    public const string UnionGetRewardFinish = "UnionGetRewardFinish";
    public const string UnionRed = "UnionRed";
    public const string UnionInfoUpdate = "UnionInfoUpdate";
    /// <summary>
    /// This entry is listed under union. Its value, "FinishTaskImage", puts Finish first and drops
    /// Fly.
    /// </summary>
    public const string TaskImageFlyFinish = "FinishTaskImage";
    public const string UnionDinerIndexUpdate = "UnionDinerIndexUpdate";
    public const string UnionCompetitionSettlementTeamAdd = "UnionCompetitionSettlementTeamAdd";
    public const string UnionGroupRewardUpdate = "UnionGroupRewardUpdate";
    public const string UnionTaskFinish = "UnionTaskFinish";
    public const string UnionTaskFinishPlayEffect = "UnionTaskFinishPlayEffect";
    /// <summary>
    /// The value spells Compeition, while UnionCompetitionSettlementTeamAdd spells Competition;
    /// each must be matched exactly as written.
    /// </summary>
    public const string UnionCompeitionChatSendOrder = "UnionCompeitionChatSendOrder";
    public const string UnionContributionChanged = "UnionContributionChanged";

    //fun prop
    public const string FunPropOpenChange = "FunPropOpenChange";
    public const string FunPropProtectSosStatusChange = "FunPropProtectSosStatusChange";
    public const string FunPropRefreshProtectStatus = "FunPropRefreshProtectStatus";
    public const string FriendAskProtect = "FriendAskProtect";
    public const string ProtectPropUseSuccess = "ProtectPropUseSuccess";

    //map gold
    public const string MapGoldClaim = "GoldClaim";

    //carnival
    public const string CarnivalBombRefreshStatus = "CarnivalBombDefuseResult";
    /// <summary>
    /// CarnivalBombRefreshStatus just above has the value "CarnivalBombDefuseResult"; this entry's
    /// value matches its name.
    /// </summary>
    public const string CarnivalBombShowBubbleEffect = "CarnivalBombShowBubbleEffect";

    //main ui
    public const string RefreshUIMain = "RefreshUIMain";
    public const string UIMainBuyActive = "UIMainBuyActive";

    //others
    public const string WantedUse = "OnWantedUse";
    /// <summary>
    /// WantedUse just above has the value "OnWantedUse", with an On prefix the name lacks.
    /// </summary>
    public const string OnUIQuietMessageListSelectAllChange = "OnUIQuietMessageListSelectAllChange";
    public const string SelectWheelHelpCard = "SelectWheelHelpCard";
    public const string ClaimConsumeCumulationReward = "ClaimConsumeCumulationReward";
    public const string BindAccount = "BindAccount";
    public const string UpdateNoticeNum = "UpdateNoticeNum";
    /// <summary>
    /// The name and value differ only in the case of L. String equality in C# is case-sensitive by
    /// default, so "OnlineLoss" is what must match.
    /// </summary>
    public const string OnLineLoss = "OnlineLoss";
    public const string OnGainPushReward = "OnGainPushReward";
    public const string OnSetupDynamicConfig = "OnSetupDynamicConfig";
}
