/*
 * Holds build-wide constants and per-platform settings as static fields of one class. Field
 * initializers fix most values, and the static constructor then fills iOSAppId,
 * PackedAssetBundles, Base64EncodedPublicKey, TimeZone and BuglyAppId according to
 * Global.platform. Because the class declares a static constructor, that selection runs once, just
 * before the first use of any Config member, so Global.platform must hold its final value by then.
 * Fields without readonly can still be changed by other code afterwards.
 */
using UnityEngine;

public static class Config
{
    public static readonly string AndroidDebugVersion = "1.3.1";

    public static readonly int TargetFrameRate = 45;

    public static readonly int LowDeviceFrameRate = 30;

    public static readonly string SyncFolder = "assets/sync/";

    /// bundle文件的根目录
    public static readonly string AssetBundlePath = "AssetBundles";

    /// 配置文件
    public static readonly string AssetBundlesConfig = "AssetBundlesConfig.json";

    public static readonly string GameAssetsDirectory = "Assets/Exportables/Assets/"; 

    /// <summary>
    /// Both resolutions share a height of 1138, and the widest is 80 units wider, giving
    /// width-to-height ratios of about 0.562 and 0.633.
    /// </summary>
    public static readonly Vector2 ReferenceResolution = new Vector2(640, 1138);

    public static readonly Vector2 WidestResolution = new Vector2(720, 1138);

    /// <summary>
    /// Stays null unless the static constructor matches a handled platform, which assigns 17 or 19
    /// bundle names.
    /// </summary>
    public static string[] PackedAssetBundles;

    /// <summary>
    /// 设置bundle名字前后端一致性校验.
    /// </summary>
    public static readonly bool UseManifest = true;

    /// <summary>
    /// 控制是否使用 OasisSDK
    /// </summary>
    public static readonly bool UseOasisSDK = false;

    /// <summary>
    /// 主界面切换动画时间
    /// </summary>
    public static readonly float MainUITweenDuration = 0.4f;

    /// <summary>
    /// Not readonly, so other code may change this default at runtime, unlike
    /// LoadBundleConfigTimeout.
    /// </summary>
    public static float DefaultTimeout = 10f;

    public static readonly float LoadBundleConfigTimeout = 10.0f;

    public static int InvitableFriendMaxCount = 300;

    /// <summary>
    /// 玩家头像框数量
    /// </summary>
    public static int HeadCount = 10;

    /// <summary>
    /// 公会头像框数量
    /// </summary>
    public static int UnionFlagCount = 20;

    /// <summary>
    /// 用于本地数据加密的密钥
    /// </summary>
    public static readonly string UserDataKey = "YOUR_USER_DATA_KEY";

    /// <summary>
    /// iOS专用，用于安购结算时使用。
    /// </summary>
    public static readonly string Base64EncodedPublicKey;

    /// <summary>
    /// Set to 1 or 8 by the static constructor, and left at 0 when no branch matches.
    /// </summary>
    public static int TimeZone;

    public static readonly string iOSAppId;

    /// <summary>
    /// Initializers run before the static constructor body, so this stays empty for any platform or
    /// runtime the constructor does not assign.
    /// </summary>
    public static readonly string BuglyAppId = string.Empty;

    public static readonly string[] RemoteModuleNames = { "dungeon", "union", "angrybird" };

    public static readonly string CubeApmAppID = "YOUR_CUBE_APM_APP_ID";

    /// <summary>
    /// Static initializers run in textual order, so UserDataKey above is already set when this is
    /// concatenated; placed above it, the key would be appended as null, which concatenation treats
    /// as empty.
    /// </summary>
    public static readonly string XOR_KEY_FOR_IM = "YOUR_CUBE_APM_APP_ID_" + UserDataKey;

    static Config()
    {
        // Only the first matching branch runs; the Brarolia and Oasis branches differ only in
        // identifiers and their last login_spine bundle.
        if (Global.platform == Platform.Brarolia)
        {
            iOSAppId = "YOUR_IOS_APP_ID_QZHAI";
            PackedAssetBundles = new string[]
            {
                "map_aerial_view_category_0",
                "map_aerial_view_theme_1",
                "map_aerial_view_theme_2",
                "map_aerial_view_theme_3",
                "map_aerial_view_theme_4",
                "island_1",
                "island_2",
                "island_3",
                "island_4",
                "island_5",
                "ui_island_1",
                "main_scene_1",
                "main_scene_2",
                "main_scene_3",
                "lz4_audios",
                "lz4_debuger",
                "login_spine_4"
            };
            Base64EncodedPublicKey = string.Empty;
            TimeZone = 1;
            // Any other runtime platform, such as the editor, falls through to the last branch and
            // gets an empty id.
            if (Application.platform == RuntimePlatform.Android)
            {
                BuglyAppId = "YOUR_BUGLY_APP_ID_QZHAI_ANDROID";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BuglyAppId = "YOUR_BUGLY_APP_ID_QZHAI_IOS";
            }
            else
            {
                BuglyAppId = string.Empty;
            }
        }
        else if (Global.platform == Platform.Oasis)
        {
            iOSAppId = "YOUR_IOS_APP_ID_OASIS";
            PackedAssetBundles = new string[]
            {
                "map_aerial_view_category_0",
                "map_aerial_view_theme_1",
                "map_aerial_view_theme_2",
                "map_aerial_view_theme_3",
                "map_aerial_view_theme_4",
                "island_1",
                "island_2",
                "island_3",
                "island_4",
                "island_5",
                "ui_island_1",
                "main_scene_1",
                "main_scene_2",
                "main_scene_3",
                "lz4_audios",
                "lz4_debuger",
                "login_spine_3"
            };
            Base64EncodedPublicKey = string.Empty;
            TimeZone = 1;
            if (Application.platform == RuntimePlatform.Android)
            {
                BuglyAppId = "YOUR_BUGLY_APP_ID_OASIS_ANDROID";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BuglyAppId = "YOUR_BUGLY_APP_ID_OASIS_IOS";
            }
            else
            {
                BuglyAppId = string.Empty;
            }
        }
        else if (Global.platform == Platform.Tencent)
        {
            // Against the branches above, this list drops island_4, island_5 and main_scene_3 and
            // adds five handbook_page bundles, for 19 entries.
            iOSAppId = "YOUR_IOS_APP_ID_TENCENT";
            PackedAssetBundles = new string[]
            {
                "map_aerial_view_category_0",
                "map_aerial_view_theme_1",
                "map_aerial_view_theme_2",
                "map_aerial_view_theme_3",
                "map_aerial_view_theme_4",
                "island_1",
                "island_2",
                "island_3",
                "ui_island_1",
                "main_scene_1",
                "main_scene_2",
                "handbook_page_0",
                "handbook_page_1",
                "handbook_page_2",
                "handbook_page_3",
                "handbook_page_4",
                "lz4_audios",
                "lz4_debuger",
                "login_spine_2"
            };
            Base64EncodedPublicKey = string.Empty;
            BuglyAppId = string.Empty;
            // BuglyAppId is empty here on every runtime platform, and TimeZone is 8 rather than 1.
            TimeZone = 8;
        }
    }
}
