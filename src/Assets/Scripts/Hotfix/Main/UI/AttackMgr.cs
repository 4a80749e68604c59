/*
 * Coordinates attack requests against the island held by AttackController. PreCheckBeforeAttack
 * checks friend relations and mercy before firing, RequestShoot posts the form from
 * GetRequestShootWWWForm, and OnRequestAttackResult routes the reply to failure, normal success or
 * protect-prop handling. When the reply contains "umbrella", OnTriggerProtectProp saves the
 * original target's uid and name and parses the redirected target from "fireTarget". While
 * protecterIsland is set, IsAttackingProtecter is true, which changes the relation check and adds
 * preUid to the shoot form. Protect info is cleared on any failed reply and by ClearDataAndStatus;
 * RequestMercy posts a mercy acceptance and updates money.
 */
using UnityEngine;
using UnityEngine.Events;
using LitJson;
using System.Collections;
using System;
using HotfixTableName;

//通用攻击Mgr
public class AttackMgr : MonoSingleton<AttackMgr>
{
    /// <summary>
    /// Set only while the shoot request is awaited, so a second RequestShoot during that wait is
    /// refused.
    /// </summary>
    private bool _requestingShoot = false;
    public bool changingIsland = false;
    private int _preTargetUid = -1;
    public string preTargetName;

    /// <summary>
    /// 被保护的岛屿信息
    /// </summary>
    public IslandData protecterIsland = null;
    /// <summary>
    /// 被保护的AttackData信息
    /// </summary>
    public AttackTargetData protecterData = null;

    protected override void OnAwake()
    {
        base.OnAwake();
        ClearDataAndStatus();
    }

    public override void ClearDataAndStatus()
    {
        base.ClearDataAndStatus();
        _requestingShoot = false;
        changingIsland = false;

        ClearProtectInfo();
    }

    /// <summary>
    /// 攻击前的检查方法
    /// </summary>
    /// <returns>If is true attack will goinng .If is false do nothing</returns>
    public bool PreCheckBeforeAttack(UnityAction attackCallback)
    {
        // On a broken relation the pet skill event gets ret -1, the fail handler gets code 128406,
        // and false tells the caller not to attack.
        if (!IsAttackRelationValid(AttackController.Instance.currentIslandData))
        {
            EventCenter.Invoke("PetUseSkill", Utils.Hash("ret", -1));

            //处理攻击失败信息
            AttackController.Instance.OnAttackFail(128406);

            return false;
        }

        // A protected island skips the mercy prompt.
        if (AttackController.Instance.currentIslandData.isBeProtected)
        {
            return true;
        }
        //判断是够可以赦免
        if (AttackController.Instance.currentIslandData.mercyParms.hasMercy)
        {
            // The confirm dialog receives attackCallback, and returning false leaves the attack to
            // that dialog.
            AttackController.Instance.ShowTriggerMercyConfirm(attackCallback);
            return false;
        }

        return true;
    }

    //赦免
    public IEnumerator RequestMercy(UnityAction requestFailCallback)
    {
        WWWForm form = new WWWForm();
        form.AddField("fuid", AttackController.Instance.currentIslandData.uid);
        form.AddField("attackType", "fire");

        HTTPOperation operation = HTTP.Submit("funWay/acceptMercy/", form, false);
        yield return operation;
        JsonData json = operation.GetJsonData();

        if (JsonUtils.GetRequestRet(json) == 0)
        {
            EventCenter.Invoke("PetUseSkill", Utils.Hash("ret", -1, "mercy", true));

            JsonData retd = JsonUtils.GetJson(json, "data");

            // realValue is set from data.money before OnRequestMercySuccess runs; ResumeValue is
            // called only after that coroutine completes.
            Global.userData.Money.realValue = JsonUtils.GetInt(retd, "money", 0);
            yield return AttackController.Instance.OnRequestMercySuccess(json);

            Global.userData.Money.ResumeValue();
        }
        else
        {
            TopTip.Show(Language.GetText("Funprop.Mercy.fail"), 2f);
            requestFailCallback();
        }
    }

    public IEnumerator RequestShoot(int goalBuildingIndex, Action<bool> requestCallback = null)
    {
        IslandData islandData = AttackController.Instance.currentIslandData;
        // When busy or without an island this only logs, and requestCallback is not called at all.
        if (_requestingShoot || islandData == null)
        {
            Debug.LogError(string.Format("Can not request shoot. requesting: {0}  currentIslandData: {1}", _requestingShoot, islandData == null));
        }
        else
        {
            // The caller's index is zero-based while the form id is one-based: building index 0 is
            // sent as id 1.
            HTTPOperation attackOperation = HTTP.Submit("userweapon/attack/", GetRequestShootWWWForm(islandData, goalBuildingIndex + 1), false);
            _requestingShoot = true;
            yield return attackOperation;
            _requestingShoot = false;

            JsonData json = attackOperation.GetJsonData();
            // Result handling runs as its own coroutine, so requestCallback fires without waiting
            // for it; it receives true only when ret is 0.
            StartCoroutine(OnRequestAttackResult(json, AttackController.Instance.StartShoot));

            if (requestCallback != null)
            {
                requestCallback(JsonUtils.GetRequestRet(json) == 0);
            }
        }
    }

