/*
 * Menu entry of type Community, shown only when the mini-logic manager allows it, whose click
 * opens one of two windows depending on the login type.
 */
using System;
using System.Collections;


public class MenuCommunityData : MenuFunctionData
{
	public MenuCommunityData(bool isUpper) : base(isUpper)
    {
        Type = FunctionType.Community;
	}

    public override bool IsShow()
    {
        return MonoSingleton<GameGeneralMiniLogicMgr>.Instance.IsShowCommunityOnMenu;
    }

    public override IEnumerator OnClick()
    {
        // Login type 10 opens the guest account binding window instead of the community window.
        if (Global.loginType == 10)
        {
            yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestAccountBinding);
        }
        else
        {
            yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UICommunity);
        }
    }    
}
