/*
 * Animates the wheel in and out. Camera transitions between play and island fire Animator
 * triggers, and super-wheel events drive DOTween moves between a visible position and one 200
 * units to the left. In the Hide sequence, the super wheel is shrunk to zero and a coroutine
 * rebroadcasts HideUI at 1 s and HideButton at 2 s. It then signals the super wheel to show and
 * restores its scale. Meanwhile the wheel nudges left and snaps to the hidden position. Listeners
 * exist only while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class WheelAnimator : MonoBehaviour {
    public enum WheelAniTypeForSuperWheel {
        Hide,
        HideButton,
        HideUI,
        HideImmediate,
        Show
    }

    [SerializeField]
    private Animator animator;

    public Transform wheel;
    public Transform superWheel;

    private Vector3 showPos;
    private Vector3 hidePos;

    void Awake() {
        showPos = wheel.localPosition;
        // Both positions are fixed at Awake from the initial local position; for example, (0,0,0)
        // gives a hidden position of (-200,0,0).
        hidePos = showPos + Vector3.left * 200;
    }

    void OnEnable() {
        if (Global.Camera == null) {
            return;
        }
        if (null == animator) {
            Debug.Log("Animator is null");
            return;
        }

        EventCenter.AddListener("CameraStatus", OnCameraChange);
        EventCenter.AddListener("WheelAniStatusChangeForSuperWheel", ChangeSuperWheelAniStatus);
        // Applies the current camera status at once so the animator matches it without waiting for
        // the next event.
        OnCameraChange(Global.Camera.Status);
    }

    void OnDisable() {
        EventCenter.RemoveListener("CameraStatus", OnCameraChange);
        EventCenter.RemoveListener("WheelAniStatusChangeForSuperWheel", ChangeSuperWheelAniStatus);
    }

    private void OnCameraChange(object args) {
        CameraStatus status = (CameraStatus)(int)args;
        switch (status) {
            // The Hide and Show triggers fire only when coming from the matching steady state. Any
            // other route into ToIsland or ToPlay leaves the animator untouched.
            case CameraStatus.ToIsland:
                if (Global.Camera.PreviousStatus == CameraStatus.Play) {
                    animator.enabled = true;
                    animator.SetTrigger(StringToIDHelper.Instance.GetStateID("Hide"));
                    animator.SetBool(StringToIDHelper.Instance.GetStateID("Visible"), false);
                }
                break;
            case CameraStatus.ToPlay:
                if (Global.Camera.PreviousStatus == CameraStatus.Island || Global.Camera.PreviousStatus == CameraStatus.NewIsland) {
                    animator.enabled = true;
                    animator.SetTrigger(StringToIDHelper.Instance.GetStateID("Show"));
                    animator.SetBool(StringToIDHelper.Instance.GetStateID("Visible"), true);
                }
                break;
            case CameraStatus.Play:
                // In steady states the Animator is switched off, so it stops updating the wheel
                // until the next transition re-enables it.
                animator.enabled = false;
                break;
            case CameraStatus.Island:
                animator.enabled = false;
                break;
            default:
                animator.enabled = false;
                break;
        }
    }

    void ChangeSuperWheelAniStatus(object type) {
        // HideUI and HideButton have no case here, so this method's own rebroadcasts from
        // ShowSuperWheel do nothing on the wheel.
        WheelAniTypeForSuperWheel Type = (WheelAniTypeForSuperWheel)(int)type;
        switch (Type) {
            case WheelAniTypeForSuperWheel.Hide:
                // The scale is captured before zeroing so that the coroutine can restore it after
                // the delays.
                Vector3 mScale = superWheel.localScale;
                superWheel.localScale = Vector3.zero;
                // Resets to the visible spot first so the tween starts from showPos even if an
                // earlier hide left the wheel at hidePos.
                wheel.localPosition = showPos;

                StartCoroutine(ShowSuperWheel(mScale));

                // After 1.5 s the wheel backs 5 units left over 0.6 s with an InBack ease, then
                // jumps the rest of the way out of view.
                var tweener = wheel.DOLocalMove(showPos + Vector3.left * 5f, 0.6f)
                .SetEase(Ease.InBack)
                .SetDelay(1.5f)
                .OnComplete(() => {
                    wheel.localPosition = hidePos;
                });
                break;
            case WheelAniTypeForSuperWheel.HideImmediate:
                wheel.localPosition = hidePos;
                break;
            case WheelAniTypeForSuperWheel.Show:
                // Starts 5 units left of the visible spot and eases back with an OutBack
                // overshoot.
                wheel.localPosition = showPos + Vector3.left * 5f;
                wheel.DOLocalMove(showPos, 0.6f)
                .SetEase(Ease.OutBack);
                break;
        }
    }

    IEnumerator ShowSuperWheel(Vector3 mScale) {
        yield return new WaitForSeconds(1f);
        EventCenter.Invoke("WheelAniStatusChangeForSuperWheel", WheelAniTypeForSuperWheel.HideUI);
        yield return new WaitForSeconds(1f);
        EventCenter.Invoke("WheelAniStatusChangeForSuperWheel", WheelAniTypeForSuperWheel.HideButton);
        yield return new WaitForSeconds(0.3f);
        // Total delay before the super wheel shows is about 2.3 s plus the rest of the current
        // frame.
        yield return new WaitForEndOfFrame();
        EventCenter.Invoke("SuperWheelAniStatusChange", SuperWheelAniStatus.Show);
        superWheel.localScale = mScale;
    }
}
