/// <summary>
/// Enumerations shared across the game scripts: state channels, statuses, window ids, jump targets,
/// and share, report, union, wheel and pet codes. Most members carry explicit numbers with gaps.
/// Several enums hold identical name-to-value sets, so casting through int converts between them.
/// GameStateChannel itself numbers members 0 to 25 explicitly and then lets later members count on
/// implicitly.
/// </summary>
public enum GameStateChannel
{
    Game = 0,
    GameState = 1,
    GameStateUtils = 2,
    Guide = 3,
    Popup = 4,
    Wheel = 5,
    /// <summary>
    /// 6 is skipped, since Wheel is 5 and CameraStatus is 7.
    /// </summary>
    CameraStatus = 7,
    CameraFocusing = 8,
    DisableCamera = 9,
    Attack = 10,
    Steal = 11,
    Map = 12,
    CapturePhoto = 13,
    FindNewIsland = 14,
    Seabed = 15,
    Union = 16,
    UnionCompetition = 17,
    BrokeProtect = 18,
    SuperWheel = 19,
    KeepStateOnEnable = 20,
    UIBuild = 21,
    UIMenu = 22,
    UIInform = 23,
    Help = 24,
    Dungeon = 25,
    /// <summary>
    /// From here on, values are implicit and count up from Dungeon = 25: Lobby is 26, Debug is 27,
    /// and ActivityContrast ends at 63. Inserting or reordering a member below this point renumbers
    /// every later member, which changes any value already saved or compared as an int.
    /// </summary>
    Lobby,
    Debug,
    GiftPopup,
    CheatCode,
    SlotRope,
    IosCheck,
    GameSetting,
    UnfinishHelpReceive,
    UnfinishStealReceive,
    UnfinishRevengeReceive,
    UnfinishFireReceive,
    UnfinishBoomReceive,
    GuideDialog,
    IndirectGuide,
    GuideLock,
    GameStart,
    Touch,
    PlayingBonus,
    BossBattle,
    StartingAnimation,
    ActLadder,
    ActivityThanksgiving,
    ActBravelyCourage,
    PopupGuiding,
    UpdateRewards,
    ActivityColorFestWheelReward,
    ActMagicStoreIsOpen,
    ActMagicGoddessWheelReward,
    ActRankOpen,
    ActMillionEventPaused,
    LostOrClearTowerBattle,
    ActGiftGiving,
    ActFundsProvident,
    DollInWishingWell,
    WaitingPackage,
    ActivityLeftTimeOut,
    ActMagicValentineWheelReward,
    ActivityContrast,
}

public enum GameStatus
{
    Login = 0,
    Loading = 1,
    Playing = 2,
    ShellScene = 3,
    DestroyGame = 4,
}

public enum GameTargetPlatform
{
    None = 0,
    Wg = 1,
    QA = 2,
    Release = 3,
    QALive = 4,
    /// <summary>
    /// Max equals the count of the five members before it (None through QALive), so it can bound a
    /// loop or an array over the platforms.
    /// </summary>
    Max = 5,
}

public enum GiftBagType
{
    FirstPay = 0,
    Super = 1,
}

public enum GroupResultFlag
{
    None = 0,
    Succ = 1,
    Fail = 2,
    Cancel = 3,
    Not_Create = 4,
    Created = 5,
    Not_Join = 6,
    Joined = 7,
    Not_Bind = 8,
    Binded = 9,
    /// <summary>
    /// Success is an alias of Succ, and both are 1. Enum.ToString for 1 may return either name, so
    /// compare values, not names.
    /// </summary>
    Success = Succ,
    /// <summary>
    /// Time takes 10, after the consecutive block 0 to 9.
    /// </summary>
    Time = 10,
}

public enum HandleSourceType
{
    Self = 0,
    System = 1,
}

