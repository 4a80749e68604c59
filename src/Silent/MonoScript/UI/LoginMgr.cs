/*
 * Runs the game's login flow, from opening the login window through platform authentication, the
 * game-server login request and the config, I18N, asset bundle and island loading, up to game
 * start. One LoginMgr, registered as Instance in Awake, holds the login UI, a loading-progress
 * object and the server's login JSON. The coroutines hand these along in a fixed chain: Login,
 * LoginWithCallback, the platform's success callback, OnPlatformLoginSuccess, LoginToGameServer,
 * then LoginRequest. Failure paths end in ProcessLoginFail, which shows a tip, closes the login
 * window, raises the Logout event and resets the status to None. Every method and accessor first
 * checks a static hook delegate, and when that hook is set it takes the call and the C# body is
 * skipped.
 */
using System;
using System.Collections;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// 游戏登录管理器
/// </summary>
public class LoginMgr : MonoBehaviour
{
    /// <summary>
    /// 登录状态常量
    /// </summary>
    public enum LoginStatus
    {
        /// <summary>
        /// None is the only value that ChangeLoginStatus maps to GameStatus.ShellScene; every other
        /// value maps to GameStatus.Login.
        /// </summary>
        None,               // 默认状态
        CheckUpgrade,       // 检查游戏升级
        PlatformAuth,       // 获取应用渠道授权
        Login,              // 与游戏后台服务器登陆
        LoadResource,       // 加载游戏资源
        InitializeGame,     // 初始化游戏对象
    }

    /// <summary>
    /// 登录状态
    /// </summary>
    private LoginStatus _status;

    /// <summary>
    /// 登录界面
    /// </summary>
    private UILogin _loginUI;

    /// <summary>
    /// 更新进度条
    /// </summary>
    private GameLoadingProgress _loadProgress;

    /// <summary>
    /// 登录前加载的资源
    /// </summary>
    private AssetsLoaderOnLogin _assetLoader = new AssetsLoaderOnLogin();

    /// <summary>
    /// 协程执行结果
    /// </summary>
    private CoroutineResult _coroutineRet = new CoroutineResult();

    /// <summary>
    /// Non-null only while LoginToGameServer is loading the island; OnIslandLoadingProgress ignores
    /// progress reports whenever this is null.
    /// </summary>
    private IslandAssetsLoader _islandAssetsLoader;
    /// <summary>
    /// Holds the successful response from the game/login/ request, set by LoginRequest only when
    /// ret is 0. LoginToGameServer then passes it to the config preload and the LoginSuccess event,
    /// and reads its AssetBundles entry.
    /// </summary>
    private JsonData _loginJson;

    /// <summary>
    /// Backing field for Instance, assigned in Awake, so the last LoginMgr to wake becomes the one
    /// Instance returns.
    /// </summary>
    private static LoginMgr _instance;
    /// <summary>
    /// Created in Awake. LoginRequest notifies it on each reported failure, and a full successful
    /// load resets its LoginFailTimes to 0.
    /// </summary>
    private ForbidLogin _overloadProtecter;
    /// <summary>
    /// These three flags are copied onto the login UI by ChangeToLoginScenePhase1.
    /// LogoutAndPrepareToLogin raises all three before a relogin and lowers them again afterwards.
    /// </summary>
    private bool _hideLoginButtonOnInit;
    private bool _forbidCheckUpgradeVersionOnStart;
    private bool _forbidAutoLoginOnStart;
    private bool _canSwitchUser = true;        // 是否可以切换账号
    /// <summary>
    /// Handshake between LogoutAndPrepareToLogin, which clears it and then polls it, and
    /// ChangeToLoginScenePhase2, which sets it once the login scene has loaded.
    /// </summary>
    private bool _switchUserWaitFlag;
    private bool _isFirstLogin = true;         // 是否是第一次登录

    /// <summary>
    /// Static hook delegates. Each method, property accessor and the two start-game and fade-out
    /// callbacks below tests its own hook first. A non-null hook receives the instance (where there
    /// is one) and the arguments, its result is returned or yielded, and the original body does not
    /// run.
    /// </summary>
    private static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor;
    private static XLua.__Gen_Hotfix_Delegate632 __Hitfix0_get_Instance;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_set_Instance;
    private static XLua.__Gen_Hotfix_Delegate633 __Hitfix0_get_OverloadProtecter;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_set_OverloadProtecter;
    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_get_HideLoginButtonOnInit;
    private static XLua.__Gen_Hotfix_Delegate8 __Hitfix0_set_HideLoginButtonOnInit;
    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_get_ForbidCheckUpgradeVersionOnStart;
    private static XLua.__Gen_Hotfix_Delegate8 __Hitfix0_set_ForbidCheckUpgradeVersionOnStart;
    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_get_ForbidAutoLoginOnStart;
    private static XLua.__Gen_Hotfix_Delegate8 __Hitfix0_set_ForbidAutoLoginOnStart;
    private static XLua.__Gen_Hotfix_Delegate20 __Hitfix0_get_SwitchUserWaitFlag;
    private static XLua.__Gen_Hotfix_Delegate8 __Hitfix0_set_SwitchUserWaitFlag;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_Awake;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_CheckOnPreChangeToLoginScene;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_CheckOnLoginSceneEstablished;
    private static XLua.__Gen_Hotfix_Delegate39 __Hitfix0_ChangeToLoginScenePhase1;
    private static XLua.__Gen_Hotfix_Delegate70 __Hitfix0_ChangeToLoginScenePhase2;
    private static XLua.__Gen_Hotfix_Delegate70 __Hitfix0_ChangeToLoginScene;
    private static XLua.__Gen_Hotfix_Delegate110 __Hitfix0_HandleFbLogin;
    private static XLua.__Gen_Hotfix_Delegate110 __Hitfix0_LoginByType;
    private static XLua.__Gen_Hotfix_Delegate110 __Hitfix0_Login;
    private static XLua.__Gen_Hotfix_Delegate450 __Hitfix0_LoginWithCallback;
    private static XLua.__Gen_Hotfix_Delegate3 __Hitfix0_ReloginWithGuestDataBind;
    private static XLua.__Gen_Hotfix_Delegate94 __Hitfix0_ReloginWithGuestDataBindInCoroutine;
    private static XLua.__Gen_Hotfix_Delegate276 __Hitfix0_SendGuestDataBindRequest;
    private static XLua.__Gen_Hotfix_Delegate39 __Hitfix0_LogoutAndPrepareToLogin;
    private static XLua.__Gen_Hotfix_Delegate122 __Hitfix0_OnPlatformLoginFail;
    private static XLua.__Gen_Hotfix_Delegate3 __Hitfix0_UpdateGlobalLoginType;
    private static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnPlatformLoginSuccess;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_LoginToGameServer;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_LoginRequest;
    private static XLua.__Gen_Hotfix_Delegate388 __Hitfix0_SetupDownloadProcess;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_Update;
    private static XLua.__Gen_Hotfix_Delegate120 __Hitfix0_OnIslandLoadingProgress;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_StartGameOnLoginFinish;
    private static XLua.__Gen_Hotfix_Delegate17 __Hitfix0_WaitForI18NInitializeComplete;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_FadeOutLoginUIOnLoginSuccess;
    private static XLua.__Gen_Hotfix_Delegate108 __Hitfix0_ProcessLoginFail;
    private static XLua.__Gen_Hotfix_Delegate265 __Hitfix0_ChangeLoginStatus;
    private static XLua.__Gen_Hotfix_Delegate8 __Hitfix0_SwitchLoginStatus;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_DestroyLoginUi;
    private static XLua.__Gen_Hotfix_Delegate8 __Hitfix0_ShowOrHideLoginSpine;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_PlaySpineAnimation;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_StartGameCallback;
    private static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_FadeOutCallback;

