/*
 * Runs the super wheel's animator-driven show and hide timing. Awake attaches an event at the end
 * of the "Show" clip that calls AnimationClip_ShowFinish, which broadcasts ShowFinish. When a Hide
 * status arrives, it hides the main UI and waits for the current animation plus a per-wheel-type
 * delay, and for the camera and normal wheel to be idle. It then broadcasts HideEvnt, waits out
 * the next animator state and broadcasts HideFinish, with input disabled during that final wait.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XLua;

[Hotfix]
public class SuperWheelEventController : MonoBehaviour
{
    public Animator animator;

    readonly string animationName_show;
    readonly string showFinish_cb_functionName;

    readonly float delay_attackWheel_hide;
    readonly float delay_tiliWheel_hide;
    readonly float delay_moneyWheel_hide;

    public SuperWheelEventController()
    {
        animationName_show = "Show";
        showFinish_cb_functionName = "AnimationClip_ShowFinish";//// 注意：方法名要与函数名一致..

        // Extra seconds added to the hide wait for each wheel type; Delay picks one of them.
        delay_attackWheel_hide = 3;
        delay_tiliWheel_hide = 4;
        delay_moneyWheel_hide = 0.5f;
    }

    void Awake()
    {
        EventCenter.AddListener(EventName.SuperWheelAniStatusChange, SuperWheelStatusChange);

        AddSuperWheelAnimationEvnt();
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener(EventName.SuperWheelAniStatusChange, SuperWheelStatusChange);
    }

    void AddSuperWheelAnimationEvnt()
    {
        foreach (var clip in animator.runtimeAnimatorController.animationClips)
        {
            if (clip.name == animationName_show)
                AddEvnt(clip, showFinish_cb_functionName);
        }
    }

    /// <summary>
    /// 状态调整
    /// </summary>
    void SuperWheelStatusChange(object status)
    {
        switch ((SuperWheelAniStatus)(int)status)
        {
            case SuperWheelAniStatus.Hide:
                GameStateMgr.Instance.UIMainVisible.SetValue(false, GameStateChannel.SuperWheel);
                StartCoroutine(HideAni());
                break;
        }
    }
    /// <summary>
    /// clip添加事件
    /// </summary>
    void AddEvnt(AnimationClip clip, string functionName)
    {
        AnimationEvent evt = new AnimationEvent();
        // DontRequireReceiver means no error is raised if nothing on the animator's object has a
        // method with this name.
        evt.messageOptions = SendMessageOptions.DontRequireReceiver;
        evt.functionName = functionName;
        // Placing the event at the clip's length fires it when the clip reaches its end.
        evt.time = clip.length;
        clip.AddEvent(evt);
    }

    /// <summary>
    /// 隐藏大转盘流程
    /// </summary>
    IEnumerator HideAni()
    {
        // Waits one frame before reading the animator state length, so the length read belongs to
        // the state current after that frame.
        yield return null;
        var time = animator.GetCurrentAnimatorStateInfo(0).length;
        time += Delay();
        // Time spent waiting for the camera to be in Play and the normal wheel to stop counts
        // against the wait; e.g. a 1.5 s state plus attack's 3 s gives 4.5 s, and after a 2 s wait
        // 2.5 s remain, clamped at zero.
        while (!(Global.Camera.Status == CameraStatus.Play && !Wheel.Instance.IsPlaying))
        {
            time -= Time.deltaTime;
            yield return null;
        }
        time = Mathf.Max(0, time);
        GameStateUtils.DisableInputUntil(WaitForHide(time));
    }

    IEnumerator WaitForHide(float time)
    {
        yield return new WaitForSeconds(time);
        EventCenter.Invoke(EventName.SuperWheelAniStatusChange, SuperWheelAniStatus.HideEvnt);

        yield return null;
        // After HideEvnt the animator state is read again one frame later, and its length is
        // waited out before HideFinish.
        time = animator.GetCurrentAnimatorStateInfo(0).length;
        yield return new WaitForSeconds(time);
        AnimationClip_HideFinish();
    }

    private static Dictionary<string, int> _wheelTypeDelayIndex;

    /// <summary>
    /// Null or unmapped wheel types fall back to 2 seconds; the name-to-index table is static and
    /// built once on first use.
    /// </summary>
    float Delay()
    {
        var type = Global.wheelData.superWheelData.wheelType;
        if (type == null)
            return 2;

        if (_wheelTypeDelayIndex == null)
        {
            var dict = new Dictionary<string, int>();
            dict.Add("tili", 0);
            dict.Add("money", 1);
            dict.Add("attack", 2);

            _wheelTypeDelayIndex = dict;
        }

        int index;
        if (!_wheelTypeDelayIndex.TryGetValue(type, out index))
            return 2;

        switch (index)
        {
            case 0: return delay_tiliWheel_hide;
            case 1: return delay_moneyWheel_hide;
            case 2: return delay_attackWheel_hide;
            default: return 2;
        }
    }

    /// <summary>
    /// 大转盘显示动画播完回调
    /// </summary>
    public void AnimationClip_ShowFinish()
    {
        EventCenter.Invoke(EventName.SuperWheelAniStatusChange, SuperWheelAniStatus.ShowFinish);
    }   
    /// <summary>
    /// 大转盘隐藏转场动画播完回调
    /// </summary>
    public void AnimationClip_HideFinish()
    {
        EventCenter.Invoke(EventName.SuperWheelAniStatusChange, SuperWheelAniStatus.HideFinish);
    }

}
