/*
 * Runs the login screen. On start it may check for a new version while a progress bar tracks the
 * patch download, then waits out the spine's start delay. After that it either logs in
 * automatically with a remembered login type or shows the login buttons, and finally keeps the
 * buttons grey while the overload guard forbids logging in. The loading panel, the login buttons
 * and an optional spine are shared by these coroutines, and the static fields carry the first-open
 * flag and the last check time across reopened windows. Outside callers drive the bar through the
 * Set methods and end the screen with FadeOutOnLoginSuccess.
 */
using LuaInterface;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GameConfig;
using DG.Tweening;
using XLua;

public class UILogin : UIWin
{

	/// <summary>
	/// Kept so OnWinDestroy can unload its bundle; it stays null until LoadSpine runs.
	/// </summary>
	private LoginSpineLoader _spineLoader;
	/// <summary>
	/// Filled by LoadSpine or SetSpine. While it is null there is no start wait, no fade-out and no
	/// position offset.
	/// </summary>
	private LoginSpine _objSpine;
    private LoginButtonProxy _loginButton;
    private LoadingProgress _loading;
    private GameObject _advice;

    /// <summary>
    /// Time.time of the last version check. It is static so it survives reopening the window, and 0
    /// means no check has run yet.
    /// </summary>
    private static float s_lastCheckUpgradeTime = 0f;

    public bool ForbidCreateLoginButtonOnStart { get; set; }
    public bool ForbidCheckUpgradeVersionOnStart { get; set; }
    public bool ForbidAutoLoginOnStart { get; set; }

    /// <summary>
    /// Set true on every path of the version check: skipped by the flag, skipped by the interval,
    /// or after StopCheckVersionLoading finishes.
    /// </summary>
    public bool CheckVersionFinish { get; set; }

    /// <summary>
    /// 是否第一次打开此UI
    /// </summary>
    private static bool s_isFirstOpen = true;

    protected override void OnAwake()
    {
        _loginButton = _transform.Find("LoginButtons").GetComponent<LoginButtonProxy>();
        _loading = _transform.Find("LoadingPanel").GetComponent<LoadingProgress>();
        _advice = _transform.Find("Advice").gameObject;
        // The Advice panel stays visible only when the platform flag in Global is set.
        if (!Global.IsTencentPlatform && _advice != null)
        {
            _advice.SetActive(false);
        }

        InitEntranceButtonUI(_transform.Find("Entrances"));

        ShowLoading(false);
    }

    /// <summary>
    /// 入口按钮初始化
    /// </summary>
    /// <param name="entranceTrans">入口列表</param>
    private void InitEntranceButtonUI(Transform entranceTrans)
    {
        int count = entranceTrans.childCount;
        // Only a child named "PlayCG" is handled, and it is always hidden; other entrances keep
        // their authored state.
        for (int i = 0; i < count; i++)
        {
            Transform entranceTran = entranceTrans.GetChild(i);
            string entranceStr = entranceTran.name;

            switch (entranceStr)
            {
                case "PlayCG":
                    entranceTran.gameObject.SetActive(false);
                    break;
            }
        }
    }

    protected override void OnOpen(object openParams)
    {
        // Keeps the login window alive across scene loads, so it has to be destroyed explicitly,
        // as FadeOutOnLoginSuccess does.
        DontDestroyOnLoad(gameObject);
    }

    public void SetLoadingDescribe(string info)
    {
        _loading.SetDescribe(info);
    }

    public void SetLoadingProgress(float progress)
    {
        _loading.SetProgress(progress);
    }

    public void ResetLoadingProgress()
    {
        _loading.ResetProgress();
    }

    public void SetLoadingFinishCallback(Action onFinish)
    {
        _loading.SetFinishCallback(onFinish);
    }

