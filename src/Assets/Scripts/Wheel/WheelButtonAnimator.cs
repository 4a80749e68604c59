/*
 * Moves and animates the wheel button's container in response to camera status changes and
 * super-wheel events from EventCenter. Awake takes the container's starting local position as the
 * shown position and derives the hidden and seabed positions from it. OnEnable subscribes four
 * handlers and immediately applies the current camera status; OnDisable removes the same four.
 * Camera transitions set Animator triggers and the Visible bool, or run DOTween moves for seabed
 * trips. Super-wheel events go to SetButtonActive.
 */
using UnityEngine;
using DG.Tweening;

public class WheelButtonAnimator : MonoBehaviour {

	public Transform container;

	Animator animator;

	Vector3 showPosition;
	Vector3 hidePostion;
    Vector3 seabedPosition;

	void Awake() {
		animator = GetComponent<Animator>();
		showPosition = container.localPosition;    
		// The hidden position is 5 units straight below the shown one.
		hidePostion = showPosition - Vector3.up * 5;
        // Example: a shown position of (0, 0, 0) gives a seabed position of (0, -7.3, -3.36).
        seabedPosition = showPosition + new Vector3(0, -7.3f, -3.36f);
    }

	void OnEnable() {		
		// Returning early here skips subscribing, so the button gets no events until it is enabled
		// again.
		if (Global.Camera == null) {
			return;
		}
		if (animator == null) {
			Debug.Log("Animator is null");
			return;
		}
		EventCenter.AddListener("CameraStatus", OnCameraChange);
		EventCenter.AddListener("TweenWheelButton", SetButtonActive);
		EventCenter.AddListener("WheelAniStatusChangeForSuperWheel", OnChangeWheelStatusForSuperWheel);
		EventCenter.AddListener ("SuperWheelAniStatusChange", OnSuperWheelAniStatusChange);
		// Applying the current status right away makes the button match a camera that is already
		// mid-state.
		OnCameraChange ((CameraStatus)Global.Camera.Status);
	}

	void OnDisable() {
		EventCenter.RemoveListener("CameraStatus", OnCameraChange);
		EventCenter.RemoveListener("TweenWheelButton", SetButtonActive);
		EventCenter.RemoveListener("WheelAniStatusChangeForSuperWheel", OnChangeWheelStatusForSuperWheel);
		EventCenter.RemoveListener ("SuperWheelAniStatusChange", OnSuperWheelAniStatusChange);
	}

	void OnCameraChange(object args) {
		// Events deliver the status boxed, so it is unboxed to int before converting to
		// CameraStatus.
		CameraStatus status = (CameraStatus)(int)args;
		switch (status) {
		case CameraStatus.ToIsland:
			if (Global.Camera.PreviousStatus == CameraStatus.Play) {
                animator.enabled = true;
                animator.SetTrigger(StringToIDHelper.Instance.GetStateID("Show"));
                animator.SetBool(StringToIDHelper.Instance.GetStateID("Visible"), false);
			}
			break;

		case CameraStatus.ToPlay:
            animator.enabled = true;
            // Coming back from the island, the button fires the Hide trigger. From anywhere else
            // it shows, and Sky and Seabed also restore the container position.
            if (Global.Camera.PreviousStatus == CameraStatus.Island) {
                animator.SetTrigger(StringToIDHelper.Instance.GetStateID("Hide"));
                animator.SetBool(StringToIDHelper.Instance.GetStateID("Visible"), true);
            } else {
                animator.SetBool(StringToIDHelper.Instance.GetStateID("Visible"), true);
                animator.SetTrigger(StringToIDHelper.Instance.GetStateID("Show"));
                if (Global.Camera.PreviousStatus == CameraStatus.Sky) {
                    SetButtonActive(true);
                } else if (Global.Camera.PreviousStatus == CameraStatus.Seabed) {
                    // DOKill stops any move still running on the container, such as the seabed
                    // slide, so two tweens do not fight.
                    container.DOKill();
                    container.DOLocalMove(showPosition, 1f).SetEase(Ease.InQuint);
                }
            }
			break;

		case CameraStatus.ToSeabed:
            container.DOKill();
            container.DOLocalMove(seabedPosition, 0.9f).SetEase(Ease.InSine);
			break;

		case CameraStatus.Play:
            // A direct switch to Play shows the button here, since the ToPlay case has already
            // shown it.
            if (Global.Camera.PreviousStatus != CameraStatus.ToPlay) {
                animator.enabled = true;
                animator.SetBool(StringToIDHelper.Instance.GetStateID("Visible"), true);
                animator.SetTrigger(StringToIDHelper.Instance.GetStateID("Show"));
            }
			break;

		default:
			// Any other status freezes the button by disabling the animator.
			animator.enabled = false;
			break;
		}
	}

	void SetButtonActive(object args) {
        bool status = (bool)args;
        // The container first jumps to the opposite end, so every call plays the full 0.5 second
        // slide. Example: true snaps it down to hidePostion, then it rises to showPosition.
        container.localPosition = status ? hidePostion : showPosition;
        container.DOKill();
        container.DOLocalMove(status ? showPosition : hidePostion, 0.5f);
	}

	void OnChangeWheelStatusForSuperWheel (object type) {
		WheelAnimator.WheelAniTypeForSuperWheel aniType = (WheelAnimator.WheelAniTypeForSuperWheel)(int)type;
		// Other animation types leave the button untouched.
		switch (aniType) {
		case WheelAnimator.WheelAniTypeForSuperWheel.Show:
			SetButtonActive (true);
			break;
		case WheelAnimator.WheelAniTypeForSuperWheel.Hide:
			SetButtonActive (false);
			break;
		}
	}

	void OnSuperWheelAniStatusChange (object status) {
		SuperWheelAniStatus aniStatus = (SuperWheelAniStatus)(int)status;
		switch (aniStatus) {
		case SuperWheelAniStatus.ShowFinish:
			SetButtonActive (true);
			break;
		case SuperWheelAniStatus.HideEvnt:
			SetButtonActive (false);
			break;
		}
	}

}
