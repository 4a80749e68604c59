/*
 * Lists the slingshot message center in a virtual list. OnOpen picks one of two loads. With open
 * parameters it fetches shot messages as a protobuf response. Without them it clears two red-point
 * marks and fetches the JSON message center. Both loads fill _itemDataList, sort it with SortMsg,
 * and rebuild the VirtualList with that count; OnRequestItem then binds rows by index into the
 * list. While the window is enabled, a "RefreshAngryBirdMsg" event always reloads the JSON message
 * center, whichever mode the panel was opened in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class AngryBirdMessagePanel : UIWin
{
    [SerializeField] private GameObject _loading;
    [SerializeField] private GameObject _noShotMsg;
    [SerializeField] private VirtualList _vList;
    [SerializeField] private Button _closeBtn;
    [SerializeField] private NoMessageWrapper _noTradeMsg;
    private JsonData[] jsonArray;

    private List<AngryBirdMsgItemData> _itemDataList = new List<AngryBirdMsgItemData>();

    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(() =>
        {
            Close();
        });
        _vList.OnRequestItem += OnRequestItem;
    }

    protected override void OnWinEnable()
    {
        base.OnWinEnable();
        // Added on enable and removed on disable, so refresh events reach only a visible panel and
        // never stack listeners.
        EventCenter.AddListener("RefreshAngryBirdMsg", RefreshData);
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        EventCenter.RemoveListener("RefreshAngryBirdMsg", RefreshData);
    }

    private void OnRequestItem(VirtualListItem vItem)
    {
        var item = vItem.gameObject.GetComponent<AngryBirdMessageItem>();
        // Rows are bound lazily by index, so the index must stay valid for _itemDataList; Rebuild
        // is called with the same count the list was just filled with.
        item.onFriendCick = OnFriendClick;
        item.SetData(_itemDataList[vItem.Index]);
    }

    protected override void OnStart()
    {
        // The loading spinner is created once and parented under _loading, whose active state is
        // toggled for each request.
        GameObject circle = GameObject.Instantiate(Global.assets.loadingPrefab);
        circle.transform.SetParent(_loading.transform, false);
    }

    protected override void OnOpen(object openParams = null)
    {
        base.OnOpen(openParams);
        if(openParams != null)
        {
            StartCoroutine(RequestShotMsgData());
        }
        else
        {
            // Opening the panel normally counts as reading, so both slingshot red-point counters
            // are reset before loading.
            AngryBirdContext.Instance.view.data.redPointMarkDic[AngryBirdRedPointMarkType.SlingshotMsg] = 0;
            AngryBirdContext.Instance.view.data.redPointMarkDic[AngryBirdRedPointMarkType.SlingshotTrade] = 0;
            StartCoroutine(RequestMsgData());
        }
    }

    private void OnFriendClick(int fuid)
    {
        // Closes first, then passes the result of EnterFriend to DisableInputUntil so input stays
        // blocked for that operation.
        Close();
        GameStateUtils.DisableInputUntil(AngryBirdContext.Instance.EnterFriend(fuid));
    }

    private void RefreshData(object obj = null)
    {
        StartCoroutine(RequestMsgData());
    }


    private IEnumerator RequestShotMsgData()
    {
        // The list is cleared and hidden before the request, so stale rows are not shown while
        // loading or after a failure.
        _vList.ClearList();
        _vList.gameObject.SetActive(false);
        _noTradeMsg.gameObject.SetActive(false);
        _noShotMsg.gameObject.SetActive(false);
        _loading.SetActive(true);

        var req = HTTP.Submit("slingshot/getShotMsg", false);
        yield return req;

        _loading.SetActive(false);

        var rsp = req.GetProtoData() as pb.SlingshotStealMsgRsp;
        // A missing response or a nonzero ret shows both empty indicators with blank text.
        // _itemDataList is then left as it was, but the list stays hidden.
        if (rsp == null || rsp.ret != 0)
        {
            _noTradeMsg.SetText(string.Empty);
            _noTradeMsg.gameObject.SetActive(true);
            _noShotMsg.gameObject.SetActive(true);
        }
        else
        {
            _itemDataList.Clear();
            for (var i = 0; i < rsp.list.Count; i++)
            {
                var itemData = new AngryBirdMsgItemData(rsp.list[i]);
                _itemDataList.Add(itemData);
            }
            _itemDataList.Sort(SortMsg);

            _vList.Rebuild(rsp.list.Count);
            _vList.gameObject.SetActive(true);
        }
    }

    private IEnumerator RequestMsgData()
    {
		_vList.ClearList();
        _vList.gameObject.SetActive(false);
        _noTradeMsg.gameObject.SetActive(false);
        _noShotMsg.gameObject.SetActive(false);
        _loading.SetActive(true);


        var req = HTTP.Submit("slingshot/msgcenter/", true);
        yield return req;

        _loading.SetActive(false);

		var jsonData = req.GetJsonData();
        jsonArray = JsonUtils.GetArray(jsonData, "data");

        // A missing or empty "data" array shows the no-trade message. No return code is checked on
        // this path.
        if (jsonArray == null || jsonArray.Length == 0)
        {
            _noTradeMsg.SetText(Language.GetText("AngrybirdMsgPanel.NoTrade"));
            _noTradeMsg.gameObject.SetActive(true);
        }
        else
        {
            _itemDataList.Clear();
            for (var i = 0; i < jsonArray.Length; i++)
            {
                var itemData = new AngryBirdMsgItemData(jsonArray[i]);
                _itemDataList.Add(itemData);
            }
            _itemDataList.Sort(SortMsg);


            _vList.Rebuild(jsonArray.Length);
            _vList.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Comparison for List.Sort. A pair with the same tradeType and msgType is ordered by ascending
    /// time. Otherwise a pending sent trade comes before anything else, then a pending received
    /// trade, then the rest by ascending time. For example, X = Trade/TradeSend at time 50 and Y =
    /// Trade/TradeRecv at time 10 differ in type, and leftTradeIsSend returns -1, so X comes first
    /// despite its later time.
    /// </summary>
    private int SortMsg(AngryBirdMsgItemData X, AngryBirdMsgItemData Y)
    {
        // Reference equality; the comparer may be asked to compare an element with itself.
        if (X == Y)
        {
            return 0;
        }

        // 同类型时间小的在前
        if (X.tradeType == Y.tradeType && X.msgType == Y.msgType)
        {
            return X.time > Y.time ? 1 : (X.time < Y.time ? -1 : 0);
        }

        // 交易文案排最前
        var leftTradeIsSend = X.tradeType == TradeType.TradeSend && X.msgType == AngryBirdMsgType.Trade;
        var rightTradeIsSend = Y.tradeType == TradeType.TradeSend && Y.msgType == AngryBirdMsgType.Trade;
        if (leftTradeIsSend || rightTradeIsSend)
        {
            return leftTradeIsSend ? -1 : 1;
        }

        // 交易请求文案排第二
        var leftTradeIsRecv = X.tradeType == TradeType.TradeRecv && X.msgType == AngryBirdMsgType.Trade;
        var rightTradeIsRecv = Y.tradeType == TradeType.TradeRecv && Y.msgType == AngryBirdMsgType.Trade;
        if (leftTradeIsRecv || rightTradeIsRecv)
        {
            return leftTradeIsRecv ? -1 : 1;
        }

        // 其他时间按大小排前后
        return X.time > Y.time ? 1 : (X.time < Y.time ? -1 : 0);
    }
}
