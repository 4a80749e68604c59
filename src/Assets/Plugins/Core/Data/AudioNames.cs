/// <summary>
/// Holds the game's audio file names as compile-time string constants, so callers write
/// AudioNames.WheelShow instead of retyping "WheelShow.mp3". In every entry the value is the
/// member's own name followed by an extension. Most extensions are .mp3, six entries such as
/// BackgroundMusic use .ogg, and the three MiniShield_ entries use .wav. The class is static and
/// has no state or methods: it is a flat table grouped by feature through name prefixes, regions
/// and comments. C# copies each const value into the code that uses it, so a changed value reaches
/// other assemblies only after they are rebuilt.
/// </summary>
public static class AudioNames
{
	/// <summary>
	/// Every AngryBird entry is an .mp3 whose value repeats its member name. Renaming a member
	/// leaves its string unchanged, so the member and the file on disk must be renamed together to
	/// keep that pairing.
	/// </summary>
	public const string AngryBirdDragonBoom = "AngryBirdDragonBoom.mp3";
	public const string AngryBirdFriendBubble = "AngryBirdFriendBubble.mp3";
	//愤怒的小鸟点击左下角小鸟获得奖励 
	public const string AngryBirdGuideAward = "AngryBirdGuideAward.mp3";
	//愤怒的小鸟引导 火箭头出现 机会难得 进入开启界面 鸟砸向神龙头
	public const string AngryBirdGuideIntroduction = "AngryBirdGuideIntroduction.mp3";
	public const string AngryBirdHitDragon = "AngryBirdHitDragon.mp3";//愤怒的小鸟打中小鸟
	public const string AngryBirdLoadBird = "AngryBirdLoadBird.mp3";//愤怒的小鸟加载小鸟
	public const string AngryBirdRewardMoney = "AngryBirdRewardMoney.mp3";//愤怒的小鸟 奖励金币
	public const string AngryBirdRewardUserProp = "AngryBirdRewardUserProp.mp3";//愤怒的小鸟 奖励道具
	public const string AngryBirdShot = "AngryBirdShot.mp3";//愤怒小鸟发射
	public const string AngryBirdUseMagicStick = "AngryBirdUseMagicStick.mp3";//刮好运的魔棒进入界面使用
	public const string AngryBirdWindbellHit = "AngryBirdWindbellHit.mp3";//风铃被击中
	public const string AngryBirdWrapperBack = "AngryBirdWrapperBack.mp3";//愤怒的鸟气球袋收回


    /// <summary>
    /// From here on, members run mostly in alphabetical order by name, ignoring case, with feature
    /// groups wrapped in regions. AttackBoom already sits before AttackBackgroundMusic, so the
    /// order is not strict. Since member names are unique and each value is its name plus an
    /// extension, no two constants share a value.
    /// </summary>
    public const string AttackBoom = "AttackBoom.mp3";
    /// <summary>
    /// The two attack music tracks are .ogg, unlike the attack effects around them.
    /// AttackBackgroundMusicPre is its own file, separate from AttackBackgroundMusic.
    /// </summary>
    public const string AttackBackgroundMusic = "AttackBackgroundMusic.ogg";
    public const string AttackBackgroundMusicPre = "AttackBackgroundMusicPre.ogg";

    // 攻击 - 炸船猫声音
    public const string AttackBoss_1 = "AttackBoss_1.mp3";
    /// <summary>
    /// AttackBoss_1 through AttackBoss_3 are three numbered variants with no _0 or _4, so a caller
    /// that picks one by number must stay in the range 1 to 3.
    /// </summary>
    public const string AttackBoss_2 = "AttackBoss_2.mp3";
    public const string AttackBoss_3 = "AttackBoss_3.mp3";
    
    // 黄金炮台
    public const string AttackCannonShoot = "AttackCannonShoot.mp3";
    //使用炮台进入战斗的声音
    public const string AttackCannonWhistle = "AttackCannonWhistle.mp3";
    /// <summary>
    /// AttackPerfect has kin further down: the DoubleDamage and FouthDamage sets are each split
    /// into a Perfect and a NoPerfect file.
    /// </summary>
    public const string AttackPerfect = "AttackPerfect.mp3";
    public const string AttackReturn = "AttackReturn.mp3";

    public const string AttackShieldCrack = "AttackShieldCrack.mp3";
    //接近目标岛时的火花爆炸声
	public const string AttackSparkBlowOut = "AttackSparkBlowOut.mp3";
	//接近目标岛时火花持续声音
	public const string AttackSparkLoop = "AttackSparkLoop.mp3";

