/*
 * Confirmation window for union group notices. The sure button sends a bind-notice request for the
 * current user, and only the request's callback shows a tip, sends the union group chat message
 * and closes. The close button just closes.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UIUnionGroupMessagePanel : UIWin
{
    [SerializeField]
    private Button _closeBtn;

    [SerializeField]
    private Button _sureBtn;


    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(OnCloseClickCallBack);
        _sureBtn.onClick.AddListener(OnSureClickCallBack);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
    }

    private void OnSureClickCallBack()
    {
        UnionRequest.UnionBindNoticeRequest(Global.userData.uid, OnBindNoticeCallBack);
    }

    private void OnBindNoticeCallBack(JsonData json)
    {
        TopTip.Show(Language.GetText("UI.quietMessage.tips", true));
        CSharpSingleton<AdditionalChatMgr>.Instance.SendUnionGroup(MyChatMgr.RoomType.Union);
        Close();
    }

    private void OnCloseClickCallBack()
    {
        Close(null);
    }
}
