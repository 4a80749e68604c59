/*
 * Activity button whose icon and click action depend on Global.loginType.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrivilegeActBtn : ActButtonBase
{
	public override void SetBtnContent()
	{
		base.SetBtnContent();
		// For example, id 5 with login type 3 gives the key 5_3.
		string key = string.Format("{0}_{1}", this.actData.id, Global.loginType);
		this.SetActivityIcon(key);
	}

	public override IEnumerator HandleActBtnClick()
	{
		// Other login types open no window.
		switch (Global.loginType)
		{
		case 3:
			yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIQQBenefitSelector, null, base.transform);
			break;
		case 4:
			yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIBenefitWC, null, null);
			break;
		case 10:
			yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIBenefitIOSGuestTencent, null, null);
			break;
		}
		yield break;
	}
}
