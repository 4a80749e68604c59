#define HOTFIX_ENABLE

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPuzzleMsgItem : MonoBehaviour
{
    public UIPuzzleMsgItem()
    {
        this._msgDescTextMaxSize = new Vector2(350, 58);
#if HOTFIX_ENABLE
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
#endif
    }

    [SerializeField]
    HeadImage _headImg;

    [SerializeField]
    NickAndIconsUtil _nickInfo;

    [SerializeField]
    Text _msgDescText;

    [SerializeField]
    Text _msgRemainSecondText;

    [SerializeField]
    Image _sendPuzzleArrow;

    [SerializeField]
    GameObject _sendPuzzleGo;

    [SerializeField]
    Button _lookTradeBtn;

    [SerializeField]
    Sprite[] _sendArrowImg;

    Vector2 _msgDescTextMaxSize;

    Vector2 _msgDescTextMinSize;

    PuzzleMsgData _msgItemData;

    NickAndIconsUtil.NickInfo _selfNickInfo;

    NickAndIconsUtil.NickInfo _friendNickInfo;

#if HOTFIX_ENABLE
    static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_Awake;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Init;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_SetItemContent;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_InitNickInfo;
    static XLua.__Gen_Hotfix_Delegate22 __Hitfix0_SetNickInfo;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_SetSendContent;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_SetTradeContent;
    static XLua.__Gen_Hotfix_Delegate113 __Hitfix0_SetTradeMsgDetail;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_CheckTradeInfo;
#endif

    void Awake()
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_Awake != null)
        {
            __Hitfix0_Awake(this);
            return;
        }
#endif
        this._msgRemainSecondText.gameObject.SetActive(false);
        this._lookTradeBtn.onClick.AddListener(CheckTradeInfo);
        this._msgDescTextMinSize = this._msgDescText.rectTransform.sizeDelta;
    }

    public void Init(PuzzleMsgData msgData)
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_Init != null)
        {
            __Hitfix0_Init(this, msgData);
            return;
        }
#endif
        if (msgData == null)
        {
            return;
        }
        this._msgItemData = msgData;
        this.InitNickInfo();
        this.SetItemContent();
    }

    void SetItemContent()
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_SetItemContent != null)
        {
            __Hitfix0_SetItemContent(this);
            return;
        }
#endif
        if (this._msgItemData.msgType == PuzzleMsgType.Trade)
        {
            this.SetTradeContent();
        }
        else
        {
            this.SetSendContent();
        }
    }

    void InitNickInfo()
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_InitNickInfo != null)
        {
            __Hitfix0_InitNickInfo(this);
            return;
        }
#endif
        NickAndIconsUtil.NickInfo selfNickInfo = new NickAndIconsUtil.NickInfo(Global.userData.nick, 4);
        selfNickInfo.SetVipStatus(Global.userData.Vip.Status);
        selfNickInfo.SetSex(MyChatMgr.Instance.Sex);
        this._selfNickInfo = selfNickInfo;
        NickAndIconsUtil.NickInfo friendNickInfo = new NickAndIconsUtil.NickInfo(_msgItemData.friendData.name, 4);
        friendNickInfo.SetVipStatus(_msgItemData.friendData.isVip);
        friendNickInfo.SetSex(_msgItemData.friendData.sex);
        this._friendNickInfo = friendNickInfo;
    }

    void SetNickInfo(NickAndIconsUtil.NickInfo nickInfo, string headUrl)
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_SetNickInfo != null)
        {
            __Hitfix0_SetNickInfo(this, nickInfo, headUrl);
            return;
        }
#endif
        this._headImg.SetHead(headUrl);
        this._nickInfo.Init(nickInfo);
    }

    void SetSendContent()
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_SetSendContent != null)
        {
            __Hitfix0_SetSendContent(this);
            return;
        }
#endif
        switch (this._msgItemData.msgType)
        {
            case PuzzleMsgType.Send:
                this.SetNickInfo(this._selfNickInfo, Global.userData.headUrl);
                this._msgDescText.text = string.Format(Language.GetText("UI.Puzzle.msg.news0"), Utils.ShortenNick(_msgItemData.friendData.name,5), this._msgItemData.selfPuzzleId);
                this._sendPuzzleArrow.sprite = this._sendArrowImg[1];
                break;
            case PuzzleMsgType.Acquire:
            case PuzzleMsgType.AcquireFromSystem:
                
                this.SetNickInfo(this._friendNickInfo, this._msgItemData.friendData.headUrl);
                this._msgDescText.text = string.Format(Language.GetText("UI.Puzzle.msg.news"), Utils.ShortenNick(_msgItemData.friendData.name,5), this._msgItemData.selfPuzzleId);
                this._sendPuzzleArrow.sprite = this._sendArrowImg[0];
                break;
        }

        this._sendPuzzleGo.SetActive(true);
        this._lookTradeBtn.gameObject.SetActive(false);
        this._msgRemainSecondText.gameObject.SetActive(false);
    }

    void SetTradeContent()
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_SetTradeContent != null)
        {
            __Hitfix0_SetTradeContent(this);
            return;
        }
