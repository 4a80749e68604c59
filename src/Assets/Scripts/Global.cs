/*
 * Holds process-wide static state: platform and login type, service URLs and feature flags, the
 * per-account data objects, parsed configs, and references to cameras, input, islands and the
 * steal controller. assets and mainScene are created lazily on first read, and the isX properties
 * derive from loginType and platform. Reset swaps in fresh data objects and clears island and
 * steal references. It keeps URLs, flags, login type, configs, cameras and canvas.
 */
using UnityEngine;
using Lean;

public static class Global
{
    public static Platform platform = Platform.Brarolia;
    public static GameStatus gameStatus = GameStatus.Login;

    public static string APP_VERSION = string.Empty;
    public static string CgiBaseUrl = string.Empty;
    public static string CdnUrl = string.Empty;
    public static string AssetBundleBaseUrl = string.Empty;
    public static string FeedUrl = string.Empty;
    public static string CommentUrl = string.Empty;
    public static string UpdateUrl = string.Empty;
    public static string QQTargetUrl = string.Empty;
    public static string CurrentLanguage = string.Empty;

    /// <summary>
    /// Read by the isX login properties; Reset leaves it unchanged.
    /// </summary>
    public static int loginType = LoginType.None;
    public static int autoLoginType = -1;
    public static int MaxEnergy;
    public static float seaPlaneY;

    public static bool IsAppStoreVerify;
    public static bool IsHideShareEntry;
    public static bool IsEnableSymCrypt;
    public static bool OpenCustomerServiceEntrance = true;
    public static bool GuestOpenWanted;
    public static bool isFindingNewIsland;

    public static UserData userData = new UserData();
    public static IslandData islandData = new IslandData();
    public static WheelData wheelData = new WheelData();
    public static MiniShieldData miniShieldData = new MiniShieldData();
    public static PhotoHeadData currentFriendsHeadData = new PhotoHeadData();
    public static TencentUserData tencentUserData = new TencentUserData();
    /// <summary>
    /// Reset doesn't replace these config objects, so configs parsed once survive it.
    /// </summary>
    public static TotalIslandConfig islandConfigs = new TotalIslandConfig();
    public static WheelConfigObject wheelConfigs = new WheelConfigObject();
    public static SuperWheelConfig superWheelConfigs = new SuperWheelConfig();

    public static GameCamera Camera;
    public static GameCanvas canvas;
    public static Camera uiCamera;
    public static Camera uiEffectCamera;
    public static Camera aboveUICamera;
    public static LeanTouch touch;
    public static Island selfIsland;
    public static Island attackIsland;
    public static Island friendIsland;
    public static Island[] stealIslands;
    public static StealController stealController;
    public static MainSceneStaticAssets mainSceneStaticAssets;

    private static GlobalAssets _assets;
    private static Transform _mainScene;

    public static GlobalAssets assets
    {
        get
        {
            // Unity's null check is also true for a destroyed component, so a destroyed
            // GlobalAssets is replaced by a fresh instance.
            if (_assets == null)
            {
                GameObject go = Object.Instantiate(Resources.Load<GameObject>("GlobalAssets"));
                // Kept across scene loads, so the same instance serves every scene.
                Object.DontDestroyOnLoad(go);
                _assets = go.GetComponent<GlobalAssets>();
            }
            return _assets;
        }
    }

    public static Transform mainScene
    {
        get
        {
            if (_mainScene == null)
            {
                // The root isn't marked DontDestroyOnLoad, so after a scene change the old one
                // reads null and a new one is created.
                _mainScene = new GameObject("MainScene").transform;
            }
            return _mainScene;
        }
    }

    public static string fullVersion
    {
        get { return Application.version; }
    }

    public static string version
    {
        get { return Utils.TrimFullVersionToShortVersion(fullVersion); }
    }

    public static bool isGuest
    {
        get { return loginType == LoginType.Guest; }
    }

    public static bool isQQ
    {
        get { return loginType == LoginType.QQ; }
    }

    public static bool isWeiXin
    {
        get { return loginType == LoginType.WX; }
    }

    public static bool isTencentGuest
    {
        get { return loginType == LoginType.iOSGuestTencent; }
    }

    public static bool IsTencentPlatform
    {
        get { return platform == Platform.Tencent; }
    }

    public static bool IsOasisPlatform
    {
        get { return platform == Platform.Oasis; }
    }

    public static bool IsInternationalVersion
    {
        // True for every platform value except the one IsTencentPlatform tests, so the two are
        // always opposite.
        get { return platform != Platform.Tencent; }
    }

    public static Sprite GetHead(int head)
    {
        // Loads by number: head 3 loads "Sync/Head/3".
        return GameAssets.Load<Sprite>("Sync/Head/" + head);
    }

    public static Sprite GetUnionFlag(int flag)
    {
        return GameAssets.Load<Sprite>("Sync/UnionFlag/" + flag);
    }

    /// <summary>
    /// Fresh data objects replace the old ones, so code still holding the previous objects no
    /// longer sees the global state.
    /// </summary>
    public static void Reset()
    {
        userData = new UserData();
        islandData = new IslandData();
        wheelData = new WheelData();
        miniShieldData = new MiniShieldData();
        currentFriendsHeadData = new PhotoHeadData();
        selfIsland = null;
        attackIsland = null;
        friendIsland = null;
        stealIslands = null;
        stealController = null;
        isFindingNewIsland = false;
    }
}
