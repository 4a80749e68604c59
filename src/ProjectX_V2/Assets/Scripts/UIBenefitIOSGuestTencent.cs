/*
 * Window whose close button calls the base Close; the listener is added on awake and removed when
 * the window is destroyed.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class UIBenefitIOSGuestTencent : UIWin
{
	[SerializeField]
	private UnityEngine.UI.Button _buttonClose;

	protected override void OnAwake()
	{
		base.OnAwake();
		_buttonClose.onClick.AddListener(Close);
	}

	protected override void OnWinDestroy()
	{
		base.OnWinDestroy();
		_buttonClose.onClick.RemoveListener(Close);
	}
}
