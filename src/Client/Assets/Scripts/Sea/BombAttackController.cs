/*
 * Runs a bomb attack on another player's island. Static Initialize parses the attack info and
 * loads a container prefab in a coroutine, and Enter then either shows the attack or queues it
 * until loading ends. Island button clicks reach OnSelect through the event center; it may first
 * offer a mercy payment, then starts the shoot request. The response passes through
 * OnRequestAttackResult into result caching, the bomb animation and a confirm panel. Confirming or
 * a fatal error leads to Back, which plays the return animation before Deactivate clears shared
 * state and unloads the asset.
 */
using System.Collections;
using UnityEngine;
using EventDispatcher;
using Json = LitJson.JsonData;
using Action = System.Action;

public class BombAttackController : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every instance of this component; LoadAsync assigns it and
    /// UnloadAsset releases it.
    /// </summary>
    private static GameAssetRequest _assetRequest;
    private GameObject _container;
    private AttackInfoData _attackInfo;
    private AttackResultData _attackResultData;
    /// <summary>
    /// Holds OnEnter when Enter runs before the container exists; LoadAsset invokes it once and
    /// then clears it.
    /// </summary>
    private Action _onLoadFinish;

    #region efficient
    /// <summary>
    /// Each access fetches the component on Global.attackIsland and adds one if it is missing, so
    /// the static entry points all act on that one object.
    /// </summary>
    private static BombAttackController _instance
    {
        get
        {
            var result = Global.attackIsland.GetComponent<BombAttackController>();

            if (result == null)
                result = Global.attackIsland.gameObject.AddComponent<BombAttackController>();

            return result;
        }
    }
    /// <summary>
    /// Reads through to AttackIslandMgr on every access, so it follows the island currently shown
    /// and is null after Deactivate.
    /// </summary>
    private IslandData currentIslandData { get { return MonoSingleton<AttackIslandMgr>.Instance.currentIslandData; } }
    #endregion

    /// <summary>
    /// Zero-based index of the targeted building; StartRequest sets it and Deactivate resets it to
    /// -1.
    /// </summary>
    public int GoalBuildingIndex { get; private set; }

    public static void Initialize(Json json, int multiple)
    {
        _instance._attackInfo = new AttackInfoData(json);
        _instance._attackInfo.multiple = multiple;
        // Loading runs as a coroutine, so this returns before the container is instantiated.
        _instance.StartCoroutine(_instance.Initialize());
    }

    IEnumerator Initialize()
    {
        yield return LoadAsset();
    }

    IEnumerator LoadAsset()
    {
        _assetRequest = GameAssets.LoadAsync<GameObject>("Carnival/BombAttackContainer");
        yield return _assetRequest;

        // On failure the container stays null and the queued callback never runs, so an earlier
        // Enter has no effect.
        if (_assetRequest.asset == null)
        {
            Debug.LogError("Load BombAsset Fail");
            yield break;
        }

        _container = Instantiate(_assetRequest.asset as GameObject);
        // Stays inactive until OnEnter switches it on.
        _container.SetActive(false);
        if (_onLoadFinish != null)
        {
            _onLoadFinish();
            _onLoadFinish = null;
        }
    }

    public static void Enter()
    {
        // Calling this more than once before loading ends overwrites the same callback, so OnEnter
        // still runs only once.
        if (_instance._container == null)
        {
            _instance._onLoadFinish = _instance.OnEnter;
        }
        else
        {
            _instance.OnEnter();
        }
    }

    private void OnEnter()
    {
        StartCoroutine(AttackTargetPanel.Show(5f, _attackInfo, _attackInfo.randomTargetData));
        // The building selector waits until AttackIslandMgr reports that the island has been
        // shown.
        MonoSingleton<AttackIslandMgr>.Instance.OnShowIslandComplete = () =>
        {
            StartCoroutine(AttackSelectShow());
        };
        _container.SetActive(true);
        MonoSingleton<BoomAttackAniController>.Instance.ToBoom(_attackInfo.randomIslandData);
    }

    /// <summary>
    /// Checks once per frame until the camera is in Boom status, then shows the selector once and
    /// ends.
    /// </summary>
    private IEnumerator AttackSelectShow()
    {
        while (true)
        {
            if (Global.Camera.Status == CameraStatus.Boom)
            {
                yield return AttackSelect.ShowForBoom(currentIslandData);
                break;
            }

            yield return null;
        }
    }

    #region Attack
    void Awake()
    {
        // The listener lives as long as the component and is removed in OnDestroy.
        EventCenter.AddListener("IslandButtonClick", OnSelect);
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("IslandButtonClick", OnSelect);
    }

    void OnSelect(object args)
    {
        if (Global.Camera.Status != CameraStatus.Boom) return;
        AttackSelect.Hide();
        AttackTargetPanel.Hide();

        // The event payload is unboxed as an int building index.
        int index = (int)args;

        if (currentIslandData.mercyParms.hasMercy)
        {
            // With mercy available the attack waits behind a confirmation; RequestMercy gets the
            // same callback and runs it if the mercy request fails.
            ShowTriggerMercyConfirm(() => { StartRequest(index); });
        }
        else
        {
            StartRequest(index);
        }
    }

    public void ShowTriggerMercyConfirm(UnityEngine.Events.UnityAction attackCallback)
    {
        // The first action attacks directly and the second tries the mercy request.
        UIMercyConfirm.Show(currentIslandData.mercyParms.money, currentIslandData.nick, attackCallback, () => { StartCoroutine(RequestMercy(attackCallback)); });
    }

    public IEnumerator RequestMercy(UnityEngine.Events.UnityAction requestFailCallback)
    {
        var form = new UnityEngine.WWWForm();
        form.AddField("fuid", currentIslandData.uid);
        form.AddField("attackType", "boom");
        HTTPOperation Request = HTTP.Submit("funWay/acceptMercy/", form);
        yield return Request;

        Json responseJson = Request.GetJsonData();
        if (JsonUtils.GetRequestRet(responseJson) == 0)
        {
            Json dataJson = JsonUtils.GetJson(responseJson, "data");
            // Sets the real money value before the animation and resumes the displayed value
            // afterwards, so the shown amount changes once the animation is over.
            Global.userData.Money.realValue = JsonUtils.GetInt(dataJson, "money");
            yield return OnRequestMercySuccess(responseJson);
            Global.userData.Money.ResumeValue();
        }
        else
        {
            TopTip.Show(Language.GetText("Funprop.Mercy.fail"), 2);
            // In this class the callback starts the attack, so a failed mercy request falls back
            // to bombing.
            requestFailCallback();
        }
    }

    public IEnumerator OnRequestMercySuccess(Json json)
    {
        UISkillSelector.CancelCurSkill();
        yield return FunPropSpine.Play(FunPropType.Mercy.ToString(), true);
        ShowConfirm_Mercy(json);
    }

    void ShowConfirm_Mercy(Json json)
    {
        var parms = new ConfirmParms();
        parms.SetInfoForMercy(json, currentIslandData.mercyParms.money);
        parms.OnConfirm = OnConfirm;

        StartCoroutine(ConfirmPanel.Show(parms));
    }

    void StartRequest(int buidingIndex)
    {
        GoalBuildingIndex = buidingIndex;
        // Input stays disabled until the RequestShoot coroutine finishes.
        GameStateUtils.DisableInputUntil(RequestShoot(buidingIndex));
    }

    public void OnAttackRequestSuccess(Json json)
    {
        GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.Attack);
        CacheAttackResult(json);
        RecordTask();
    }

    public void OnRequestAttackResult(Json json, Action startPlayAttackHandler, bool needReChooseBuilding = true)
    {
        // A null response or one without a "ret" key counts as a network failure and returns the
        // user to building selection.
        if (json == null || !json.Keys.Contains("ret"))
        {
            NetUtils.BadNetwork();
            OnAttackFailToTryAgain();
            return;
        }

        if (JsonUtils.GetRequestRet(json) != 0)
        {
            OnAttackFail(JsonUtils.GetRequestRet(json));
            return;
        }

        OnAttackRequestSuccess(json);
        startPlayAttackHandler();
    }

    void RecordTask()
    {
        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("addBoom", 1);
    }

    private void CacheAttackResult(Json json)
    {
        _attackResultData = new AttackResultData(json, InteractType.bomb, currentIslandData, GoalBuildingIndex);
        // The displayed value catches up in OnAttackFinish through ResumeValue.
        Global.userData.Money.realValue = _attackResultData.totalMoney;
    }

    void OnConfirm()
    {
        BackToWheel();
    }

    void BackToWheel()
    {
        StartCoroutine(Back());
    }

    /// <summary>
    /// Two server codes mark the target as stale: the local island data is updated, the island is
    /// rebuilt and selection reopens. Any other code ends the attack through FatalError.
    /// </summary>
    public void OnAttackFail(int ret)
    {
        switch ((pb.CALVOTEC_ERR)ret)
        {
            case pb.CALVOTEC_ERR.E_CARNIVAL_BOOM_BOOM_HAD_ADD:
                // Cache building have bomb status
                currentIslandData.bombDataDict[GoalBuildingIndex] = new CarnivalBombData(GoalBuildingIndex, int.MaxValue);
                StartCoroutine(MonoSingleton<AttackIslandMgr>.Instance.Island.CreatIsland());
                OnAttackFailToTryAgain();
                TopTip.Show(Language.GetText("Toptip.targetBuildingHasBomb"), 2);
                break;

            case pb.CALVOTEC_ERR.E_USER_WEAPON_ATTACK_TARGET_BUILD_FINISH:
                // Cache building is empty
                currentIslandData.SetBuildingStatus(GoalBuildingIndex, 0, 2);
                StartCoroutine(MonoSingleton<AttackIslandMgr>.Instance.Island.CreatIsland());
                OnAttackFailToTryAgain();
                if (currentIslandData.IsEmpty)
                    TopTip.Show(Language.GetText("Toptip.targetBuildingDestroyAndNoBuilding"), 2);
                else
                    TopTip.Show(Language.GetText("Toptip.targetBuildingDestroy"), 2);
                break;

            default:
                NetUtils.BadNetwork();
                FatalError("Request failed.");
                break;
        }
    }

    void ChangeIsland(IslandData islandData)
    {
        // Hides the current island before showing the given data, then hides the target user
        // panel.
        MonoSingleton<AttackIslandMgr>.Instance.HideIsland();
        MonoSingleton<AttackIslandMgr>.Instance.ShowIsland(islandData);
        AttackTargetUser.Hide();
    }

    public void FatalError(string message)
    {
        Debug.LogError(message);

        StartCoroutine(Back());
    }

    IEnumerator Back()
    {
        // Deactivate runs only after the return animation has finished.
        yield return MonoSingleton<BoomAttackAniController>.Instance.BackToWheel();
        Deactivate();
    }
    #endregion

    void Deactivate()
    {
        // Clears per-attack state and the island references in AttackIslandMgr, destroys the
        // selection UIs and unloads the asset, so another attack needs Initialize again.
        _attackInfo = null;
        _attackResultData = null;
        GoalBuildingIndex = -1;
        MonoSingleton<AttackIslandMgr>.Instance.Reset();
        MonoSingleton<AttackIslandMgr>.Instance.Island.data = null;
        MonoSingleton<AttackIslandMgr>.Instance.currentIslandData = null;
        AttackSelect.Destroy();
        AttackTargetPanel.Destroy();
        UnloadAsset();
    }

    public void OnAttackFailToTryAgain()
    {
        GameStateMgr.Instance.UIMainVisible.SetValue(false, GameStateChannel.Attack);
        // The panel is reshown without random target data, and the selector is built from the
        // island's current data, which the failure handlers may have just updated.
        StartCoroutine(AttackTargetPanel.Show(Config.MainUITweenDuration, _attackInfo, null));
        StartCoroutine(AttackSelect.ShowForBoom(MonoSingleton<AttackIslandMgr>.Instance.Island.data));
        AttackTargetPanel.Instance.ShowProtectTips(false);
    }

    #region Request
    public IEnumerator RequestShoot(int goalBuildingIndex)
    {
        if (currentIslandData == null)
        {
            // Ends without sending a request, so disabled input comes back and nothing else
            // happens.
            Debug.LogError(string.Format("Can not request boom. requesting: currentIslandData: {0}", currentIslandData == null));
            yield break;
        }

        // The server numbers buildings from one, so index 0 is sent as 1.
        HTTPOperation request = HTTP.Submit("userweapon/boom/", GetRequestShootWWWForm(currentIslandData, goalBuildingIndex + 1));
        yield return request;

        Json responseJson = request.GetJsonData();
        OnRequestAttackResult(responseJson, StartAttack);
    }

    public void StartAttack()
    {
        // Uses the index stored in the result data rather than GoalBuildingIndex.
        MonoSingleton<BoomAttackAniController>.Instance.InstallBomb(_attackResultData.goalBuildingIndex, OnAttackFinish);
    }

    void OnAttackFinish()
    {
        Global.userData.Money.ResumeValue();
        // The prize effect (3 seconds) and the confirm panel start together.
        StartCoroutine(BetAttackPrizeEff.Show(_attackResultData.multiple, 3f));
        StartCoroutine(ConfirmPanel.Show(FormatParms()));
    }

    ConfirmParms FormatParms()
    {
        // Confirming the result returns to the wheel through OnConfirm.
        ConfirmParms result = _attackResultData.GetConfirmParms();
        result.OnConfirm = OnConfirm;
        result.showShare = false;

        return result;
    }

    void OnShare()
    {
        try
        {
            // 腾讯需要数据，不需要界面
            // 阿拉丁需要界面，不需要数据
            switch (Global.platform)
            {
                case Platform.Tencent:
                    // Tencent and the default case pass the result data; Brarolia and Oasis pass
                    // null.
                    CSharpSingleton<ShareMgr>.Instance.Share(_attackResultData.GetConfirmParms().shareType, TencentCallBack, _attackResultData);
                    break;
                case Platform.Brarolia:
                case Platform.Oasis:
                    CSharpSingleton<ShareMgr>.Instance.Share(_attackResultData.GetConfirmParms().shareType, TencentCallBack, null);
                    break;
                default:
                    CSharpSingleton<ShareMgr>.Instance.Share(_attackResultData.GetConfirmParms().shareType, TencentCallBack, _attackResultData);
                    break;
            }
        }
        catch (System.Exception ex)
        {
            // Any exception still returns the user to the wheel before the stack trace is logged.
            OnConfirm();
            Debug.LogError(ex.StackTrace);
        }
    }

    void TencentCallBack(FriendShareResult result)
    {
        if (result.IsSucc)
        {
            TopTip.Show(Language.GetText("Tencent.share.Succ"), 2);
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("attackShare", 1);
        }

        // The user returns to the wheel whether sharing succeeded or not; a success also shows a
        // tip and records the share mission.
        OnConfirm();
    }

    public WWWForm GetRequestShootWWWForm(IslandData islandData, int goalBuildingIndex)
    {
        WWWForm form = new WWWForm();

        form.AddField("puid", islandData.uid);
        form.AddField("tab", islandData.attackTargetTab);
        form.AddField("id", goalBuildingIndex);
        form.AddField("type", islandData.attackTargetType);
        // Type 5 targets also send a friend uid picked from the island's parent friend list.
        if (islandData.attackTargetType == 5)
            form.AddField("tofrienduid", MonoSingleton<FriendMgr>.Instance.GetFriendUidFromList(islandData.parentFriendUidList));

        return form;
    }
    #endregion

    void Exit()
    {
        // Unloads the asset without clearing any attack state.
        UnloadAsset();
    }

    void UnloadAsset()
    {
        // Destroys the instantiated container first, then releases the loaded asset through the
        // shared request.
        Destroy(_container);
        _assetRequest.Unload();
    }
}