public enum HandleType
{
    Attack = 0,
    Shield = 1,
    Destroy = 2,
    Steal = 3,
    MiniShield = 4,
    BeWanted = 5,
    Mercy = 6,
    Police = 7,
    Manta = 8,
    PuzzlePieceTrade = 9,
    AngryBirdPropTrade = 10,
    CarnivalBomb = 11,
    EnergyGift = 12,
    FriendHelp = 13,
    UnionCompetition = 14,
}

public enum HasMsgStatus
{
    /// <summary>
    /// There is no member for 0, so default(HasMsgStatus) is an unnamed value.
    /// </summary>
    HasBird = 1,
    SendMsg = 2,
    HasReward = 3,
    TradeMsg = 4,
}

public enum InteractType
{
    fire = 0,
    bomb = 1,
    help = 2,
}

public enum IslandAssetConfig
{
    ShipDirection = 0,
    WheelColor = 1,
}

public enum JumpFormType
{
    None = 0,
    UnionTask = 1,
    DailyTask = 2,
    MainMission = 3,
    TopTip = 4,
    ActionPanel = 5,
}

public enum JumpType
{
    None = 0,
    InviteReward = 1,
    CheckSelfIsland = 2,
    Map = 3,
    UnionTask = 4,
    WorldChat = 5,
    Union = 6,
    DailyTask = 7,
    Island = 8,
    Wheel = 9,
    SendEnergy = 10,
    Lottery = 11,
    GoldIsland = 12,
    Dungeon = 13,
    Puzzle = 14,
    AngryBird = 15,
    Pet = 16,
    Vip = 17,
    BadMan = 18,
    AddFriends = 19,
    BuildIsland = 20,
    HandBook = 21,
    Mercy = 22,
    Police = 23,
    Protect = 24,
    UnionInfo = 25,
    DungeonFriendList = 26,
    RoomChat = 27,
    PlayBet = 28,
    CatchFish = 29,
    SuperWheel = 30,
    HandBookShare = 31,
    CarnivalWheel = 32,
    CallBack = 33,
    TimeGiftBag = 34,
    WeChatPub = 35,
    GameCircle = 36,
    Shop = 37,
    SuperGiftBag = 38,
    InterestTribe = 39,
    GiftCenter = 40,
    DailySign = 41,
    WeeklyPaper = 42,
    NewbieLogin = 43,
    CumuRecharge = 44,
    Carnival = 45,
    StarUp = 46,
    UnionCompetition_join = 47,
    UnionCompetition_finish = 48,
    ActivityConsume = 49,
    /// <summary>
    /// The two activity targets jump to 1000 and 1001, apart from the consecutive feature block 0
    /// to 49.
    /// </summary>
    LimitTimeAct = 1000,
    LongTimeAct = 1001,
}

public enum LookIslandType
{
    None = 0,
    UnionInfo = 1,
    UnionMemberInfo = 2,
    UnionRank = 3,
    Leaderboard = 4,
    UnionTaskRank = 5,
}

public enum MOD
{
    DEV = 0,
    TEST = 1,
    PRODUCTION = 2,
}

public enum MessageDataType
{
    /// <summary>
    /// Codes are explicit and sparse: 1 to 11, then 14, 19 and 30, then 101 to 117 with holes, then
    /// 201, 400, 401 and 1001. An int outside this list casts without error into an unnamed value,
    /// and Enum.IsDefined can tell known codes from unknown ones.
    /// </summary>
    WantedFinish = 1,
    AttackDefense = 2,
    AttackDamage = 3,
    AttackDestroy = 4,
    Steal = 5,
    SystemMessage = 6,
    WantedByOthers = 7,
    SomeoneHelpWanted = 8,
    FriendsWanted = 9,
    PetRepair = 10,
    Union = 11,
    EmptyPlanet = 14,
    Manta = 19,
    VIPClaim = 30,
    InviteReward = 101,
    SystemReward1 = 102,
    SystemReward2 = 103,
    RecallReward = 104,
    CanEditReward = 106,
    InviteActionReward = 108,
    InviteFollowUpReward = 109,
    MercyProp = 111,
    PoliceProp = 112,
    ProtectProp = 114,
    CarnivalBomb = 115,
    CarnivalBombReward = 116,
    FriendHelp = 117,
    Pet = 201,
    DungeonInvite = 400,
    DungeonReward = 401,
    Ask = 1001,
}