#endif
        switch (this._msgItemData.tradeType)
        {
            case TradeType.TradeSend:
                this.SetNickInfo(this._selfNickInfo, Global.userData.headUrl);
                this.SetTradeMsgDetail(Language.GetText("UI.Puzzle.msg.ITrade"), false, this._msgItemData.msgRemainSeconds, true);
                break;

            case TradeType.TradeRecv:
                this.SetNickInfo(this._friendNickInfo, this._msgItemData.friendData.headUrl);
                this.SetTradeMsgDetail(Language.GetText("UI.Puzzle.msg.TradeMe"), false, this._msgItemData.msgRemainSeconds, true);
                break;

            case TradeType.TradeSucc:
                this.SetNickInfo(this._selfNickInfo, Global.userData.headUrl);
                string succTradeDesc = string.Format(Language.GetText("UI.Puzzle.msg.ITradeOver"), this._msgItemData.selfPuzzleId, Utils.ShortenNick(_msgItemData.friendData.name,5), this._msgItemData.expectId);
                this.SetTradeMsgDetail(succTradeDesc, true, string.Empty, false);
                break;

            case TradeType.TradeRecvSucc:
                this.SetNickInfo(this._friendNickInfo, this._msgItemData.friendData.headUrl);
                string recvSuccTradeDesc = string.Format(Language.GetText("UI.Puzzle.msg.TradeMeOver"), Utils.ShortenNick(_msgItemData.friendData.name,5), this._msgItemData.expectId, this._msgItemData.selfPuzzleId);
                this.SetTradeMsgDetail(recvSuccTradeDesc, true, string.Empty, false);
                break;

            case TradeType.TradeRefuse:
                this.SetNickInfo(this._friendNickInfo, this._msgItemData.friendData.headUrl);
                string refuseTradeDesc = string.Format(Language.GetText("UI.Puzzle.msg.TradeMeRefuse"), Utils.ShortenNick(_msgItemData.friendData.name,5), this._msgItemData.selfPuzzleId);
                this.SetTradeMsgDetail(refuseTradeDesc, true, string.Empty, false);
                break;

            case TradeType.TradeExpire:
                this.SetNickInfo(this._selfNickInfo, Global.userData.headUrl);
                string expireTradeDesc = string.Format(Language.GetText("UI.Puzzle.msg.ITradeInvalid"), this._msgItemData.selfPuzzleId);
                this.SetTradeMsgDetail(expireTradeDesc, true, string.Empty, false);
                this._msgDescText.rectTransform.sizeDelta = this._msgDescTextMaxSize;
                break;
        }

        this._sendPuzzleGo.SetActive(false);
    }

    void SetTradeMsgDetail(string tradeMsgStr, bool isTradeMsgMaxSize, string tradeMsgRemainTime, bool isShowTradeBtn)
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_SetTradeMsgDetail != null)
        {
            __Hitfix0_SetTradeMsgDetail(this, tradeMsgStr, isTradeMsgMaxSize, tradeMsgRemainTime, isShowTradeBtn);
            return;
        }
#endif
        this._msgDescText.text = tradeMsgStr;
        this._msgDescText.rectTransform.sizeDelta = isTradeMsgMaxSize ? this._msgDescTextMaxSize : this._msgDescTextMinSize;
        this._msgRemainSecondText.text = string.Format(Language.GetText("UI.TradeMsg.RemainSecond"), tradeMsgRemainTime);
        this._msgRemainSecondText.gameObject.SetActive(!string.IsNullOrEmpty(tradeMsgRemainTime));
        this._lookTradeBtn.gameObject.SetActive(isShowTradeBtn);
    }

    public void CheckTradeInfo()
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_CheckTradeInfo != null)
        {
            __Hitfix0_CheckTradeInfo(this);
            return;
        }
#endif
        TradeInfo tradeInfo;
        if (this._msgItemData.tradeType == TradeType.TradeSend)
        {
            tradeInfo = new TradeInfo(this._msgItemData.selfPuzzleId, this._msgItemData.friendData, TradeType.TradeSend, this._msgItemData.expectId, TradeSource.Puzzle);
        }
        else
        {
            tradeInfo = new TradeInfo(this._msgItemData.expectId, this._msgItemData.friendData, TradeType.TradeRecv, this._msgItemData.selfPuzzleId, TradeSource.Puzzle);
        }
        MonoSingleton<TradeSystemMgr>.Instance.ShowTradePanel(tradeInfo);
    }
}