    public const string AvatarShow = "AvatarShow.mp3";
    public const string BackgroundMusic = "BackgroundMusic.ogg";
    public const string BadmanResultShow = "BadmanResultShow.mp3";
    public const string BetRotate = "BetRotate.mp3";

    // 切换倍数
    public const string Bet_ChangeMultiple = "Bet_ChangeMultiple.mp3";
    /// <summary>
    /// Bet_WheelChange and Bet_ChangeMultiple are separate files from WheelChange and from the
    /// Wheel_bet_ entries in the wheel region, despite the similar names.
    /// </summary>
    public const string Bet_WheelChange = "Bet_WheelChange.mp3";
    /// <summary>
    /// Beyondfriend uses a lower-case f while BeyondFriendAnimation and BeyondFriendTop do not.
    /// Each value copies its member's casing, so these prefixes differ on a case-sensitive file
    /// system.
    /// </summary>
    public const string Beyondfriend = "Beyondfriend.mp3";
    //集卡幸重友刷新翻牌效果即动画内的声音
	public const string BeyondFriendAnimation = "BeyondFriendAnimation.mp3";
	public const string BeyondFriendTop = "BeyondFriendTop.mp3";

    public const string BossDeafeat = "BossDeafeat.mp3";
    public const string BossWeak = "BossWeak.mp3";

    // 盾牌损坏音效
    public const string BrokenProtect = "BrokenProtect.mp3";

	public const string BuildDestoryed = "BuildDestoryed.mp3";

    public const string BuildEffect = "BuildEffect.mp3";

    /// <summary>
    /// ButtonDown and ButtonUp form a Down/Up pair. UIClick and UIClickOn further down are distinct
    /// files.
    /// </summary>
    public const string ButtonDown = "ButtonDown.mp3";
    public const string ButtonUp = "ButtonUp.mp3";
	public const string CannonRage = "CannonRage.mp3";

    #region 嘉年华
    /// <summary>
    /// The carnival region holds six bomb and wheel sounds, with separate Fail and Succ files for
    /// Carnival_UnloadBomb.
    /// </summary>
    public const string Carnival_BombExplode = "Carnival_BombExplode.mp3";
    public const string Carnival_BombInstall = "Carnival_BombInstall.mp3";
    public const string Carnival_BombUse = "Carnival_BombUse.mp3";
    public const string Carnival_ChangeWheel = "Carnival_ChangeWheel.mp3";
    public const string Carnival_UnloadBombFail = "Carnival_UnloadBombFail.mp3";
    public const string Carnival_UnloadBombSucc = "Carnival_UnloadBombSucc.mp3";
    #endregion

    public const string CashKingBarChange = "CashKingBarChange.mp3";

    public const string ClickList = "ClickList.mp3";
	public const string ClickPuzzleGiftBox = "ClickPuzzleGiftBox.mp3";

    #region //野外掠夺
    public const string CollectCoins_Begin = "CollectCoins_Begin.mp3"; //开始按钮按下
    public const string CollectCoins_Boom = "CollectCoins_Boom.mp3";  //炸弹掉落爆炸
    public const string CollectCoins_Cheer = "CollectCoins_Cheer.mp3";  //结算显示
    public const string CollectCoins_CountDown = "CollectCoins_CountDown.mp3";  //倒计时倒数时时常音效
    public const string CollectCoins_EmitItems = "CollectCoins_EmitItems.mp3";  //手指拉动金币奖励堆出金币数量动画声音
    public const string CollectCoins_LargestMoney = "CollectCoins_LargestMoney.mp3";  //大奖池出现并自动跳转时
    public const string CollectCoins_NormalMoney = "CollectCoins_NormalMoney.mp3";  //普通奖池出现并自动跳转时
    #endregion

    /// <summary>
    /// cong, dailyTask, olTime, olTimeItem, petFeed, pic and starUp are among the members that
    /// begin in lower case, and their values keep that case.
    /// </summary>
    public const string cong = "cong.mp3";
	public const string CumuReward ="CumuReward.mp3";
	public const string dailyTask = "dailyTask.mp3";

	#region //命运之轮
	/// <summary>
	/// The destiny region follows one pattern: AddMoney, SubMoney and Tili each have Action, Show
	/// and Words files. That makes nine files, plus Destiny_Show on its own, ten in all.
	/// </summary>
	public const string Destiny_AddMoney_Action = "Destiny_AddMoney_Action.mp3";
    public const string Destiny_AddMoney_Show = "Destiny_AddMoney_Show.mp3";
    public const string Destiny_AddMoney_Words = "Destiny_AddMoney_Words.mp3";
    
    public const string Destiny_Show = "Destiny_Show.mp3";

