/*
 * Renders one message row, either a gift note or a trade notice, from an AngryBirdMsgItemData.
 * SetData stores the data and builds nickname info for both the local user and the friend. It then
 * branches on msgType: trade rows go through a switch on tradeType, and every other type goes to
 * the gift layout. Each branch decides whose head and nick are shown and which sub-panel is
 * active. It then sets the trade text size, the remaining-time label and the look button through
 * SetTradeDetail. The button's handler opens the trade panel from the same stored data.
 */
using UnityEngine;
using UnityEngine.UI;

public class AngryBirdMessageItem : MonoBehaviour
{
    [SerializeField] private GameObject _giftMsg;
    [SerializeField] private GameObject _tradeMsg;
    [SerializeField] private HeadImage head;
    [SerializeField] private NickAndIconsUtil _nick;
    [SerializeField] private Text _giftContent;
    [SerializeField] private Text _giftTime;
    [SerializeField] private Text _msgRemainTimeText;
    [SerializeField] private Text _tradeContent;
    [SerializeField] private Button _lookTradeBtn;

    /// <summary>
    /// 交易文案最大区域
    /// </summary>
    private Vector2 _msgDescTextMaxSize = new Vector2(360, 64);

    /// <summary>
    /// 交易文案最小区域
    /// </summary>
    private Vector2 _msgDescTextMinSize;
    private NickAndIconsUtil.NickInfo _selfNickInfo;
    private NickAndIconsUtil.NickInfo _friendNickInfo;

    /// <summary>
    /// Last data passed to SetData; OnLookTrade reads it later, so it must stay set while the
    /// button is visible.
    /// </summary>
    private AngryBirdMsgItemData _itemData;

    public UnityEngine.Events.UnityAction<int> onFriendCick;

    private void Awake()
    {
        _lookTradeBtn.onClick.AddListener(OnLookTrade);
        _msgDescTextMinSize = _tradeContent.rectTransform.sizeDelta;
    }

    public void SetData(AngryBirdMsgItemData itemData)
    {
        // A null item leaves whatever the row showed before unchanged.
        if (itemData == null)
        {
            return;
        }

        _itemData = itemData;
        // Both nick infos are rebuilt on every call because the row shows either side depending on
        // message and trade type.
        InitNickInfo();
        SetItemContent();
    }

    private void InitNickInfo()
    {
        _selfNickInfo = new NickAndIconsUtil.NickInfo(Global.userData.nick, 4);
        _selfNickInfo.SetVipStatus(Global.userData.Vip.Status);
        _selfNickInfo.SetSex(MyChatMgr.Instance.Sex);

        _friendNickInfo = new NickAndIconsUtil.NickInfo(_itemData.friendData.name, 4);
        _friendNickInfo.SetVipStatus(_itemData.friendData.isVip);
        _friendNickInfo.SetSex(_itemData.friendData.sex);
    }

    private void SetItemContent()
    {
        // Only Trade uses the trade layout; Send and every other type fall through to the gift
        // layout.
        if (_itemData.msgType == AngryBirdMsgType.Trade)
        {
            SetTradeContent();
        }
        else
        {
            SetSendContent();
        }
    }

    private void SetNickInfo(NickAndIconsUtil.NickInfo nickInfo, string headUrl)
    {
        head.SetHead(headUrl);
        _nick.Init(nickInfo);
    }

    private void SetSendContent()
    {
        // Send shows the local user as author; any other non-trade type is attributed to the
        // friend.
        if (_itemData.msgType == AngryBirdMsgType.Send)
        {
            SetNickInfo(_selfNickInfo, Global.userData.headUrl);
        }
        else
        {
            SetNickInfo(_friendNickInfo, _itemData.friendData.headUrl);
        }

        _giftTime.text = _itemData.giftTime;
        _giftContent.text = _itemData.giftContent;
        _giftMsg.SetActive(true);
        _tradeMsg.SetActive(false);
        // The remaining-time label is hidden here because it may still be visible from an earlier
        // pending trade shown in this row.
        _msgRemainTimeText.gameObject.SetActive(false);
    }