public enum OperationFailureFeedbackType
{
    Login = 0,
    Pay = 1,
}

public enum PetGuideTrans
{
    energy = 0,
    levelUp = 1,
    firstClose = 2,
    secondClose = 3,
    carryArea = 4,
}

public enum PetSkillType
{
    initiative = 0,
    passive = 1,
}

public enum PetStatus
{
    carryFree = 0,
    carryVip = 1,
    carryStar = 2,
    rest = 3,
    notOwn = 4,
}

public enum PetUseScene
{
    attack = 0,
    steal = 1,
}

public enum Platform
{
    Brarolia = 0,
    Oasis = 1,
    Tencent = 2,
}

/// <summary>
/// This matches QuietResultStatus name for name and value for value, from 50 to 52.
/// </summary>
public enum PlatformQuietResultStatus
{
    Cancel = 50,
    Send = 51,
    ExternalPull = 52,
}

public enum PlatformShareOpenType
{
    Default = 0,
    Initiative = 1,
    Auto = 2,
}

/// <summary>
/// This matches ShareResultStatus member for member, from 0 to 6, and PlatformShareOpenType
/// likewise matches ShareOpenType.
/// </summary>
public enum PlatformShareResultStatus
{
    Session = 0,
    Friend = 1,
    Space = 2,
    Error = 3,
    Close = 4,
    Cancel = 5,
    ExternalPull = 6,
}

public enum PlatformShareScenceType
{
    Session = 0,
    Friend = 1,
    space = 2,
}

/// <summary>
/// This matches TencentShareType member for member. A type added to only one of the two casts to an
/// unnamed value in the other.
/// </summary>
public enum PlatformShareType
{
    None = 0,
    /// <summary>
    /// Values start at 6 and skip 10, 11, 16, 21, 23, 24 and 27 to 34.
    /// </summary>
    InviteShare = 6,
    Icon = 7,
    Common = 8,
    Destroyed = 9,
    FindIsland = 12,
    WantedOrder = 13,
    WantedIn = 14,
    StealCK = 15,
    KillBoss = 17,
    HelpKillBoss = 18,
    PuzzleFinish = 19,
    PuzzleOnline = 20,
    BeyondFriend = 22,
    HandBook = 25,
    MapAerialView = 26,
    IslandMax = 35,
    RelationNetReport = 36,
    WeeklyPaper = 37,
    OlTimeShare = 38,
    ShieldShare = 39,
    StealShare = 40,
    WheelShare = 41,
    DungeonShare = 42,
    AngryBird = 43,
    PicPiece = 44,
}

public enum PlatformSocialfunctionType
{
    Share = 0,
    Invite = 1,
    Quiet = 2,
}

public enum PopupType
{
    None = 0,
    Slider = 1,
    Fade = 2,
    Drop = 3,
    Scale = 4,
}

public enum PrivilegeEnter
{
    none = 0,
    qq = 1,
    wc = 2,
    iOSGuestTencent = 3,
}

public enum PropChooseSource
{
    None = 0,
    Send = 1,
    Self = 2,
    Friend = 3,
}

public enum PuzzleMsgType
{
    None = 0,
    Acquire = 1,
    Send = 2,
    AcquireFromSystem = 3,
    Trade = 4,
}

public enum QQVipType
{
    none = 0,
    vip = 1,
    sVip = 2,
}

public enum QuietResultStatus
{
    /// <summary>
    /// The values start at 50, so default(QuietResultStatus) is 0, which no member names.
    /// </summary>
    Cancel = 50,
    Send = 51,
    ExternalPull = 52,
}