    public const string Destiny_SubMoney_Action = "Destiny_SubMoney_Action.mp3";
    public const string Destiny_SubMoney_Show = "Destiny_SubMoney_Show.mp3";
    public const string Destiny_SubMoney_Words = "Destiny_SubMoney_Words.mp3";

    public const string Destiny_Tili_Action = "Destiny_Tili_Action.mp3";
    public const string Destiny_Tili_Show = "Destiny_Tili_Show.mp3";
    public const string Destiny_Tili_Words = "Destiny_Tili_Words.mp3";
	#endregion

	public const string Digging = "Digging.mp3";

    public const string DoubleDamageNoPerfect = "DoubleDamageNoPerfect.mp3";
    public const string DoubleDamagePerfect = "DoubleDamagePerfect.mp3";
    
    #region// 神龙岛
    public const string DungeonAttackMiss = "DungeonAttackMiss.mp3";
    /// <summary>
    /// DungeonBackgroundMusic is .mp3, while BackgroundMusic, AttackBackgroundMusic and
    /// StealBackgroundMusic are .ogg, so the extension cannot be inferred from the word Music in a
    /// name.
    /// </summary>
    public const string DungeonBackgroundMusic = "DungeonBackgroundMusic.mp3";
    public const string DungeonBossChaofeng = "DungeonBossChaofeng.mp3";
	public const string DungeonBossSleep = "DungeonBossSleep.mp3";
	#endregion

	#region 神龙岛新引导
	/// <summary>
	/// DungeonGuide_ runs from 0 to 4, five files, and DungeonGuide_Invite_ runs from 0 to 3, four
	/// files. Both start at zero, unlike AttackBoss_ and NoviceGuide_, which start at 1.
	/// </summary>
	public const string DungeonGuide_0 = "DungeonGuide_0.mp3";
	public const string DungeonGuide_1 = "DungeonGuide_1.mp3";
	public const string DungeonGuide_2 = "DungeonGuide_2.mp3";
	public const string DungeonGuide_3 = "DungeonGuide_3.mp3";
	public const string DungeonGuide_4 = "DungeonGuide_4.mp3";

	public const string DungeonGuide_Invite_0 = "DungeonGuide_Invite_0.mp3";
	public const string DungeonGuide_Invite_1 = "DungeonGuide_Invite_1.mp3";
	public const string DungeonGuide_Invite_2 = "DungeonGuide_Invite_2.mp3";
	public const string DungeonGuide_Invite_3 = "DungeonGuide_Invite_3.mp3";
	#endregion

	public const string EmojiAppear = "EmojiAppear.mp3";
    public const string EmojiDisappear = "EmojiDisappear.mp3";
    public const string EnterDungeon = "EnterDungeon.mp3";
	public const string FlyToOtherIsland="FlyToOtherIsland.mp3";

    public const string FouthDamageNoPerfect = "FouthDamageNoPerfect.mp3";
    public const string FouthDamagePerfect = "FouthDamagePerfect.mp3";
    #region //圆盘开启好友帮助
    /// <summary>
    /// The FriendHelp_ sounds share step names with FriendHelpActionStage (show, rotate,
    /// prepareToFly, use), though nothing in this class ties a stage to its sound.
    /// </summary>
    public const string FriendHelp_countdown = "FriendHelp_countdown.mp3";//倒数计时声音
    public const string FriendHelp_prepareToFly = "FriendHelp_prepareToFly.mp3";
    public const string FriendHelp_rotate = "FriendHelp_rotate.mp3";//倒数转圈声音
    public const string FriendHelp_rotateAll = "FriendHelp_rotateAll.mp3";
    public const string FriendHelp_show = "FriendHelp_show.mp3";//进入页面
    public const string FriendHelp_toShield = "FriendHelp_toShield.mp3";//favor退出到需要icon上声音
    public const string FriendHelp_toSpin = "FriendHelp_toSpin.mp3";//favor飞入圆盘声音
    public const string FriendHelp_use = "FriendHelp_use.mp3";
    #endregion

    /// <summary>
    /// The three FunProp_ effects match the three FunPropType members by name: Mercy, Police and
    /// Protect.
    /// </summary>
    public const string FunProp_Mercy_Effect = "FunProp_Mercy_Effect.mp3";
    public const string FunProp_Police_Effect = "FunProp_Police_Effect.mp3";
    public const string FunProp_Protect_Effect = "FunProp_Protect_Effect.mp3";
    public const string GainReward = "GainReward.mp3";
    //新手引导窗口出现
	public const string GuideDialogShow = "GuideDialogShow.mp3";

