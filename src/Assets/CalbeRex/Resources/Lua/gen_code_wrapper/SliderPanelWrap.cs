/*
 * Slides a panel up and down between its layout position and one panel height above it, using
 * DOTween animations. Awake records the height and the layout position, then parks the panel
 * above, so it starts hidden. Show and Hide are coroutines that run SetVisible, which tweens
 * position and vertical scale through the four setters. With autoActive set, the object is
 * switched on for the animation and afterwards left active only if it is visible.
 */
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

public class SliderPanel : MonoBehaviour {
	public bool autoActive;

	private float panelHeight;
	private Vector3 showPosition;
	[SerializeField]
	private RectTransform head;

	public bool visible { get; private set; }

	private RectTransform rectTransform {
		get {
			return transform as RectTransform;
		}
	}

	private void Awake() {
		// Runs before anything else moves the panel, so the stored position serves as the shown
		// spot.
		panelHeight = rectTransform.rect.height;
		showPosition = transform.localPosition;
		transform.localPosition = showPosition + Vector3.up * panelHeight;
	}

	public IEnumerator Show() {
		yield return SetVisible(true, true);
	}

	public IEnumerator Hide() {
		yield return SetVisible(false, true);
	}

	private IEnumerator SetVisible(bool visible, bool animation) {
		// A call for the current state ends at once, with no sound and no tween.
		if (this.visible == visible) {
			yield break;
		}
		this.visible = visible;
		// Used only by the path without animation.
		Vector2 position = this.visible ? showPosition : showPosition + Vector3.up * panelHeight;
		if (autoActive) {
			gameObject.SetActive(true);
		}
		if (animation) {
			AudioPlayer.Play(visible ? "PanelShow.mp3" : "PanelHide.mp3");
			float delay = 0.2f;
			float posDuration = 0.23f;
			float scaleDuration = 0.67f;
			Tween tween;
			if (visible) {
				// The position tween waits 0.2 s and then lasts 0.23 s; the scale tween starts at
				// once.
				tween = DOTween.To(new DOSetter<float>(ShowPosSetter), 0f, 1f, posDuration).SetEase(Ease.Linear).SetDelay(delay);
				DOTween.To(new DOSetter<float>(ShowScaleSetter), 0f, 1f, scaleDuration).SetEase(Ease.Linear);
			} else {
				tween = DOTween.To(new DOSetter<float>(HidePosSetter), 0f, 1f, posDuration).SetEase(Ease.Linear).SetDelay(delay);
				DOTween.To(new DOSetter<float>(HideScaleSetter), 0f, 1f, scaleDuration).SetEase(Ease.Linear);
			}
			// Resumes when the position tween ends, 0.43 s in, while the scale tween runs on to
			// 0.67 s.
			yield return tween.WaitForCompletion();
		} else {
			rectTransform.localPosition = position;
		}
		if (autoActive) {
			gameObject.SetActive(this.visible);
		}
	}

	private void ShowPosSetter(float value) {
		// A value of 0 is one height above and 1 is the shown spot; with a height of 100, a value
		// of 0.25 puts the panel 75 units up.
		transform.localPosition = showPosition + (1f - value) * Vector3.up * panelHeight;
	}

	private void ShowScaleSetter(float value) {
		transform.localScale = new Vector3(transform.localScale.x, CurveRecord.GetCurve("sliderPanelShow").Evaluate(value), transform.localScale.z);
		if (head != null) {
			// The head takes its y scale from its own curve but copies the panel's x and z scale.
			head.localScale = new Vector3(transform.localScale.x, CurveRecord.GetCurve("sliderHeadShow").Evaluate(value), transform.localScale.z);
		}
	}

	private void HidePosSetter(float value) {
		// The reverse of ShowPosSetter: a value of 0 is the shown spot and 1 is one height above.
		transform.localPosition = showPosition + value * Vector3.up * panelHeight;
	}

	private void HideScaleSetter(float value) {
		transform.localScale = new Vector3(transform.localScale.x, CurveRecord.GetCurve("sliderPanelHide").Evaluate(value), transform.localScale.z);
		if (head != null) {
			head.localScale = new Vector3(transform.localScale.x, CurveRecord.GetCurve("sliderHeadHide").Evaluate(value), transform.localScale.z);
		}
	}
}
