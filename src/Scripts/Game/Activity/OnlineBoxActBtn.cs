/*
 * Activity button for an online box. A click claims the reward when the notice flag is set and
 * otherwise shows a tip. Each remain-time tick does one of three things: it refreshes expired
 * activity data, shows the box countdown, or, once the countdown reaches zero with no notice
 * pending, asks the manager to refresh the box entry and brings back the name label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnlineBoxActBtn : ActButtonBase
{
    private ActDataOnlineBox _activityData;

    
    public override IEnumerator HandleActBtnClick() 
    {
        if (!actData.IsNotice)
        {
            TopTip.Show(Language.GetText("UI.OnlineBox.tips", true), 2);
        }
        else
        {
            // Notice is cleared before the reward coroutine is awaited, so the flag is already off
            // while the claim runs.
            actData.IsNotice = false;
            if (_activityData == null)
            {
                _activityData = (ActDataOnlineBox) actData;
            }
            yield return _activityData.GetReward();
        }
    }

    public override void SetBtnContent()
    {
        base.SetBtnContent();
        _activityData = (ActDataOnlineBox) actData;
    }
    
    protected override void SetRemainTime()
    {
        // Expiry is checked first. Clearing showRemainSecond before the refresh means this branch
        // runs only once for each expiry.
        if (actData.showRemainSecond && actData.ActivityRemainSecond <= 0)
        {
            actData.showRemainSecond = false;
            ActivityCenterMgr.Instance.RefreshActData(actData.id, false, false, true);
            return;
        }

        // The countdown is skipped until SetBtnContent or a click has cached the typed data.
        if (_activityData == null)
            return;
        if (_activityData.BoxDownTime <= 0)
        {
            if (!actData.IsNotice)
            {
                ActivityCenterMgr.Instance.RefreshActData("box", true, false, false);
                actBtnText.gameObject.SetActive(true);
                actBtnText.text = Language.GetText("ActivityName.Name." + actData.id, true);
                timeText.text = string.Empty;
            }
        }
        else
        {
            timeText.text = Utils.SecondToHMS(_activityData.BoxDownTime);
            actBtnText.text = string.Empty;
            actBtnText.gameObject.SetActive(false);
            // The red point stays hidden while the box is still counting down.
            redPointGo.SetActive(false);
        }
    }
}
