/*
 * Menu entry of type Invite, hidden during App Store verification, whose notice is tied to the
 * "dailyInvite" daily flag.
 */
using System;
using System.Collections;

public class MenuInviteData : MenuFunctionData
{
    public MenuInviteData(bool isUpper) : base(isUpper)
    {
        Type = FunctionType.Invite;
    }

    public override bool IsShow()
    {
        return !Global.IsAppStoreVerify;
    }

    public override bool SetupNotice(Action<MenuFunctionNoticeInfo> handler)
    {
        bool showNotice = CSharpSingleton<DailyFlag>.Instance.IsFresh("dailyInvite");
        // Uses the default count of 1, so a fresh flag shows a badge of 1.
        handler(new MenuFunctionNoticeInfo(showNotice));
        return showNotice;
    }

    public override IEnumerator OnClick()
    {
        yield return null;
        CSharpSingleton<PlatformSocialMgr>.Instance.OpenInviteUI();
		// The flag is deleted only after the invite UI has been opened, so the notice state
		// depends on the player clicking.
		CSharpSingleton<DailyFlag>.Instance.DeleteFlag("dailyInvite");
    }
}