public enum QuitSource
{
    None = 0,
    Setting = 1,
    AndroidBackBtn = 2,
}

public enum ReportAction
{
    None = 0,
    Click = 1,
    Exposure = 2,
    Enter = 3,
    Order = 4,
    QuickTrade = 5,
    Share = 6,
    OneKeySend = 7,
    SendSeparately = 8,
    ShareSucc = 9,
    PaySucc = 10,
    WheelSkinChange = 11,
    QuickBuy = 12,
    ClickTrade = 13,
    ClickPay = 14,
}

public enum ReportOperationType
{
    None = 0,
    Active = 1,
    Automatic = 2,
    Passively = 3,
}

public enum ReportPrimaryModuleID
{
    /// <summary>
    /// Module ids are explicit and sparse; 8, 9, 11, 14, 17, 18 and 20 to 24 are unused.
    /// </summary>
    none = 0,
    action = 1,
    bigMap = 2,
    build = 3,
    mineShell = 4,
    pet = 5,
    pay = 6,
    dungeon = 7,
    family = 10,
    play = 12,
    card = 13,
    friend = 15,
    msgCenter = 16,
    guide = 19,
    collpaseProtect = 25,
    chat = 26,
    thrirdPay = 27,
    fastPay = 28,
}

public enum ReportSecondaryModuleID
{
    none = 0,
    dailyTask = 2,
    login = 4,
    box = 5,
    callBack = 6,
    firstPay = 7,
    olTime = 9,
    slingshot = 10,
    mark = 20,
    /// <summary>
    /// These ids are sparse as well: after 10 they jump to 20, 24 and 42, then run from 48 to 60
    /// without 53.
    /// </summary>
    actInvite = 24,
    beyondFriend = 42,
    pic = 48,
    magicPlay = 49,
    mainTask = 50,
    giftPackage = 51,
    userRelationship = 52,
    userRelation = 54,
    weeklyPaper = 55,
    closeFriend = 56,
    taskCenter = 57,
    cumuRecharge = 58,
    fightFriend = 59,
    villain = 60,
}

public enum ReportTernaryModuleID
{
    none = 0,
    buy_bigItem_diamond = 1,
    firstPay = 2,
    common = 3,
    boss = 4,
    bird = 5,
}

public enum RewardStatus
{
    /// <summary>
    /// CanNotGet is 0, so an unset field of this type reads as CanNotGet.
    /// </summary>
    CanNotGet = 0,
    CanGet = 1,
    HasGot = 2,
}

public enum ServerHostConcatScheme
{
    None = 0,
    Port = 1,
    Path = 2,
    Domain = 3,
    /// <summary>
    /// Max equals the count of the four members before it (None through Domain).
    /// </summary>
    Max = 4,
}

public enum ShareOpenType
{
    Default = 0,
    Initiative = 1,
    Auto = 2,
}

public enum ShareResultFlag
{
    None = 0,
    Succ = 1,
    Fail = 2,
    Cancel = 3,
    /// <summary>
    /// Success aliases Succ at 1, but Time is 4 here while GroupResultFlag.Time is 10. The two flag
    /// enums therefore agree only for values 0 to 3.
    /// </summary>
    Success = Succ,
    Time = 4,
}

public enum ShareResultStatus
{
    Session = 0,
    Friend = 1,
    Space = 2,
    Error = 3,
    Close = 4,
    Cancel = 5,
    ExternalPull = 6,
}

public enum ShareScenceType
{
    Session = 0,
    Friend = 1,
    space = 2,
}

public enum ShopType
{
    None = 0,
    Money = 1,
    Energy = 2,
    Prop = 5,
    Package = 6,
    /// <summary>
    /// The categories 1, 2, 5 and 6 are kept apart from the block 100 to 104, and 3 and 4 are
    /// unused.
    /// </summary>
    Diamond = 100,
    VIP = 101,
    FirstPay = 102,
    SuperGiftBagDiamond = 103,
    SuperGiftBagMoney = 104,
}

