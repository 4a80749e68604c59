/*
 * Fades this object in or out through its canvas group, and deactivates the object only after a
 * fade-out completes. Hide kills running fades first; Show does not.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WheelMask: MonoBehaviour
{
	public CanvasGroup canvasGroup;

	public static float duration = 0.5f;
	
	void Awake()
	{
		canvasGroup.alpha = 0;
	}
	
	public void Show(bool animation)
	{
		gameObject.SetActive (true);

		if (animation) {

			canvasGroup.DOFade(1, duration);
		}
		else {

			canvasGroup.alpha = 1;
		}
	}

	public void Hide(bool animation)
	{
		DOTween.Kill(canvasGroup);

		if (animation) {

			canvasGroup.DOFade(0, duration).OnComplete(OnHideComplete);
		}
		else {

			canvasGroup.alpha = 0;

			OnHideComplete();
		}
	}

	void OnHideComplete()
	{
		gameObject.SetActive (false);
	}
}
