/*
 * Shows one guide panel at a time among this object's children, with a single guide dialog moved
 * under whichever panel is shown. Show hides every child, activates the given panel, reparents and
 * fills the dialog, and makes the canvas group fully visible at once. Hide either fades it out or
 * clears it immediately, and then deactivates all children. Both first kill running tweens on the
 * canvas group, so an older fade-out cannot hide a newly shown panel.
 */
using UnityEngine;
using DG.Tweening;

public class PetGuideTexts: MonoBehaviour {

	public GameObject rewardPet;
	public GameObject getNewPet;
	public GameObject skillInfo;
	public GameObject toUIPet;
	public GameObject introMana;
	public GameObject feed;
	public GameObject levelUp;
	public GameObject DiaObj;
	private GuideDialog Dialog;
	public CanvasGroup canvasGroup;
	private GameObject currentObj;
	
	public static float duration = 0.5f;
	
	private void Awake() {
		canvasGroup.alpha = 0;
		HideAll ();
		// The dialog is created once from the DiaObj prefab and reused by every Show.
		Dialog = Instantiate<GameObject> (DiaObj).GetComponent<GuideDialog>();
	}
	public void Show(GameObject go, bool animation, float delay = 0f, string dialogText = "") {
		
		DOTween.Kill (canvasGroup);
		
		HideAll ();
		
		go.SetActive(true);
		currentObj = go;
		
		Dialog.SetParent (go.transform, false);
		Dialog.SetDialogText (dialogText);
		
		StartCoroutine(Dialog.ShowNoHide(string.Empty, false, 5.5f, 0));
		
		canvasGroup.alpha = 1;
	}
	
	public void Hide(bool animation, float delay = 0f) {
		
		DOTween.Kill (canvasGroup);
		
		if(currentObj!=null)
		{
			Dialog.Hide();
			currentObj = null;
		}
		
		if (animation) {
			
			// Children stay active during the fade and are deactivated by HideAll only when it
			// completes.
			canvasGroup.DOFade(0, duration).SetDelay(delay).OnComplete(HideAll);
		}
		else {
			
			canvasGroup.alpha = 0;
			
			HideAll();
		}
	}
	
	private void HideAll() {
		
		for (int i=0; i<transform.childCount; i++) {
			
			Transform tran = transform.GetChild(i);
			
			tran.gameObject.SetActive(false);
		}
		
		currentObj = null;
	}
}
