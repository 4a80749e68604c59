using LitJson;
using System.Collections.Generic;
using UnityEngine.Events;
using XLua;

public class GameStartTask
{
    private GameTask _stealTask;
    private GameTask _attackTask;
    private GameTask _helpTask;
    private GameTask _vipRequestTask;
    private GameTask _vipRewardTask;
    private GameTask _cannectFbRewardTask;
    private GameTask _autoShowSuperGiftBag;
#if HOTFIX_ENABLE
    [HotFix]
#endif
    public System.Collections.IEnumerator Start(JsonData data)
    {
        if (!Global.userData.IsOnNoviceGuide)
            yield return WairForGuiding();
        var isHelpData = data.Keys.Contains("helpData");
        if (isHelpData)
        {
            _helpTask = new GameTask(() => CoroutineProxy.Start(Help()), 100);
            _helpTask.Invoke();
        }
        var status = JsonUtils.GetString(data, "status", string.Empty);
        if (!string.IsNullOrEmpty(status))
        {
            switch (status)
            {
                case "fire":
                    if (null != JsonUtils.GetJson(data, "fireTarget"))
                    {
                        _attackTask = new GameTask(() => CoroutineProxy.Start(Attack(data)), 100);
                        _attackTask.Invoke();
                    }
                    break;
                case "steal":
                    if (null != JsonUtils.GetJson(data, "stealTarget"))
                    {
                        _stealTask = new GameTask(() => CoroutineProxy.Start(Steal(data)), 100);
                        _stealTask.Invoke();
                    }
                    break;
                case "boom":
                    if (null != JsonUtils.GetJson(data, "fireTarget"))
                    {
                        _attackTask = new GameTask(() => CoroutineProxy.Start(Boom(data)), 100);
                        _attackTask.Invoke();
                    }
                    break;
            }
        }

        if (Global.userData.connectFbReward == 1)
        {
            _cannectFbRewardTask = _cannectFbRewardTask ?? new GameTask(connectFbReward, 100, ShowCannectFBRewardTaskPredicate);
            _cannectFbRewardTask.Invoke();
        }

        //系統獎勵
        JsonData system_reward = JsonUtils.GetJson(data, "system_reward");
        if (system_reward != null)
        {
            yield return UIBackReward.Show(system_reward);
        }
        // show noble
        var isShowVIP = JsonUtils.GetInt(data, "TipNoble", 0) == 1;
        if (isShowVIP && VIPStatus.notVIP != Global.userData.Vip.Status)
        {
            yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIVIP, null,new UIVIP.Params(Global.userData.Vip.Status == VIPStatus.overdue));
        }

        // show noble reward
        var isAddVipReward = JsonUtils.GetInt(data, "vipReward", 0);
        if (isAddVipReward == 1)
        {
            _vipRequestTask = new GameTask(() => CoroutineProxy.Start(VIPReqeust()), 100, TaskPredicate.IsAlmostPlayOrIsland);
            _vipRequestTask.Invoke();
        }
        yield return MonoSingleton<NewbieLoginMgr>.Instance.ShowAuto();

        yield return MonoSingleton<ActivityCenterMgr>.Instance.AutoShowActivityPanel();

        yield return CSharpSingleton<NoticeCoordinator>.Instance.ShowNoticeByOrderOnGameStart();

        yield return UIPreviewVersion.AutoShow();

        yield return MonoSingleton<MessageCenterMgr>.Instance.ShowAuto();

        AutoShowSuperGiftBag();

        MonoSingleton<FucUnlockMgr>.Instance.GameStartActiveGuide();
        MonoSingleton<GameGeneralMiniLogicMgr>.Instance.AutoShowPlatformBonus();

    }
#if HOTFIX_ENABLE
    [HotFix]
#endif
    void connectFbReward()
    {
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.ConnectFBReward,obj => _cannectFbRewardTask.Complete()));
    }
#if HOTFIX_ENABLE
    [HotFix]
#endif
    bool ShowCannectFBRewardTaskPredicate()
    {
        return GameStateMgr.Instance.ContentEnabled && TaskPredicate.IsAlmostPlayOrIsland();
    }
#if HOTFIX_ENABLE
[HotFix]
#endif
    System.Collections.IEnumerator WairForGuiding()
    {
        while (GuideMgr.Instance.IsGuideing)
            yield return null;
    }
#if HOTFIX_ENABLE
    [HotFix]
