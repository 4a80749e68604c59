/*
 * Boots and holds together the client's game session as a Unity component that survives scene
 * loads. Awake clears any state left by an earlier session unless this is the first instance, sets
 * engine options, crash reporting and HTTP hooks, then attaches every manager component to the
 * same object. Start registers event-center handlers that carry the login sequence: LoginSuccess
 * stores the login JSON and parses it into global data, after which four loading phases and
 * GameStart each run once and read from that stored JSON. Logout unregisters everything, stops
 * proxy coroutines, returns to the login scene and destroys this object. While running, it reacts
 * to how long the app was paused, polls for a day rollover, and preprocesses HTTP requests and
 * responses.
 */
using System;
using UnityEngine;
using System.Collections;
using LitJson;

/// <summary>
/// Manager components are attached to this same object, so they share its lifetime and are
/// destroyed with it on Logout.
/// </summary>
public class GameController : MonoBehaviour {
    private GameObject _gameObject;
    /// <summary>
    /// Static so the music object outlives controller instances; Start creates it only while this
    /// is null.
    /// </summary>
    private static BackgroundMusic backgroundMusic;
    /// <summary>
    /// Set in Awake as well as on pause, so a resume with no recorded pause measures from startup.
    /// </summary>
    private DateTime pauseTime;

    /// <summary>
    /// Assigned only in OnLoginSuccess; phase 3, phase 4 and GameStart read it, so they rely on
    /// LoginSuccess having fired first in this session.
    /// </summary>
    private JsonData loginJson;
    /// <summary>
    /// Static so a later instance's Reset can still reach and disconnect the client created by an
    /// earlier session in phase 4.
    /// </summary>
    public static WebSocketClient webSocketClient {
        get { return dsi; }
        private set { dsi = value; }
    }
    private static WebSocketClient dsi;

    void Awake() {
        //性能采样-记录场景载入完成
        CubeApmAgent.MarkLoadlevelCompleted();
        // Runs Reset on every instance after the first, clearing globals, listeners, audio, assets
        // and the socket left by a previous session; firstIn is static, so it stays false from
        // then on.
        if (!firstIn) {
            Reset();
        }
        firstIn = false;
        this._gameObject = this.gameObject;
        // Keeps the controller and all its managers across scene changes; only Logout destroys it
        // explicitly.
        DontDestroyOnLoad(this._gameObject);

        Application.targetFrameRate = Config.TargetFrameRate;
        Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
        Input.multiTouchEnabled = false;

        PayController.Init();
        Language.Initialize();
        Global.userData.Initialize();
        Debug.Log("[Bugly] Config.BuglyAppId=" + Config.BuglyAppId);
        // Crash reporting is set up only when an app id is configured; phase 4 uses the same guard
        // before setting the user id.
        if (!string.IsNullOrEmpty(Config.BuglyAppId)) {
            Debug.Log("[Bugly] Start Init");
            BuglyAgent.ConfigDebugMode(true);
            // Before login the user id comes from PlayerPrefs and falls back to "1000" when
            // nothing has been stored.
            BuglyAgent.ConfigDefault(Language.CurrentLanguage, null, PlayerPrefs.GetString("User.uid", "1000"), 0);
            BuglyAgent.ConfigAutoReportLogLevel(LogSeverity.LogError);
            BuglyAgent.ConfigAutoQuitApplication(false);
            BuglyAgent.RegisterLogCallback(null);
            BuglyAgent.InitWithAppId(Config.BuglyAppId);
        }

        // These hooks are the two methods at the bottom of the class: one rewrites URL and form
        // before a request, the other routes errors and decodes results.
        HTTP.BeforeReqeust = new HTTPBeforRequest(GameHTTPBeforeRequest);
        HTTP.BeforeCallback = new HTTPBeforeCallback(GameHTTPBeforeCallback);
        pauseTime = System.DateTime.Now;
        // Runs last in Awake, after the HTTP hooks and user data are initialised.
        InitManager();
    }