public enum StarUpRewardStatus
{
    No = 0,
    Can = 1,
    Get = 2,
}

public enum StealStatus
{
    /// <summary>
    /// Inactive is 0, and Prepare through Backing take 1 to 5 in the listed order, so numeric
    /// comparisons follow that order.
    /// </summary>
    Inactive = 0,
    Prepare = 1,
    Ready = 2,
    Stealing = 3,
    Stole = 4,
    Backing = 5,
}

public enum SubMsgType
{
    Wanted = 0,
    GoldFish = 1,
    ElectricEel = 2,
    Turtle = 3,
    Octopus = 4,
    PetStar = 5,
    Shark = 6,
    Manta = 7,
    /// <summary>
    /// Values from 100 up form a separate block after the consecutive codes 0 to 7.
    /// </summary>
    MiniShield = 100,
    BeProtectedTakeEffect = 101,
    ProtectFriendTakeEffect = 102,
    MercyTrigger = 103,
    PoliceTrigger = 104,
}

public enum SuperWheelAniStatus
{
    Show = 0,
    ShowFinish = 1,
    Hide = 2,
    HideEvnt = 3,
    HideFinish = 4,
    Rotate = 5,
    RotateFinish = 6,
    Loop = 7,
}

public enum TencentLoginStatus
{
    Init = 0,
    AutoAuth = 1,
    LocalAuth = 2,
    Auth = 3,
    FetchInfo = 4,
    Finish = 5,
    Failed = 6,
    /// <summary>
    /// Max equals the count of the seven members before it (Init through Failed).
    /// </summary>
    Max = 7,
}

public enum TencentShareType
{
    None = 0,
    InviteShare = 6,
    Icon = 7,
    Common = 8,
    Destroyed = 9,
    FindIsland = 12,
    WantedOrder = 13,
    WantedIn = 14,
    StealCK = 15,
    KillBoss = 17,
    HelpKillBoss = 18,
    PuzzleFinish = 19,
    PuzzleOnline = 20,
    BeyondFriend = 22,
    HandBook = 25,
    MapAerialView = 26,
    IslandMax = 35,
    RelationNetReport = 36,
    WeeklyPaper = 37,
    OlTimeShare = 38,
    ShieldShare = 39,
    StealShare = 40,
    WheelShare = 41,
    DungeonShare = 42,
    AngryBird = 43,
    PicPiece = 44,
}

public enum TestButtonType
{
    Build = 0,
    Repair = 1,
}

public enum TradeSource
{
    None = 0,
    Puzzle = 1,
    AngryBird = 2,
}

public enum TradeType
{
    /// <summary>
    /// None is -1, which leaves 0 to TradeSend. As a result, default(TradeType) is TradeSend, not
    /// None.
    /// </summary>
    None = -1,
    TradeSend = 0,
    TradeRecv = 1,
    TradeSucc = 2,
    TradeRecvSucc = 3,
    TradeExpire = 4,
    TradeRefuse = 5,
    /// <summary>
    /// TradeStart (100) and TradeCancel (200) sit above the states 0 to 5. SendFriend, though
    /// listed last, is 10.
    /// </summary>
    TradeStart = 100,
    TradeCancel = 200,
    SendFriend = 10,
}

public enum UIConfirmResult
{
    Close = 0,
    Confirm = 1,
    Cancel = 2,
}

public enum UnionApplyType
{
    /// <summary>
    /// The values start at 1, so 0 is not a named choice.
    /// </summary>
    Cancel = 1,
    Agree = 2,
    No = 3,
}

public enum UnionApproveType
{
    NeedApprove = 1,
    AnyOne = 2,
    NotAllow = 3,
    /// <summary>
    /// Free, AdministratorCheck and Forbidden are aliases of AnyOne, NeedApprove and NotAllow.
    /// Enum.Parse accepts either name, but ToString of a value may return either one.
    /// </summary>
    Free = AnyOne,
    AdministratorCheck = NeedApprove,
    Forbidden = NotAllow,
}

