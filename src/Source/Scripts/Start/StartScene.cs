/*
 * Boots the game from the start scene: Awake sets up logging, frame rate, survival of this object
 * across scene loads, crash reporting, the APM agent and a root object holding the core managers.
 * The Start coroutine then loads the asset bundle manifest and preloaded assets, starts the update
 * service, crossfades the splash screens and drives the two-phase switch to the login scene. A
 * PlayerPrefs flag separates the first launch, which waits, fades the splash and hands off to
 * PlayMovieAndStartGame, from later launches, which show the login animation and destroy this
 * object directly.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class StartScene : MonoBehaviour
{
    /// <summary>
    /// Set to 1 by PlayMovieAndStartGame; any other stored value, including the default 0 when
    /// unset, takes the first-launch path.
    /// </summary>
    private const string CgPrefKey = "CGMoviePlayed";

    [SerializeField]
    private CanvasGroup _firstSplash;

    [SerializeField]
    private CanvasGroup _secondSplash;

    private void Awake()
    {
        // Debug logging is on only in the editor; TaskManager checks this flag before dumping its
        // queue.
        Debug.enabled = Application.isEditor;

        Application.targetFrameRate = Config.TargetFrameRate;
        // Keeps this object alive through the login scene load so Start can finish and destroy it
        // later.
        DontDestroyOnLoad(gameObject);
        InitMemory();
        GameCrashHelper.Instance.GameStart();
        InitTencentCubeApm();
        if(_secondSplash != null)
            _secondSplash.gameObject.SetActive(false);
        CreateManagerRoot();
        LoginPlatformManager.Instance.PreloadPlatform();
    }

    private void InitTencentCubeApm()
    {
        CubeApmAgent.SetAppId(Config.CubeApmAppID);
        CubeApmAgent.EnableDebugMode();
        CubeApmAgent.InitContext();
    }

    private IEnumerator Start()
    {
        // Runs before the server URL is read, so a host cached on the device is already applied to
        // it.
        SetupDebugger();
        Global.CgiBaseUrl = GameSettings.Instance.GetServerUrl();

        DOTween.Init(); // init tween engine

        yield return AssetBundleManager.loader.LoadManifest();
        yield return Global.assets.PreLoadAssets();

        GameUpdateController.Instance.StartUpdateService();

        if(_secondSplash != null)
        {
            _secondSplash.gameObject.SetActive(true);
            // The fade takes 0.5 s, so waiting 0.6 s lets it finish first.
            _firstSplash.DOFade(0f, 0.5f);

            yield return new WaitForSeconds(0.6f);
        }

        if (PlayerPrefs.GetInt(CgPrefKey) != 1)
        {
            CubeApmAgent.MarkLoadlevel("Login", 0);
            LoginMgr.Instance.CheckOnPreChangeToLoginScene();
            yield return LoginMgr.Instance.ChangeToLoginScenePhase1();
            yield return null;
            yield return LoginMgr.Instance.ChangeToLoginScenePhase2(false);

            yield return new WaitForSeconds(1.5f);
            // Fades whichever splash is showing last: the second if it exists, otherwise the
            // first.
            var canvasGroup = _firstSplash;
            if (_secondSplash != null)
                canvasGroup = _secondSplash;
            // Unity's object truth test skips the fade when the group is missing or destroyed.
            if (canvasGroup)
            {
                canvasGroup.DOFade(0f, 0.5f);
                yield return new WaitForSeconds(0.6f);
            }

            // The coroutine destroys this object, so it runs through CoroutineProxy rather than on
            // this behaviour, whose coroutines stop when it is destroyed.
            CoroutineProxy.StartWithoutStop(PlayMovieAndStartGame(gameObject));
        }
        else
        {
            CubeApmAgent.MarkLoadlevel("Login", 0);
            LoginMgr.Instance.CheckOnPreChangeToLoginScene();
            yield return LoginMgr.Instance.ChangeToLoginScenePhase1();
            LoginMgr.Instance.ShowOrHideLoginSpine(true);
            yield return LoginMgr.Instance.ChangeToLoginScenePhase2(false);
            LoginMgr.Instance.PlaySpineAnimation();
            Destroy(gameObject);
        }
    }

    private IEnumerator PlayMovieAndStartGame(GameObject startSceneObj)
    {
        // Saved first, so any later launch takes the shorter path.
        PlayerPrefs.SetInt(CgPrefKey, 1);
        LoginMgr.Instance.ShowOrHideLoginSpine(true);
        // Waits one frame after the login animation is shown before removing the start object.
        yield return null;
        Destroy(startSceneObj);
        LoginMgr.Instance.PlaySpineAnimation();

    }

    private void InitMemory()
    {
        // Allocates 1024 arrays of 1024 bytes each, about 1 MB, then drops the only reference,
        // leaving all of it to the garbage collector.
        object[] memory = new object[1024];
        for (int index = 0; index < 1024; index++)
        {
            memory[index] = new byte[1024];
        }
        memory = null;
    }

    private void SetupDebugger()
    {
        GameDebuger.GetInstance();
        // The debug button and log command appear only in the editor or on mobile builds in the
        // dev environment.
        if (Application.isEditor || (Application.isMobilePlatform && GameSettings.Instance.IsWgDevEnv))
        {
            GameDebuger.GetInstance().CreateDebugButton();

            GameDebuger.ExcuteCommand("@LOG");
        }

        string host = GameCommandCgi.CustomHostOfLocalCache;
        // An empty or missing cached host leaves the configured server host unchanged.
        if (!string.IsNullOrEmpty(host))
        {
            GameSettings.Instance.SetCustomServerHost(host);
        }

        // CGI 请求控制台打印 for beta
        if (!GameSettings.Instance.IsReleaseEnv && Application.isMobilePlatform)
        {
            // Relies on the GameManager component that CreateManagerRoot added during Awake.
            GameManager.Instance.gameObject.AddComponent<CGIUtil>();
        }
    }

    private void CreateManagerRoot()
    {
        // create manager root
        GameObject managerRoot = new GameObject();
        managerRoot.name = "GameManager";
        managerRoot.AddComponent<GameManager>();
        managerRoot.AddComponent<GameAssets>();
        managerRoot.AddComponent<LoginMgr>();
        // Gives the scene an audio listener on the manager root.
        managerRoot.AddComponent<AudioListener>();
    }
}