    private void InitManager() {
        // In Unity, AddComponent on an active object runs the new component's Awake immediately,
        // so these managers wake in the order listed.
        this._gameObject.AddComponent<GameStateMgr>();
        this._gameObject.AddComponent<ResourcePatchMgr>();
        this._gameObject.AddComponent<TaskManager>();
        this._gameObject.AddComponent<PopupMgr>();
        this._gameObject.AddComponent<GameGeneralMiniLogicMgr>();
        this._gameObject.AddComponent<FriendSendEnergyMgr>();
        this._gameObject.AddComponent<MyChatMgr>();
        this._gameObject.AddComponent<FindNewIsland>();
        this._gameObject.AddComponent<MessageCenterMgr>();
        this._gameObject.AddComponent<FunPropMgr>();
        this._gameObject.AddComponent<AttackMgr>();
        this._gameObject.AddComponent<RewardMgr>();
        this._gameObject.AddComponent<FriendMgr>();
        this._gameObject.AddComponent<RecallMgr>();
        this._gameObject.AddComponent<FucUnlockMgr>();
        this._gameObject.AddComponent<HandbookMgr>();
        this._gameObject.AddComponent<MissionMgr>();
        this._gameObject.AddComponent<PetMgr>();
        this._gameObject.AddComponent<SocialShareMgr>();
        this._gameObject.AddComponent<SubscriptionMgr>();
        this._gameObject.AddComponent<GiftBagMgr>();
        this._gameObject.AddComponent<IslandCurseMgr>();
        this._gameObject.AddComponent<LeaderboardMgr>();
        this._gameObject.AddComponent<CarnivalMgr>();
        this._gameObject.AddComponent<ActivityCenterMgr>();
        this._gameObject.AddComponent<TradeSystemMgr>();
        this._gameObject.AddComponent<WheelSkinMgr>();
        this._gameObject.AddComponent<InviteMgr>();
        this._gameObject.AddComponent<ShareImageMgr>();
        this._gameObject.AddComponent<FriendHelpMgr>();
        this._gameObject.AddComponent<FriendsEnterMgr>();
        this._gameObject.AddComponent<WheelDestinyMgr>();
        this._gameObject.AddComponent<IslandBuildEffect>();
        this._gameObject.AddComponent<NewbieLoginMgr>();
        this._gameObject.AddComponent<DungeonMgr>();
        this._gameObject.AddComponent<LuckRewardMgr>();
    }

    /// <summary>
    /// Listeners are added here, after every manager attached in Awake has already woken.
    /// </summary>
    void Start() {
        PhysicalBtnBack.Init();
        // A later controller instance reuses the existing music object instead of creating
        // another.
        if (backgroundMusic == null) {
            GameObject music = new GameObject(typeof(BackgroundMusic).Name);
            backgroundMusic = music.AddComponent<BackgroundMusic>();
            DontDestroyOnLoad(music);
        }
        AddListeners();
    }

    /// <summary>
    /// Records the time on pause; on resume, the length of the absence chooses between logging out,
    /// refreshing game data, or doing nothing.
    /// </summary>
    void OnApplicationPause(bool pause) {
        if (pause) {
            pauseTime = DateTime.Now;
            if (Debug.enabled) Debug.Log("Game Pause:" + pauseTime.ToString("HH:mm:ss"));
        } else {
            // Resume handling applies only while playing and outside the novice guide; the pause
            // time is still recorded in every case.
            if (Global.gameStatus == GameStatus.Playing && !Global.userData.IsOnNoviceGuide) {
                DateTime now = DateTime.Now;
                if (Debug.enabled) Debug.Log("Game Replay:" + now.ToString("HH:mm:ss"));
                NativeInterface.DisposePush();
                double sinceTime = (now - pauseTime).TotalSeconds;
                // The relogin threshold is tested first, so it wins when both are passed. If
                // ReloginTime were 600 and UpdateTime 60, a 700-second absence logs out, 90
                // seconds refreshes, and 30 seconds does nothing.
                if (sinceTime >= DynamicConfig.GetInt(DynamicConfigKeys.ReloginTime)) {
                    EventCenter.Invoke("Logout", Global.loginType);
                } else if (sinceTime >= DynamicConfig.GetInt(DynamicConfigKeys.UpdateTime)) {
                    StartCoroutine(UpdateGame());
                }
            }
        }

        // The crash helper is told the pause state in both directions, whatever the game status.
        GameCrashHelper.Instance.SetGameStatus(pause);
    }