    /// <summary>
    /// Unity creates MonoBehaviours itself, so the only work done here is invoking the constructor
    /// hook when one is set.
    /// </summary>
    public LoginMgr()
    {
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }

    /// <summary>
    /// 登录管理器实例
    /// </summary>
    public static LoginMgr Instance
    {
        get
        {
            if (__Hitfix0_get_Instance != null)
            {
                return __Hitfix0_get_Instance();
            }

            return _instance;
        }

        private set
        {
            if (__Hitfix0_set_Instance != null)
            {
                __Hitfix0_set_Instance(value);
                return;
            }

            _instance = value;
        }
    }

    /// <summary>
    /// 登录 超频 登录防护对象
    /// </summary>
    public ForbidLogin OverloadProtecter
    {
        get
        {
            if (__Hitfix0_get_OverloadProtecter != null)
            {
                return __Hitfix0_get_OverloadProtecter(this);
            }

            return _overloadProtecter;
        }

        private set
        {
            if (__Hitfix0_set_OverloadProtecter != null)
            {
                __Hitfix0_set_OverloadProtecter(this, value);
                return;
            }

            _overloadProtecter = value;
        }
    }

    /// <summary>
    /// Passed to UILogin as ForbidCreateLoginButtonOnStart, so while it is true a newly opened
    /// login window does not create its login button.
    /// </summary>
    private bool HideLoginButtonOnInit
    {
        get
        {
            if (__Hitfix0_get_HideLoginButtonOnInit != null)
            {
                return __Hitfix0_get_HideLoginButtonOnInit(this);
            }

            return _hideLoginButtonOnInit;
        }

        set
        {
            if (__Hitfix0_set_HideLoginButtonOnInit != null)
            {
                __Hitfix0_set_HideLoginButtonOnInit(this, value);
                return;
            }

            _hideLoginButtonOnInit = value;
        }
    }

    private bool ForbidCheckUpgradeVersionOnStart
    {
        get
        {
            if (__Hitfix0_get_ForbidCheckUpgradeVersionOnStart != null)
            {
                return __Hitfix0_get_ForbidCheckUpgradeVersionOnStart(this);
            }

            return _forbidCheckUpgradeVersionOnStart;
        }

        set
        {
            if (__Hitfix0_set_ForbidCheckUpgradeVersionOnStart != null)
            {
                __Hitfix0_set_ForbidCheckUpgradeVersionOnStart(this, value);
                return;
            }

            _forbidCheckUpgradeVersionOnStart = value;
        }
    }

    /// <summary>
    /// Copied into the login UI in phase 1. CheckOnLoginSceneEstablished clears it together with
    /// HideLoginButtonOnInit, but not ForbidCheckUpgradeVersionOnStart.
    /// </summary>
    private bool ForbidAutoLoginOnStart
    {
        get
        {
            if (__Hitfix0_get_ForbidAutoLoginOnStart != null)
            {
                return __Hitfix0_get_ForbidAutoLoginOnStart(this);
            }

            return _forbidAutoLoginOnStart;
        }

        set
        {
            if (__Hitfix0_set_ForbidAutoLoginOnStart != null)
            {
                __Hitfix0_set_ForbidAutoLoginOnStart(this, value);
                return;
            }

            _forbidAutoLoginOnStart = value;
        }
    }

    private bool SwitchUserWaitFlag
    {
        get
        {
            if (__Hitfix0_get_SwitchUserWaitFlag != null)
            {
                return __Hitfix0_get_SwitchUserWaitFlag(this);
            }

            return _switchUserWaitFlag;
        }

        set
        {
            if (__Hitfix0_set_SwitchUserWaitFlag != null)
            {
                __Hitfix0_set_SwitchUserWaitFlag(this, value);
                return;
            }

            _switchUserWaitFlag = value;
        }
    }

    private void Awake()
    {
        if (__Hitfix0_Awake != null)
        {
            __Hitfix0_Awake(this);
            return;
        }

        // Awake registers the singleton before anything else so other code can reach Instance
        // during the rest of startup.
        Instance = this;
        // _status already defaults to None here, so ChangeLoginStatus returns early and never
        // touches _loginUI, which is still null at this point.
        ChangeLoginStatus(LoginStatus.None);
        OverloadProtecter = new ForbidLogin();
    }

