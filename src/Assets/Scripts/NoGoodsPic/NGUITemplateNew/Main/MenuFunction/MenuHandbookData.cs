/*
 * Menu entry of type Handbook that opens the handbook window and badges the count HandbookMgr
 * reports in CanLightenNum.
 */
using System;
using System.Collections;


public class MenuHandbookData : MenuFunctionData
{
	public MenuHandbookData(bool isUpper) : base(isUpper)
    {
        Type = FunctionType.Handbook;
	}

    public override bool SetupNotice(Action<MenuFunctionNoticeInfo> handler)
    {
        var num = HandbookMgr.Instance.CanLightenNum;

        // Unlike the build entry, this count is not clamped, but a negative value still hides the
        // notice.
        bool show = num > 0;

        handler(new MenuFunctionNoticeInfo(show, num));
        return show;
	}

    public override IEnumerator OnClick()
    {
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIHandbook);
    }
}