public enum UnionHandleType
{
    None = 0,
    Post = 1,
    Demation = 2,
    Fire = 3,
    Transfer = 4,
    Exit = 5,
    JobChange = 6,
    Join = 7,
    Fireed = 8,
}

public enum UnionLogType
{
    NonUnion = 0,
    UnionUIBase = 1,
    CreateUnion = 2,
    UnionInfo = 3,
    UnionMemberInfo = 4,
    UnionFlag = 5,
    UnionChat = 6,
    UnionRank = 7,
    UnionMessage = 8,
    UnionMemberHandle = 9,
    UnionRequest = 10,
    UnionUIManager = 11,
    UnionRed = 12,
    UnionTaskSkip = 13,
}

public enum UnionMaterailType
{
    None = 0,
    AftEnergy = 1,
    GoodMood = 2,
    Seasoning = 3,
}

public enum UnionMemberType
{
    None = 0,
    Chief = 1,
    Deputy = 2,
    Elder = 3,
    Member = 4,
    Default = 5,
}

public enum UnionRedType
{
    TaskUpdate = 0,
    TaskReward = 1,
    SystemMssage = 2,
    UnionChat = 3,
    ApplyMessage = 4,
}

public enum VIPStatus
{
    /// <summary>
    /// vip is 0, so default(VIPStatus) reads as vip rather than notVIP.
    /// </summary>
    vip = 0,
    overdue = 1,
    notVIP = 2,
}

public enum WheelDestinyType
{
    None = 0,
    AddMoney = 1,
    SubMoney = 2,
    Tili = 3,
}

/// <summary>
/// The enum is backed by byte, so its values must stay within 0 to 255, and it takes one byte in
/// fields and arrays.
/// </summary>
public enum WheelStatus : byte
{
    unInitialize = 0,
    Initialize = 1,
    Start = 2,
    Rotating = 3,
    Compeleted = 4,
    Idle = 5,
}

public enum WheelType
{
    /// <summary>
    /// PlayWheelDestinyEffect compares the current wheel type against Super to choose its sound.
    /// </summary>
    None = 0,
    Normal = 1,
    Super = 2,
    Carnival = 3,
}