	#region // 图鉴
	public const string HandbookAwake = "HandbookAwake.mp3";
    public const string HandbookChange = "HandbookChange.mp3";
    public const string HandbookClose = "HandbookClose.mp3";
    public const string HandbookOpen = "HandbookOpen.mp3";
	#endregion

	#region // 转动引导
	/// <summary>
	/// The two HelpGuide_Fail_ files share words with FriendHelpFailType.HelpLimit and Nofriend,
	/// but nothing here maps one to the other.
	/// </summary>
	public const string HelpGuide_Fail_Limit = "HelpGuide_Fail_Limit.mp3";
    public const string HelpGuide_Fail_Nofriend = "HelpGuide_Fail_Nofriend.mp3";
    public const string HelpGuide_GetReward = "HelpGuide_GetReward.mp3";
    public const string HelpGuide_OnSelected = "HelpGuide_OnSelected.mp3";
    public const string HelpGuide_SelectCard = "HelpGuide_SelectCard.mp3";
    public const string HelpGuide_Swipe = "HelpGuide_Swipe.mp3";
    public const string HelpGuide_Unlock = "HelpGuide_Unlock.mp3";
	#endregion

	public const string InsetBoard = "InsetBoard.mp3";
    public const string Invite = "Invite.mp3";

	#region // 岛屿
	public const string IslandButtonHide = "IslandButtonHide.mp3";
    public const string IslandButtonShow = "IslandButtonShow.mp3";
    public const string IslandCurseBroken = "IslandCurseBroken.mp3";
    public const string IslandHide = "IslandHide.mp3";
    public const string IslandShow = "IslandShow.mp3";
    public const string IslandToPlay = "IslandToPlay.mp3";
    #endregion

    #region 地图
    public const string MapAerialViewFindNewIsland = "MapAerialViewFindNewIsland.mp3";
    public const string MapGold = "MapGold.mp3";
    public const string MapGoldCollect = "MapGoldCollect.mp3";
    public const string MapGoldGuide_claim = "MapGoldGuide_claim.mp3";
    public const string MapGoldGuide_levelUpgrade = "MapGoldGuide_levelUpgrade.mp3";
    public const string MapGoldGuide_levelUpgradeEnsure = "MapGoldGuide_levelUpgradeEnsure.mp3";
    #endregion

    public const string Meau = "Meau.mp3";

    #region //Minishield护盾
    //护盾飞入用户界面时음效
    public const string MiniShield_FlyInUI = "MiniShield_FlyInUI.wav";
    /// <summary>
    /// The MiniShield_ entries are the only .wav files in the class, so code that expects .mp3 or
    /// .ogg must read the extension from the value.
    /// </summary>
    public const string MiniShield_Inset = "MiniShield_Inset.wav";
    public const string MiniShield_Island_Show = "MiniShield_Island_Show.wav";
    #endregion

    #region // 新手单步引导
    /// <summary>
    /// NewGuide_ entries are a set apart from the NoviceGuide_ region, with their own numbers 14_2,
    /// 21 and 27.
    /// </summary>
    public const string NewGuide_14_2 = "NewGuide_14_2.mp3";
    public const string NewGuide_21 = "NewGuide_21.mp3";
    public const string NewGuide_27 = "NewGuide_27.mp3";
	public const string NewGuide_ClickHere = "NewGuide_ClickHere.mp3";
    #endregion

	public const string NewIslandBuildRoad = "NewIslandBuildRoad.mp3";
    #region// 解锁新岛
    public const string NewIslandSky = "NewIslandSky.mp3";
	public const string NewIslandUI = "NewIslandUI.mp3";
	#endregion
	public const string NewPet = "NewPet.mp3";

    #region // 平台新手
    /// <summary>
    /// Entries are sorted as text, so NoviceGuide_10 comes before NoviceGuide_2. The set covers 1
    /// to 13 and 15 to 25, with no 14 and nothing from 26 to 33. It also has 34_1 to 34_4, and
    /// sub-steps 8_1 to 8_3 beside 8.
    /// </summary>
    public const string NoviceGuide_1 = "NoviceGuide_1.mp3";
    public const string NoviceGuide_10 = "NoviceGuide_10.mp3";
    public const string NoviceGuide_11 = "NoviceGuide_11.mp3";
    public const string NoviceGuide_12 = "NoviceGuide_12.mp3";
    public const string NoviceGuide_13 = "NoviceGuide_13.mp3";
    public const string NoviceGuide_15 = "NoviceGuide_15.mp3";
    public const string NoviceGuide_16 = "NoviceGuide_16.mp3";
    public const string NoviceGuide_17 = "NoviceGuide_17.mp3";
    public const string NoviceGuide_18 = "NoviceGuide_18.mp3";
    public const string NoviceGuide_19 = "NoviceGuide_19.mp3";
    public const string NoviceGuide_2 = "NoviceGuide_2.mp3";
    public const string NoviceGuide_20 = "NoviceGuide_20.mp3";
    public const string NoviceGuide_21 = "NoviceGuide_21.mp3";
    public const string NoviceGuide_22 = "NoviceGuide_22.mp3";
    public const string NoviceGuide_23 = "NoviceGuide_23.mp3";
    public const string NoviceGuide_24 = "NoviceGuide_24.mp3";
    public const string NoviceGuide_25 = "NoviceGuide_25.mp3";
    public const string NoviceGuide_3 = "NoviceGuide_3.mp3";

