/*
 * A window for trading or gifting props with a friend, opened with a TradeInfo that it edits as
 * choices are made. The trade type decides which buttons show. TradeStart lets both props be
 * picked and sends a trade request, and SendFriend picks only your own prop and sends it as a
 * gift. TradeRecv offers accept and refuse, and TradeSend offers cancel. Picking opens
 * UITradePropChoose with the list for the chosen side. Its callback stores the chosen id and
 * redraws. Prop ids are 1-based list positions, and 0 or less means nothing is chosen yet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITradePanel : UIWin
{
    [SerializeField]
    private Button _closeBtn;
    [SerializeField]
    private Button _tradeBtn;
    [SerializeField]
    private Button _sendBtn;
    [SerializeField]
    private Button _acceptBtn;
    [SerializeField]
    private Button _refuseBtn;
    [SerializeField]
    private Button _cancelBtn;
    [SerializeField]
    private Button _selfPropBtn;
    [SerializeField]
    private Button _friendPropBtn;
    [SerializeField]
    private Image _selfPropImg;
    [SerializeField]
    private Image _friendPropImg;
    [SerializeField]
    private Text _friendName;
    [SerializeField]
    private UITradePropChoose _propChoose;

    /// <summary>
    /// Replaced on each open, and chosen prop ids are written into it.
    /// </summary>
    private TradeInfo _info;

    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(() => Close(null));
        _tradeBtn.onClick.AddListener(OnTradeClick);
        _sendBtn.onClick.AddListener(OnSendClick);
        _acceptBtn.onClick.AddListener(() => MonoSingleton<TradeSystemMgr>.Instance.ChangTradeStatus(_info, true));
        // Refuse and cancel both send a false status, one for a received trade and one for a sent
        // trade.
        _refuseBtn.onClick.AddListener(() => MonoSingleton<TradeSystemMgr>.Instance.ChangTradeStatus(_info, false));
        _cancelBtn.onClick.AddListener(() => MonoSingleton<TradeSystemMgr>.Instance.ChangTradeStatus(_info, false));
        // In gift mode the own-prop picker uses the Send source, so the chooser can tell a gift
        // from a trade.
        _selfPropBtn.onClick.AddListener(() => ChooseProp(_info.tradeType == TradeType.SendFriend ? PropChooseSource.Send : PropChooseSource.Self));
        _friendPropBtn.onClick.AddListener(() => ChooseProp(PropChooseSource.Friend));
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // openParams must be a TradeInfo.
        _info = (TradeInfo)openParams;
        _propChoose.Hide();
        // Shows the remark name when there is one, else the friend's name, shortened by
        // Utils.ShortenNick with a limit of 8.
        _friendName.text = Utils.ShortenNick(!string.IsNullOrEmpty(_info.friendData.remarkName) ? _info.friendData.remarkName : _info.friendData.name, 8);
        Refresh();
    }

    private void Refresh()
    {
        bool isStart = _info.tradeType == TradeType.TradeStart, isSend = _info.tradeType == TradeType.SendFriend;
        _tradeBtn.gameObject.SetActive(isStart);
        _sendBtn.gameObject.SetActive(isSend);
        _acceptBtn.gameObject.SetActive(_info.tradeType == TradeType.TradeRecv);
        _refuseBtn.gameObject.SetActive(_info.tradeType == TradeType.TradeRecv);
        _cancelBtn.gameObject.SetActive(_info.tradeType == TradeType.TradeSend);
        // Your own prop can be picked when starting a trade or a gift, and the friend's prop only
        // when starting a trade. Both are read-only for a trade already sent or received.
        _selfPropBtn.interactable = isStart || isSend;
        _friendPropBtn.interactable = isStart;
        SetPropImage(_selfPropImg, _info.selfPropId);
        SetPropImage(_friendPropImg, _info.friendPropId);
    }

    private void SetPropImage(Image image, int propId)
    {
        // A non-positive id hides the image instead of leaving an old sprite showing.
        image.gameObject.SetActive(propId > 0);
        if (propId > 0)
        {
            image.sprite = GetPropIcon(propId);
            image.SetNativeSize();
        }
    }

    private Sprite GetPropIcon(int propId)
    {
        // Puzzle sprites are indexed from zero, so id 1 maps to element 0. Other sources look the
        // icon up by name, so id 3 becomes "BirdProp_3".
        return _info.tradeSrc == TradeSource.Puzzle ? Global.assets.puzzleSprites[propId - 1] : Global.assets.rewardAssets.Get(string.Format("BirdProp_{0}", propId));
    }

    private void ChooseProp(PropChooseSource chooseSrc)
    {
        // Self and Send both pick your own prop; only Friend picks the friend's.
        bool isSelf = chooseSrc != PropChooseSource.Friend;
        // Passes the other side's current choice, so picking your own prop passes friendPropId and
        // picking the friend's prop passes selfPropId.
        _propChoose.Show(GetPropList(isSelf), chooseSrc, isSelf ? _info.friendPropId : _info.selfPropId, propId =>
        {
            if (isSelf)
            {
                _info.selfPropId = propId;
            }
            else
            {
                _info.friendPropId = propId;
            }
            Refresh();
        });
    }

    private List<TradePropItemData> GetPropList(bool isSelf)
    {
        List<int> nums;
        List<int> friendSends;
        if (_info.tradeSrc == TradeSource.Puzzle)
        {
            // Puzzle lists are used directly, while bird props are copied into new lists.
            nums = UIPuzzle.Data.totalPuzzleList;
            friendSends = UIPuzzle.Data.friendSentPuzzleList;
        }
        else
        {
            nums = new List<int>(AngryBirdContext.Instance.data.selfProps);
            friendSends = new List<int>(AngryBirdContext.Instance.data.friendSendProps);
        }
        var list = new List<TradePropItemData>();
        for (int i = 0; i < nums.Count; i++)
        {
            int propId = i + 1;
            // Your own side gets owned counts and friend-sent counts, and the friend's side gets
            // zeros. A shorter friendSends list counts as 0. Example: nums [3,0,5] and friendSends
            // [1] give (1,3,1), (2,0,0) and (3,5,0).
            list.Add(new TradePropItemData(propId, isSelf ? nums[i] : 0, isSelf && i < friendSends.Count ? friendSends[i] : 0, GetPropIcon(propId)));
        }
        return list;
    }

    private void OnTradeClick()
    {
        // With a side still empty, the chooser opens for your own prop first, then the friend's.
        // No request is sent until both are set.
        if (_info.selfPropId <= 0 || _info.friendPropId <= 0)
        {
            ChooseProp(_info.selfPropId <= 0 ? PropChooseSource.Self : PropChooseSource.Friend);
            return;
        }
        MonoSingleton<TradeSystemMgr>.Instance.RequestTrade(_info.friendData.uid, _info.selfPropId, _info.friendPropId);
    }

    private void OnSendClick()
    {
        // A gift with no prop chosen opens the chooser instead of sending.
        if (_info.selfPropId <= 0)
        {
            ChooseProp(PropChooseSource.Send);
            return;
        }
        MonoSingleton<TradeSystemMgr>.Instance.SendFriendProp(_info.friendData.uid, _info.selfPropId);
    }
}