public enum WinID
{
    /// <summary>
    /// Ids run from 0 to 131 with no gaps, so a window appended at the end takes 132 without
    /// disturbing existing ids.
    /// </summary>
    None = 0,
    UILogin = 1,
    UIUpgrade = 2,
    UIMessageCenter = 3,
    UIProtectFriendList = 4,
    UIProtectPropRules = 5,
    UIHandbook = 6,
    UIHandbookScroll = 7,
    UIFunPropBuy = 8,
    UIFunPropUse = 9,
    UIFunPropUsing = 10,
    UIMercyConfirm = 11,
    UIDisplayReward = 12,
    UIActivityReward = 13,
    UIMyNewFriends = 14,
    UIPuzzleRule = 15,
    UIDungeonRule = 16,
    AngryBirdHelpPanel = 17,
    UITaskCenter = 18,
    UIIsland = 19,
    UIConfirmOption = 20,
    UIToShare = 21,
    UIWheelShare = 22,
    PrivateChat = 23,
    ChatCenter = 24,
    UIFucUnlock = 25,
    UIRoomChat = 26,
    UIRatingFeedback = 27,
    UIRatingReward = 28,
    UIRatingPanel = 29,
    SevenDaysStarPanel = 30,
    UICommunity = 31,
    UIQQBenefitSelector = 32,
    UIBenefitWC = 33,
    UIBenefitQQ = 34,
    UIQuit = 35,
    UIQuitPreEvent = 36,
    UIIOSGuestLoginConfirm_NoAccount = 37,
    UIIOSGuestLoginConfirm_ValidAccount = 38,
    UIIOSGuestAccountBinding = 39,
    UIIOSGuestAccountDataTransfer = 40,
    UIBenefitIOSGuestTencent = 41,
    UIPetPatchTip = 42,
    UIRealNameAuthTips = 43,
    UISocialShare = 44,
    UIOnline = 45,
    UISubscription = 46,
    AngryBirdFriendPanel = 47,
    AngryBirdTradePanel = 48,
    UIIslandMax = 49,
    UICronyConfirm = 50,
    UINoticeNews = 51,
    AngryBirdMsgPanel = 52,
    AngryBirdExchangePanel = 53,
    AngryBirdRewardPanel = 54,
    LeaderboardPanel = 55,
    UIQuietMessage = 56,
    UIGiftBag = 57,
    UICrony = 58,
    UIProfile = 59,
    UIInviteFriend = 60,
    UIAssistant = 61,
    BeyondFriendPanel = 62,
    UIChangeName = 63,
    UIIslandCurse = 64,
    UIIslandCurseReward = 65,
    UIRelationNetReport = 66,
    UIPreviewVersion = 67,
    UIAttackTimesLimitTips = 68,
    UIDungeonRewardList = 69,
    UIUnionCompetitionMiniMapPanel = 70,
    UIUnionCompetitionRanking = 71,
    UIUnionCompetitionSettlement = 72,
    UIDefuseBomb = 73,
    BeyondFriendReward = 74,
    UICarnivalBombRule = 75,
    WheelSkinChange = 76,
    UIQuietMessageListPanel = 77,
    UITradeFriendList = 78,
    UITradePanel = 79,
    UIPuzzleMsgPanel = 80,
    UIBetUnlockMultiple = 81,
    UIUnionGroupMessagePanel = 82,
    UIUnionCreateGroupPanel = 83,
    UIGuideConsume = 84,
    UIQuickPay = 85,
    UIAskForHelp = 86,
    UICronyWithBoxPanel = 87,
    UIUnionRefreshTask = 88,
    UIUnionTaskHelpPanel = 89,
    UIUnionTaskMyRank = 90,
    UIUnionFlagPanel = 91,
    UIUnionCreatePanel = 92,
    UnionRankPanel = 93,
    UnionInfoPanel = 94,
    UnionMainPanel = 95,
    UnionMemberHandlePanel = 96,
    UnionMemberInfoPanel = 97,
    UnionMessagePanel = 98,
    UnionRankHelpPanel = 99,
    UnionBackReward = 100,
    UICollectCoins = 101,
    UIFriendsEnter = 102,
    UIVIP = 103,
    UINewbieLogin = 104,
    UIActivityPanel = 105,
    UIDailySign = 106,
    UIWeekPaper = 107,
    UICarnival = 108,
    UIPayCumulation = 109,
    UIPayCumulationRule = 110,
    UIGainPushReward = 111,
    UIUnionCompetitionStrategy = 112,
    CameraPhotoPanel = 113,
    ConnectFBReward = 114,
    ChangeNickPanel = 115,
    UIToIsland = 116,
    HelpPanel = 117,
    AboutPanel = 118,
    NotificationPanel = 119,
    BonusExchangePanel = 120,
    FeedbackPanel = 121,
    SettingsPanel = 122,
    FbRemind = 123,
    AnotherSavePanel = 124,
    UI_Wanted_ConnectFB = 125,
    UIFucUnlockAni = 126,
    UIUnionHelpPanel = 127,
    UIActivityConsume = 128,
    UIActivityConsumeRule = 129,
    UIActivityConsumeCumulation = 130,
    UIPlatformBonus = 131,
}

public enum motionType
{
    idle = 0,
    happy = 1,
    swim = 2,
    skill = 3,
    special = 4,
}

public enum saleType
{
    none = 0,
    bestSales = 1,
    bestValue = 2,
    /// <summary>
    /// firstDouble is 11, which leaves 3 to 10 unused.
    /// </summary>
    firstDouble = 11,
}
