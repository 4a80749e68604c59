/*
 * Optional guide that points a finger at the carnival bomb entrance. IsPause suspends it while any
 * blocking condition holds. Unless the bomb attack guide is finished, it also schedules a task
 * that re-activates this guide once the camera is playing, the wheel is normal and content is
 * enabled.
 */
using System.Collections;
using XLua;
using UnityEngine;
using UnityEngine.Events;

public class CarnivalBombAttackEntranceGuide : OptionalGuideBase
{
    private bool _lastBusy = false;
    public CarnivalBombAttackEntranceGuide() : base(GuideID.CarnivalBombAttackEntranceGuide)
    {
    }

    protected override IEnumerator MainGuide()
    {
        yield return base.MainGuide();
        ShowFingerOutMaskSyn(GuideTargetID.CarnivalBombEntrance, string.Empty);
    }

    protected override bool IsPause()
    {
        if (BombEntrance.Instance == null || Global.Camera.Status != CameraStatus.Play
            || !Wheel.IsNormalWheel || GuideMgr.Instance.IsGuideFinish(GuideID.CarnivalBombAttackGuide)
            || UserPrefs.GetInt("BoomAttackGuide", 0) == 1 || !GameStateMgr.Instance.ContentEnabled)
        {
            // Rescheduling happens only while the attack guide is unfinished; once that guide is
            // finished, this one just stays paused.
            if (!GuideMgr.Instance.IsGuideFinish(GuideID.CarnivalBombAttackGuide))
            {
                int currentFrame = Time.frameCount;
                GameTask task = null;
                // The frame check needs more than three frames since scheduling: scheduled at
                // frame 100, the condition first holds at frame 104.
                task = new GameTask(new UnityAction(()=>
                {
                    task.Complete();
                    GuideMgr.Instance.ActiveGuide(GuideID.CarnivalBombAttackEntranceGuide);
                }), 1, () => Global.Camera.Status == CameraStatus.Play
                             && Wheel.IsNormalWheel && GameStateMgr.Instance.ContentEnabled && currentFrame < Time.frameCount - 3);
                task.Invoke();
                //这个if打印是为了排查如果发生大概率事件的条件缺失
                Debug.Log($"IsNormalWheel = {!Wheel.IsNormalWheel}/IsGuideFinish={GuideMgr.Instance.IsGuideFinish(GuideID.CarnivalBombAttackGuide)}/AttackGuidePrefKey={UserPrefs.GetInt("BoomAttackGuide", 0) == 1}/ContentEnabled = {!GameStateMgr.Instance.ContentEnabled}");
            }
            return true;    
        }
        if (!GameStateMgr.Instance.ContentEnabled)
        {
            _lastBusy = true;
        }
        else
        {
            if (_lastBusy)
            {
                ShowFingerOutMaskSyn(GuideTargetID.CarnivalBombEntrance, string.Empty);
            }
            _lastBusy = false;
        }
        return false;
    }
}