	public const string NoviceGuide_34_1 = "NoviceGuide_34_1.mp3";
    public const string NoviceGuide_34_2 = "NoviceGuide_34_2.mp3";
    public const string NoviceGuide_34_3 = "NoviceGuide_34_3.mp3";
    public const string NoviceGuide_34_4 = "NoviceGuide_34_4.mp3";

    public const string NoviceGuide_4 = "NoviceGuide_4.mp3";
    public const string NoviceGuide_5 = "NoviceGuide_5.mp3";
    public const string NoviceGuide_6 = "NoviceGuide_6.mp3";
    public const string NoviceGuide_7 = "NoviceGuide_7.mp3";
    public const string NoviceGuide_8 = "NoviceGuide_8.mp3";

    public const string NoviceGuide_8_1 = "NoviceGuide_8_1.mp3";
    public const string NoviceGuide_8_2 = "NoviceGuide_8_2.mp3";
    public const string NoviceGuide_8_3 = "NoviceGuide_8_3.mp3";

    public const string NoviceGuide_9 = "NoviceGuide_9.mp3";
    #endregion

    public const string olTime = "olTime.mp3";
    public const string olTimeItem = "olTimeItem.mp3";

    #region online_warning
    /// <summary>
    /// OnlineAttacked, OnlineDestoryed and OnlineStealed are separate files from UnderAttack and
    /// UnderStole in the home-attack region further down.
    /// </summary>
    public const string OnlineAttacked = "OnlineAttacked.mp3";
    public const string OnlineDestoryed = "OnlineDestoryed.mp3";
    public const string OnlineStealed = "OnlineStealed.mp3";
	#endregion

	public const string OpenPetUI = "OpenPetUI.mp3";//打开宠物界面时 声音

	public const string PanelHide = "PanelHide.mp3";
    public const string PanelShow = "PanelShow.mp3";

    public const string PetCarry = "PetCarry.mp3";//轮盘上宠物移动 松手宠物动画回来 宠物丢出去的窗口
    public const string petDetailHideTime = "petDetailHideTime.mp3";
    public const string petDetailShowTime = "petDetailShowTime.mp3";

    #region // 宠物技能
    /// <summary>
    /// The two pet skill regions name seven pets in all: eel, gold fish, manta, octopus, shark,
    /// star fish and turtle. petFeed also sits in the first region.
    /// </summary>
    public const string PetEelBomb = "PetEelBomb.mp3";
    public const string PetEelSkill1 = "PetEelSkill1.mp3";
    public const string PetEelSkill2 = "PetEelSkill2.mp3";
    public const string petFeed = "petFeed.mp3";
    public const string PetGoldFishSkill = "PetGoldFishSkill.mp3";
    #endregion

    #region // 宠物新手引导
    /// <summary>
    /// PetGuide_ entries mix casing after the underscore, such as PetGuide_feed and
    /// PetGuide_ClickPet, and each value keeps it as written.
    /// </summary>
    public const string PetGuide_CashKingUnderOctopus = "PetGuide_CashKingUnderOctopus.mp3";
    public const string PetGuide_ClickPei = "PetGuide_ClickPei.mp3";
    public const string PetGuide_ClickPet = "PetGuide_ClickPet.mp3";
    public const string PetGuide_EnergyEnough4Octopus = "PetGuide_EnergyEnough4Octopus.mp3";
    public const string PetGuide_EnoughPatch = "PetGuide_EnoughPatch.mp3";
    public const string PetGuide_feed = "PetGuide_feed.mp3";
    public const string PetGuide_introMana = "PetGuide_introMana.mp3";
    public const string PetGuide_keepClickPet = "PetGuide_keepClickPet.mp3";
    public const string PetGuide_KeepClickWheel = "PetGuide_KeepClickWheel.mp3";//continuous
    public const string PetGuide_lvUp = "PetGuide_lvUp.mp3";
    public const string PetGuide_MorePatch = "PetGuide_MorePatch.mp3";
    public const string PetGuide_newPet = "PetGuide_newPet.mp3";
    public const string PetGuide_skillinfo = "PetGuide_skillinfo.mp3";
    public const string PetGuide_toUIPet = "PetGuide_toUIPet.mp3";
    #endregion