#endif
    private System.Collections.IEnumerator Steal(JsonData data)
    {
        var stealTarget = JsonUtils.GetJson(data, "stealTarget");
        IslandData[] islandData = new IslandData[3];
        for (int i = 0; i < 3; i++)
        {
            islandData[i] = new IslandData();
            islandData[i].Parse(stealTarget[i]);
        }
        var multiple = JsonUtils.GetInt(data, "multiple", 0);
        EventCenter.Invoke("StealInitialize", multiple);
        while (GameStatus.Playing != Global.gameStatus)
        {
            yield return null;
        }
        EventCenter.Invoke("ShowStealEffectOnWheel", null);
        EventCenter.Invoke("Steal",islandData);

        while (CameraStatus.ToSteal != Global.Camera.Status)
        {
            yield return null;
        }
        while (CameraStatus.Play != Global.Camera.Status)
        {
            yield return null;
        }
        _stealTask.Complete();
    }
#if HOTFIX_ENABLE
    [HotFix]
#endif
    private System.Collections.IEnumerator Help()
    {
        JsonData json = null;
        int ret = int.MinValue;
        yield return MonoSingleton<FriendHelpMgr>.Instance.TryRequestUnfinishOnLogin(op =>
        {
            json = op;
            ret = JsonUtils.GetRequestRet(json);
        });
        if (ret == 0)
        {
            var multiple = JsonUtils.GetInt(json, "multiple", 0);
            MonoSingleton<FriendHelpMgr>.Instance.ReadyForHelp(json, multiple);
            while (GameStatus.Playing != Global.gameStatus)
            {
                yield return null;
            }
            MonoSingleton<FriendHelpMgr>.Instance.StartHelp();
            while (CameraStatus.ToHelp != Global.Camera.Status)
            {
                yield return null;
            }
            while (CameraStatus.Play != Global.Camera.Status)
            {
                yield return null;
            }
        }
        _helpTask.Complete();
    }
#if HOTFIX_ENABLE
    [HotFix]
#endif
    private System.Collections.IEnumerator Attack(JsonData data)
    {
        var multiple = JsonUtils.GetInt(data, "multiple", 0);
        AttackController.Instance.Initialize(data,multiple);
        while (GameStatus.Playing != Global.gameStatus)
        {
            yield return null;
        }
        AttackController.Instance.MoveToAttack();
        while(CameraStatus.ToAttack != Global.Camera.Status)
        {
            yield return null;
        }
        while (CameraStatus.Play != Global.Camera.Status)
        {
            yield return null;
        }
        _attackTask.Complete();
    }
#if HOTFIX_ENABLE
    [HotFix]
#endif
    private System.Collections.IEnumerator Boom(JsonData data)
    {
        var multiple = JsonUtils.GetInt(data, "multiple", 0);
        BombAttackController.Initialize(data, multiple);
        while (GameStatus.Playing != Global.gameStatus)
        {
            yield return null;
        }
        BombAttackController.Enter();
        while (CameraStatus.ToBoom != Global.Camera.Status)
        {
            yield return null;
        }
        while (CameraStatus.Play != Global.Camera.Status)
        {
            yield return null;
        }
        _attackTask.Complete();
    }

#if HOTFIX_ENABLE
    [HotFix]
#endif
    private System.Collections.IEnumerator VIPReqeust()
    {
        HTTPOperation operation;
        int TryCount = 3;
        JsonData json = null;
        do
        {
            TryCount--;
            operation = HTTP.Submit("props/reward/", false);
            yield return operation;
            JsonData data = operation.GetJsonData();
            json = JsonUtils.GetJson(data, "data");
            if (JsonUtils.GetRequestRet(data) == 0 && null != json)
            {
                break;
            }
        } while (TryCount > 0);
        _vipRequestTask.Complete();
        if (null != json)
        {
            _vipRewardTask = new GameTask(() => CoroutineProxy.Start(VIPReward(json)), 100, ShowVipRewardPredicate);
            _vipRewardTask.Invoke();
        }
    }

#if HOTFIX_ENABLE
    [HotFix]
#endif
    bool ShowVipRewardPredicate()
    {
        return GameStateMgr.Instance.ContentEnabled && TaskPredicate.IsAlmostPlayOrIsland();
    }
#if HOTFIX_ENABLE
    [HotFix]
#endif
    private System.Collections.IEnumerator VIPReward(JsonData data)
    {
        yield return MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(data).PlayLoginVipReward().Display().WaitForComplete();
        _vipRewardTask.Complete();
    }

#if HOTFIX_ENABLE
        [HotFix]
#endif
    private void AutoShowSuperGiftBag()
    {
        _autoShowSuperGiftBag = _autoShowSuperGiftBag ?? new GameTask(() =>
        {
            if (MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("bigItem"))
                CoroutineProxy.Start(MonoSingleton<GiftBagMgr>.Instance.OpenWin(GiftBagType.Super));
            _autoShowSuperGiftBag.Complete();
        }, priority: 100, predicate: () => GameStateMgr.Instance.ContentEnabled 
                                       && MonoSingleton<ActivityCenterMgr>.Instance.isDataBack 
                                       && CameraStatus.Play == Global.Camera.Status);
        _autoShowSuperGiftBag.Invoke();
    }
}
