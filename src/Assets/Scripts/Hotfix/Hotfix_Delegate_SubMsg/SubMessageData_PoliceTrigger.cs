/*
 * Supplies one message-center entry: its icon comes from the shared pet-and-prop icon atlas under
 * the police confirm type, and its text comes from the "UI.msg.SubMsg.police" localization key.
 * Each member first checks its static XLua delegate and, when that delegate is assigned, forwards
 * to it instead of running its own body.
 */
using XLua;
using UnityEngine;
using UnityEngine.UI;

public class SubMessageData_PoliceTrigger : SubMessageData
{
    static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
    static XLua.__Gen_Hotfix_Delegate392 __Hitfix0_get_IconSprite;
    static XLua.__Gen_Hotfix_Delegate21 __Hitfix0_get_MsgContent;
    public SubMessageData_PoliceTrigger(pb.MessageCenterMessageItemSubMessage message)
    {
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this, message);
        }
    }
    public override UnityEngine.Sprite IconSprite
    {
        get
        {
            if (__Hitfix0_get_IconSprite != null)
            {
                return __Hitfix0_get_IconSprite(this);
            }
            return Global.assets.petAndPropIcon.GetSprite(ConfirmMsgType.police);
        }
    }
    public override string MsgContent
    {
        get
        {
            if (__Hitfix0_get_MsgContent != null)
            {
                return __Hitfix0_get_MsgContent(this);
            }
            return Language.GetText("UI.msg.SubMsg.police",true);
        }
    }
}