    public const string PetLvUp = "PetLvUp.mp3";

    #region // 宠物技能2
    public const string PetMantaBreak = "PetMantaBreak.mp3";
    public const string PetMantaMiss = "PetMantaMiss.mp3";
    public const string PetMantaMove1 = "PetMantaMove1.mp3";
    public const string PetMantaMove2 = "PetMantaMove2.mp3";
    public const string PetOctopusSkill1 = "PetOctopusSkill1.mp3";
    public const string PetOctopusSkill2 = "PetOctopusSkill2.mp3";
    public const string PetSharkSkill = "PetSharkSkill.mp3";
    public const string PetStarFishAppear = "PetStarFishAppear.mp3";
    public const string PetStarFishRepair = "PetStarFishRepair.mp3";
    public const string PetTurtleSkill = "PetTurtleSkill.mp3";
    #endregion

    #region // 宠物语音
    public const string pet_1_1 = "pet_1_1.mp3";
    public const string pet_1_2 = "pet_1_2.mp3";
    public const string pet_1_3 = "pet_1_3.mp3";
    public const string pet_1_4 = "pet_1_4.mp3";
    public const string pet_2_1 = "pet_2_1.mp3";
    public const string pet_2_2 = "pet_2_2.mp3";
    public const string pet_2_3 = "pet_2_3.mp3";
    public const string pet_2_4 = "pet_2_4.mp3";
    public const string pet_3_1 = "pet_3_1.mp3";
    public const string pet_3_2 = "pet_3_2.mp3";
    public const string pet_3_3 = "pet_3_3.mp3";
    public const string pet_4_1 = "pet_4_1.mp3";
    public const string pet_4_2 = "pet_4_2.mp3";
    public const string pet_4_3 = "pet_4_3.mp3";
    public const string pet_4_4 = "pet_4_4.mp3";
    public const string pet_4_5 = "pet_4_5.mp3";
    public const string pet_5_1 = "pet_5_1.mp3";
    public const string pet_5_2 = "pet_5_2.mp3";
    public const string pet_5_3 = "pet_5_3.mp3";
    public const string pet_6_1 = "pet_6_1.mp3";
    public const string pet_6_2 = "pet_6_2.mp3";
    public const string pet_6_3 = "pet_6_3.mp3";
    public const string pet_6_4 = "pet_6_4.mp3";
    public const string pet_7_1 = "pet_7_1.mp3";
    public const string pet_7_2 = "pet_7_2.mp3";
    public const string pet_7_3 = "pet_7_3.mp3";
    #endregion

    public const string pic = "pic.mp3";
    public const string PieceGet = "PieceGet.mp3";
  
    public const string PlayToIsland = "PlayToIsland.mp3";
    public const string PuzzleFinish = "PuzzleFinish.mp3";
    public const string PuzzleUse = "PuzzleUse.mp3";

    #region// 奖赏箱
    public const string RewardsBox_OpenBox = "RewardsBox_OpenBox.mp3";
    public const string RewardsBox_ShowReward = "RewardsBox_ShowReward.mp3";
	#endregion

	public const string SendTili = "SendTili.mp3";
    public const string ShieldBreakWhenAttackOthers = "ShieldBreakWhenAttackOthers.mp3";

    #region // 神盾
    public const string ShieldFly = "ShieldFly.mp3";
    public const string ShieldToFrame = "ShieldToFrame.mp3";
    public const string ShiledGainFail = "ShiledGainFail.mp3";
    public const string ShiledGainSucces = "ShiledGainSucces.mp3";
	#endregion

	public const string ShopBuild = "ShopBuild.mp3";
    public const string ShowFucUnlockAni = "ShowFucUnlockAni.mp3";
    public const string StarAppear = "StarAppear.mp3";
    public const string StarGain = "StarGain.mp3";
    public const string starUp = "starUp.mp3";
	/// <summary>
	/// StealBackgroundMusic is .ogg like the other background tracks, while the steal effects in
	/// the next region are .mp3.
	/// </summary>
	public const string StealBackgroundMusic = "StealBackgroundMusic.ogg";

