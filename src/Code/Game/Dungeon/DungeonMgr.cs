/*
 * Runs a dungeon mode as a singleton stage machine: EnterDungeon fetches entrance data while the
 * camera flies to the sky, then builds the scene and UI and queues popups, and ExitDungeon
 * reverses this. Battles are created or joined through HTTP requests whose JSON is parsed into the
 * shared Data object, and SetStage moves _currentStage between NotInBattle, InMyBattle,
 * InOthersBattle and OutOfDungeon, refreshing UI visibility each time. _selfBossStatus tracks
 * whether the player's own boss is summoned, and the HP getters pick own or joined HP values by
 * stage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;
using Facebook.Unity;

public class DungeonMgr : MonoSingleton<DungeonMgr>
{
    /// <summary>
    /// Number of times the rule window opens by itself on entry; the running count is kept in
    /// UserPrefs under AutoShowKey.
    /// </summary>
    const int AutoShowRuleCount = 1;
    const string AutoShowKey = "DungeonRule_AutoShowCount";

    #region Var

    public DungeonData Data { get; private set; }

    DungeonStage _currentStage;

    DungeonSelfBossStatus _selfBossStatus;

    #endregion

    #region Life Cycle

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void DealWithWebsocket(object json)
    {
        // Pushes are ignored after leaving the dungeon so Data is not updated while no dungeon UI
        // is shown.
        if (IsStage(DungeonStage.OutOfDungeon)) return;

        var jd = (JsonData)json;
        Data.ParseWebsocket(jd);
    }

    #endregion


    #region Outside

    public void ExitDungeon()
    {
        // The notice flag is true when a reward is pending, or when Shell is above zero and the
        // own boss still has HP; for example Shell 3 with remainHp 0 and no reward gives false.
        bool hasNotice = Data.hasReward || (Global.userData.Shell.Value > 0 && Data.remainHp > 0);
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("dungeon", hasNotice);

        GameStateUtils.DisableInputUntil(ExitDungeonCoroutine());
    }

    IEnumerator ExitDungeonCoroutine()
    {
        // The stage is set first so websocket pushes arriving during the camera flight are already
        // dropped.
        SetStage(DungeonStage.OutOfDungeon);
        RemoveAndroidBtnBackListener();
        yield return Global.Camera.Play(CameraStatus.Sky);
        DungeonSceneManager.UnloadResource();

        EventCenter.Invoke("ExitDungeon", null);


        // The main UI is made visible again before the camera returns to its previous status.
        GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.DisableCamera);
        yield return Global.Camera.Play(Global.Camera.BackStatus);
    }

    void RemoveAndroidBtnBackListener()
    {
        var info = new BackInfo(MonoSingleton<DungeonMgr>.Instance.name);
        info.isCleanList = true;
        EventCenter.Invoke("CloseWindow", info);
    }

    #endregion


    #region Get

    public IEnumerator EnterDungeon(int type = 0)
    {
        // The HTTP request runs alongside the camera flight to the sky, so the wait below usually
        // ends at once. jobOver stays true until the callback stores the result and sets it false,
        // and Data is replaced before the request so nothing parses into the old object.
        GameStateMgr.Instance.UIMainVisible.SetValue(false, GameStateChannel.DisableCamera);
        JsonData json = null;
        var jobOver = true;
        Data = new DungeonData();
        StartCoroutine(Request("dungeon/entrance", result =>
        {
            jobOver = false;
            json = result;
        }));

        yield return Global.Camera.Play(CameraStatus.Sky);
        yield return new WaitUntil(() => !jobOver);
        yield return EnterDungeonInternal(json, type);
        GameAssets.UnloadUnusedAssets();
    }

    #endregion


    #region Info

    public IEnumerator Request(string url, UnityAction<JsonData> callback)
    {
        yield return Request(url, null, callback);
    }

    /// <summary>
    /// The callback is invoked with whatever GetJsonData returns, even for a failed request;
    /// callers check the ret code themselves.
    /// </summary>
    public IEnumerator Request(string url, WWWForm form, UnityAction<JsonData> callback)
    {
        var op = HTTP.Submit(url, form);
        yield return op;
        if (callback != null)
            callback(op.GetJsonData());
    }

    #endregion


    #region Task

    public void DailyTaskRecordAttack()
    {
        // Own-battle attacks count toward the self missions and others toward the friend missions,
        // with the finish or help mission added only when the joined boss HP has reached zero or
        // below.
        if (IsStage(DungeonStage.InMyBattle))
        {
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("attackSelfDun", 1);
            if (Data.joinRemainHp <= 0)
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("finishSelfiDun", 1);
        }
        else
        {
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("attackFriDun", 1);
            if (Data.joinRemainHp <= 0)
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("helpFriDun", 1);
        }
    }

    public void DailyTaskRecordInviteFriend()
    {
        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("inviteAllDun", 1);
    }

    public void DailyTaskRecordCreateBattle()
    {
        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("createDun", 1);
    }

    #endregion


    #region Internal

    IEnumerator EnterDungeonInternal(JsonData json, int messageType)
    {
        int ret = JsonUtils.GetRequestRet(json);
        // A nonzero ret code tears everything down through ExitDungeon before reporting the error,
        // so no scene or UI is initialised.
        if (ret != 0)
        {
            ExitDungeon();
            ErrorCodeHelper.ProcessErrorCodeGenerally(ret);
            yield break;
        }

        Data.ParseEntrance(json);

        yield return DungeonSceneManager.Init();
        SetStage(DungeonStage.NotInBattle);
        // Own boss status is set from the entrance data before the main UI is built, so UI reading
        // IsSelfBossSummoned sees the current value.
        _selfBossStatus = Data.HasSummon ? DungeonSelfBossStatus.Summoned : DungeonSelfBossStatus.NoSummoned;
        yield return UIDungeonMain.Init(new DungeonMultipleInfo(json));
        yield return UIDungeonExit.Init();

        // Scene and UI are only activated once the camera has reached the sky status.
        while (Global.Camera.Status != CameraStatus.Sky)
            yield return null;

        DungeonSceneManager.Instance.gameObject.SetActive(true);
        DungeonSceneManager.Instance.RefreshSelfBossStatus();
        yield return Global.Camera.Play(CameraStatus.DisableCamera);
        if (UIDungeonMain.mInstance != null)
            UIDungeonMain.mInstance.gameObject.SetActive(true);
        if (UIDungeonExit.mInstance != null)
            UIDungeonExit.mInstance.gameObject.SetActive(true);

        AudioPlayer.Play("EnterDungeon.mp3");
        AddAndroidBackBtnListener();
        
        // Popups run in a separate coroutine, so EnterDungeon returns and unloads unused assets
        // without waiting for the player to close them.
        StartCoroutine(EnterTask(json, messageType));
    }

    void AddAndroidBackBtnListener()
    {
        var info = new BackInfo(MonoSingleton<DungeonMgr>.Instance.name);
        // The back button is routed to ExitDungeon while in the dungeon;
        // RemoveAndroidBtnBackListener clears this on exit.
        info.close = MonoSingleton<DungeonMgr>.Instance.ExitDungeon;
        EventCenter.Invoke("WindowChange", info);
    }

    IEnumerator EnterTask(JsonData json, int messageType)
    {
        // Popups are shown one at a time in this order: reward, then the window for the message
        // type, then the rule, then the fail panel.
        yield return WaitForReward(json);
        yield return CheckMessage(messageType);
        yield return ShowOnceRule();
        yield return WaitForFailPanel(json);
    }



    IEnumerator ShowOnceRule()
    {
        var autoShowedCount = UserPrefs.GetInt(AutoShowKey);
        // With AutoShowRuleCount at 1, the first entry reads 0, stores 1 and opens the rule; later
        // entries read 1 and skip it. While a guide runs the count is not raised, so the rule
        // waits for a later entry.
        if (autoShowedCount < AutoShowRuleCount && !GuideMgr.Instance.IsGuideing)
        {
            UserPrefs.SetInt(AutoShowKey, autoShowedCount + 1);
            yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIDungeonRule);
        }
    }

    IEnumerator WaitForReward(JsonData json)
    {
        if (DungeonRewardInfo.HasReward(json))
        {
            if (Data.LastRewardInfo.IsBossDeafeat())
            {
                yield return UIDungeonRewardGet.Init();
                // Holds the sequence until isClaim turns false, so later popups do not open over
                // the reward.
                while (UIDungeonRewardGet.isClaim)
                    yield return null;
            }
        }
    }

    IEnumerator CheckMessage(int type)
    {
        // Type 400 shows the friend list and 401 opens the reward list; any other value, such as
        // the default 0, shows nothing.
        if (type == 400)
        {
            yield return UIDungeonFriendList.Show();
        }
        else if (type == 401)
        {
            yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIDungeonRewardList);
        }
    }

    IEnumerator WaitForFailPanel(JsonData json)
    {
        // The fail panel is skipped if another popup is already active.
        if (DungeonFailInfo.HasFailInfo(json) && !PopupMgr.Instance.PopupActive)
        {
            yield return UIDungeonFailed.Init(new DungeonFailInfo(json));
        }
    }

    public IEnumerator JoinBattle(int uid, string dungeonId)
    {
        // The cloud transition starts immediately and blocks input while the join request is in
        // flight.
        GameStateUtils.DisableInputUntil(Global.Camera.Cloud.Show());
        var form = new WWWForm();
        form.AddField("uid", uid);
        form.AddField("dungeon_id", dungeonId);
        yield return Request("dungeon/join", form, json =>
        {
            int ret = JsonUtils.GetRequestRet(json);
            if (ret != 0)
            {
                MonoSingleton<DungeonMgr>.Instance.OnRequestJoinFail(ret, uid);
            }
            else
            {
                // Share data is set before JoinBattleInternal changes the stage, because
                // SetShareData only writes while the stage is NotInBattle or InMyBattle.
                SetShareData(uid);
                Data.ParseJoinBattle(uid, json);
                StartCoroutine(JoinBattleInternal());
            }
        });
    }

    void SetShareData(int uid)
    {
        var friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
        string id = friendData.platformId;
        // Friend head data is copied only on the Tencent platform and only when the friend has a
        // platform id.
        if (Global.platform == Platform.Tencent && !string.IsNullOrEmpty(id))
            if (IsStage(DungeonStage.NotInBattle) || IsStage(DungeonStage.InMyBattle))
            {
                Global.currentFriendsHeadData.headUrl = friendData.headUrl;
                Global.currentFriendsHeadData.name = friendData.name;
                Global.currentFriendsHeadData.platformId = id;
            }
    }

    public void CreateBattle(UnityAction<bool> callback)
    {
        GameStateUtils.ActiveLoadingUntil(MonoSingleton<DungeonMgr>.Instance.StartCoroutine(Request("dungeon/create", json =>
        {
            int ret = JsonUtils.GetRequestRet(json);
            // The caller is told of success or failure before the error is processed or the summon
            // effect starts.
            if (callback != null) callback(ret == 0);
            if (ret != 0)
                ErrorCodeHelper.ProcessErrorCodeGenerally(ret);
            else
            {
                _selfBossStatus = DungeonSelfBossStatus.Summoned;
                Data.ParseCreateBattle(json);

                DailyTaskRecordCreateBattle();
                GameStateUtils.DisableInputUntil(CreateBattleInternal());
            }
        })));
    }

    IEnumerator CreateBattleInternal()
    {
        yield return DungeonSceneManager.Instance.PlaySummonEffect();

        // The stage switches to InMyBattle after the summon effect has played and before the
        // battle scene is built.
        SetStage(DungeonStage.InMyBattle);
        yield return DungeonSceneManager.Instance.CreateBattle();

    }

    IEnumerator JoinBattleInternal()
    {
        // Waits for the cloud opening animation to finish so the scene switch stays hidden behind
        // it.
        yield return new WaitWhile(() => Global.Camera.Cloud.isPlayOpenAni);

        // The stage is chosen by whether the joined dungeon id belongs to the player.
        SetStage(Data.IsMyDungeon(Data.joinId) ? DungeonStage.InMyBattle : DungeonStage.InOthersBattle);
        yield return DungeonSceneManager.Instance.JoinBattle();

        Global.Camera.Cloud.Hide();

    }

    #endregion


    #region Stage

    void SetStage(DungeonStage stage)
    {
        _currentStage = stage;

        OnStageChange();
    }

    void OnStageChange()
    {
        if (UIDungeonMain.mInstance != null)
            UIDungeonMain.mInstance.SetVisible();
        if (UIDungeonBattle.mInstance != null)
            UIDungeonBattle.mInstance.SetVisible(true);
    }

    void OnRequestJoinFail(int ret, int uid)
    {
        // The cloud shown by JoinBattle is hidden on every failure path.
        Global.Camera.Cloud.Hide();

        // This specific code, when joining one's own dungeon, marks the own boss as not summoned,
        // refreshes scene and main view, and shows a tip instead of the generic error handling.
        if (ret == 127516 && uid == Global.userData.uid)
        {
            _selfBossStatus = DungeonSelfBossStatus.NoSummoned;
            MonoSingleton<DungeonSceneManager>.Instance.RefreshSelfBossStatus();
            if (UIDungeonMain.mInstance != null)
                UIDungeonMain.mInstance.RefreshView(false);
            TopTip.Show(Language.GetText("UI.Dungeon.Battle.CompleteAndReward"));
        }
        else
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(ret);
        }
    }

    public void OnBossDeafeat()
    {
        // Defeating a boss in someone else's battle leaves the own boss status unchanged.
        if(_currentStage == DungeonStage.InMyBattle)
            _selfBossStatus = DungeonSelfBossStatus.NoSummoned;
    }

    public void OnSelfBossTimeOut()
    {
        _selfBossStatus = DungeonSelfBossStatus.NoSummoned;
    }

    

    public IEnumerator ExitBattle()
    {
        if (IsInBattle())
        {
            // Must run before SetStage, since it copies joined HP back only while the stage is
            // still InMyBattle.
            StoreSelfBattleData();
            SetStage(DungeonStage.NotInBattle);
            // Called after the stage becomes NotInBattle so SetShareData's stage check lets the
            // player's own data through.
            SetShareData(Global.userData.uid);
            yield return DungeonSceneManager.Instance.ExitBattle();
        }
    }

    void StoreSelfBattleData()
    {
        if (IsStage(DungeonStage.InMyBattle))
        {
            Data.remainHp = Data.joinRemainHp;
            Data.totalHp = Data.joinTotalHp;
        }
    }

    #endregion


    #region Util

    public bool IsStage(DungeonStage stage)
    {
        return stage == _currentStage;
    }

    public bool IsInBattle()
    {
        return _currentStage == DungeonStage.InMyBattle || _currentStage == DungeonStage.InOthersBattle;
    }

    public bool IsSelfBossSummoned()
    {
        return _selfBossStatus == DungeonSelfBossStatus.Summoned;
    }

    public int GetCurrentBossHp()
    {
        // Outside battle the own boss HP is returned, inside any battle the joined boss HP, and 0
        // in any other stage such as OutOfDungeon.
        if (IsStage(DungeonStage.NotInBattle)) return Data.remainHp;
        if (IsInBattle()) return Data.joinRemainHp;
        return 0;
    }

    public int GetCurrentBossTotalHp()
    {
        // Follows the same stage rules as GetCurrentBossHp, using the total HP fields.
        if (IsStage(DungeonStage.NotInBattle)) return Data.totalHp;
        if (IsInBattle()) return Data.joinTotalHp;
        return 0;
    }

    #endregion
}
