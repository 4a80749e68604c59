/*
 * Menu entry of type MessageCenter that badges the total of system rewards and mails that can be
 * handled, and whose click shows the message center.
 */
using System;
using System.Collections;


public class MenuMessageCenterData : MenuFunctionData
{
	public MenuMessageCenterData(bool isUpper) : base(isUpper)
    {
        Type = FunctionType.MessageCenter;
	}

    public override bool SetupNotice(Action<MenuFunctionNoticeInfo> handler)
    {
        int count = MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount
                    + MonoSingleton<MessageCenterMgr>.Instance.canHandleMailCount;
        bool show = count > 0;

        // Caps the badge text at two digits: 12 rewards plus 90 mails gives 102, shown as "99+",
        // while a total of 99 shows as "99".
        handler(new MenuFunctionNoticeInfo(show, count <= 99 ? count.ToString() : "99+"));
        return show;
    }

    public override IEnumerator OnClick()
    {
        yield return MonoSingleton<MessageCenterMgr>.Instance.ShowByClick(true);
    }
}
