/*
 * Runs one attack on another player's island. It moves Status from Inactive through Prepare,
 * Ready, Shooting, Flying, FlyComplete and Shooted to Backing and back to Inactive, and each
 * change is broadcast as the "AttackStatus" event. Initialize stores the attack info and starts
 * AttackActionMgr initialization. MoveToAttack waits for that, shows the island and marks Ready.
 * An "IslandButtonClick" event picks a building, and OnRequesting runs the cannon aim alongside
 * the shoot request. Server replies come back through OnAttackRequestSuccess or OnAttackFail, the
 * landing chains camera return, result display and pet repair, and confirm or share ends in Back
 * and Deactivate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using pb;
using LitJson;
using Entity.Behavior;
using static WebRequestManager;
using access.bigisland;

public class AttackController : MonoBehaviour
{
    /// <summary>
    /// Created by ShowEmoji and handed to AttackActionMgr.BackToWheel in Back; if ShowEmoji returns
    /// early it keeps whatever it held before.
    /// </summary>
    private GameObject _emojiItemGO;
    #region members
    /// <summary>
    /// Assigned in Awake, so it stays null until this component has awakened; HasWantedGuideInfo
    /// treats a null Instance as no info.
    /// </summary>
    public static AttackController Instance
    {
        get;
        private set;
    }
    /// <summary>
    /// Read through AttackIslandMgr on every access, so it follows whichever island is shown
    /// (random, protector or changed) and is null after Deactivate.
    /// </summary>
    public IslandData currentIslandData { get { return MonoSingleton<AttackIslandMgr>.Instance.currentIslandData; } }
    /// <summary>
    /// Set by StartRequest or SetGoalBuildingIndex and reset to -1 by Deactivate; PetRepair,
    /// RecordTask and OnAttackFail use it as a key into the island's building data.
    /// </summary>
    public int GoalBuildingIndex { get; private set; }

    public AttackInfoData attackInfoData;
    public AttackResultData attackResultData;
    private AttackStatus _status;
    /// <summary>
    /// The event fires only on a real change, so setting the same status twice in a row raises it
    /// once.
    /// </summary>
    public AttackStatus Status
    {
        get { return _status; }
        private set
        {
            if (value != _status)
            {
                _status = value;
                EventCenter.Invoke("AttackStatus", _status);
            }
        }
    }
    #endregion

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Listeners live only while enabled, so a disabled controller ignores island clicks and friend
    /// refreshes.
    /// </summary>
    private void OnEnable()
    {
        EventCenter.AddListener("OnRefreshFriendList", OnRefreshFriendData);
        EventCenter.AddListener("IslandButtonClick", OnSelect);
    }
    private void OnDisable()
    {
        EventCenter.RemoveListener("OnRefreshFriendList", OnRefreshFriendData);
        EventCenter.RemoveListener("IslandButtonClick", OnSelect);
    }

    /// <summary>
    /// Destroying the component also clears attack data and destroys the attack panels through
    /// Deactivate.
    /// </summary>
    private void OnDestroy()
    {
        Deactivate();
    }

    /// <summary>
    /// Between attacks attackInfoData is null, so refreshes are dropped then.
    /// </summary>
    private void OnRefreshFriendData(object obj)
    {
        if (null != attackInfoData)
            attackInfoData.RefreshFriendData();
    }

    #region action
    /// <summary>
    /// Has to come before MoveToAttack: Attack reads the attackInfoData made here and waits on the
    /// initialization started here. ShowEff later uses multiple and shows the bet effect only when
    /// it is above 1.
    /// </summary>
    public void Initialize(JsonData json, int multiple)
    {
        attackInfoData = new AttackInfoData(json);
        attackInfoData.multiple = multiple;
        StartCoroutine(MonoSingleton<AttackActionMgr>.Instance.Initialize());
        UISkillSelector.CleanUsing();
    }

    /// <summary>
    /// Starts only from Inactive with the camera in Play; otherwise it logs and returns. Input
    /// stays disabled until the Attack coroutine finishes.
    /// </summary>
    public void MoveToAttack()
    {
        if (Status != AttackStatus.Inactive || Global.Camera.Status != CameraStatus.Play)
        {
            Debug.LogError("Attack at error status. AttackStatus:" + Status + " CameraStatus:" + Global.Camera.Status);
            return;
        }

        GameStateUtils.DisableInputUntil(Attack());
    }

    /// <summary>
    /// Warns once if initialization is still running, then polls each frame. Ready is set only
    /// after the camera move, so OnSelect ignores island clicks during Prepare.
    /// </summary>
    IEnumerator Attack()
    {
        if (!MonoSingleton<AttackActionMgr>.Instance.IsInitialized)
        {
            Debug.LogWarning("Attack initialize is too slow.");
        }

        while (!MonoSingleton<AttackActionMgr>.Instance.IsInitialized)
        {
            yield return null;
        }

        PreProcess();

        Status = AttackStatus.Prepare;

        MonoSingleton<AttackIslandMgr>.Instance.ShowIsland(attackInfoData.randomIslandData);
        StartCoroutine(AttackTargetPanel.Show(2f, attackInfoData, attackInfoData.randomTargetData));

        yield return MonoSingleton<AttackActionMgr>.Instance.MoveCameraToIsland();

        /// All animations finished regarded that attack is ready.
        Status = AttackStatus.Ready;
    }
    #region Shoot progress
    /// <summary>
    /// Runs before the first ShowIsland in Attack, so that show already uses these hooks.
    /// </summary>
    private void PreProcess()
    {
        MonoSingleton<AttackIslandMgr>.Instance.OnShowIslandComplete = OnShowIslandComplete;
        MonoSingleton<AttackIslandMgr>.Instance.WaitForShow = BeforeShowIslandCheck;
        MonoSingleton<AttackIslandMgr>.Instance.BeforeHideIsland = BeforeHideIsland;
    }

    /// <summary>
    /// Building selection opens only if the island is still showing, and the skill selector is
    /// skipped for a protector island. Clearing changingIsland ends the wait loop in
    /// ShowProtecterIsland.
    /// </summary>
    private void OnShowIslandComplete()
    {
        if (MonoSingleton<AttackIslandMgr>.Instance.IsShowing)
        {
            StartCoroutine(AttackSelect.Show(Global.attackIsland.data));
        }

        if (!MonoSingleton<AttackMgr>.Instance.IsAttackingProtecter)
            CoroutineProxy.Start(UISkillSelector.Show(PetMgr.Instance.AttackShows.ToArray()));

        MonoSingleton<AttackMgr>.Instance.changingIsland = false;
    }

    private void BeforeHideIsland()
    {
        UISkillSelector.Hide();
    }

    /// <summary>
    /// Handed to AttackIslandMgr as WaitForShow; it returns true in every status except Ready.
    /// </summary>
    private bool BeforeShowIslandCheck()
    {
        return Status != AttackStatus.Ready;
    }

    /// <summary>
    /// Only acts in Ready, and args must be a boxed int. The panels are hidden before the
    /// pre-check. If PreCheckBeforeAttack returns false, the request starts here only if AttackMgr
    /// later invokes the passed callback.
    /// </summary>
    private void OnSelect(object args)
    {
        if (Status != AttackStatus.Ready)
            return;

        AttackSelect.Hide();
        UISkillSelector.Hide();
        AttackTargetPanel.Hide();

        int index = (int)args;
        if (!MonoSingleton<AttackMgr>.Instance.PreCheckBeforeAttack(() => { StartRequest(index); }))
            return;

        StartRequest(index);
    }

    private void StartRequest(int buidingIndex)
    {
        GoalBuildingIndex = buidingIndex;

        StartCoroutine(OnRequesting());
    }

    /// <summary>
    /// The cannon animation and the shoot request run side by side, and the cannon callback clears
    /// waitMoveCannonAnim. After the request finishes it still waits for the animation. Shooting is
    /// set only on success; otherwise the status is left as the failure path set it.
    /// </summary>
    IEnumerator OnRequesting()
    {
        bool waitMoveCannonAnim = true;
        bool isRequestSuccess = false;
        StartCoroutine(MonoSingleton<AttackActionMgr>.Instance.TakeCannonAimAtTarget(false, () => { waitMoveCannonAnim = false; }));
        Action<bool> requestCallback = (bool suc) => 
        {
            isRequestSuccess = suc;
        };
        yield return MonoSingleton<AttackMgr>.Instance.RequestShoot(GoalBuildingIndex, requestCallback);

        while (waitMoveCannonAnim)
        {
            yield return null;
        }
        if(isRequestSuccess)
            Status = AttackStatus.Shooting;
    }

    /// <summary>
    /// Shoot polls until OnRequesting sets Shooting, so this may be called before the cannon
    /// animation ends.
    /// </summary>
    public void StartShoot(StartPlayAttackParams startShootParams)
    {
        StartCoroutine(Shoot());
    }

    /// <summary>
    /// On a turtle defense it re-aims first and spawns the sea shield under this transform, with no
    /// delay when the electric eel is used and 0.7 s otherwise. The eel or the shell is then
    /// started as its own coroutine, so Shoot returns right away.
    /// </summary>
    IEnumerator Shoot()
    {
        while (Status != AttackStatus.Shooting)
        {
            yield return null;
        }
        Status = AttackStatus.Flying;

        if (attackResultData.IsTurtleDefend)
        {
            yield return MonoSingleton<AttackActionMgr>.Instance.TakeCannonAimAtTarget(true, null);
            /////遮罩偷塔
            var seaShield = (GameObject.Instantiate(PetMgr.Instance.GetModel(PetType.SEASHIELD)) as GameObject).GetComponent<PetModel>();
            seaShield.transform.SetParent(transform, false);
            StartCoroutine(seaShield.UseSkill(Utils.Hash("delay", UISkillSelector.IsUsingPet(PetType.ELECTriC) ? 0f : 0.7f)));
        }

        if (UISkillSelector.IsUsingPet(PetType.ELECTriC))
        {

            StartCoroutine(MonoSingleton<AttackActionMgr>.Instance.ShootElectricEel());
        }
        else
        {
            StartCoroutine(MonoSingleton<AttackActionMgr>.Instance.LaunchShell());
        }
    }

    /// <summary>
    /// Sets FlyComplete, stops the camera follow and tells the cannon it fired before starting the
    /// return sequence.
    /// </summary>
    public void OnShellFlyComplete()
    {
        Status = AttackStatus.FlyComplete;
        Global.Camera.StopFollow();
        MonoSingleton<AttackActionMgr>.Instance.Cannon.Shooted();

        StartCoroutine(CameraBack());
    }

    /// <summary>
    /// Waits 0.5 s after a turtle defense and 1.5 s otherwise. PetRepair runs only after the whole
    /// result display has finished.
    /// </summary>
    public IEnumerator CameraBack()
    {
        yield return new WaitForSeconds(attackResultData.IsTurtleDefend ? 0.5f : 1.5f);
        yield return Global.Camera.FollowBack();
        yield return ShowAttackResult();
        PetRepair();
    }

    /// <summary>
    /// The target user panel is started without waiting. After 0.3 s the mini shield effect plays,
    /// plus another 1.2 s when defended. Shooted is set before the confirm panel so OnConfirm and
    /// OnShare accept input. ResumeValue follows the realValue set in CacheAttackResult.
    /// </summary>
    public IEnumerator ShowAttackResult()
    {
        StartCoroutine(AttackTargetUser.Show(currentIslandData, attackResultData.DestroyShieldNum));

        yield return new WaitForSeconds(0.3f);
        if (attackResultData.IsMiniShieldDefend)
        {
            MonoSingleton<AttackActionMgr>.Instance.PlayMiniShieldBreakEffect();
        }

        if (attackResultData.IsDefend)
        {
            yield return new WaitForSeconds(1.2f);
        }

        Status = AttackStatus.Shooted;
        ShowEmoji();
        ShowConfirm();
        ShowEff();

        Global.userData.Money.ResumeValue();
    }
    #endregion
    #endregion

    #region confirm
    /// <summary>
    /// Acts only in Shooted; once Back sets Backing, further confirm or share callbacks are
    /// ignored.
    /// </summary>
    private void OnConfirm()
    {
        if (Status != AttackStatus.Shooted)
            return;

        BackToWheel();
    }

    /// <summary>
    /// The share callback returns to the wheel whether or not sharing succeeded.
    /// </summary>
    private void ShowShare()
    {
        MonoSingleton<SocialShareMgr>.Instance.Show(
            "attackShare",
            this.ShareCallback,
            true
            );
    }

    private void ShareCallback(bool suc)
    {
        BackToWheel();
    }
    #endregion

    #region back
    private void BackToWheel()
    {
        StartCoroutine(Back());
    }

    /// <summary>
    /// Backing is set first so FatalError will not start a second Back. Data is cleared only after
    /// the camera returns, and then the friend activity reward is claimed.
    /// </summary>
    IEnumerator Back()
    {
        Status = AttackStatus.Backing;

        yield return MonoSingleton<AttackActionMgr>.Instance.BackToWheel(_emojiItemGO);

        ///Hide all attack related things
        Status = AttackStatus.Inactive;
        Deactivate();

        CSharpSingleton<AttackFriendActivityMgr>.Instance.GetReward();
    }

    /// <summary>
    /// Also called from OnDestroy; it leaves GoalBuildingIndex at -1 and the current island data
    /// null.
    /// </summary>
    private void Deactivate()
    {
        attackInfoData = null;
        attackResultData = null;

        GoalBuildingIndex = -1;

        MonoSingleton<AttackIslandMgr>.Instance.Reset();
        MonoSingleton<AttackIslandMgr>.Instance.currentIslandData = null;
        UISkillSelector.Destroy();
        AttackSelect.Destroy();
        AttackTargetPanel.Destroy();
    }
    #endregion

    #region change target
    /// <summary>
    /// Resets the shell, swaps islands, clears the chosen skill and returns to Ready; it is reached
    /// only from OnAttackFail.
    /// </summary>
    private void ChangeIsland(IslandData islandData)
    {
        MonoSingleton<AttackActionMgr>.Instance.ResetShell(true);
        MonoSingleton<AttackIslandMgr>.Instance.HideIsland();
        MonoSingleton<AttackIslandMgr>.Instance.ShowIsland(islandData);
        AttackTargetUser.Hide();
        UISkillSelector.CleanUsing();
        Status = AttackStatus.Ready;
    }
    #endregion

    #region display
    /// <summary>
    /// Skipped when AttackTargetUser or its container is missing.
    /// </summary>
    private void ShowEmoji()
    {
        if(null == AttackTargetUser.mInstance || null == AttackTargetUser.mInstance.container)
        {
            return;
        }
        _emojiItemGO = EmojiHelper.LoadItem(AttackTargetUser.mInstance.container.transform, Vector3.zero, attackResultData.GetEmojiStatus());
    }

    private void ShowConfirm()
    {
        StartCoroutine(ConfirmPanel.Show(FormatParms()));
    }

    /// <summary>
    /// With a multiple of 1 or less no effect is shown.
    /// </summary>
    private void ShowEff()
    {
        if (attackInfoData.multiple > 1)
        {
            StartCoroutine(BetAttackPrizeEff.Show(attackInfoData.multiple, 3f));
        }
    }

    /// <summary>
    /// With social share enabled, confirm opens the share panel and the built-in share button is
    /// hidden; otherwise confirm returns to the wheel and share goes to OnShare.
    /// </summary>
    private ConfirmParms FormatParms()
    {
        var parms = attackResultData.GetConfirmParms();
        if (EnableSocialShare)
        {
            parms.OnConfirm = ShowShare;
            parms.showShare = false;
        }
        else
        {
            parms.OnConfirm = OnConfirm;
            parms.OnShare = OnShare;
        }
        return parms;
    }

    /// <summary>
    /// Needs a result with defenseCount of at least 3 and SocialShareMgr permission for
    /// "attackShare"; a defenseCount of 2, for example, always gives false.
    /// </summary>
    private bool EnableSocialShare
    {
        get { return null != attackResultData && attackResultData.defenseCount >= 3 && MonoSingleton<SocialShareMgr>.Instance.CanSocialShare("attackShare"); }
    }

    /// <summary>
    /// Tencent passes the result data to ShareMgr, other platforms pass null. Any exception returns
    /// to the wheel through OnConfirm, then logs the stack trace.
    /// </summary>
    private void OnShare()
    {
        if (Status != AttackStatus.Shooted)
            return;
        try
        {
            switch (Global.platform)
            {
                case Platform.Tencent:
                    TencentShareType type = attackResultData.GetConfirmParms().shareType;
                    CSharpSingleton<ShareMgr>.Instance.Share(type, TencentCallBack, attackResultData);
                    break;
                default:
                    CSharpSingleton<ShareMgr>.Instance.Share(attackResultData.GetConfirmParms().shareType, TencentCallBack, null);
                    break;
            }

        }
        catch (System.Exception e)
        {
            OnConfirm();
            Debug.LogError(e.StackTrace);
        }
    }

    /// <summary>
    /// Used for every platform. A successful share shows a tip and records the "attackShare" daily
    /// mission, and every result then goes on to OnConfirm.
    /// </summary>
    private void TencentCallBack(FriendShareResult result)
    {
        if (result.IsSucc)
        {
            TopTip.Show(Language.GetText("Tencent.share.Succ"), 2f);
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("attackShare", 1);
        }
        OnConfirm();
    }
    #endregion

    #region pet
    /// <summary>
    /// Acts only when isRepair is set and repairInfo exists. It spawns the starfish with a one-item
    /// repair list and writes repairInfo.to into buildingHps at GoalBuildingIndex right away, while
    /// the animation runs.
    /// </summary>
    private void PetRepair()
    {
        if(attackResultData.isRepair)
        {
            if (attackResultData.repairInfo == null)
                return;

            GameObject starfish = GameObject.Instantiate(PetMgr.Instance.GetModel(PetType.REPAIR));
            Starfish fish = starfish.GetComponent<Starfish>();
            List<StarFishRepair> repairList = new List<StarFishRepair>();
            repairList.Add(attackResultData.repairInfo);
            Hashtable parameters = Utils.Hash("modelPos", new Vector3(15.16f, -4.15f, -15.16f),
                "repairList", repairList, "island", MonoSingleton<AttackActionMgr>.Instance.Island);
            StartCoroutine(fish.UseSkill(parameters));
            currentIslandData.buildingHps[GoalBuildingIndex] = attackResultData.repairInfo.to;
        }
    }
    #endregion

    public void SetGoalBuildingIndex(int index)
    {
        GoalBuildingIndex = index;
    }

    /// <summary>
    /// Sets changingIsland, shows the protector panel with tips and the protector island, then
    /// Ready. It waits until OnShowIslandComplete clears changingIsland. Building selection stays
    /// open only when needReChooseBuilding is true, and the cannon ends with ShootFail.
    /// </summary>
    public IEnumerator ShowProtecterIsland(bool needReChooseBuilding)
    {
        yield return FunPropSpine.Play(FunPropType.Protect.ToString());
        MonoSingleton<AttackMgr>.Instance.changingIsland = true;
        MonoSingleton<AttackIslandMgr>.Instance.HideIsland();
        yield return AttackTargetPanel.Show(Config.MainUITweenDuration, attackInfoData, MonoSingleton<AttackMgr>.Instance.protecterData);
        AttackTargetPanel.Instance.ShowProtectTips(true);
        MonoSingleton<AttackIslandMgr>.Instance.ShowIsland(MonoSingleton<AttackMgr>.Instance.protecterIsland);
        Status = AttackStatus.Ready;
        while (MonoSingleton<AttackMgr>.Instance.changingIsland)
            yield return null;
        if (!needReChooseBuilding)
            AttackSelect.Hide();
        AttackTargetUser.Hide();
        UISkillSelector.Hide();
        MonoSingleton<AttackActionMgr>.Instance.Cannon.ShootFail();
    }

    /// <summary>
    /// The first dialog action runs attackCallback directly; the second starts the mercy request
    /// and passes attackCallback along.
    /// </summary>
    public void ShowTriggerMercyConfirm(UnityAction attackCallback)
    {
        UIMercyConfirm.Show(currentIslandData.mercyParms.money, currentIslandData.nick,
            attackCallback,
            () => { StartCoroutine(MonoSingleton<AttackMgr>.Instance.RequestMercy(attackCallback)); });
    }

    /// <summary>
    /// Jumps straight to Shooted so the mercy confirm's OnConfirm and OnShare accept input, and
    /// cancels the chosen skill before the mercy animation.
    /// </summary>
    public IEnumerator OnRequestMercySuccess(JsonData json)
    {
        Status = AttackStatus.Shooted;
        UISkillSelector.CancelCurSkill();
        MonoSingleton<AttackActionMgr>.Instance.Cannon.PetEffectActive(false);
        yield return FunPropSpine.Play(FunPropType.Mercy.ToString());
        ShowConfirm_Mercy(json);
    }

    /// <summary>
    /// Built from the mercy json and always uses OnConfirm and OnShare, with no social-share branch
    /// as in FormatParms.
    /// </summary>
    private void ShowConfirm_Mercy(JsonData json)
    {
        ConfirmParms parms = new ConfirmParms();
        parms.SetInfoForMercy(json, currentIslandData.mercyParms.money);
        parms.OnConfirm = OnConfirm;
        parms.OnShare = OnShare;
        StartCoroutine(ConfirmPanel.Show(parms));
    }

    /// <summary>
    /// CacheAttackResult has to run first, because UsePetSkill and RecordTask read
    /// attackResultData.
    /// </summary>
    public void OnAttackRequestSuccess(JsonData json)
    {
        GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.Attack);

        CacheAttackResult(json);
        UsePetSkill();
        RecordTask();
    }

    /// <summary>
    /// realValue takes the server total now; the displayed money is synced later by ResumeValue in
    /// ShowAttackResult.
    /// </summary>
    private void CacheAttackResult(JsonData json)
    {
        attackResultData = new AttackResultData(json, InteractType.fire, currentIslandData, GoalBuildingIndex);
        Global.userData.Money.realValue = attackResultData.totalMoney;
    }

    private void UsePetSkill()
    {
        if (UISkillSelector.IsUsingPet(PetType.SHARK))
        {
            PetMgr.Instance.GetData(PetType.SHARK).UseSkill(attackResultData.petJson);
        }
        if (UISkillSelector.IsUsingPet(PetType.ELECTriC))
        {
            PetMgr.Instance.GetData(PetType.ELECTriC).UseSkill(attackResultData.petJson);
        }
    }

    /// <summary>
    /// Shark money adds petMoney to the truncated rewardMoney, for example 100 and 50.7 record 150.
    /// "destroyBuild" checks for zero hp on the AttackActionMgr island at GoalBuildingIndex.
    /// </summary>
    private void RecordTask()
    {
        if (UISkillSelector.IsUsingPet(PetType.SHARK))
        {
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("sharkSkill", 1);
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("sharkAddMoney", attackResultData.petMoney + (int)attackResultData.rewardMoney);
        }
        if (UISkillSelector.IsUsingPet(PetType.ELECTriC))
        {
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("eleSkill", 1);
            if (!attackResultData.IsDefend)
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("eleDestroy", 1);
        }

        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("attack", 1);
        if (attackResultData.isFriend)
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("attackFriend", 1);
        if (currentIslandData.attackTargetType == (int)AttackType.Revenge)
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("revenge", 1);
        if (MonoSingleton<AttackActionMgr>.Instance.Island.data.buildingHps[GoalBuildingIndex] == 0)
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("destroyBuild", 1);
        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("decShield", attackResultData.destroyShieldNum);

        MonoSingleton<MissionMgr>.Instance.RecordMainMission("attack", 1, currentIslandData.attackTargetType.ToString());
    }
    #region error
    /// <summary>
    /// Status goes back to Ready first. Four error codes recover in place; any other code reports a
    /// bad network and goes through FatalError back to the wheel.
    /// </summary>
    public void OnAttackFail(int ret)
    {
        Status = AttackStatus.Ready;

        switch ((CALVOTEC_ERR)ret)
        {
            // The wanted target is removed from the list and the attack switches to the random
            // island.
            case CALVOTEC_ERR.E_USER_WEAPON_ATTACK_WANT_FINISHED:
                attackInfoData.RemoveTargetFromWantedList(currentIslandData.uid);

                StartCoroutine(AttackTargetPanel.Show(Config.MainUITweenDuration, attackInfoData, attackInfoData.randomTargetData));
                ChangeIsland(attackInfoData.randomIslandData);
                TopTip.Show(Language.GetText("Toptip.wantedFinish"), 2f);
                break;
            // Stores a CarnivalBombData with int.MaxValue for the goal building and rebuilds the
            // AttackIslandMgr island before retrying.
            case CALVOTEC_ERR.E_CARNIVAL_BOOM_BOOM_HAD_ADD:
                currentIslandData.bombDataDict[GoalBuildingIndex] = new CarnivalBombData(GoalBuildingIndex, int.MaxValue);
                StartCoroutine(MonoSingleton<AttackIslandMgr>.Instance.Island.CreatIsland());
                OnAttackFailToTryAgain();
                if (currentIslandData.IsEmpty)
                {
                    TopTip.Show(Language.GetText("Toptip.targetBuildingDestroyAndNoBuilding"), 2f);
                }
                else
                {
                    TopTip.Show(Language.GetText("Toptip.targetBuildingDestroy"), 2f);
                }
                break;
            // Marks the goal building invalid with 0 and rebuilds the AttackActionMgr island
            // before retrying.
            case CALVOTEC_ERR.E_USER_WEAPON_ATTACK_TARGET_BUILD_FINISH:
                currentIslandData.SetBuildingStatus(GoalBuildingIndex, 0, BuildingType.Building_Invalid);
                StartCoroutine(MonoSingleton<AttackActionMgr>.Instance.Island.CreatIsland());
                OnAttackFailToTryAgain();

                if (currentIslandData.IsEmpty)
                {
                    TopTip.Show(Language.GetText("Toptip.targetBuildingDestroyAndNoBuilding"), 2f);
                }
                else
                {
                    TopTip.Show(Language.GetText("Toptip.targetBuildingDestroy"), 2f);
                }
                break;
            // Refreshes friend data, switches to the random island and rebuilds the same UI as
            // OnAttackFailToTryAgain, but with the random target data.
            case CALVOTEC_ERR.E_USER_WEAPON_ATTACK_TYPE_FRIEND:
                attackInfoData.RefreshFriendData();

                Status = AttackStatus.Ready;
                ChangeIsland(attackInfoData.randomIslandData);
                MonoSingleton<AttackActionMgr>.Instance.Cannon.ShootFail();
                GameStateMgr.Instance.UIMainVisible.SetValue(false, GameStateChannel.Attack);
                StartCoroutine(AttackTargetPanel.Show(Config.MainUITweenDuration, attackInfoData, attackInfoData.randomTargetData));
                StartCoroutine(AttackSelect.Show(attackInfoData.randomIslandData));
                AttackTargetPanel.Instance.ShowProtectTips(false);
                if (!UISkillSelector.isUsingPet) CoroutineProxy.Start(UISkillSelector.Show(null));
                break;
            default:
                NetUtils.BadNetwork();
                FatalError("Request failed.");
                break;
        }
    }

    /// <summary>
    /// Stays on the current island: the cannon fails, the main UI channel is hidden, the target
    /// panel gets null target data, and the skill selector reopens only if no pet is in use.
    /// </summary>
    public void OnAttackFailToTryAgain()
    {
        Status = AttackStatus.Ready;

        MonoSingleton<AttackActionMgr>.Instance.Cannon.ShootFail();
        GameStateMgr.Instance.UIMainVisible.SetValue(false, GameStateChannel.Attack);
        
        StartCoroutine(AttackTargetPanel.Show(Config.MainUITweenDuration, attackInfoData, null));
        StartCoroutine(AttackSelect.Show(MonoSingleton<AttackActionMgr>.Instance.Island.data));
        AttackTargetPanel.Instance.ShowProtectTips(false);
        if (!UISkillSelector.isUsingPet) CoroutineProxy.Start(UISkillSelector.Show(null));
    }

    /// <summary>
    /// Back starts only outside Backing and Inactive, so repeated errors start a single return.
    /// </summary>
    public void FatalError(string message)
    {
        Debug.LogError(message);
        if (Status != AttackStatus.Backing && Status != AttackStatus.Inactive)
            StartCoroutine(Back());
    }
    #endregion

    /// <summary>
    /// False when no attack info exists; otherwise true only for a non-empty friend list.
    /// </summary>
    public bool HasFriendToAttack()
    {
        if (null == attackInfoData)
        {
            return false;
        }
        return attackInfoData.friendList.Count > 0;
    }

    /// <summary>
    /// True only when Instance, its attackInfoData and wantedGuideTargetData all exist.
    /// </summary>
    public static bool HasWantedGuideInfo
    {
        get
        {
            if (null == Instance || null == Instance.attackInfoData || null == Instance.attackInfoData.wantedGuideTargetData)
            {
                return false;
            }
            return true;
        }
    }
}
