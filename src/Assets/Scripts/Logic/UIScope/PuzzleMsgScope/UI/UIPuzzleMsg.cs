#define HOTFIX_ENABLE

using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using LitJson;

public class UIPuzzleMsg : UIWin
{
    public UIPuzzleMsg()
    {
        this._dataList = new List<PuzzleMsgData>();
#if HOTFIX_ENABLE
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
#endif
    }

    [SerializeField]
    GameObject _noMsgGo;

    [SerializeField]
    GameObject _msgContainerGo;

    [SerializeField]
    Button _closeBtn;

    [SerializeField]
    VirtualList vlist;

    List<PuzzleMsgData> _dataList;

#if HOTFIX_ENABLE
    static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnAwake;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnRequestItem;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_OnOpen;
    static XLua.__Gen_Hotfix_Delegate39 __Hitfix0_Request;
    static XLua.__Gen_Hotfix_Delegate39 __Hitfix0_RequestData;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Parse;
    static XLua.__Gen_Hotfix_Delegate0 __Hitfix0_Close;
    static XLua.__Gen_Hotfix_Delegate41 __Hitfix0_SortMsg;
#endif

    protected override void OnAwake()
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_OnAwake != null)
        {
            __Hitfix0_OnAwake(this);
            return;
        }
#endif
        this.vlist.OnRequestItem = OnRequestItem;
        this._closeBtn.onClick.AddListener(Close);
        this._noMsgGo.SetActive(false);
    }

    void OnRequestItem(VirtualListItem vItem)
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_OnRequestItem != null)
        {
            __Hitfix0_OnRequestItem(this, vItem);
            return;
        }
#endif
        UIPuzzleMsgItem msgItem = vItem.gameObject.GetComponent<UIPuzzleMsgItem>();
        msgItem.Init(_dataList[vItem.Index]);
    }

    protected override void OnOpen(object openParams)
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_OnOpen != null)
        {
            __Hitfix0_OnOpen(this, openParams);
            return;
        }
#endif
        base.OnOpen(openParams);
        StartCoroutine(Request());
    }

    IEnumerator Request()
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_Request != null)
        {
            return __Hitfix0_Request(this);
        }
#endif
        return RequestRoutine();
    }

    IEnumerator RequestRoutine()
    {
        yield return RequestData();
    }

    IEnumerator RequestData()
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_RequestData != null)
        {
            return __Hitfix0_RequestData(this);
        }
#endif
        return RequestDataRoutine();
    }

    IEnumerator RequestDataRoutine()
    {
        HTTPOperation op = HTTP.Submit("pic/sendMessage/", false);
        yield return GameStateUtils.ActiveLoadingUntil(op);
        JsonData json = op.GetJsonData();
        int ret = JsonUtils.GetRequestRet(json);
        if (ret == 0)
        {
            Parse(json);
        }
        else
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(ret);
        }
    }

    void Parse(JsonData json)
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_Parse != null)
        {
            __Hitfix0_Parse(this, json);
            return;
        }
#endif
        this._dataList.Clear();
        JsonData[] datas = JsonUtils.GetArray(json, "data");
        for (int i = 0; i < datas.Length; i++)
        {
            this._dataList.Add(new PuzzleMsgData(datas[i]));
        }

        if (_dataList == null || _dataList.Count == 0)
        {
            this._noMsgGo.SetActive(true);
            this._msgContainerGo.SetActive(false);
        }
        else
        {
            this._dataList.Sort(SortMsg);
            this.vlist.Rebuild(this._dataList.Count);
            this._noMsgGo.SetActive(false);
            this._msgContainerGo.SetActive(true);
        }        
    }

    public override void Close(object msg)
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_Close != null)
        {
            __Hitfix0_Close(this, msg);
            return;
        }
#endif
        base.Close(msg);
        this.vlist.ClearList();
        UIPuzzle.Data.MarkRedPoint(PuzzleData.RedPointType.tradePiece,false);
    }

    int SortMsg(PuzzleMsgData X, PuzzleMsgData Y)
    {
#if HOTFIX_ENABLE
        if (__Hitfix0_SortMsg != null)
        {
            return __Hitfix0_SortMsg(this, X, Y);
        }
#endif
        if (X == Y)
        {
            return 0;
        }

        if (X.tradeType == Y.tradeType && X.msgType == Y.msgType)
        {
            return X.time > Y.time ? 1 : (X.time < Y.time ? -1 : 0);
        }

        bool XIsTrade = (X.tradeType == TradeType.TradeSend && X.msgType == PuzzleMsgType.Trade);
        bool YIsTrade = (Y.tradeType == TradeType.TradeSend && Y.msgType == PuzzleMsgType.Trade);
        if (XIsTrade || YIsTrade)
        {
            return XIsTrade ? -1 : 1;
        }

        bool XIsRecvTrade = (X.tradeType == TradeType.TradeRecv && X.msgType == PuzzleMsgType.Trade);
        bool YIsRecvTrade = (Y.tradeType == TradeType.TradeRecv && Y.msgType == PuzzleMsgType.Trade);
        if (XIsRecvTrade || YIsRecvTrade)
        {
            return XIsRecvTrade ? -1 : 1;
        }
        return X.time > Y.time ? 1 : (X.time < Y.time ? -1 : 0);
    }
}