    private void SetTradeContent()
    {
        _giftMsg.SetActive(false);
        _tradeMsg.SetActive(true);
        // Only the two pending states, TradeSend and TradeRecv, keep the small text area, a
        // remaining time and the look button; the finished states use the large area with neither.
        switch (_itemData.tradeType)
        {
            case TradeType.TradeSend:
                SetNickInfo(_selfNickInfo, Global.userData.headUrl);
                SetTradeDetail(Language.GetText("AngryBirdMsg.Trade.send"), false, _itemData.msgRemainShowTime, true);
                break;
            case TradeType.TradeRecv:
                SetNickInfo(_friendNickInfo, _itemData.friendData.headUrl);
                SetTradeDetail(Language.GetText("AngryBirdMsg.Trade.recv"), false, _itemData.msgRemainShowTime, true);
                break;
            case TradeType.TradeSucc:
                SetNickInfo(_selfNickInfo, Global.userData.headUrl);
                var succMsg = string.Format(Language.GetText("AngryBirdMsg.Trade.succ"), _itemData.friendData.name.ShortenNick(5), _itemData.selfPropId, _itemData.friendPropId);
                SetTradeDetail(succMsg, true, string.Empty, false);
                break;
            case TradeType.TradeRecvSucc:
                SetNickInfo(_friendNickInfo, _itemData.friendData.headUrl);
                // Same template as TradeSucc with the prop ids swapped, so the first prop slot
                // holds the friend's prop instead of the local user's.
                var recvMsg = string.Format(Language.GetText("AngryBirdMsg.Trade.succ"), _itemData.friendData.name.ShortenNick(5), _itemData.friendPropId, _itemData.selfPropId);
                SetTradeDetail(recvMsg, true, string.Empty, false);
                break;
            case TradeType.TradeRefuse:
                SetNickInfo(_friendNickInfo, _itemData.friendData.headUrl);
                var refuseMsg = string.Format(Language.GetText("AngryBirdMsg.Trade.Refuse"), _itemData.friendData.name.ShortenNick(5), _itemData.selfPropId);
                SetTradeDetail(refuseMsg, true, string.Empty, false);
                break;
            case TradeType.TradeExpire:
                SetNickInfo(_selfNickInfo, Global.userData.headUrl);

                var expireMsg = string.Format(Language.GetText("AngryBirdMsg.Trade.Invalid"), _itemData.selfPropId);
                SetTradeDetail(expireMsg, true, string.Empty, false);
                _tradeContent.rectTransform.sizeDelta = _msgDescTextMaxSize;
                break;
        }
    }

    private void SetTradeDetail(string tradeMsgStr, bool isTradeMsgMaxSize, string tradeMsgRemainTime, bool isShowTradeBtn)
    {
        _tradeContent.text = tradeMsgStr;
        // Sized on every call, because the same row may earlier have shown the other trade state.
        _tradeContent.rectTransform.sizeDelta = isTradeMsgMaxSize ? _msgDescTextMaxSize : _msgDescTextMinSize;

        // The label is always formatted; with an empty time string it is only hidden, not cleared.
        _msgRemainTimeText.text = string.Format(Language.GetText("UI.TradeMsg.RemainSecond"), tradeMsgRemainTime);
        _msgRemainTimeText.gameObject.SetActive(!string.IsNullOrEmpty(tradeMsgRemainTime));

        _lookTradeBtn.gameObject.SetActive(isShowTradeBtn);
    }

    private void OnLookTrade()
    {
        TradeInfo info;
        // The button is visible only for TradeSend and TradeRecv, so the else branch in practice
        // handles received requests. It rebuilds the info with the friend's prop listed first.
        if (_itemData.tradeType == TradeType.TradeSend)
        {
            info = new TradeInfo(_itemData.selfPropId,
                                 _itemData.friendData,
                                 TradeType.TradeSend,
                                 _itemData.friendPropId,
                                 TradeSource.AngryBird);
        }
        else
        {
            info = new TradeInfo(_itemData.friendPropId,
                                 _itemData.friendData,
                                 TradeType.TradeRecv,
                                 _itemData.selfPropId,
                                 TradeSource.AngryBird);
        }

        MonoSingleton<TradeSystemMgr>.Instance.ShowTradePanel(info);
    }
}
