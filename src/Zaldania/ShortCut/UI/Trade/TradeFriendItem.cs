/*
 * One trade row in the friends list. SetData fills the base row and adds the friend's source icon
 * and union display. Its two buttons open the trade system panel for that friend: one in send mode
 * and one in trade-start mode. Tencent guest accounts are stopped in both cases with a tip and the
 * account-binding window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TradeFriendItem : FriendsListItem
{
    [SerializeField]
    private GameObject _unionGo;

    [SerializeField]
    private Text _unionNameText;

    [SerializeField]
    private Image _unionFlagImg;

    [SerializeField]
    private FriendSrcIcon _friendSrcImg;

    [SerializeField]
    private Button _sendBtn;

    [SerializeField]
    private Button _tradeBtn;

    private IFriendData _friendItemData;

    private void Awake()
    {
        // The listeners are added once per instance in Awake, so calling SetData again on a reused
        // row does not stack handlers.
        _sendBtn.onClick.AddListener(ShowSendPanel);
        _tradeBtn.onClick.AddListener(ShowTradePanel);
    }

    public override void SetData(IFriendData itemData)
    {
        base.SetData(itemData);
        // The button handlers read this copy, while GetNickData reads the base class's _data.
        _friendItemData = itemData;
        _friendSrcImg.SetIcon(_friendItemData.FriendData);
        SetUnion(_unionGo, _unionNameText, _unionFlagImg);
    }

    protected override NickAndIconsUtil.NickInfo GetNickData()
    {
        NickAndIconsUtil.NickInfo result = new NickAndIconsUtil.NickInfo(_data.FriendData.name, 3);
        result.SetVipStatus(_data.FriendData.isVip, true, false);
        result.SetSex(_data.FriendData.sex);
        return result;
    }

    private void ShowSendPanel()
    {
        if (Global.isTencentGuest)
        {
            TopTip.Show(Language.GetText("iOSGuestTencent.CommonTips.CanNotExchange", true), 2f, null);
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestAccountBinding, null, null));
            return;
        }
        // Apart from the TradeType, this is the same as ShowTradePanel: zero values and
        // TradeSource.None.
        TradeInfo tradeInfo = new TradeInfo(0, _friendItemData.FriendData, TradeType.SendFriend, 0, TradeSource.None);
        MonoSingleton<TradeSystemMgr>.Instance.ShowTradePanel(tradeInfo);
    }

    private void ShowTradePanel()
    {
        if (Global.isTencentGuest)
        {
            TopTip.Show(Language.GetText("iOSGuestTencent.CommonTips.CanNotExchange", true), 2f, null);
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestAccountBinding, null, null));
            return;
        }
        TradeInfo tradeInfo = new TradeInfo(0, _friendItemData.FriendData, TradeType.TradeStart, 0, TradeSource.None);
        MonoSingleton<TradeSystemMgr>.Instance.ShowTradePanel(tradeInfo);
    }
}
