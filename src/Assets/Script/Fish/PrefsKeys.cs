/// <summary>
/// Holds the key strings under which local preferences are saved. Plain keys are used as they are.
/// Keys containing {0} or {1} are composite format templates that must be filled before use, and
/// because the placeholders sit against other text with no separator, different arguments can
/// produce the same key. Changing a value points reads at a different key, so anything already
/// saved under the old one is no longer found.
/// </summary>
public class PrefsKeys
{
    public const string AutoLoginType = "AutoLoginType";
    public const string FacebookNick = "Facebook.nick";
    public const string FacebookStar = "Facebook.star";
    public const string FeedbackID = "Feedback.ID";
    public const string IslandId = "IslandId";
    public const string GuestNick = "Guest.nick";
    public const string GuestStar = "Guest.star";
    public const string ConfigURL = "Config.url";
    public const string Language = "User.Language";
    public const string Invite = "User.Invite";
    public const string Nudge = "User.Nudge";
    public const string UID = "User.uid";
    public const string DeviceToken = "deviceToken";//该值已经作废，通知组已经统一了
    public const string Fps = "Debug.FPS";
    public const string LanguageSelector = "Debug.LanguageSelector";
    public const string Logger = "Debug.Logger";
    public const string TestCgi = "Debug.Cgi";
    public const string NewbieGuide = "NewbieGuide.data";
    public const string GuidedToBuild = "Guide.ToBuild";
    /// <summary>
    /// Arguments 1 and 23, or 12 and 3, both give "PetNew123".
    /// </summary>
    public const string PetNewTag = "PetNew{0}{1}";//用来标记卡是否是新获得的
    /// <summary>
    /// {1} comes before {0}, so formatting with a then b gives "Pet" + b + "OperateNew" + a.
    /// </summary>
    public const string PetOperateNew = "Pet{1}OperateNew{0}";//用来区分获取卡片后是否操作了，比如是否赋能等
    public const string PetUsedOctupus = "PetUsedOctupus{0}";//用来区分是否使用了神兽的技能

    /// <summary>
    /// The argument becomes a prefix: 7 gives "7SpeakerTip".
    /// </summary>
    public const string SpeakerTip = "{0}SpeakerTip";   //广播提示
    public const string InviteActionOpenData = "InviteActionData";//邀请按钮的数据
    public const string ChatTipActive = "ChatTipActive{0}";//聊天界面提示

    public const string ConfirmShare = "ConfirmShare";
    public const string TencentShareIconVersion = "TencentShareIconVersion";
    public const string GuideGoPlay = "GuideGoPlay";
    public const string GuideLeader = "GuideLeader";
    public const string BuildNoCoin = "BuildNoCoin";
    public const string UsePetAttack = "UsePetAttack";
    /// <summary>
    /// The stored key ends in New, which the constant name lacks.
    /// </summary>
    public const string CanRewardFlag = "CanRewardFlagNew";//公会有可领取档次奖励的标志
    public const string FirstClickSummon = "FirstClickSummon";//第一次点击召唤
    public const string GuideWheelCount = "GuideWheelCount";//引导转炮台的次数
    public const string MapGoldGuideClaim = "MapGoldGuideClaim";
    public const string MapGoldlevelUpgrade = "MapGoldlevelUpgrade";
    public const string FirstStarUpPerDay = "FirstStarUpPerDay";
    public const string ActivityAudio = "ActivityAudio"; // 活动界面音频
    public const string GuideToIsland = "GuideToIsland";
    public const string GuideToWheel = "GuideToWheel";
    public const string GuideToMainTask = "GuideToMainTask";

    //分享
    public const string ShareDefault = "ShareDefault";

    public const string LastCheckUpdateTicks = "LastCheckUpdateTicks";

    //登录失败统计
    public const string LastLoginTicks = "LastLoginTicks";
    public const string LoginFailTimes = "LoginFailTimes";

    public const string WeekOfYear = "WeekOfYear";

    //公会可领取奖励
    public const string UnionBackReward = "UnionBackReward";

    public const string IsIosPopup = "IsIosPopup";

    //游戏转后台弹窗
    public const string NotificationTimes = "NotificationTimes";
    //当前岛弹窗，读取时字符串格式化
    public const string CurIslandNotificationTimes = "CurIslandNotificationTimes_{0}_";

    //渠道统计
    public const string PreviousVersion = "PreviousVersion";

    public const string UseFishExtGuide = "UseFishExtGuide{0}";
    /// <summary>
    /// Like UseFishExtGuide above, the argument is appended directly: 3 gives "FirstPay3".
    /// </summary>
    public const string FirstPay = "FirstPay{0}";

    public const string MinLowerGold = "MinLowerGold";
    public const string WheelShare = "WheelShare";//炮台皮肤消息分享
    public const string SocialShareItem = "SocialShare{0}";//分享邀请得转盘
    /// <summary>
    /// The stored text is "SocialShareRewars"; reads must format this exact template.
    /// </summary>
    public const string SocialShareItemReward = "SocialShareRewars{0}";//分享邀请成功

    public const string QuickOpenCrony = "QuickOpenCrony";//是否快速打开伙伴面板
    /// <summary>
    /// The trailing 1 is part of the key; dropping it would read a different entry.
    /// </summary>
    public const string UnionGroupNotice = "UnionGroupNotice1";//公会减速面通知

    //登录页动画加载缓存
    public const string LoginSpineBundleName = "Login.SpineBundleName";
    public const string LoginSpineBundleUrl = "Login.SpineBundleUrl";

    //预览版登录提示
    public const string PreviewVersionShow = "PreviewVersionShow";

    //嘉年华奖池大奖指引
    public const string PrizePoolRewardGuide = "PrizePoolRewardGuide";
    //嘉年华拆弹游戏指引
    public const string CarnivalBombDefuseGuide = "CarnivalBombDefuseGuide";
    //嘉年华采金币活动指引
    public const string CarnivalCollectCoinsGuide = "CarnivalCollectCoinsGuide";

   //嘉年华攻击炸弹指引
    public const string CarnivalBombAttackGuide = "BoomAttackGuide";

    //好友圈小红点
    public const string CronyShowRed = "CronyShowRed";

    /// <summary>
    /// Activity 42 gives "CheckActivityDetailTimestamp_42".
    /// </summary>
    public const string CheckActivityDetailTimestamp = "CheckActivityDetailTimestamp_{0}"; // param : activityId

    /// <summary>
    /// Unlike the key above, there is no underscore: activity 42 gives
    /// "UIAcivityPanelAutoShowTimes42".
    /// </summary>
    public const string UIAcivityPanelAutoShowTimes = "UIAcivityPanelAutoShowTimes{0}"; // 活动中心自动跳转次数，针对具体活动id

    public const string LastWheelId = "LastWheelId"; // 记录转盘玩家

    public const string WheelSkinExpireTimestamp = "WheelSkinExpireTimestamp"; // skin of wheel expired keyId
                                                                               // 无设备id生成的缓存key
    public const string DeviceUniqueIdentifierKey = "_DeviceUniqueIdentifier_";
    //本地发送邀请成功的当天目期
    public const string SendInviteSuccDate = "SendInviteSuccDate";
}
