/*
 * Runs item trades between the player and friends for two game modes, Puzzle and AngryBird.
 * Opening the friend list or the trade panel stores the mode in the shared tradeSource field.
 * RequestTrade, OnTradeSucc and SendFriendProp later read that field to pick the server path and
 * the mode's handler, so a window must be opened first. New trade requests and accept or decline
 * answers are posted as forms. On a zero result code both trade windows close and the mode's data
 * or view is told to refresh. It also sorts friend lists by trade count, then by stars.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

//交易系统
public class TradeSystemMgr : MonoSingleton<TradeSystemMgr>
{
    /// <summary>
    /// Current trade mode. It is written by ShowTradeFriendList and ShowTradePanel, and the
    /// TradeInfo constructor reads it when no source is passed.
    /// </summary>
    public TradeSource tradeSource;

    /// <summary>
    /// 手动触发进入交易界面
    /// </summary>
    /// <param name="tradeSource"></param>
    public void ShowTradeFriendList(TradeSource tradeSource)
    {
        this.tradeSource = tradeSource;
        //打开交易面板
        StartCoroutine(UIManager.Instance.OpenWin(WinID.UITradeFriendList, null, new TradeFriendsInfo(tradeSource)));
    }

    /// <summary>
    /// 从好友列表点击，弹出交易面板
    /// </summary>
    /// <param name="tradeShowInfo"></param>
    public void ShowTradePanel(TradeInfo tradeShowInfo)
    {
        this.tradeSource = tradeShowInfo.tradeSrc;
        StartCoroutine(UIManager.Instance.OpenWin(WinID.UITradePanel, null, tradeShowInfo));
    }

    /// <summary>
    /// 请求交易
    /// </summary>
    /// <param name="fuid"></param>
    /// <param name="selfPropId"></param>
    /// <param name="friendPropId"></param>
    public void RequestTrade(int fuid, int selfPropId, int friendPropId)
    {
        StartCoroutine(RequestTradeData(fuid, selfPropId, friendPropId));
    }

    /// <summary>
    /// Posts the friend uid, the player's own item id ("id") and the wanted friend item id
    /// ("expId"), and waits behind a loading indicator. The friend is looked up before the request
    /// so that its platformId can be passed to OnTradeSucc.
    /// </summary>
    private IEnumerator RequestTradeData(int fuid, int selfPropId, int friendPropId)
    {
        var form = new WWWForm();
        form.AddField("fuid", fuid);
        form.AddField("id", selfPropId);
        form.AddField("expId", friendPropId);

        FriendData friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(fuid);

        // For any mode other than Puzzle or AngryBird, url stays an empty string.
        var url = string.Empty;
        switch (tradeSource)
        {
            case TradeSource.Puzzle:
                url = "pic/change/";
                break;
            case TradeSource.AngryBird:
                url = "slingshot/change";
                break;
        }
        HTTPOperation operation = HTTP.Submit(url, form);
        yield return GameStateUtils.ActiveLoadingUntil(operation);

        JsonData data = operation.GetJsonData();
        var code = JsonUtils.GetRequestRet(data);
        // A non-zero code goes to the generic error handler and leaves both windows open. Only
        // code 0 counts as success.
        if (code != 0)
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(JsonUtils.GetRequestRet(data));
            yield break;
        }
        else
        {
            OnTradeSucc(selfPropId, friendData.platformId);
        }
    }

    /// <summary>
    /// 交易成功
    /// </summary>
    /// <param name="selfPropId"></param>
    /// <param name="platformId"></param>
    private void OnTradeSucc(int selfPropId, string platformId)
    {
        //关闭界面
        UIManager.Instance.CloseWin(WinID.UITradeFriendList);
        // Both trade windows are closed before the mode-specific refresh runs.
        UIManager.Instance.CloseWin(WinID.UITradePanel);

        //刷新道具
        switch (tradeSource)
        {
            case TradeSource.Puzzle:
                UIPuzzle.Data.PuzzleTradeSucc(selfPropId, platformId);
                break;
            case TradeSource.AngryBird:
                AngryBirdContext.Instance.view.AngryBirdTradeSucc(selfPropId, platformId);
                break;
        }
    }

    /// <summary>
    /// 请求发送接受交易
    /// </summary>
    /// <param name="tradeInfo"></param>
    /// <param name="accept"></param>
    public void ChangTradeStatus(TradeInfo tradeInfo, bool accept)
    {
        WWWForm form = new WWWForm();
        form.AddField("fuid", tradeInfo.friendData.uid);
        // The state value comes from FormatRequestStr: "0" to accept, "2" to cancel a trade the
        // player sent, "1" to decline any other trade.
        form.AddField("state", FormatRequestStr(tradeInfo, accept));

        var url = string.Empty;
        // Uses the trade's own source rather than the shared field, so an answer goes to the mode
        // that created the TradeInfo.
        switch (tradeInfo.tradeSrc)
        {
            case TradeSource.Puzzle:
                url = "pic/changeState/";
                break;
            case TradeSource.AngryBird:
                url = "slingshot/changeState";
                break;
        }

        // The callback acts only on result code 0. Any other code is ignored here, and the windows
        // stay open.
        HTTP.Submit(url, form, (json, protoData) =>
        {
            if (JsonUtils.GetRequestRet(json) == 0)
            {
                OnTradeChangeSucc(tradeInfo, accept);
            }
        });
    }

    /// <summary>
    /// 发送请求成功之后回调
    /// </summary>
    /// <param name="tradeInfo"></param>
    /// <param name="accept"></param>
    private void OnTradeChangeSucc(TradeInfo tradeInfo, bool accept)
    {
        UIManager.Instance.CloseWin(WinID.UITradePanel);
        UIManager.Instance.CloseWin(WinID.UITradeFriendList);

        switch (tradeInfo.tradeSrc)
        {
            case TradeSource.Puzzle:
                UIPuzzle.Data.PuzzleTradeChangeSucc(tradeInfo, accept);
                break;
            case TradeSource.AngryBird:
                AngryBirdContext.Instance.view.RequestChangeTradeSucc(tradeInfo, accept);
                break;
        }
    }

    /// <summary>
    /// 获取请求状态数据
    /// 1 拒绝 2取消
    /// </summary>
    /// <param name="tradeInfo"></param>
    /// <returns></returns>
    private string FormatRequestStr(TradeInfo tradeInfo, bool accept)
    {
        // Example: accept=false with tradeType TradeSend gives "2". With TradeRecv or any other
        // type it gives "1".
        if (accept)
        {
            return "0";
        }

        if (tradeInfo.tradeType == TradeType.TradeSend)
        {
            return "2";
        }
        else if (tradeInfo.tradeType == TradeType.TradeRecv)
        {
            return "1";
        }
        else
        {
            return "1";
        }
    }

    /// <summary>
    /// 传送道具
    /// </summary>
    /// <param name="fuid"></param>
    /// <param name="sendPropId"></param>
    public void SendFriendProp(int fuid, int sendPropId)
    {
        // Puzzle sending runs as a coroutine hosted on this manager, while AngryBird's call is
        // made directly. Any other mode sends nothing.
        switch (tradeSource)
        {
            case TradeSource.Puzzle:
                StartCoroutine(UIPuzzle.Data.SendPuzzle(fuid, sendPropId));
                break;
            case TradeSource.AngryBird:
                AngryBirdContext.Instance.data.SendFriendProp(fuid, sendPropId); 
                break;
        }
    }

    /// <summary>
    /// 交易模块对自己的好友列表权重排序
    /// </summary>
    /// <param name="friendList"></param>
    public void SortTradeFriendList(List<FriendData> friendList, Dictionary<int, int> tradeCountDict)
    {
        // Puts friends with more trades first and breaks ties by higher star count. A uid missing
        // from tradeCountDict counts as 0 trades. Example: A (3 trades, 10 stars), B (3, 20), C
        // (0, 50) sorts to B, A, C. List.Sort is unstable, so fully equal entries may swap.
        friendList.Sort((a, b) =>
        {
            if (a.uid == b.uid)
            {
                return 0;
            }
            else
            {
                //权重排序，交易次数 > 好友星星数量
                var aTradeCount = tradeCountDict.ContainsKey(a.uid) ? tradeCountDict[a.uid] : 0;
                var bTradeCount = tradeCountDict.ContainsKey(b.uid) ? tradeCountDict[b.uid] : 0;
                
                if (aTradeCount != bTradeCount)
                {
                    return (aTradeCount > bTradeCount) ? -1 : 1;
                }
                else
                {
                    //交易次数相等时，按照好友星星大小排序
                    if (a.star != b.star)
                    {
                        return (a.star > b.star) ? -1 : 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        });
    }
}

/// <summary>
/// One trade offer: the friend, the item on each side, the direction (sent or received) and the
/// game mode.
/// </summary>
public class TradeInfo
{
    public TradeSource tradeSrc;
    public TradeType tradeType;
    public int friendPropId;

    public int selfPropId;
    public FriendData friendData;

    public TradeInfo(int myPropId, FriendData friendData, TradeType tradeType, int friendPropId = 0, TradeSource tradeSrc = TradeSource.None)
    {
        this.friendPropId = friendPropId;
        this.friendData = friendData;
        this.selfPropId = myPropId;
        this.tradeType = tradeType;
        // TradeSource.None, the default, falls back to the manager's tradeSource as it is at
        // construction time.
        this.tradeSrc = tradeSrc == TradeSource.None ? MonoSingleton<TradeSystemMgr>.Instance.tradeSource : tradeSrc;
    }
}
