/*
 * Shows the friends the player can trade with. On open it takes the friend list and trade counts
 * from a TradeFriendsInfo, sorts them through TradeSystemMgr and copies the manager's current
 * mode. The mode decides whether the share button and the wider Puzzle search padding appear, and
 * which item name fills the empty-list tip. OnWinDisable sets the Puzzle padding from -80 back to
 * -18.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//好友列表
public class UITradeFriendList : UIWin
{
    [SerializeField]
    private Button _closeBtn;
    [SerializeField]
    private Button _shareBtn;

    [SerializeField]
    private NoMessageWrapper _noFriendTip;
    [SerializeField]
    private FriendsListWrapper _friendListWrapper;

    private List<FriendData> _friendDataList;

    /// <summary>
    /// Copied from TradeSystemMgr in OnOpen. It drives the share button, the padding and the tip
    /// text.
    /// </summary>
    private TradeSource _tradeSrc;

    protected override void OnAwake()
    {
        base.OnAwake();

        // The tip stays hidden until InItTradeFriendList finds the list empty.
        _noFriendTip.gameObject.SetActive(false);

        _closeBtn.onClick.AddListener(() =>
        {
            Close();
        });

        _shareBtn.onClick.AddListener(ShareBtnClick);
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        
        // Only Puzzle changed the padding in ShowShareBtn, so only Puzzle gets it reset to -18
        // here.
        switch (_tradeSrc)
        {
            case TradeSource.Puzzle:
                _friendListWrapper.SetSerachHorizontalPadding(0, -18);
                break;
            default:
                break;
        }
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // The open parameter must be a TradeFriendsInfo; any other type makes this cast throw
        // InvalidCastException.
        var tradeFriendsInfo = (TradeFriendsInfo)openParams;

        _friendDataList = tradeFriendsInfo.GetTradeFriendList();
        MonoSingleton<TradeSystemMgr>.Instance.SortTradeFriendList(_friendDataList, tradeFriendsInfo.GetTradeCountDict());

        // This must be read before ShowShareBtn and before any later OnWinDisable, because both
        // switch on it.
        _tradeSrc = MonoSingleton<TradeSystemMgr>.Instance.tradeSource;

        // ShowShareBtn runs before InItTradeFriendList, so an empty list still hides the share
        // button in Puzzle mode.
        ShowShareBtn();

        //刷新好友列表
        InItTradeFriendList();
    }

    /// <summary>
    /// 传输道具之后可以再次分享
    /// </summary>
    private void ShowShareBtn()
    {
        switch (_tradeSrc)
        {
            case TradeSource.Puzzle:
                _shareBtn.gameObject.SetActive(true);
                //重新设置水平间距
                _friendListWrapper.SetSerachHorizontalPadding(0, -80);
                break;
            case TradeSource.AngryBird:
                _shareBtn.gameObject.SetActive(false);
                break;
            default:
                _shareBtn.gameObject.SetActive(false);
                break;
        }
    }

    private void InItTradeFriendList()
    {
        if (_friendDataList.Count <= 0)
        {
            _friendListWrapper.gameObject.SetActive(false);
            // The localized tip is filled with the item name from GetTipStr. For an unknown mode
            // that name is empty.
            _noFriendTip.SetText(string.Format(Language.GetText("UI.TradeFriendList.NoFriendTip"), GetTipStr()));
            _noFriendTip.gameObject.SetActive(true);
            _shareBtn.gameObject.SetActive(false);
            return;
        }
        else
        {
            _friendListWrapper.gameObject.SetActive(true);
            _noFriendTip.gameObject.SetActive(false);
            _friendListWrapper.SetData(_friendDataList, false);
        }
    }

    private string GetTipStr()
    {
        switch (_tradeSrc)
        {
            case TradeSource.Puzzle:
                return Language.GetText("Common.Puzzle");
            case TradeSource.AngryBird:
                return Language.GetText("Common.AngryBirdProp");
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// 分享按钮点击分享到fb
    /// </summary>
    private void ShareBtnClick()
    {
        // Returns early when share entries are hidden. Otherwise it records an initiative open
        // before sharing, and only on Tencent passes the puzzle data to the share call.
        if (Global.IsHideShareEntry) return;
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportOpenType(TencentShareType.PuzzleOnline, ShareOpenType.Initiative);
        if(Global.platform == Platform.Tencent){
            CSharpSingleton<ShareMgr>.Instance.Share(TencentShareType.PuzzleOnline, null, UIPuzzle.Data);
        }else{
            CSharpSingleton<ShareMgr>.Instance.Share(TencentShareType.PuzzleOnline, null, null);
        }
    }
}
