/*
 * Menu entry of type Setting that opens the settings panel; its notice mirrors the feedback
 * notice, but only in the international version.
 */
using System;
using System.Collections;


public class MenuSettingData : MenuFunctionData
{
	public MenuSettingData(bool isUpper) : base(isUpper)
    {
        Type = FunctionType.Setting;
	}
    
    public override bool SetupNotice(Action<MenuFunctionNoticeInfo> handler)
    {
        // In every other version the notice stays hidden.
        bool show = false;

        if (Global.IsInternationalVersion)
        {
            show = FeedbackPanel.FeedbackNoticeVisible;
        }

        handler(new MenuFunctionNoticeInfo(show));
        return show;
    }

    public override IEnumerator OnClick()
    {
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.SettingsPanel);
    }
}
