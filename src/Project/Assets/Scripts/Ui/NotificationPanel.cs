/*
 * Prompt window for push notifications. Close only closes it; confirm starts the push-permission
 * flow, then closes.
 */
using Deploy;
using UnityEngine;
using UnityEngine.UI;

public class NotificationPanel : UIWin
{
	[SerializeField] Button _closeBtn;
	[SerializeField] Button _confirmBtn;

	protected override void OnAwake()
	{
		base.OnAwake();
		_closeBtn.onClick.AddListener(() => Close());
		_confirmBtn.onClick.AddListener(OnConfirmClickCallBack);
	}

	void OnConfirmClickCallBack()
	{
		NotificationContext.Instance.OpenPushAuthUI();
		Close();
	}
}