    /// <summary>
    /// Asks the server for fresh game data while a loading indicator waits on the request; when the
    /// return code is not 0, nothing is parsed and no event fires.
    /// </summary>
    public IEnumerator UpdateGame() {
        if (!Global.userData.IsOnNoviceGuide) {
            HTTPOperation ho = HTTP.Submit("game/update/", null, false);
            yield return GameStateUtils.ActiveLoadingUntil(ho);
            JsonData json = ho.GetJsonData();
            if (JsonUtils.GetRequestRet(json) == 0) {
                Global.userData.ParseFromUpdateGame(json);
                // Buildings are updated only after the new user data has been parsed.
                yield return Global.selfIsland.UpdateBuildings();
                // Started without being awaited, so GameUpdated fires without waiting for the
                // message center to finish.
                CoroutineProxy.Start(MonoSingleton<MessageCenterMgr>.Instance.ShowAuto());
                EventCenter.Invoke("GameUpdated");
            }
        }
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            PhysicalBtnBack.OnClick();
        }
        // The day-rollover check is throttled: with more than 120 remaining, UpdateRemainTime runs
        // every 60 frames (about once a second at 60 fps); short-circuiting skips the call on
        // other frames.
        if (NewDays.remainTime > 120 && 0 == (Time.frameCount % 60) && NewDays.UpdateRemainTime() <= 0L) {
            EventCenter.Invoke("NewDays");
        }
        // Near the rollover, with 120 or less remaining, the check runs every 5 frames, so the
        // event fires close to the rollover.
        if (NewDays.remainTime <= 120 && 0 == (Time.frameCount % 5) && NewDays.UpdateRemainTime() <= 0L) {
            EventCenter.Invoke("NewDays");

        }
    }

    /// <summary>
    /// Every name added here has a matching removal in RemoveListeners; the phase and GameStart
    /// handlers also remove themselves when they first run.
    /// </summary>
    void AddListeners() {
        EventCenter.AddListener("LoginSuccess", OnLoginSuccess);
        EventCenter.AddListener("PreGameStartLoadingPhase1", OnPreGameStartLoadingPhase1);
        EventCenter.AddListener("PreGameStartLoadingPhase2", OnPreGameStartLoadingPhase2);
        EventCenter.AddListener("PreGameStartLoadingPhase3", OnPreGameStartLoadingPhase3);
        EventCenter.AddListener("PreGameStartLoadingPhase4", OnPreGameStartLoadingPhase4);

        EventCenter.AddListener("GameStart", OnGameStart);
        EventCenter.AddListener("Logout", OnLogout);
        EventCenter.AddListener("NewbieGuideFinish", OnGuideFinish);
        EventCenter.AddListener("NewIsland", OnNewIsland);
    }

    /// <summary>
    /// Called from Logout; removing a handler that already removed itself follows whatever
    /// EventCenter does in that case.
    /// </summary>
    void RemoveListeners() {
        EventCenter.RemoveListener("LoginSuccess", OnLoginSuccess);
        EventCenter.RemoveListener("PreGameStartLoadingPhase1", OnPreGameStartLoadingPhase1);
        EventCenter.RemoveListener("PreGameStartLoadingPhase2", OnPreGameStartLoadingPhase2);
        EventCenter.RemoveListener("PreGameStartLoadingPhase3", OnPreGameStartLoadingPhase3);
        EventCenter.RemoveListener("PreGameStartLoadingPhase4", OnPreGameStartLoadingPhase4);
        EventCenter.RemoveListener("GameStart", OnGameStart);
        EventCenter.RemoveListener("Logout", OnLogout);
        EventCenter.RemoveListener("NewbieGuideFinish", OnGuideFinish);
        EventCenter.RemoveListener("NewIsland", OnNewIsland);
    }

    /// <summary>
    /// Stores the login JSON and fills global data from it. The coroutines started here run
    /// alongside the synchronous parsing below rather than before it.
    /// </summary>
    private void OnLoginSuccess(object args) {
        loginJson = args as JsonData;
        // An empty string is used when the response has no APP_ROOT.
        Global.AssetBundleBaseUrl = JsonUtils.GetString(loginJson, "APP_ROOT", string.Empty);

        StartCoroutine(Global.islandConfigs.SetupCoefficientConfig());
        StartCoroutine(DynamicConfig.LoadConfig());

        Global.userData.Parse(loginJson);
        // Called after user data is parsed and before island data is parsed.
        GuestDataStoreHelper.CheckAndSaveCurrentUserDataToLocal();
        Global.islandData.Parse(loginJson);

        Global.islandData.SetShareReward(JsonUtils.GetJson(loginJson, "nextShareReward"));
        Global.miniShieldData.ParseData(JsonUtils.GetJson(loginJson, "miniProtect"));
        Global.wheelData.Parse(JsonUtils.GetJson(loginJson, "zhuanpan"));
        Global.wheelData.superWheelData.Parse(JsonUtils.GetJson(loginJson, "MagicWheel"));

        Global.FeedUrl = Global.CgiBaseUrl + JsonUtils.GetString(loginJson, "FEED_URL", "fanspage.html");
        Global.QQTargetUrl = JsonUtils.GetString(loginJson, "shareUrl", string.Empty);
        ReportHelper.ParseSwitchInfo(loginJson);
        MonoSingleton<InviteMgr>.Instance.ParseInviteSendData(JsonUtils.GetJson(loginJson, "inviteNum"));
        CSharpSingleton<UnionManager>.Instance.InitUnion(JsonUtils.GetJson(loginJson, "familyInfo"));
        CSharpSingleton<UnionManager>.Instance.RecordTime = NewDays.LocalTimeStamp;
        Config.TimeZone = JsonUtils.GetInt(loginJson, "timezone", Config.TimeZone);
        Config.InvitableFriendMaxCount = JsonUtils.GetInt(loginJson, "invite_limit", Config.InvitableFriendMaxCount);
        // Forces a positive multiple of 100 by rounding up. For example, 150 gives (1+1)*100 =
        // 200, 0 gives 100, and -250 gives 100 because Max clamps -2 to 0; 200 stays unchanged.
        if (Config.InvitableFriendMaxCount % 100 != 0 || Config.InvitableFriendMaxCount <= 0) {
            Config.InvitableFriendMaxCount = (1 + Mathf.Max(0, Config.InvitableFriendMaxCount / 100)) * 100;
        }
        StartCoroutine(MonoSingleton<FucUnlockMgr>.Instance.InitData(JsonUtils.GetInt(loginJson, "bit2", 0)));
        JsonData guideInfo = JsonUtils.GetJson(loginJson, "guideInfo");
        // The skip-guide flag and guide server data are set only when the response carries
        // guideInfo.
        if (guideInfo != null) {
            GuideMgr.Instance.SkipGuideEnabled = JsonUtils.GetInt(loginJson, "skipGuide", 0) != 0;
            CSharpSingleton<GuideServerNew>.Instance.InitData(guideInfo, JsonUtils.GetString(loginJson, "guidePlanet", string.Empty));
        }

        GuideMgr.Instance.InitGuideFinishData(JsonUtils.GetLong(loginJson, "guideMark", 0));
        PaymentData.Init();

        // Runs after the server timezone has been stored in Config.TimeZone.
        NewDays.init();
        StartCoroutine(PetMgr.Instance.RepairSelfIsland(JsonUtils.GetJson(loginJson, "repair")));
        NativeInterface.RegisterNotify();
        NativeInterface.DisposePush();

        CubeApmAgent.SetUserId(Global.userData.uid.ToString());
        LoginPlatformManager.Instance.AddEventListeners();
        CSharpSingleton<DailyFlag>.Instance.Init();

        GameManager.Instance.TrackUserLogin();
    }

    /// <summary>
    /// Each phase handler first removes itself, so it runs at most once for this controller. This
    /// phase does not read loginJson.
    /// </summary>
    private void OnPreGameStartLoadingPhase1(object arg0) {
        MonoSingleton<FriendHelpMgr>.Instance.Preprocess();
        EventCenter.RemoveListener("PreGameStartLoadingPhase1", OnPreGameStartLoadingPhase1);

        //预加载宠物数据 图鉴数据 默认语言资源

        PetMgr.Instance.LoadDatas(null);
        HandbookMgr.LoadData(null);
        HandbookMgr.Instance.SetLoginData();
        LanguageCacheFile languageCacheFile = new LanguageCacheFile();
        languageCacheFile.Init();

        AngryBirdContext.Instance.Initialize();
        //活动数据下载
        MonoSingleton<ConfigCenterMgr>.Instance.GetConfig("IslandNews.bytes");
    }

    private void OnPreGameStartLoadingPhase2(object arg0) {
        EventCenter.RemoveListener("PreGameStartLoadingPhase2", OnPreGameStartLoadingPhase2);

        // Map data is reinitialised before the build count is calculated.
        CSharpSingleton<MapDataManager>.Instance.ReinitializeOnGameStart();
        UIIslandUpgrade.CalculateBuildNum(null);

        BetData.Init();
    }

    /// <summary>
    /// Reads the chat section of the stored login JSON; the FPS recording and anti-aliasing steps
    /// run on Android only.
    /// </summary>
    private void OnPreGameStartLoadingPhase3(object arg0) {
        EventCenter.RemoveListener("PreGameStartLoadingPhase3", OnPreGameStartLoadingPhase3);

        CoroutineProxy.Start(FeedbackPanel.InitNotice());
        MyChatMgr.Instance.Init(JsonUtils.GetJson(loginJson, "chat"));
        if (Utils.IsAndroid()) {
            CoroutineProxy.Start(DeviceQuality.RecordFPS());
            DeviceQuality.SetAntiAliasing();
        }
        UINoticeBoard.CheckPreinitialize();
    }

    private void OnPreGameStartLoadingPhase4(object arg0) {
        EventCenter.RemoveListener("PreGameStartLoadingPhase4", OnPreGameStartLoadingPhase4);

        HornGuide.PlayHornGuide(JsonUtils.GetJson(loginJson, "broad"));
        // A new socket client is created for each session; its heartbeat and sender run through
        // CoroutineProxy, so Logout's StopAll ends them.
        webSocketClient = new WebSocketClient();
        CoroutineProxy.Start(webSocketClient.Heartbeat());
		CoroutineProxy.Start(webSocketClient.StartBinaryMsgSenderWorker());
        if (!string.IsNullOrEmpty(Config.BuglyAppId)) {
            BuglyAgent.SetUserId(Global.userData.uid.ToString());
        }
        CoroutineProxy.Start(DolphinMgr.Init());
        CoroutineProxy.Start(MonoSingleton<ActivityCenterMgr>.Instance.RequestActDatas());
        // Saving-pot data is requested only when the "mineShell" activity is open.
        if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("mineShell", false)) {
            SavingPotMgr.RequestData();
        }
    }

    /// <summary>
    /// Setting the Playing status here is what enables the resume handling in OnApplicationPause.
    /// </summary>
    private void OnGameStart(object args) {
        EventCenter.RemoveListener("GameStart", OnGameStart);
        Global.gameStatus = GameStatus.Playing;
        RenderSettings.fog = false;
        UIIslandUpgrade.CalculateBuildNum(null);
        EventCenter.Invoke("UIMainBuyActive", true);

        // Background prefetching starts only outside the editor, on a local-network connection,
        // outside the QA environment, and not on iPhone.
        if (!Application.isEditor && Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork && !GameSettings.Instance.IsQAEnv && !Utils.IsIPhone()) {
            StartCoroutine(LoadViaWiFi());
        }

        GameStartTask gameStartTask = new GameStartTask();
        // The start task gets the same stored login JSON that the earlier phases used.
        StartCoroutine(gameStartTask.Start(loginJson));
        LoginSpineLoader loginSpineLoader = new LoginSpineLoader();
        CoroutineProxy.StartWithoutStop(loginSpineLoader.DownloadSpine()); // 只加载一次,只要开始了,即完成
        BrokeProtect.Init(loginJson);
        MonoSingleton<IslandCurseMgr>.Instance.ParseData(JsonUtils.GetJson(loginJson, "curse"));

        CoroutineProxy.Start(UIChatTip.Initialize());
        CSharpSingleton<BeyondFriendController>.Instance.InitData();
        RelationNetMessageBottleController.Init();

		CSharpSingleton<PlatformSocialMgr>.Instance.Init();
		CSharpSingleton<UnionWarApplyInfoMgr>.Instance.Init();

        UINoEarningEntrance.Init(loginJson);
		Global.CurrentLanguage = Language.CurrentLanguage;
    }

    private void OnGuideFinish(object args) {
        // 重加载宠物数据
        PetMgr.Instance.LoadDatas(null);
    }

    /// <summary>
    /// Reports the current island id to the game manager whenever a NewIsland event fires.
    /// </summary>
    void OnNewIsland(object args) {
        GameManager.Instance.TrackIslandUpgrade(Global.islandData.islandId);
    }

    /// <summary>
    /// Fetches bundles ahead of time, one at a time. First come the next island's three bundles, if
    /// a higher island is unlocked; then the island bundle for every island from 1 to maxIslandId.
    /// For example, with islandId 3 and maxIslandId 5, it fetches island 4's bundles, then islands
    /// 1 to 5.
    /// </summary>
    IEnumerator LoadViaWiFi() {
        if (Global.islandData.islandId < Global.userData.maxIslandId) {
            int crossIslandNum = Global.islandData.islandId + 1;
            IslandAsset asset = AssetBundleManager.GetIslandAsset(crossIslandNum);
            // The island bundle, the island UI bundle, and the main scene bundle for the scene
            // that island maps to.
            string[] bundles = new string[3] { asset.islandAssetBundle, asset.uiIslandAssetBundle, AssetBundleManager.GetSceneAsset(MapUtil.GetSceneNumFromIslandNum(crossIslandNum)).mainSceneAssetBundle };
            #region 下载下一关需的资源
            foreach (var bundle in bundles) {
                if (AssetBundleManager.NeedDownload(bundle)) {
                    yield return AssetBundleManager.Load(bundle);
                    AssetBundleManager.Unload(bundle);
                    // After each real download the connection is checked, and leaving local
                    // network ends the whole coroutine, including the old-island pass.
                    yield return new WaitForSeconds(3);
                    if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork) {
                        yield break;
                    }
                }
                // The 30-second pause follows every bundle, even one that needed no download.
                yield return new WaitForSeconds(30);
            }
            #endregion
        }

        #region 下载旧关需的资源 并调用 Unload 释放
        // Each download is followed by a 60-second pause; a bundle already present costs only one
        // frame.
        for (int i = 1; i <= Global.userData.maxIslandId; ++i) {
            string bundle = AssetBundleManager.GetIslandAsset(i).islandAssetBundle;
            if (AssetBundleManager.NeedDownload(bundle)) {
                yield return AssetBundleManager.Load(bundle);
                AssetBundleManager.Unload(bundle);
                yield return new WaitForSeconds(60);
                if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork) {
                    yield break;
                }
            }
            yield return 0;
        }

        #endregion
    }

    /// <summary>
    /// Logout runs as a coroutine on this object rather than through CoroutineProxy, so the StopAll
    /// call inside it does not stop it.
    /// </summary>
    void OnLogout(object args) {
        StartCoroutine(Logout(args));
    }

    IEnumerator Logout(object args) {
        RemoveListeners();
        Global.gameStatus = GameStatus.Login;
        // args must be null or a boxed int; null is stored as -1. The resume path passes
        // Global.loginType.
        Global.autoLoginType = args == null ? -1 : (int)args;
        CoroutineProxy.StopAll();
        SymCrypt.CryptBytesDict.Clear();
        CubeApmAgent.MarkLevelFin(); //性能采样-注销时，标记关卡结束
        CubeApmAgent.MarkLoadlevel("Login", 0);   //性能采样-注销时，标记开始读取关卡数据
        GameManager.Instance.OnLogOut();
        // Asset unloading waits until the switch to the login scene has finished.
        yield return LoginMgr.Instance.ChangeToLoginScene(true);

        // 释放资源
        AssetBundleManager.UnloadIslandAssets();
        GameAssets.UnloadUnusedAssets();
        CSharpSingleton<StringToIDHelper>.Instance.Clear();
        // Destroying the object also removes every manager attached in InitManager.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Clears process-wide state from an earlier session. It is called from Awake only when this is
    /// not the first instance.
    /// </summary>
    void Reset() {
        Global.Reset();
        // Drops every event listener, including any still registered from the previous session.
        EventCenter.RemoveAll();
        LightmapSetter.RemoveAll();
        AudioPlayer.Instance.StopAll();
        AudioPlayer.Instance.UnloadAll();
        Global.assets.Unload();
        PuzzleAssets.Reset();
        // Disconnects the static client left by the previous session; it stays null until phase 4
        // has run once.
        if (webSocketClient != null) {
            webSocketClient.Disconnect();
        }
    }

    /// <summary>
    /// Works through ref parameters, so the caller's URL and form are replaced in place: default
    /// fields are added to the form, and the CGI base is applied to the URL.
    /// </summary>
    void GameHTTPBeforeRequest(ref string url, ref WWWForm wwwForm) {
        if (Debug.enabled) Debug.Log("BeforeRequest: " + url);
        wwwForm = NetUtils.AddDefaultFields(wwwForm);
        url = NetUtils.AddCGIBaseURL(url);
    }

    /// <summary>
    /// On error, either the default bad-network handling runs and the callback is skipped, or the
    /// callback receives nulls. On success, the URL picks protobuf or JSON decoding, and
    /// RequestSuccess fires afterwards.
    /// </summary>
    void GameHTTPBeforeCallback(HTTPCallback callback, HTTPOperation operation) {
        if (!string.IsNullOrEmpty(operation.error)) { //如果出错
            string error = operation.url + " error: " + operation.GetErrorLog();
            Debug.LogError(error);
            GameCrashHelper.Instance.Log(error);
            if (operation.ProcessErrorCodeByDefault) {
                NetUtils.BadNetwork();
            } else {
                if (callback != null) callback(null, null);
            }
        }
        else {
            Type messageType = CSharpSingleton<ProtocolModeDefine>.Instance.GetUrlResultMessageType(operation.url);
            if (messageType != null) {
                CSharpSingleton<HTTPCallbackDecoder>.Instance.ProtoDecode(callback, operation, messageType);
            } else {
                CSharpSingleton<HTTPCallbackDecoder>.Instance.JsonDecode(callback, operation);
            }
            EventCenter.Invoke("RequestSuccess");
        }
    }

    /// <summary>
    /// Static and initially true; the first Awake clears it, so every later instance runs Reset.
    /// </summary>
    private static bool firstIn = true;
}