    //找朋友攻击 攻击岛屿个亲友有效性检测
    private bool IsAttackRelationValid(IslandData islandData)
    {
        switch (islandData.attackTargetType)
        {
            // Friend target: when attacking a protecter, the island uid belongs to the protecter,
            // so the original target saved in _preTargetUid is checked instead.
            case 2:
                int friendUid;
                if (IsAttackingProtecter)
                {
                    friendUid = _preTargetUid;
                }
                else
                {
                    friendUid = islandData.uid;
                }

                if (!FriendMgr.Instance.HasFriendExceptUnion(friendUid))
                {
                    TopTip.Show(Language.GetText("AttackTarget.FriendChanged"), 2f);
                    return false;
                }
                break;
            case 5:
                // Requires a non-empty list with at least one uid still a friend; other target
                // types always pass.
                if (islandData.parentFriendUidList.Count <= 0 || !FriendMgr.Instance.HasAnyoneFriendInUidList(islandData.parentFriendUidList))
                {
                    TopTip.Show(Language.GetText("AttackTarget.FriendChanged"), 2f);
                    return false;
                }
                break;
        }
        return true;
    }

    public WWWForm GetRequestShootWWWForm(IslandData islandData, int goalBuildingIndex)
    {
        WWWForm form = new WWWForm();
        form.AddField("puid", islandData.uid);
        form.AddField("tab", islandData.attackTargetTab);
        form.AddField("id", goalBuildingIndex);
        form.AddField("type", islandData.attackTargetType);
        if (islandData.attackTargetType == 5)
        {
            form.AddField("tofrienduid",
                FriendMgr.Instance.GetFriendUidFromList(islandData.parentFriendUidList));
        }

        // wantGuide is sent only when the guide target has type 3 and its island uid matches this
        // island.
        if (AttackController.Instance.attackInfoData.wantedGuideTargetData != null
            && AttackController.Instance.attackInfoData.wantedGuideTargetData.type == 3
            && AttackController.Instance.attackInfoData.wantedGuideIslandData.uid == islandData.uid)
        {
            form.AddField("wantGuide", 1);
        }
        if (UISkillSelector.isUsingPet)
        {
            form.AddField("pid", UISkillSelector.usingId);
        }
        if (IsAttackingProtecter)
        {
            form.AddField("preUid", _preTargetUid);
        }
        return form;
    }

    public IEnumerator OnRequestAttackResult(
        JsonData json, Action<StartPlayAttackParams> startPlayAttackHandler, bool needReChooseBuilding = true)
    {
        // A null reply or one without "ret" is treated as a bad network and takes the try-again
        // path.
        if (null == json || !json.Keys.Contains("ret"))
        {
            ClearProtectInfo();
            NetUtils.BadNetwork();
            AttackController.Instance.OnAttackFailToTryAgain();

            yield break;
        }

        if (JsonUtils.GetRequestRet(json) != 0)
        {
            ClearProtectInfo();
            AttackController.Instance.OnAttackFail(JsonUtils.GetRequestRet(json));
            yield break;
        }

        // 表示其触发了保护道具
        bool triggerProtectProp = json.Keys.Contains("umbrella");

        if (!triggerProtectProp)
        {
            AttackController.Instance.OnAttackRequestSuccess(json);
        }
        else
        {
            yield return OnTriggerProtectProp(json, needReChooseBuilding);
        }

        // The handler runs with no protect prop, or with one when no re-choice is needed; an
        // umbrella reply with needReChooseBuilding true plays nothing here.
        if (!triggerProtectProp || !needReChooseBuilding)
        {
            startPlayAttackHandler(new StartPlayAttackParams(json, triggerProtectProp));
        }
    }

    private IEnumerator OnTriggerProtectProp(JsonData json, bool needReChooseBuilding)
    {
        IslandData islandData = AttackController.Instance.currentIslandData;

        // The original target is kept for the preUid field and the type 2 relation check.
        _preTargetUid = islandData.uid;
        preTargetName = islandData.nick;

        JsonData fireTargetJson = JsonUtils.GetJson(json, "fireTarget");
        protecterData = new AttackTargetData();
        protecterData.Parse(fireTargetJson);

        protecterIsland = new IslandData();
        protecterIsland.Parse(fireTargetJson);

        // The protecter copies the original's type and friend list, so the relation check and
        // shoot form treat it like the original target.
        protecterIsland.attackTargetType = islandData.attackTargetType;
        protecterIsland.parentFriendUidList = islandData.parentFriendUidList;
        yield return AttackController.Instance.ShowProtecterIsland(needReChooseBuilding);
    }

    public bool IsAttackingProtecter
    {
        get
        {
            return null != protecterIsland;
        }
    }

    public void ClearProtectInfo()
    {
        // -1 marks no saved original target.
        _preTargetUid = -1;
        protecterIsland = null;
        protecterData = null;
    }
}

/// <summary>
/// Carries the attack reply and whether a protect prop redirected it to the handler that plays the
/// attack.
/// </summary>
public class StartPlayAttackParams
{
    public StartPlayAttackParams(JsonData resultJson, bool triggerProtectProp)
    {
        attackResultJson = resultJson;
        isTriggerProtectProp = triggerProtectProp;
    }
    
    public JsonData attackResultJson;
    public bool isTriggerProtectProp;
}