    /// <summary>
    /// Without a hook this method does nothing.
    /// </summary>
    public void CheckOnPreChangeToLoginScene()
    {
        if (__Hitfix0_CheckOnPreChangeToLoginScene != null)
        {
            __Hitfix0_CheckOnPreChangeToLoginScene(this);
            return;
        }
    }

    public void CheckOnLoginSceneEstablished()
    {
        if (__Hitfix0_CheckOnLoginSceneEstablished != null)
        {
            __Hitfix0_CheckOnLoginSceneEstablished(this);
            return;
        }

        // Clears two of the three startup flags once the scene exists.
        // ForbidCheckUpgradeVersionOnStart stays as it is until LogoutAndPrepareToLogin resets it.
        ForbidAutoLoginOnStart = false;
        HideLoginButtonOnInit = false;
    }

    public IEnumerator ChangeToLoginScenePhase1()
    {
        if (__Hitfix0_ChangeToLoginScenePhase1 != null)
        {
            yield return __Hitfix0_ChangeToLoginScenePhase1(this);
            yield break;
        }

        // Waits for the login window to open before fetching its instance. The flags have to be
        // copied before the component is enabled, so the window's own startup reads the current
        // values.
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UILogin);
        _loginUI = MonoSingleton<UIManager>.Instance.GetWinInstance(WinID.UILogin) as UILogin;
        _loginUI.ForbidCreateLoginButtonOnStart = HideLoginButtonOnInit;
        _loginUI.ForbidCheckUpgradeVersionOnStart = ForbidCheckUpgradeVersionOnStart;
        _loginUI.ForbidAutoLoginOnStart = ForbidAutoLoginOnStart;
        // Kept disabled until phase 2 has loaded the scene. Enabling it there is what lets it
        // start running with the copied flags.
        _loginUI.enabled = false;
        yield return _loginUI.LoadSpine();
    }

    public IEnumerator ChangeToLoginScenePhase2(bool isLogout)
    {
        if (__Hitfix0_ChangeToLoginScenePhase2 != null)
        {
            yield return __Hitfix0_ChangeToLoginScenePhase2(this, isLogout);
            yield break;
        }

        if (isLogout)
        {
            // After a logout, waits 0.2 seconds before loading the scene.
            yield return new WaitForSeconds(0.2f);
        }

        // Loads the scene at build index 1. The load finishes on the next frame, so the yield
        // below comes before the UI is enabled.
        SceneManager.LoadScene(1);
        yield return null;

        _loginUI.enabled = true;
        // Setting this releases the polling loop in LogoutAndPrepareToLogin.
        SwitchUserWaitFlag = true;
        CheckOnLoginSceneEstablished();
    }

    public IEnumerator ChangeToLoginScene(bool isLogout)
    {
        if (__Hitfix0_ChangeToLoginScene != null)
        {
            yield return __Hitfix0_ChangeToLoginScene(this, isLogout);
            yield break;
        }
        
        // Order matters here: phase 1 opens the window and loads the spine, the spine is shown,
        // phase 2 switches scenes and enables the UI, and only then does the animation play.
        yield return ChangeToLoginScenePhase1();

        ShowOrHideLoginSpine(true);

        yield return ChangeToLoginScenePhase2(isLogout);

        PlaySpineAnimation();
    }

    /// <summary>
    /// 选择了FB作为登录方式的逻辑入口
    /// </summary>
    /// <param name="loginType"></param>
    /// <param name="readLocalAccount"></param>
    public void HandleFbLogin(int loginType, bool readLocalAccount = true)
    {
        if (__Hitfix0_HandleFbLogin != null)
        {
            __Hitfix0_HandleFbLogin(this, loginType, readLocalAccount);
            return;
        }

        // Login type 0 on the platform flag tested here goes to the UI's guest handling. It passes
        // whether a saved nick key exists in PlayerPrefs. Every other case falls through to
        // LoginByType.
        if (loginType == 0 && Global.IsOasisPlatform)
        {
            _loginUI.HandleFbGuestLogin(PlayerPrefs.HasKey("Facebook.nick"));
        }
        else
        {
            LoginByType(loginType, readLocalAccount);
        }
    }

    public void LoginByType(int loginType, bool readLocalAccount = true)
    {
        if (__Hitfix0_LoginByType != null)
        {
            __Hitfix0_LoginByType(this, loginType, readLocalAccount);
            return;
        }

        // When the update check has not yet succeeded, the loading state is shown and the check is
        // sent again. The login goes ahead only if the retried check reports success; otherwise
        // the default failure message is shown.
        if (!GameUpdateController.Instance.IsCheckUpdateSuccess)
        {
            SwitchLoginStatus(true);
            StartCoroutine(GameUpdateController.Instance.SendCheckUpdateRequest(verInfo =>
            {
                if (!GameUpdateController.Instance.IsCheckUpdateSuccess)
                {
                    ProcessLoginFail();
                    return;
                }

                Login(loginType);
            }));
        }
        else
        {
            Login(loginType, readLocalAccount);
        }
    }

    private void Login(int loginType, bool readLocalAccount = true)
    {
        if (__Hitfix0_Login != null)
        {
            __Hitfix0_Login(this, loginType, readLocalAccount);
            return;
        }

        // A local account is used only when the caller allows it and an AutoLoginType was saved.
        // For example, if the key is absent, GetInt returns -1 and readLocalAccount becomes false.
        readLocalAccount = readLocalAccount && PlayerPrefs.GetInt("AutoLoginType", -1) != -1;
        LoginWithCallback(loginType, userData =>
        {
            // The global login type and the saved auto-login type are updated only after the
            // platform reports success, and this happens before the game-server login begins.
            UpdateGlobalLoginType(loginType);
            OnPlatformLoginSuccess(userData);
        }, OnPlatformLoginFail, readLocalAccount);
    }

    private void LoginWithCallback(int loginType, UnityAction<LoginUserDataBase> onSuccess, UnityAction<bool, string> onFail, bool isUseLocalRecord = true)
    {
        if (__Hitfix0_LoginWithCallback != null)
        {
            __Hitfix0_LoginWithCallback(this, loginType, onSuccess, onFail, isUseLocalRecord);
            return;
        }

        // Marks the login as started, shows the loading state, records the login type and moves
        // the status to PlatformAuth. After that the selected platform's Login calls onSuccess or
        // onFail.
        _isFirstLogin = false;
        SwitchLoginStatus(true);
        Global.loginType = loginType;
        ChangeLoginStatus(LoginStatus.PlatformAuth);
        var platform = LoginPlatformManager.Instance.SwitchPlatform(loginType);
        if (platform != null)
        {
            platform.Login(onSuccess, onFail, isUseLocalRecord);
        }
    }

    public void ReloginWithGuestDataBind(int loginType)
    {
        if (__Hitfix0_ReloginWithGuestDataBind != null)
        {
            __Hitfix0_ReloginWithGuestDataBind(this, loginType);
            return;
        }

        // Runs through CoroutineProxy.StartWithoutStop rather than this MonoBehaviour. The relogin
        // destroys and reopens the login UI while it runs.
        CoroutineProxy.StartWithoutStop(ReloginWithGuestDataBindInCoroutine(loginType));
    }

    private IEnumerator ReloginWithGuestDataBindInCoroutine(int targetLoginType)
    {
        if (__Hitfix0_ReloginWithGuestDataBindInCoroutine != null)
        {
            yield return __Hitfix0_ReloginWithGuestDataBindInCoroutine(this, targetLoginType);
            yield break;
        }

        // 获取当前的匿名用户信息
        var oldPlatform = LoginPlatformManager.Instance.CurrentLoginPlatform;
        // The guest user data and the bind form are captured from the guest platform before it is
        // frozen. The bind request is built on that cached form.
        var guestUserData = oldPlatform.RetrieveUserData();
        var cachedForm = LoginPlatformManager.Instance.CurrentLoginPlatform.CreateLoginForm(guestUserData);

        // 冻结当前平台
        LoginPlatformManager.Instance.CurrentLoginPlatform.Freeze();

        // 尝试获取新的绑定用户的属性信息
        var loginSucceed = false;
        // loginSucceed is set by both callbacks, so it only says that a result arrived.
        // newUserData stays null unless the new platform reported success.
        LoginUserDataBase newUserData = null;
        var newPlatform = LoginPlatformManager.Instance.CreatePlatform(targetLoginType);
        newPlatform.InitializePlatform();
        // Passes false for isUseLocalRecord, so the new platform is not asked to reuse a stored
        // account.
        newPlatform.Login(userData =>
        {
            newUserData = userData;
            loginSucceed = true;
        }, (isCancel, error) =>
        {
            // The failure tip uses the tips key of CurrentLoginPlatform. At this point that is
            // still the frozen guest platform, so it is unfrozen again afterwards.
            var text = Language.GetText(LoginPlatformManager.Instance.CurrentLoginPlatform.GetLoginFailTipsKey(isCancel));
            text = !string.IsNullOrEmpty(text) ? text : Language.GetText("Common.loginFail");
            TopTip.Show(text);

            LoginPlatformManager.Instance.CurrentLoginPlatform.Unfreeze();
            loginSucceed = true;
        }, false);

        // 等待新登陆平台尝试登陆的结果
        yield return new WaitUntil(() => loginSucceed);

        // 上述的登陆返回结果有两种：
        // 1 登陆失败，即newUserData == null
        // 2 登陆成功
        if (newUserData != null)
        {
            // 发送账户绑定请求
            var bindSuccess = false;
            var bindResultGot = false;
            // The new platform's user data is cast to this concrete type, and its fields supply
            // the extra bind form entries.
            var facebookUserData = (FacebookUserData)newUserData;
            cachedForm.AddField("loginType", targetLoginType);
            cachedForm.AddField("name", facebookUserData.nick);
            cachedForm.AddField("gender", facebookUserData.gender);
            cachedForm.AddField("siteuid", facebookUserData.uid);
            cachedForm.AddField("email", facebookUserData.email);
            cachedForm.AddField("access_token", facebookUserData.AccessToken);
            // The signature is the MD5 of uid, nick, gender and Config.UserDataKey joined with
            // "|". For example, uid 42, nick a and gender 1 give "42|a|1|" followed by the key.
            cachedForm.AddField("sig", Utils.StringToMD5(string.Format("{0}|{1}|{2}|{3}",
                facebookUserData.uid, facebookUserData.nick, facebookUserData.gender, Config.UserDataKey)));
            // SendGuestDataBindRequest calls exactly one of the two callbacks before it finishes.
            // bindResultGot is therefore already true when the WaitUntil below runs.
            yield return SendGuestDataBindRequest(cachedForm, () =>
            {
                bindSuccess = true;
                bindResultGot = true;
            }, () =>
            {
                LoginPlatformManager.Instance.CurrentLoginPlatform.Unfreeze();
                bindResultGot = true;
            });

            // 等待绑定请求结果
            yield return new WaitUntil(() => bindResultGot);

            // 根据绑定结果处理下一步操作
            if (bindSuccess)
            {
                // 成功则先登出，恢复成匿名登陆的状态
                yield return LogoutAndPrepareToLogin();

                // 再回顾一下之前尝试新登陆方式所做的工作
                LoginPlatformManager.Instance.ResetPlatformCustom(newPlatform);

                // 更新全局登陆类型
                UpdateGlobalLoginType(targetLoginType);

                // 刷新UI状态-显示loading spine
                SwitchLoginStatus(true);

                // 调用登陆成功的处理逻辑
                OnPlatformLoginSuccess(newUserData);
            }
        }
    }

    /// <summary>
    /// 发起游客账户的绑定请求，必须在LoginPlatformManager.CurrentLoginPlatform仍然是游客模式的情况调用
    /// </summary>
    /// <param name="onBindSucceed"></param>
    /// <param name="onBindFailed"></param>
    private IEnumerator SendGuestDataBindRequest(WWWForm cachedForm, Action onBindSucceed, Action onBindFailed)
    {
        if (__Hitfix0_SendGuestDataBindRequest != null)
        {
            yield return __Hitfix0_SendGuestDataBindRequest(this, cachedForm, onBindSucceed, onBindFailed);
            yield break;
        }

        // Posts the cached guest form to game/bind/ and waits for the response.
        var request = HTTP.Submit("game/bind/", cachedForm, true);
        yield return request;

        var backObj = request.GetJsonData();
        int ret = JsonUtils.GetRequestRet(backObj);
        // Both 0 and 127605 count as a successful bind. Any other ret, including a failed request,
        // takes the failure callback.
        if (ret == 0 || ret == 127605)
        {
            onBindSucceed();
        }
        else
        {
            onBindFailed();
        }
    }

    private IEnumerator LogoutAndPrepareToLogin()
    {
        if (__Hitfix0_LogoutAndPrepareToLogin != null)
        {
            yield return __Hitfix0_LogoutAndPrepareToLogin(this);
            yield break;
        }

        // Closes the account selector and the login window first. The three startup flags are
        // raised before the Logout event, so a login window reopened during the wait starts with
        // no button, no upgrade check and no auto login.
        UISelectAccount.DestroyImmediately();
        DestroyLoginUi();
        SwitchUserWaitFlag = false;
        HideLoginButtonOnInit = true;
        ForbidCheckUpgradeVersionOnStart = true;
        ForbidAutoLoginOnStart = true;

        EventCenter.Invoke("Logout");
        // Waits at least one second, then polls every frame until ChangeToLoginScenePhase2 sets
        // SwitchUserWaitFlag. If that never happens, this loop never ends.
        yield return new WaitForSeconds(1.0f);
        while (!SwitchUserWaitFlag)
        {
            yield return null;
        }
        // After 0.3 more seconds all four flags are lowered, so later login windows start normally
        // again.
        yield return new WaitForSeconds(0.3f);

        HideLoginButtonOnInit = false;
        ForbidCheckUpgradeVersionOnStart = false;
        ForbidAutoLoginOnStart = false;
        SwitchUserWaitFlag = false;
    }

    private void OnPlatformLoginFail(bool isCancel, string error)
    {
        if (__Hitfix0_OnPlatformLoginFail != null)
        {
            __Hitfix0_OnPlatformLoginFail(this, isCancel, error);
            return;
        }

        // A cancel skips the platform's fail post-processing and the failure feedback.
        _canSwitchUser = true;
        if (!isCancel)
        {
            LoginPlatformManager.Instance.CurrentLoginPlatform.PostProcessLoginFail();
            new OperationFailureFeedbackController(OperationFailureFeedbackType.Login);
        }
        // The platform's error text is used only for a real failure that has a non-empty error. A
        // cancel, or a failure with an empty error, shows the platform's localized tips text
        // instead.
        string message = !string.IsNullOrEmpty(error) && !isCancel ? error : Language.GetText(LoginPlatformManager.Instance.CurrentLoginPlatform.GetLoginFailTipsKey(isCancel));
        ProcessLoginFail(message);
    }

    /// <summary>
    /// 更新全局登陆类型变量
    /// </summary>
    private void UpdateGlobalLoginType(int loginType)
    {
        if (__Hitfix0_UpdateGlobalLoginType != null)
        {
            __Hitfix0_UpdateGlobalLoginType(this, loginType);
            return;
        }

        Global.loginType = loginType;
        // The platform is asked whether it is a guest; the return value of this branch is not
        // used.
        if (LoginPlatformManager.Instance.CurrentLoginPlatform.IsGuest())
        {
            // 设置了游客模式，表示用户不想用任何绑定账号的方式登陆，此时不会自动匿名登陆
            PlayerPrefs.DeleteKey("AutoLoginType");
        }
        else
        {
            // 设置了普通登陆类型，则保存该类型，打开游戏时会尝试用该类型自动登陆
            PlayerPrefs.SetInt("AutoLoginType", Global.loginType);
        }
    }

    private void OnPlatformLoginSuccess(LoginUserDataBase userData)
    {
        if (__Hitfix0_OnPlatformLoginSuccess != null)
        {
            __Hitfix0_OnPlatformLoginSuccess(this, userData);
            return;
        }

        // The share entry is hidden for store verification builds and for guest logins.
        Global.IsHideShareEntry = Global.IsAppStoreVerify || Global.isGuest;

        _canSwitchUser = true;
        // Event listeners are added on every successful platform login. The loading state stays
        // visible while the server login runs.
        LoginPlatformManager.Instance.AddEventListeners();
        SwitchLoginStatus(true);
        var platform = LoginPlatformManager.Instance.CurrentLoginPlatform;

        if (Global.isWeiXin)
        {
            TopTip.Show(Language.GetText("Login.Auth_Success"));
        }
        if (Debug.enabled)
        {
            Debug.Log("OnPlatformLoginSuccess platform=", platform);
            Debug.Log("OnPlatformLoginSuccess userData=", userData);
        }
        
        // The user data is stored on the platform before the server login form is built from it.
        // The server login runs as a coroutine on this object.
        platform.StoreUserData(userData);
        StartCoroutine(LoginToGameServer(platform.CreateLoginForm(userData)));
    }

    private IEnumerator LoginToGameServer(WWWForm form)
    {
        if (__Hitfix0_LoginToGameServer != null)
        {
            yield return __Hitfix0_LoginToGameServer(this, form);
            yield break;
        }

        ChangeLoginStatus(LoginStatus.Login);
        _loadProgress = new GameLoadingProgress();

        // Clears the previous result so a true value left over from an earlier attempt cannot pass
        // as this login's success.
        _coroutineRet.SetResult(false);

        // 登陆数据统计 
        var loginStatistics = new WWWForm();
        var startTime = Time.time;
        loginStatistics.AddField("type", "loginFail");
        loginStatistics.AddField("openudid", NativeInterface.deviceUniqueIdentifier);
        if (Global.IsTencentPlatform)
        {
            loginStatistics.AddField("openid", Utils.ConvertNullString(Global.tencentUserData.OpenID));
        }

        // 发送login协议
        yield return LoginRequest(form);

        // 登录后续活动
        if (_coroutineRet.result)
        {
            ChangeLoginStatus(LoginStatus.LoadResource);
            // 配置数据下载 - 拆分为逻辑上的该部分操作
            yield return MonoSingleton<ConfigCenterMgr>.Instance.InitAndPreLoad(_loginJson);
            // A failed config preload reports loadConfig, adding the failing config key when there
            // is one, then shows the config-load failure text.
            if (!MonoSingleton<ConfigCenterMgr>.Instance.IsPreLoadSuccess)
            {
                loginStatistics.AddField("subType", "loadConfig");
                loginStatistics.AddField("usedTime", (Time.time - startTime).ToString("F2"));
                if (!string.IsNullOrEmpty(MonoSingleton<ConfigCenterMgr>.Instance.PreLoadFailConfigKey))
                {
                    loginStatistics.AddField("failConfig", MonoSingleton<ConfigCenterMgr>.Instance.PreLoadFailConfigKey);
                }
                Utils.ReportLogin(loginStatistics);

                ProcessLoginFail(Language.GetText("Common.LoadConfigFail"));
            }
            else
            {
                // I18N初始化
                if (!CSharpSingleton<I18NManager>.Instance.Initialized)
                {
                    var requestComplete = false;
                    var requestSucceed = false;
                    // Only the second callback controls the flow. It records success and sets the
                    // completion flag that the WaitUntil below waits on; the first callback only
                    // logs.
                    CSharpSingleton<I18NManager>.Instance.Initialize(succ =>
                    {
                        if (!succ)
                        {
                            Debug.LogError("I18NManager Initialize Failed!");
                        }
                    }, succ =>
                    {
                        requestSucceed = succ;
                        requestComplete = true;

                        if (!requestSucceed)
                        {
                            Debug.LogError("I18NManager:", "Default Local Load Error!");
                        }
                    });

                    yield return new WaitUntil(() => requestComplete);

                    // If the default I18N data fails to load, the login is aborted before
                    // LoginSuccess is raised.
                    if (!requestSucceed)
                    {
                        ProcessLoginFail(Language.GetText("Common.I18NDefaultLoadFail"));
                        yield break;
                    }
                }

                EventCenter.Invoke("LoginSuccess", _loginJson);
                GuideServerNew.ReportForLogin(1);

                // The asset loader first loads assets and goes to the main scene, then builds the
                // main UI. Both steps feed the same progress object that Update pushes to the
                // login UI.
                yield return _assetLoader.LoadAssetsAndGoToMainScene(_loadProgress);

                // 加载配置文件、岛图、Boss、资源分享等资源 - 拆分为逻辑上的该部分操作
                yield return _assetLoader.LoadAndInitializeMainUI(_loadProgress);

                EventCenter.Invoke("PreGameStartLoadingPhase1");

                // The AssetBundles entry of the login response goes to ParseIslandAssets. An empty
                // string is used when the entry is missing, and failure is read afterwards from
                // AssetBundleManager.isInitialized.
                string islandAssetBundles = JsonUtils.GetString(_loginJson, "AssetBundles", string.Empty);
                yield return AssetBundleManager.ParseIslandAssets(islandAssetBundles);
                if (!AssetBundleManager.isInitialized)
                {
                    Debug.LogError("Login failed: Load config or manifest failed.");
                    loginStatistics.AddField("subType", "parseAB");
                    loginStatistics.AddField("usedTime", (Time.time - startTime).ToString("F2"));
                    Utils.ReportLogin(loginStatistics);
                    ProcessLoginFail();
                    yield break;
                }

                GuideServerNew.ReportForLogin(2);

                EventCenter.Invoke("PreGameStartLoadingPhase2");

                // 岛资源 - 拆分为逻辑上的该部分操作
                _islandAssetsLoader = new IslandAssetsLoader(
                    Global.islandData.islandId,
                    OnIslandLoadingProgress);
                // The loader is yielded directly, so this waits until it finishes. Its progress
                // arrives through OnIslandLoadingProgress while the field is non-null, and a
                // non-empty Error aborts the login.
                yield return _islandAssetsLoader;
                if (!string.IsNullOrEmpty(_islandAssetsLoader.Error))
                {
                    Debug.LogError(_islandAssetsLoader.Error);
                    loginStatistics.AddField("subType", "loadIslandAB");
                    loginStatistics.AddField("usedTime", (Time.time - startTime).ToString("F2"));
                    Utils.ReportLogin(loginStatistics);
                    ProcessLoginFail();
                    yield break;
                }
                // Setting this to null stops OnIslandLoadingProgress from updating the UI after
                // island loading ends.
                _islandAssetsLoader = null;

                GuideServerNew.ReportForLogin(3);

                EventCenter.Invoke("PreGameStartLoadingPhase3");

                // 初始化游戏
                ChangeLoginStatus(LoginStatus.InitializeGame);
                yield return _assetLoader.LoadAndInitGameModules(_loadProgress);

                // The auto-login type is saved again once all loading has succeeded, for non-guest
                // players only.
                if (!Global.isGuest)
                {
                    PlayerPrefs.SetInt("AutoLoginType", Global.loginType);
                }

                EventCenter.Invoke("PreGameStartLoadingPhase4");
                // The game does not start here. The login UI calls StartGameOnLoginFinish when its
                // loading display completes, and the fail counter is reset because the login got
                // this far.
                _loginUI.SetLoadingFinishCallback(StartGameOnLoginFinish);
                OverloadProtecter.LoginFailTimes = 0;
            }
        }
        else
        {
            loginStatistics.AddField("subType", "request");
            loginStatistics.AddField("usedTime", (Time.time - startTime).ToString("F2"));
            if (_coroutineRet.resultObject != null)
            {
                // Reports the result object as an int return code when one is present.
                loginStatistics.AddField("retCode", ((int)_coroutineRet.resultObject).ToString());
            }
            Utils.ReportLogin(loginStatistics);
        }
    }

    private IEnumerator LoginRequest(WWWForm form)
    {
        if (__Hitfix0_LoginRequest != null)
        {
            yield return __Hitfix0_LoginRequest(this, form);
            yield break;
        }

        // The device and client fields are added once, before the retry loop, so a retry sends the
        // same form.
        form.AddField("deviceToken", Global.userData.UserDeviceToken);
        form.AddField("deviceModel", SystemInfo.deviceModel);
        form.AddField("openudid", NativeInterface.deviceUniqueIdentifier);
        form.AddField("assetBundlesFolder", Utils.GetPlatformFolder());
        form.AddField("clientOS", SystemInfo.operatingSystem);
        form.AddField("clientMac", NativeInterface.deviceUniqueIdentifier);
        try
        {
            // A failure to read the time zone is only logged. In that case the clientZone field is
            // simply left out.
            form.AddField("clientZone", TimeZone.CurrentTimeZone.StandardName);
        }
        catch (Exception e)
        {
            Debug.LogError("System.TimeZone.CurrentTimeZone exception:" + e);
        }
        // The current platform adds its own fields last, after all the common ones.
        LoginPlatformManager.Instance.CurrentLoginPlatform.FulfilLoginRequestForm(form);

        var retryCount = 0;
        while (true)
        {
            HTTPOperation request = HTTP.Submit("game/login/", form, false);
            yield return request;

            JsonData backObj = request.GetJsonData();
            int ret = JsonUtils.GetRequestRet(backObj);
            // Only ret 0 counts as success. It stores the response, sets sub-progress 2 to
            // complete and sets the shared result to true, which LoginToGameServer checks.
            if (ret == 0)
            {
                _loginJson = backObj;

                // 实名认证提示
                string needPop = JsonUtils.GetString(_loginJson, "needPop", string.Empty);
                // When needPop is "1", the real-name tips window opens and the login waits, one
                // frame at a time, until its close callback runs.
                if (needPop == "1")
                {
                    var tipsClosed = false;
                    yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIRealNameAuthTips, obj =>
                    {
                        tipsClosed = true;
                    });
                    while (!tipsClosed)
                    {
                        yield return null;
                    }
                }

                _loadProgress.SetSubProgress(2, 1f);
                _coroutineRet.SetResult(true);
                yield break;
            }

            string error = string.Format("ret: {0}, error:{1}", ret, request.error);
            string errorMsg = JsonUtils.GetString(backObj, "msg", string.Empty);
            bool showTipPanel = false;
            if (!string.IsNullOrEmpty(errorMsg))
            {
                // Carriage returns and newlines become spaces. A non-empty server message is shown
                // in the tips panel instead of the top tip.
                errorMsg = errorMsg.Replace("\r", " ").Replace("\n", " ");
                showTipPanel = true;
            }
            Debug.LogError(error);

            // For 100022 the platform is logged out, and then the checks below still run.
            if (ret == 100022)
            {
                LoginPlatformManager.Instance.CurrentLoginPlatform.Logout();
            }

            // These three codes take their text from ErrorCodeHelper and are never retried.
            if (ret == 100025 || ret == 100026 || ret == 100027)
            {
                ProcessLoginFail(ErrorCodeHelper.GetErrorMessage(ret, true));
                OverloadProtecter.NotifyLoginFail();
            }
            else if (ret != int.MinValue || ++retryCount == 2)
            {
                if (ret == int.MinValue)
                {
                    OnPlatformLoginFail(false, error);
                }
                else
                {
                    ProcessLoginFail(errorMsg, showTipPanel);
                }
                OverloadProtecter.NotifyLoginFail();
            }
            else
            {
                // 网络异常时重试一次
                continue;
            }

            // Every branch except the retry leaves the coroutine here, with the shared result
            // still false.
            yield break;
        }
    }

    /// <summary>
    /// 初始化下载进度条
    /// </summary>
    public void SetupDownloadProcess(float progress, string msg)
    {
        if (__Hitfix0_SetupDownloadProcess != null)
        {
            __Hitfix0_SetupDownloadProcess(this, progress, msg);
            return;
        }

        // An empty msg leaves the current description unchanged.
        if (!string.IsNullOrEmpty(msg))
        {
            _loginUI.SetLoadingDescribe(msg);
        }

        // A progress of about zero resets the bar instead of setting it to 0.
        if (Mathf.Approximately(progress, 0.0f))
        {
            _loginUI.ResetLoadingProgress();
        }
        else
        {
            _loginUI.SetLoadingProgress(progress);
        }
    }

    private void Update()
    {
        if (__Hitfix0_Update != null)
        {
            __Hitfix0_Update(this);
            return;
        }

        // The progress is pushed to the UI only on frames where it changed, and the flag is
        // cleared afterwards so the next change is picked up. FadeOutLoginUIOnLoginSuccess sets
        // _loadProgress to null, which stops these updates.
        if (_loginUI != null && _loadProgress != null && _loadProgress.IsAnyUpdate)
        {
            _loginUI.SetLoadingProgress(_loadProgress.CurProgress);
            _loadProgress.ResetUpdateFlag();
        }
    }

    private void OnIslandLoadingProgress(float progress)
    {
        if (__Hitfix0_OnIslandLoadingProgress != null)
        {
            __Hitfix0_OnIslandLoadingProgress(this, progress);
            return;
        }

        if (_loginUI == null || _islandAssetsLoader == null)
        {
            return;
        }
            
        // Island progress goes into sub-progress 3. The percentage text appears only while the
        // status is LoadResource and the loader needs a download; for example, progress 0.456
        // shows as 45.
        _loadProgress.SetSubProgress(3, progress);

        if (_status == LoginStatus.LoadResource && _islandAssetsLoader.NeedDownload)
        {
            _loginUI.SetLoadingDescribe(string.Format(Language.GetText("Login.loadingResources1"), (int)(progress * 100)));
        }
    }

    private void StartGameOnLoginFinish()
    {
        if (__Hitfix0_StartGameOnLoginFinish != null)
        {
            __Hitfix0_StartGameOnLoginFinish(this);
            return;
        }

        // Starting the game waits until I18N reports that it is initialized. The callback has its
        // own hook, and without one it raises GameStart, enables the camera and fades out the
        // login UI.
        StartCoroutine(WaitForI18NInitializeComplete(() => 
        {
            if (__Hitfix0_StartGameCallback != null)
            {
                __Hitfix0_StartGameCallback(this);
                return;
            }

            EventCenter.Invoke("GameStart");
            Global.Camera.CameraEnabled = true;
            FadeOutLoginUIOnLoginSuccess();
        }));
    }

    IEnumerator WaitForI18NInitializeComplete(Action onComplete)
    {
        if (__Hitfix0_WaitForI18NInitializeComplete != null)
        {
            yield return __Hitfix0_WaitForI18NInitializeComplete(this, onComplete);
            yield break;
        }
        
        yield return CSharpSingleton<I18NManager>.Instance.WaitForInitialized();

        onComplete();
    }

    /// <summary>
    /// 登陆成功后关闭登陆界面，释放资源
    /// </summary>
    private void FadeOutLoginUIOnLoginSuccess()
    {
        if (__Hitfix0_FadeOutLoginUIOnLoginSuccess != null)
        {
            __Hitfix0_FadeOutLoginUIOnLoginSuccess(this);
            return;
        }

        // _loginUI is set to null only in the fade-out callback, after the window closes, so the
        // UI stays usable during the fade. _loadProgress is dropped at once.
        _loginUI.FadeOutOnLoginSuccess(() => 
        {
            if (__Hitfix0_FadeOutCallback != null)
            {
                __Hitfix0_FadeOutCallback(this);
                return;
            }

            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UILogin);
            _loginUI = null;
        });

        _loadProgress = null;
    }

    /// <summary>
    /// 处理登陆失败
    /// </summary>
    /// <param name="message"></param>
    private void ProcessLoginFail(string message = null, bool showTipPanel = false)
    {
        if (__Hitfix0_ProcessLoginFail != null)
        {
            __Hitfix0_ProcessLoginFail(this, message, showTipPanel);
            return;
        }

        // A null or empty message falls back to the common login-fail text.
        message = !string.IsNullOrEmpty(message) ? message : Language.GetText("Common.loginFail");

        if (showTipPanel)
        {
            TipsPanel.Show(new TipsPanel.Param(message));
        }
        else
        {
            TopTip.Show(message);
        }
        
        // 退出登陆界面逻辑自动回到游客模式
        MonoSingleton<UIManager>.Instance.CloseWin(WinID.UILogin);

        EventCenter.Invoke("Logout");
        // Returning to None also sets Global.gameStatus back to ShellScene.
        ChangeLoginStatus(LoginStatus.None);
    }

    /// <summary>
    /// 修改当前登录状态，修改进度流程提示
    /// </summary>
    /// <param name="status"></param>
    private void ChangeLoginStatus(LoginStatus status)
    {
        if (__Hitfix0_ChangeLoginStatus != null)
        {
            __Hitfix0_ChangeLoginStatus(this, status);
            return;
        }

        // Setting the same status again does nothing, so there is no repeated UI or launch-status
        // update.
        if (status == _status)
            return;

        _status = status;
        Global.gameStatus = _status == LoginStatus.None ? GameStatus.ShellScene : GameStatus.Login;
        GameManager.Instance.UpdateLauchStatus(_status);
        
        // This needs a live _loginUI whenever the status really changes.
        _loginUI.ChangeLoginDescribe(status);
    }

    /// <summary>
    /// 切换是否正在登录中的状态
    /// </summary>
    /// <param name="isLogining"></param>
    private void SwitchLoginStatus(bool isLogining)
    {
        if (__Hitfix0_SwitchLoginStatus != null)
        {
            __Hitfix0_SwitchLoginStatus(this, isLogining);
            return;
        }

        // The login button and the loading indicator are always opposites: while logging in, the
        // button is hidden and loading is shown.
        _loginUI.ShowLoginButton(!isLogining);
        _loginUI.ShowLoading(isLogining);
    }

    private void DestroyLoginUi()
    {
        if (__Hitfix0_DestroyLoginUi != null)
        {
            __Hitfix0_DestroyLoginUi(this);
            return;
        }

        // Unlike ProcessLoginFail, this also sets the reference to null, so the null checks in the
        // spine methods and in Update skip the closed window.
        MonoSingleton<UIManager>.Instance.CloseWin(WinID.UILogin);
        _loginUI = null;
    }

    public void ShowOrHideLoginSpine(bool isShow)
    {
        if (__Hitfix0_ShowOrHideLoginSpine != null)
        {
            __Hitfix0_ShowOrHideLoginSpine(this, isShow);
            return;
        }

        // Does nothing while no login UI is held.
        if (_loginUI != null)
        {
            _loginUI.ShowOrHideLoginSpine(isShow);
        }
    }

    public void PlaySpineAnimation()
    {
        if (__Hitfix0_PlaySpineAnimation != null)
        {
            __Hitfix0_PlaySpineAnimation(this);
            return;
        }

        if (_loginUI != null)
        {
            // The animation coroutine runs on this manager rather than on the login UI.
            StartCoroutine(_loginUI.PlaySpineAnimation());
        }
    }
}
