/*
 * Turns reward data from JSON, protobuf messages or a single key and amount into RewardDisplayInfo
 * objects, applies the property changes they carry, and shows them in the UIDisplayReward window.
 * While that window is visible, new rewards wait in a queue that the window drains through
 * GetNextRewardDisplayInfo, and OnDisplayComplete marks new puzzle pieces and wheel skins
 * afterwards. Push rewards use a second queue: a reward matching a pending entry is merged into
 * it, otherwise it is queued with a task that shows the head entry once PushRewardShowPredicate
 * allows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using LitJson;
using pb;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class RewardMgr : MonoSingleton<RewardMgr> {
    /// <summary>
    /// Rewards waiting for the reward window; filled only by DisplayRewardCoroutine and emptied
    /// only by GetNextRewardDisplayInfo.
    /// </summary>
    private Queue<RewardDisplayInfo> _rewardDisplayQueue = new Queue<RewardDisplayInfo>();
    /// <summary>
    /// Push rewards not yet shown; an entry leaves the queue when a task dequeues it, after which
    /// later rewards can no longer merge into it.
    /// </summary>
    private Queue<PushRewardInfo> _pushRewardQueue = new Queue<PushRewardInfo>();

    #region 奖励请求及获取
    public RewardDisplayInfo GetRewardDisplayInfo(JsonData json) {
        return new RewardDisplayInfo(json);
    }

    /// <summary>
    /// 显示奖励(根据JsonData)
    /// </summary>
    /// <param name="json"></param>
    public void ShowRewardDirectly(JsonData json) {
        DisplayReward(GetRewardDisplayInfo(json));
    }

    public RewardDisplayInfo GetRewardDisplayInfo(pb.CommonRewardData data) {
        return new RewardDisplayInfo(data);
    }


    /// <summary>
    /// 显示奖励
    /// </summary>
    /// <param name="data"></param>
    public void ShowRewardDirectly(pb.CommonRewardData data) {
        DisplayReward(GetRewardDisplayInfo(data));
    }

    /// <summary>
    /// 为钻石奖励获取显示参数
    /// </summary>
    /// <param name="diamond"></param>
    /// <returns></returns>
    public RewardDisplayInfo GetDisplayParamsForDiamond(int diamond) {
        return new RewardDisplayInfo("diamond", diamond);
    }

    /// <summary>
    /// 为VIP奖励获取显示参数
    /// </summary>
    /// <param name="vipDays">VIP天数</param>
    /// <returns></returns>
    public RewardDisplayInfo GetDisplayParamsForVip(int vipDays) {
        return new RewardDisplayInfo("vip", vipDays);
    }

    /// <summary>
    /// 以增量方式同步属性
    /// </summary>
    /// <param name="incrementJson"></param>
    public void SyncPropertyByIncrement(JsonData incrementJson) {
        // Null or empty JSON is a no-op.
        if (incrementJson == null || incrementJson.Count <= 0) {
            return;
        }

        // Each key becomes its own one-property reward that is applied without animation, e.g.
        // {"diamond":5} gives RewardDisplayInfo("diamond", 5); a value GetInt cannot read falls
        // back to 0.
        foreach (string propertyName in incrementJson.Keys) {
            new RewardDisplayInfo(propertyName, JsonUtils.GetInt(incrementJson, propertyName, 0)).
                ModifyPropertyDirectly();
        }
    }

    /// <summary>
    /// 以真实值对属性进行同步
    /// </summary>
    /// <param name="realValueJson"></param>
    public void SyncPropertyByRealValue(JsonData realValueJson) {
        GetRewardDisplayInfo(realValueJson).ModifyPropertyDirectly();
    }
    #endregion


    #region 奖励显示管理
    /// <summary>
    /// 显示奖励动画
    /// </summary>
    /// <param name="displayParams"></param>
    public void DisplayReward(RewardDisplayInfo displayParams) {
        // Even with nothing to animate, the property changes are still applied so the values are
        // not lost.
        if (!displayParams.HasRewardToDisplay()) {
            UnityEngine.Debug.LogWarning("Reward display params has no reward to display !");
            displayParams.ModifyPropertyDirectly();
            return;
        }

        StartCoroutine(DisplayRewardCoroutine(displayParams));
    }

    private IEnumerator DisplayRewardCoroutine(RewardDisplayInfo displayParams) {
        // 属性先修改
        displayParams.ModifyProperty();

        // Properties were already changed above, so a delay only postpones the visual, not the
        // data update.
        if (displayParams.delay > 0) {
            yield return new WaitForSeconds(displayParams.delay);
        }

        // A window already hiding has handed out its queue (UIDisplayReward.HandleCloseClick): the reward opens it again.
        UIDisplayReward win = FindObjectOfType<UIDisplayReward>();
        // Queue only when the window is showing and is not known to be hiding; a missing window or
        // a missing Popup both count as visible, so the reward waits in the queue.
        if (IsDisplayingReward() && (win == null || win.GetComponent<Popup>()?.visible != false)) {
            _rewardDisplayQueue.Enqueue(displayParams);
        } else {
            StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIDisplayReward, null, displayParams));
        }
    }

    public RewardDisplayInfo GetNextRewardDisplayInfo() {
        if (_rewardDisplayQueue.Count > 0) {
            return _rewardDisplayQueue.Dequeue();
        }
        // Null signals an empty queue to the caller.
        return null;
    }

    public bool IsDisplayingReward() {
        return MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIDisplayReward);
    }

    public void OnDisplayComplete(RewardDisplayInfo rewardInfo) {
        // The puzzle part is skipped when UIPuzzle has no data loaded; the wheel skin check always
        // runs.
        if (UIPuzzle.Data != null) {
            UIPuzzle.Data.SetNewPuzzleMarkOfReward(rewardInfo.commonRewardData.GetRewardsByType("piece"));
        }

        MonoSingleton<WheelSkinMgr>.Instance.skinData.CheckGainNewSkin(rewardInfo.commonRewardData.GetRewardsByType("wheelSkin"));
    }
    #endregion

    #region 推送奖励
    /// <summary>
    /// 显示推送奖励
    /// </summary>
    /// <param name="info"></param>
    public void ShowPushReward(PushRewardInfo info) {
        RewardDetailData detailData = info.Reward;

        // A reward with the same fly destination, property key and sub key as a still-queued entry
        // is added to that entry instead of producing a second popup.
        foreach (PushRewardInfo queueInfo in _pushRewardQueue) {
            if (info.FlyDestination == queueInfo.FlyDestination &&
                queueInfo.Reward.propertyKey.Equals(detailData.propertyKey) &&
                queueInfo.Reward.subKey == detailData.subKey) {
                queueInfo.Reward.Merge(detailData);
                return;
            }
        }

        // The task dequeues whatever is at the head, not necessarily this info, so the queue stays
        // consistent only because each enqueue is paired with exactly one task.
        info.task = new GameTask(() => {
            PushRewardInfo pushReward = _pushRewardQueue.Dequeue();
            StartCoroutine(UIGainPushReward.Show(pushReward, null));
        }, 1, PushRewardShowPredicate);

        _pushRewardQueue.Enqueue(info);
        info.task.Invoke();
    }

    /// <summary>
    /// Push popups are held back during a guide, when the camera is not in Play, when content is
    /// disabled, or while the wheel auto-plays.
    /// </summary>
    private bool PushRewardShowPredicate() {
        return !GuideMgr.Instance.IsGuideing &&
               Global.Camera.Status == CameraStatus.Play &&
               GameStateMgr.Instance.ContentEnabled && !WheelButton.Instance.IsAutoPlay;
    }
    #endregion
}