	#region
	public const string StealCashBounce = "StealCashBounce.mp3";
	public const string StealTrumpetsBroken = "StealTrumpetsBroken.mp3";
	public const string StealTrumpetsPositive = "StealTrumpetsPositive.mp3";
	#endregion

	public const string SummonBoss = "SummonBoss.mp3";

	#region // 抽奖
	/// <summary>
	/// The lottery region has three reward kinds, attack, money and tili. Each has the same five
	/// files: hide, loop, rotateFinish, show_effect and show_word. The on_ group and the
	/// SuperWheel_ guide files sit beside them.
	/// </summary>
	public const string Superwheel_attack_hide = "Superwheel_attack_hide.mp3";
    public const string Superwheel_attack_loop = "Superwheel_attack_loop.mp3";
    public const string Superwheel_attack_rotateFinish = "Superwheel_attack_rotateFinish.mp3";
    public const string Superwheel_attack_show_effect = "Superwheel_attack_show_effect.mp3";
    public const string Superwheel_attack_show_word = "Superwheel_attack_show_word.mp3";
    public const string SuperWheel_FullEffect = "SuperWheel_FullEffect.mp3";

    /// <summary>
    /// This group spells SuperWheel_ with a capital W, while most of the region uses Superwheel_.
    /// The values keep each casing, so a name built from one prefix will not match the other on a
    /// case-sensitive file system.
    /// </summary>
    public const string SuperWheel_Guide_1 = "SuperWheel_Guide_1.mp3";
    public const string SuperWheel_Guide_2 = "SuperWheel_Guide_2.mp3";
    public const string SuperWheel_Guide_3 = "SuperWheel_Guide_3.mp3";
    public const string SuperWheel_Guide_4 = "SuperWheel_Guide_4.mp3";
    public const string SuperWheel_Guide_5 = "SuperWheel_Guide_5.mp3";
    
    public const string SuperWheel_Guide_FillPower = "SuperWheel_Guide_FillPower.mp3";
    
    public const string Superwheel_money_hide = "Superwheel_money_hide.mp3";
    public const string Superwheel_money_loop = "Superwheel_money_loop.mp3";
    public const string Superwheel_money_rotateFinish = "Superwheel_money_rotateFinish.mp3";
   
    public const string Superwheel_money_show_effect = "Superwheel_money_show_effect.mp3";
    public const string Superwheel_money_show_word = "Superwheel_money_show_word.mp3";
    
    /// <summary>
    /// The four Superwheel_on_ entries cover the normal wheel's show, hide and rotate finish, plus
    /// Superwheel_on_showfinish.
    /// </summary>
    public const string Superwheel_on_normalwheelhide = "Superwheel_on_normalwheelhide.mp3";
    public const string Superwheel_on_normalwheelRotateFinish = "Superwheel_on_normalwheelRotateFinish.mp3";
    public const string Superwheel_on_normalwheelshow = "Superwheel_on_normalwheelshow.mp3";
    public const string Superwheel_on_showfinish = "Superwheel_on_showfinish.mp3";
   
    public const string Superwheel_tili_hide = "Superwheel_tili_hide.mp3";
    public const string Superwheel_tili_loop = "Superwheel_tili_loop.mp3";
    public const string Superwheel_tili_rotateFinish = "Superwheel_tili_rotateFinish.mp3";
    public const string Superwheel_tili_show_effect = "Superwheel_tili_show_effect.mp3";
    public const string Superwheel_tili_show_word = "Superwheel_tili_show_word.mp3";
    #endregion

    public const string TopPanelHide = "TopPanelHide.mp3";
    public const string Transition = "Transition.mp3";
    public const string UIClick = "UIClick.mp3";
    public const string UIClickOn = "UIClickOn.mp3";

    #region // 攻击家园警告
    public const string UnderAttack = "UnderAttack.mp3";
    public const string UnderStole = "UnderStole.mp3";
	#endregion

	#region // 公会竞赛 UnionCompetition
	/// <summary>
	/// UnionCompetition_Go is marked bgm but is an .mp3, like the effect beside it, rather than an
	/// .ogg like most background tracks.
	/// </summary>
	public const string UnionCompetitionEndEffect = "UnionCompetitionEndEffect.mp3";

	//bgm
	public const string UnionCompetition_Go = "UnionCompetition_Go.mp3";
	#endregion

	public const string UnionGuide_tips1 = "UnionGuide_tips1.mp3";//行会城镇 弹出描述
    public const string UnionGuide_tips2 = "UnionGuide_tips2.mp3";

