/*
 * Selector popup that scales up next to a given Transform and closes on either choice. The extra
 * choice then opens the UIBenefitQQ window.
 */
using System.Runtime.CompilerServices;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIBenefitQQSelector : UIWin
{
	[SerializeField]
	private RectTransform _trans;

	protected override void OnOpen(object openParams)
	{
		base.OnOpen(openParams);
		// openParams must be a Transform; anything else makes the cast null and this line throw.
		_trans.position = (openParams as Transform).position;
		_trans.anchoredPosition -= new Vector2(20f, 0f);
		_trans.localScale = Vector3.zero;
		_trans.DOScale(Vector3.one * 1.5f, 0.45f).SetEase(Ease.OutBack);
	}

	public void OnPowerClick()
	{
		Close();
	}

	public void OnExtraClick()
	{
		Close();
		CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIBenefitQQ, null, null));
	}
}