    public void ShowLoginButton(bool isShow, bool isCreateIfNeeded = true)
    {
        _loginButton.gameObject.SetActive(isShow);
        // If the buttons already exist, only visibility changes. With isCreateIfNeeded false
        // nothing is created here, which lets Entrance yield on CreateLoginButtons itself and wait
        // for it.
        if (isShow && !_loginButton.IsButtonCreated)
        {
            if (isCreateIfNeeded)
            {
                StartCoroutine(_loginButton.CreateLoginButtons());
            }
        }
    }

    public void ShowLoading(bool isShow)
    {
        _loading.gameObject.SetActive(isShow);
    }

    public void FadeOutOnLoginSuccess(Action onDestroy)
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        // Alpha is reset to 1 so the 0.5 s fade always starts from fully visible.
        canvasGroup.alpha = 1f;
        // The fade runs only when a spine exists and allows it. Otherwise the window is destroyed
        // at once, and in both branches onDestroy is invoked right after Destroy is called.
        if (_objSpine != null && _objSpine.FadeOutEnabled)
        {
            canvasGroup.DOFade(0f, 0.5f).OnComplete(()=> 
            {
                Destroy(gameObject);

                if (onDestroy != null)
                    onDestroy();
            });
        }
        else
        {
            Destroy(gameObject);

            if (onDestroy != null)
                onDestroy();
        }
    }

    protected override void OnStart()
    {
        base.OnStart();

        // Both panels are hidden first, so Entrance alone decides which one appears.
        ShowLoginButton(false, true);
        ShowLoading(false);

        StartCoroutine(Entrance());
    }

    protected override void OnWinDestroy()
    {
        if (_spineLoader != null)
        {
            _spineLoader.UnloadBundle();
        }
    }


    /// <summary>
    /// 入口
    /// </summary>
    IEnumerator Entrance()
    {
        // One start time serves both the three-minute check interval and the start wait.
        float startTime = Time.time;

        // 检查游戏更新
        if (!ForbidCheckUpgradeVersionOnStart)
        {
            yield return CheckIfNeedUpgradeVersion(startTime);
        }
        else
        {
            CheckVersionFinish = true;
        }

        //等待系统初始化完毕
        float waitTime = GetStartWaitTime();
        // Time spent in the version check counts toward the wait. For example, with a wait of 3 s
        // and a check that took 2 s, only about 1 s more passes here.
        yield return new WaitUntil(() => { return Time.time - startTime > waitTime; });

       // The saved type is loaded only on the first open, outside the editor, when nothing is
       // pending, the update check succeeded and there were no login failures. A missing
       // preference gives -1, which means no auto-login.
       if (s_isFirstOpen && !Application.isEditor && Global.autoLoginType == -1 && GameUpdateController.Instance.IsCheckUpdateSuccess && LoginMgr.Instance.OverloadProtecter.LoginFailTimes == 0)
        {
            // 除了第一次进，不自动登录
            Global.autoLoginType = PlayerPrefs.GetInt("AutoLoginType", -1);
        }

        // 判断是否自动登录
        if (ForbidAutoLoginOnStart || Global.autoLoginType == -1)
        {
            if (!ForbidCreateLoginButtonOnStart)
            {
                // 显示登陆按钮
                ShowLoginButton(true, false);
                yield return _loginButton.CreateLoginButtons();
            }
        }
        else
        {
            //显示Loading
            ShowLoading(true);
            // The type is used once and then reset to -1, so a later reopen will not log in again
            // unless it is set again.
            LoginMgr.Instance.LoginByType(Global.autoLoginType, true);
            Global.autoLoginType = -1;
        }

        s_isFirstOpen = false;

        // Runs after either branch. The buttons stay grey until the overload guard's wait ends.
        if (LoginMgr.Instance.OverloadProtecter.IsNeedToForbidLogin())
        {
            _loginButton.SetGreyStatus(true);

            yield return LoginMgr.Instance.OverloadProtecter.WaitForForbidden();

            _loginButton.SetGreyStatus(false);
        }
    }

    IEnumerator CheckIfNeedUpgradeVersion(float startTime)
    {
        bool needForbidCheck = false;

        // For example, if the last check ran at 100 s and now is 250 s, the interval is 150, which
        // is at most 180, so the check is skipped. At 300 s the interval is 200 and the check
        // runs.
        if (s_lastCheckUpgradeTime > 0f)
        {
            // 假如上次检查更新距现在时间小于3分钟，则不再检查
            float timeInterval = startTime - s_lastCheckUpgradeTime;

            if (timeInterval <= 180f)
            {
                needForbidCheck = true;
            }
        }

        if (needForbidCheck)
        {
            CheckVersionFinish = true;
        }
        else
        {
            // Recorded before the check starts, so a check counts toward the interval whatever its
            // outcome.
            s_lastCheckUpgradeTime = startTime;
            // The loading coroutine ends in an endless loop, so it must be stopped once the update
            // check returns, or it would keep overwriting the progress.
            Coroutine coroutine = StartCoroutine(StartCheckVersionLoading());

            yield return GameUpdateController.Instance.CheckUpdateOnStartUp();

            // 杀死loading动画协程
            StopCoroutine(coroutine);

            yield return StopCheckVersionLoading();

            // Reported only when a check actually ran.
            GameManager.Instance.UpdateLauchStatus(LoginMgr.LoginStatus.CheckUpgrade);
        }
    }

    IEnumerator StartCheckVersionLoading()
    {
        ShowLoading(true);

        // The bar starts at a random value between 10% and 20%.
        _loading.SetProgress(UnityEngine.Random.Range(0.1f, 0.2f));
        _loading.SetDescribe(Language.GetText("Login.CheckUpdate", true));

        // Waits until the patch manager reports something to download. If it never does, the bar
        // stays on the check-update text until it is stopped.
        while(ResourcePatchMgr.Instance.TotalDownloadCount <= 0)
        {
            yield return null;
        }
        
        _loading.SetProgress(0.3f); // Patch阶段，最小跳到30%
        _loading.SetDescribe(Language.GetText("Login.DownloadResource", true));

        while (true)
        {
            // Maps download progress 0..1 onto 30%..100%; for example, 0.5 shows 0.3 + 0.35 = 65%.
            _loading.SetProgress(0.3f + ResourcePatchMgr.Instance.PatchDownloadProgress * 0.7f);
            yield return null;
        }
    }

    public IEnumerator StopCheckVersionLoading()
    {
        bool loadingFinnish = false;
        // Replaces any earlier finish callback. The bar is set to full and the flag flips when the
        // bar reports it has finished.
        _loading.SetFinishCallback(() =>
        {
            loadingFinnish = true;
        });

        _loading.SetProgress(1f);

        yield return new WaitUntil(() => { return loadingFinnish; });

        // 淡化loading
        // 不直接调用ShowLoading(false)而增加此行是为了动画表现效果
        _loading.canvasGroup.DOFade(0f, 0.2f);
        yield return new WaitForSeconds(0.2f);

        // Reset only after the 0.2 s fade, so the bar does not visibly jump back while still
        // shown.
        _loading.ResetProgress();

        ShowLoading(false);
        CheckVersionFinish = true;
    }

    public IEnumerator LoadSpine()
    {
        // The spine loads only once per window; later calls return without doing anything.
        if (_spineLoader == null)
        {
            _spineLoader = new LoginSpineLoader();
            yield return _spineLoader.LoadSpine();

            if (_spineLoader.SpinePrefab != null)
            {
                GameObject objSpine = Instantiate(_spineLoader.SpinePrefab);
                _objSpine = objSpine.GetComponent<LoginSpine>();
                _objSpine.transform.SetParent(transform, false);
                // Made the first sibling so it draws behind the buttons and the loading panel.
                _objSpine.transform.SetAsFirstSibling();
                
                // 调整进度条和按钮位置
                Vector3 pos = _loading.transform.localPosition;
                // The spine's offsets move the loading panel and the buttons vertically, added to
                // their authored positions.
                pos.y += _objSpine.LoadingOffsetY;
                _loading.transform.localPosition = pos;

                pos = _loginButton.transform.localPosition;
                pos.y += _objSpine.ButtonOffsetY;
                _loginButton.transform.localPosition = pos;
            }
        }
    }

    public void HandleFbGuestLogin(bool hasAccount)
    {
        // hasAccount chooses which reminder window opens; both hide the buttons first.
        if (hasAccount)
        {
            StartCoroutine(LeadToUseExistsAccountLogin());
        }
        else
        {
            StartCoroutine(LeadToUseFbAccountLogin());
        }
    }

    IEnumerator LeadToUseFbAccountLogin()
    {
        ShowLoginButton(false);
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.FbRemind, FbRemindFinish, null);
    }

    private void FbRemindFinish(object obj)
    {
        if (obj is UIConfirmResult)
        {
            // The result arrives boxed as an object, is checked as UIConfirmResult, and is
            // converted back through int.
            OnFbGuestLeadConfirm((UIConfirmResult)((int)obj));
        }
    }

    IEnumerator LeadToUseExistsAccountLogin()
    {
        ShowLoginButton(false);
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.AnotherSavePanel, AnotherSavePanelFinish, null);
    }

    private void AnotherSavePanelFinish(object obj)
    {
        if (obj is UIConfirmResult)
        {
            OnFbGuestLeadConfirm((UIConfirmResult)((int)obj));
        }
    }

    /// <summary>
    /// Confirm logs in with type 1 and Cancel with type 0. Any other result brings the buttons back
    /// and hides the loading panel.
    /// </summary>
    private void OnFbGuestLeadConfirm(UIConfirmResult ret)
    {
        if (ret == UIConfirmResult.Confirm)
        {
            LoginMgr.Instance.LoginByType(1, true);
        }
        else if (ret == UIConfirmResult.Cancel)
        {
            LoginMgr.Instance.LoginByType(0, true);
        }
        else
        {
            ShowLoginButton(true);
            ShowLoading(false);
        }
    }

    /// <summary>
    /// 获取登陆状态描述key
    /// </summary>
    /// <returns></returns>
    private string GetLoginTipKey()
    {
        string key = string.Empty;
        // Login types not listed here give an empty key.
        switch (Global.loginType)
        {
            case 3:
                key = "Tencent.connectToQQ";
                break;
            case 4:
                key = "Tencent.connectToWX";
                break;
            case 1:
                key = "Login.connectToFacebook";
                break;
        }

        return key;
    }


    /// <summary>
    /// 改变登陆状态描述
    /// </summary>
    /// <param name="status"></param>
    public void ChangeLoginDescribe(LoginMgr.LoginStatus status)
    {
        string key = string.Empty;
        switch (status)
        {
            case LoginMgr.LoginStatus.PlatformAuth:
                key = GetLoginTipKey();
                break;
            case LoginMgr.LoginStatus.Login:
                key = "Login.prepareLogin";
                break;
            case LoginMgr.LoginStatus.LoadResource:
                key = "Login.loadingResources0";
                break;
            case LoginMgr.LoginStatus.InitializeGame:
                key = "Login.initializeGame";
                break;
            default:
                key = string.Empty;
                break;
        }

        // An empty key clears the text instead of being looked up.
        if (string.IsNullOrEmpty(key))
        {
            _loading.SetDescribe(string.Empty);
        }
        else
        {
            _loading.SetDescribe(Language.GetText(key, true));
        }
    }

    public float GetStartWaitTime()
    {
        return _objSpine != null? _objSpine.StartWaitTime : 0f;
    }

    public void SetSpine(LoginSpine spine)
    {
        _objSpine = spine;
    }

    public void ShowOrHideLoginSpine(bool isShow)
    {
        if (_objSpine != null)
        {
            _objSpine.gameObject.SetActive(isShow);
        }
    }

    public IEnumerator PlaySpineAnimation()
    {
        // With no spine this finishes immediately.
        if (_objSpine != null)
        {
             yield return _objSpine.PlayAnimation();
        }
    }
}
