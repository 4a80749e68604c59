/*
 * TradePropItemData holds a prop's id, count, icon and friend-send limit. TradePropChooseItem
 * shows one of these as a cell in one of three choose modes: Self, Friend or Send. InitData fills
 * the view and greys out the cell when the mode's rules make it unselectable. It also fixes the
 * tip texts from the trade source current at that moment. A click then either passes the prop id
 * to the choose callback or shows one of those tips, by the same rules as the grey state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TradePropItemData
{
    public int propId;

    public int propNum;

    private int _friendSendNum;

    public Sprite propIcon;

    public TradePropItemData(int propId, int propNum, int friendSendNum, Sprite propIcon)
    {
        this.propId = propId;
        this.propNum = propNum;
        _friendSendNum = friendSendNum;
        this.propIcon = propIcon;
    }

    public bool IsFriendSend
    {
        // True only for a positive count within the limit: with a limit of 3, counts 1 to 3 give
        // true, while 0 or 4 give false.
        get { return propNum > 0 && propNum <= _friendSendNum; }
    }
}

public class TradePropChooseItem : MonoBehaviour
{
    [SerializeField]
    private Text _propIdText;
    [SerializeField]
    private Text _propNumText;
    [SerializeField]
    private Image _propImg;
    [SerializeField]
    private Image _friendSignImg;
    [SerializeField]
    private Button _propBtn;

    private TradePropItemData _itemData;

    private Action<int> _propChoosed;

    private PropChooseSource _chooseSrc;

    private int _otherChoosePropId;

    private string _propNotEnoughTip;

    private string _propIsFriendSendTip;

    public void InitData(TradePropItemData itemData, Action<int> PropChoosed, PropChooseSource chooseSrc, int otherChoosePropId)
    {
        _itemData = itemData;
        _propChoosed = PropChoosed;
        _chooseSrc = chooseSrc;
        _otherChoosePropId = otherChoosePropId;
        _propIdText.text = _itemData.propId.ToString();
        _propNumText.text = string.Format("x{0}", _itemData.propNum);
        // Friend mode hides the count and the friend sign, because there the cell shows the other
        // side's props.
        _propNumText.gameObject.SetActive(_chooseSrc != PropChooseSource.Friend);
        _propImg.sprite = _itemData.propIcon;
        SetPropImgScale();
        _friendSignImg.gameObject.SetActive(_itemData.IsFriendSend && (_chooseSrc != PropChooseSource.Friend));
        // The selectable result from GetPtopItemStatus sets the grey state, so the look matches
        // what OnPropChoosed accepts.
        Utils.SetImageGreyStatus(_propImg, GetPtopItemStatus());
        _propBtn.onClick.AddListener(OnPropChoosed);
        transform.localPosition = Vector2.zero;
        transform.localScale = Vector2.one;
        SetTipsByTradeSrc();
    }

    private void SetPropImgScale()
    {
        // The native size is set first, and only Puzzle then scales it down to 0.35; other sources
        // keep native size.
        _propImg.SetNativeSize();
        TradeSource tradeSrc = MonoSingleton<TradeSystemMgr>.Instance.tradeSource;
        switch (tradeSrc)
        {
            case TradeSource.Puzzle:
                _propImg.transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
                break;
            default:
                break;
        }
    }

    private bool GetPtopItemStatus()
    {
        switch (_chooseSrc)
        {
            case PropChooseSource.Self:
                {
                    // In Self mode the prop must be in stock, not be friend-send, and differ from
                    // the other side's pick. For example, count 5, not friend-send and the same id
                    // as the other pick still gives false.
                    return ((_itemData.propNum > 0) && (!_itemData.IsFriendSend) && (_itemData.propId != _otherChoosePropId));
                }
            case PropChooseSource.Friend:
                {
                    // Friend mode ignores stock and only excludes the prop already chosen on the
                    // other side.
                    return (_itemData.propId != _otherChoosePropId);
                }
            case PropChooseSource.Send:
                {
                    return ((_itemData.propNum > 0) && (!_itemData.IsFriendSend));
                }
            default:
                {
                    return true;
                }
        }
    }

    /// <summary>
    /// Sources other than Puzzle and AngryBird leave both tip strings unchanged.
    /// </summary>
    private void SetTipsByTradeSrc()
    {
        TradeSource tradeSource = MonoSingleton<TradeSystemMgr>.Instance.tradeSource;
        switch (tradeSource)
        {
            case TradeSource.Puzzle:
                _propNotEnoughTip = Language.GetText("UI.Puzzle.trade.none", true);
                _propIsFriendSendTip = Language.GetText("UI.Puzzle.send.friendSentLimit", true);
                break;
            case TradeSource.AngryBird:
                _propNotEnoughTip = Language.GetText("AngryBird.trade.none", true);
                _propIsFriendSendTip = Language.GetText("AngryBird.send.friendSentLimit", true);
                break;
        }
    }

    private void OnPropChoosed()
    {
        // In Friend mode, a click on the other side's chosen prop matches neither branch below and
        // does nothing.
        if (_chooseSrc == PropChooseSource.Friend && _itemData.propId != _otherChoosePropId)
        {
            if (_propChoosed != null)
                _propChoosed(_itemData.propId);
            return;
        }
        if (_chooseSrc == PropChooseSource.Send)
        {
            if (_itemData.propNum <= 0)
            {
                TopTip.Show(_propNotEnoughTip, 2f, null);
                return;
            }
            if (_itemData.IsFriendSend)
            {
                TopTip.Show(_propIsFriendSendTip, 2f, null);
                return;
            }
            if (_propChoosed != null)
                _propChoosed(_itemData.propId);
        }
        else if (_chooseSrc == PropChooseSource.Self)
        {
            if (_itemData.propNum <= 0)
            {
                TopTip.Show(_propNotEnoughTip, 2f, null);
                return;
            }
            if (_itemData.IsFriendSend)
            {
                TopTip.Show(_propIsFriendSendTip, 2f, null);
                return;
            }
            // Choosing the same prop as the other side is ignored with no tip, unlike the stock
            // and friend-send cases.
            if (_itemData.propId == _otherChoosePropId)
                return;
            if (_propChoosed != null)
                _propChoosed(_itemData.propId);
        }
    }
}
