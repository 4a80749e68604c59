/*
 * Drives the online box entry in the activity center. OnInit caches the activity data as
 * ActDataOnlineBox, and SetRemainTime uses it to show either the countdown or the red point.
 * ItemClick claims the reward once the box is flagged ready. The IsNotice flag links them:
 * SetRemainTime shows the red point while it is set, and ItemClick clears it before starting the
 * reward coroutine.
 */
using UnityEngine;

public class OnlineBoxActivityItem : ActivityItem {
    private ActDataOnlineBox _onlineBoxActData;

    /// <summary>
    /// OnInit方法
    /// </summary>
    public override void OnInit() {
        base.OnInit();
        // The cast throws if actData is not an ActDataOnlineBox, so this item must only be bound
        // to online box data.
        _onlineBoxActData = (ActDataOnlineBox)actData;
    }

    /// <summary>
    /// 物体点击事件
    /// </summary>
    public override void ItemClick() {
        if (!_onlineBoxActData.IsNotice) {
            TopTip.Show(Language.GetText("UI.OnlineBox.tips"), 2);
            return;
        }
        // Clearing the flag before the coroutine starts means a second click during the reward
        // request gets the tip instead of a second request.
        _onlineBoxActData.IsNotice = false;
        
        if (_onlineBoxActData == null) {
            _onlineBoxActData = (ActDataOnlineBox) actData;
        }
        
        StartCoroutine(_onlineBoxActData.GetReward());
    }

    /// <summary>
    /// 设置剩余时间
    /// </summary>
    protected override void SetRemainTime() {
        // 异常情况为空直接返回
        if (_onlineBoxActData == null) {
            return;
        }
        // 活動結束直接關閉
        if (_onlineBoxActData.ActivityRemainSecond <= 0) {
            MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData(_onlineBoxActData.id, false, false, true);
            gameObject.SetActive(false);
        } else {
            if (_onlineBoxActData.IsNotice) {
                timeArea.SetActive(false);
                redPointGo.SetActive(true);
                return;
            }

            // Once the countdown reaches zero, the timer is replaced by the red point and the
            // "box" entry is refreshed; this repeats on each call while IsNotice stays unset.
            if (_onlineBoxActData.BoxDownTime <= 0) {
                MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("box", true, false, false);
                timeText.text = string.Empty;
                timeArea.SetActive(false);
                redPointGo.SetActive(true);
            } else {
                timeText.text = string.Format(Language.GetText("ActivityItem.OnlineBoxTime"), Utils.SecondToHMS(_onlineBoxActData.BoxDownTime));
                timeArea.SetActive(true);
                redPointGo.SetActive(false);
            }
        }
    }
}
