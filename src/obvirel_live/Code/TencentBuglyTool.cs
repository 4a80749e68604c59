/// <summary>
/// 分享图片类型
/// </summary>
public class TencentSharePicType
{
	/// <summary>
	/// 沉没
	/// </summary>
	public const string Destroyed = "destroyed";
	/// <summary>
	/// 发现海岛
	/// </summary>
	public const string FindIsland = "findIsland";
	/// <summary>
	/// 获得悬赏令
	/// </summary>
	public const string WantedOrder = "wantedOrder";
	/// <summary>
	/// 入狱
	/// </summary>
	public const string WantedIn = "wantedIn";
	/// <summary>
	/// 偷取地契
	/// </summary>
	public const string StealCK = "stealCk";
	/// <summary>
	/// 击杀BOSS
	/// </summary>
	public const string KillBoss = "killBoss";
	/// <summary>
	/// 协助击杀BOSS
	/// </summary>
	public const string HelpKillBoss = "helpKillBoss";
	/// <summary>
	/// 完成挑战
	/// </summary>
	public const string PuzzleFinish = "puzzleFinish";
	/// <summary>
	/// 在线奖励
	/// </summary>
	public const string PuzzleOnline = "puzzleOnline";
	/// <summary>
	/// 抽奖
	/// </summary>
	public const string Lottery = "lottery";
	/// <summary>
	/// 超越好友
	/// </summary>
	public const string BeyondFriend = "beyondFriend";
	/// <summary>
	/// 成功占领
	/// </summary>
	public const string CaptureIsland = "captureIsland";
	/// <summary>
	/// 航海图鉴
	/// </summary>
	public const string HandBook = "handBook";
	/// <summary>
	/// 地图全貌
	/// </summary>
	public const string MapAerialView = "mapAerialView";
	/// <summary>
	/// 当前社交关系
	/// </summary>
	public const string RelationNetReport = "relationNetReport";
	/// <summary>
	/// 周战报
	/// </summary>
	public const string WeeklyPaper = "weeklyPaper";
	/// <summary>
	/// 拼图
	/// </summary>
	public const string PicPiece = "picPiece";
    /// <summary>
    /// 在线时长
    /// </summary>
    public const string OlTime = "olTimeShare";
    /// <summary>
    /// 海怪弹弓
    /// </summary>
    public const string AngryBird = "slingshotShare";
    /// <summary>
    /// 副本
    /// </summary>
    public const string DungeonShare = "dungeonShare";
    /// <summary>
    /// 偷窃地契
    /// </summary>
    public const string StealShare = "stealShare";
    /// <summary>
    /// 打开防护罩
    /// </summary>
    public const string ShieldShare = "attackShare";
    /// <summary>
    /// 登录奖励分享
    /// </summary>
    public const string InviteShare = "inviteShare";

    /// <summary>
    /// 图标
    /// </summary>
    public const string Icon = "icon";
	/// <summary>
	/// 公用
	/// </summary>
	public const string Common = "common";
	/// <summary>
	/// 大图
	/// </summary>
	public const string BigImage = "bigImage";
}

/// <summary>
/// QQ支付返回值
/// </summary>
public class TencentPayResult
{
	/// <summary>
	/// 成功
	/// </summary>
	public const int Success = 0;
	/// <summary>
	/// 用户取消
	/// </summary>
	public const int Cancel = -1;
	/// <summary>
	/// 未知错误
	/// </summary>
	public const int Error = -2;
	/// <summary>
	/// 返回Token失效
	/// </summary>
	public const int TokenInvalid = -3;
}
