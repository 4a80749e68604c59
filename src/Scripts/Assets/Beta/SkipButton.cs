/*
 * Slides a skip-guide button in from the right while the current novice guide step allows
 * skipping, and slides it back out otherwise. Update re-checks the conditions every frame while
 * the game is playing. It destroys this object once skipping is disabled, or once the guide is
 * over and the button is inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SkipButton: MonoBehaviour
{
	public RectTransform button;

	public Button SkipBtn;

	bool visible = false;
	
	Vector2 showPositon;
	Vector2 hidePosition;
	int[] forbiddenSteps = new int[] { 10, 13, 18 };
	
	void Awake()
	{
		SkipBtn = this.button.gameObject.GetComponent<Button>();
	}
	
	void Start()
	{
		button.gameObject.SetActive(false);
		
		showPositon = button.anchoredPosition;
		// The hidden position is one button width to the right of the designed position.
		hidePosition = new Vector2(showPositon.x+button.sizeDelta.x, showPositon.y);
		
		button.anchoredPosition = hidePosition;
	}
	
	void Update () {
		
		if (Global.gameStatus == GameStatus.Playing) {
			
			if (GuideMgr.Instance.SkipGuideEnabled == true) {
				
				if (Global.userData.IsOnNoviceGuide || this.button.gameObject.activeSelf) {
					
					// Shown only in the camera's Play status on guide steps 2 to 18; on steps 10,
					// 13 and 18 it is also hidden while the wheel is playing.
					if (Global.Camera.Status == CameraStatus.Play && Global.userData.Guide > 1 && Global.userData.Guide < 19
						&& (System.Array.IndexOf(forbiddenSteps, Global.userData.Guide) < 0 || !Wheel.Instance.IsPlaying)) {
						
						if (!visible) {
							
							visible = true;
							
							button.gameObject.SetActive(true);
							
							DOTween.Kill(button);
							button.DOAnchorPos(showPositon, Config.MainUITweenDuration);
						}
					}
					else {
						
						if (visible) {
							
							visible = false;
							
							// Kept active during the slide out; OnHideComplete deactivates it when
							// the tween ends.
							button.gameObject.SetActive(true);
							
							DOTween.Kill(button);
							button.DOAnchorPos(hidePosition, Config.MainUITweenDuration).OnComplete(OnHideComplete);
						}
					}
				}
				else {
					
					Destroy(this.gameObject);
				}
			}
			else {
				
				Destroy(this.gameObject);
			}
		}
	}
	
	void OnHideComplete()
	{
		button.gameObject.SetActive(false);
	}
}
