/*
 * Gives the friend list and the trade-count dictionary for the current trade source, reading
 * Puzzle or AngryBird data. Any other source gets new empty collections.
 */
using System.Collections.Generic;

public class TradeFriendsInfo
{
    private TradeSource _tradeSource;

    public TradeFriendsInfo(TradeSource tradeSource)
    {
        _tradeSource = tradeSource;
    }

    public List<FriendData> GetTradeFriendList()
    {
        switch (_tradeSource)
        {
            case TradeSource.Puzzle:
                {
                    // The friend list is filtered by the send friend types stored in the puzzle
                    // data.
                    return MonoSingleton<FriendMgr>.Instance.GetFriendListByType(UIPuzzle.Data.sendFriendTypes);
                }
            case TradeSource.AngryBird:
                {
                    return MonoSingleton<FriendMgr>.Instance.GetFriendListByType(AngryBirdContext.Instance.data.sendFriendTypes);
                }
            default:
                {
                    return new List<FriendData>();
                }
        }
    }

    public Dictionary<int, int> GetTradeCountDict()
    {
        switch (_tradeSource)
        {
            case TradeSource.Puzzle:
                {
                    // Returns the puzzle data's own dictionary, so any change a caller makes shows
                    // up in that data.
                    return UIPuzzle.Data.tradeCountDict;
                }
            case TradeSource.AngryBird:
                {
                    return AngryBirdContext.Instance.data.tradeCountDict;
                }
            default:
                {
                    // A new empty dictionary is made on every call, so callers never get null, but
                    // anything written into it is lost.
                    return new Dictionary<int, int>();
                }
        }
    }
}