	#region // 公会任务
	/// <summary>
	/// The union task entries use the lower-case prefix unionTask_, distinct from UnionGuide_ and
	/// UnionCompetition.
	/// </summary>
	public const string unionTask_foodFly = "unionTask_foodFly.mp3";
	public const string unionTask_gaizi = "unionTask_gaizi.mp3";
	public const string unionTask_Refresh = "unionTask_Refresh.mp3";
	public const string unionTask_tiao = "unionTask_tiao.mp3";
	public const string unionTask_topFly = "unionTask_topFly.mp3";
	#endregion

	/// <summary>
	/// UpgradeBuildDone1 to UpgradeBuildDone5 put the number straight after the name with no
	/// underscore, unlike most numbered sets here, so a name built as UpgradeBuildDone_3 would not
	/// match.
	/// </summary>
	public const string UpgradeBuildDone1 = "UpgradeBuildDone1.mp3";
    public const string UpgradeBuildDone2 = "UpgradeBuildDone2.mp3";
    public const string UpgradeBuildDone3 = "UpgradeBuildDone3.mp3";
    public const string UpgradeBuildDone4 = "UpgradeBuildDone4.mp3";
    public const string UpgradeBuildDone5 = "UpgradeBuildDone5.mp3";
    public const string UpgradeBuy = "UpgradeBuy.mp3";
    /// <summary>
    /// WantedGuide_1 to WantedGuide_3 are three numbered files starting at 1.
    /// </summary>
    public const string WantedGuide_1 = "WantedGuide_1.mp3";
    public const string WantedGuide_2 = "WantedGuide_2.mp3";
    public const string WantedGuide_3 = "WantedGuide_3.mp3";
    public const string WaterSplash = "WaterSplash.mp3";

    #region 转转乐
    /// <summary>
    /// The wheel region lists seven gold results, Excellent, Good, Great, Large, Med, Normal and
    /// Small, in alphabetical order, which says nothing about their rank.
    /// </summary>
    public const string WheelButtonPressFail = "WheelButtonPressFail.mp3";
    public const string WheelChange = "WheelChange.mp3";
    public const string WheelEnergyUse = "WheelEnergyUse.mp3";
    public const string WheelGoldExcellent = "WheelGoldExcellent.mp3";
    public const string WheelGoldGood = "WheelGoldGood.mp3";
    public const string WheelGoldGreat = "WheelGoldGreat.mp3";
    public const string WheelGoldLarge = "WheelGoldLarge.mp3";
    public const string WheelGoldMed = "WheelGoldMed.mp3";
    public const string WheelGoldNormal = "WheelGoldNormal.mp3";
    public const string WheelGoldSmall = "WheelGoldSmall.mp3";
    public const string WheelReward = "WheelReward.mp3";
    public const string WheelRewardShark = "WheelRewardShark.mp3";
    /// <summary>
    /// WheelRotateLoop and WheelSpinEnd are .ogg, while WheelSpinLoop and WheelRotateSlowdown are
    /// .mp3, so related wheel sounds can differ in extension.
    /// </summary>
    public const string WheelRotateLoop = "WheelRotateLoop.ogg";
    public const string WheelRotateSlowdown = "WheelRotateSlowdown.mp3";
    public const string WheelShow = "WheelShow.mp3";
    public const string WheelSkinChange = "WheelSkinChange.mp3";
    public const string WheelSpinEnd = "WheelSpinEnd.ogg";
    public const string WheelSpinLoop = "WheelSpinLoop.mp3";
    public const string WheelStarCoin = "WheelStarCoin.mp3";
    public const string WheelStarEffect = "WheelStarEffect.mp3";
    public const string WheelStarShow = "WheelStarShow.mp3";
    public const string WheelStarx100 = "WheelStarx100.mp3";
    public const string WheelWinShield = "WheelWinShield.mp3";
    public const string WheelWinSpins = "WheelWinSpins.mp3";
    public const string WheelWinSteal = "WheelWinSteal.mp3";
	/// <summary>
	/// The Wheel_bet_ entries use lower-case words after the prefix: four guide steps (clickBet,
	/// energyCost, unlock, finish) plus Wheel_bet_money and Wheel_bet_star.
	/// </summary>
	public const string Wheel_bet_guide_clickBet = "Wheel_bet_guide_clickBet.mp3";
	public const string Wheel_bet_guide_energyCost = "Wheel_bet_guide_energyCost.mp3";
	public const string Wheel_bet_guide_finish = "Wheel_bet_guide_finish.mp3";
	public const string Wheel_bet_guide_unlock = "Wheel_bet_guide_unlock.mp3";
	public const string Wheel_bet_money = "Wheel_bet_money.mp3";
	public const string Wheel_bet_star = "Wheel_bet_star.mp3";
	#endregion
}
