/*
 * A window that, on open, fetches the slingshot friend list, builds sorted row data and shows
 * either the list or an empty state. When FriendMgr reports no friend other than
 * default(FriendType), or the list came back empty, it then requests recommended friends. That
 * request is throttled to once per five minutes per panel instance, and results fill a virtual
 * list. The static _formType set by Show only decides whether a union-task tip appears after the
 * list loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameModule;
using Message;
using LitJson;
using Selvirel;
using UnityEngine;
using UnityEngine.UI;

public class AngryBirdFriendPanel : UIWin
{
    public GameObject loading;
    public Button _closeBtn;
    public Button msgBtn;
    public FriendsListWrapper friendList;
    public GameObject addFriend;
    public GameObject shotMsgGo;
    public GameObject noFriendsGo;
    public VirtualList recommendFriendList;

    /// <summary>
    /// 打开界面要干嘛
    /// </summary>
    static JumpFormType _formType;
    RelationData[] _recommendFriendDatas;
    List<AngryBirdFriendItemData> _friendItemDataList;
    bool noAngryBirdFriend;
    /// <summary>
    /// Measured in seconds, so 5*60 is 300.
    /// </summary>
    int _refreshRecommendGap = 5*60;//每隔五分钟从服务器拿一次推荐好友
    /// <summary>
    /// Starts at default(DateTime), so the first check in each panel instance passes and triggers a
    /// request.
    /// </summary>
    DateTime _lastReqRecommendTime;//上一次请求推荐好友时间
    bool NeedRefreshRecommendData
    {
        get
        {
            return (DateTime.Now - _lastReqRecommendTime).TotalSeconds > _refreshRecommendGap;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        friendList.SetSerachHorizontalPadding(170, 0);
        recommendFriendList.OnRequestItem += OnRequestRecommendItem;
        _closeBtn.onClick.AddListener(Close);
        msgBtn.onClick.AddListener(OnMessageClick);
        friendList.gameObject.SetActive(false);
        noFriendsGo.SetActive(false);
    }

    protected override void OnStart()
    {
        // The loading prefab instance lives under the loading object, which each request shows and
        // hides.
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(loading.transform, false);
    }

    public static void Show(JumpFormType formType = JumpFormType.None)
    {
        _formType = formType;
        // OpenWin is a coroutine. It runs through CoroutineProxy because this static method has no
        // component to start it on.
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.AngryBirdFriendPanel));
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        StartCoroutine(RequestData());
    }

    IEnumerator RequestData()
    {
        // The recommendation check must wait for this request, because it reads noAngryBirdFriend.
        yield return RequestAngryBirdFriendList();
        if (!MonoSingleton<FriendMgr>.Instance.HasAnyFriendExcept(default(FriendType)) || noAngryBirdFriend)
        {
            StartCoroutine(RequestRecommendFriend());
        }
    }

    IEnumerator RequestAngryBirdFriendList()
    {
        loading.SetActive(true);
        var sendHaveCanShotFriend = false;
        var op = HTTP.Submit("slingshot/friends/");
        yield return op;

        var data = op.GetJsonData();
        // tipTime becomes each row's NeedCallback gap in seconds.
        var refreshGap = JsonUtils.GetInt(data, "tipTime");
        var uidSet = JsonUtils.GetArray(data, "data");
        if (uidSet == null || uidSet.Length == 0)
        {
            friendList.gameObject.SetActive(false);
            addFriend.SetActive(true);
            // Clears any rows left from an earlier open by passing null.
            friendList.SetData<AngryBirdFriendItemData>(null, true);
            sendHaveCanShotFriend = false;
            noAngryBirdFriend = true;
            noFriendsGo.SetActive(true);
        }
        else
        {
            noAngryBirdFriend = false;
            _friendItemDataList = new List<AngryBirdFriendItemData>();
            for (int i = 0; i < uidSet.Length; i++)
            {
                _friendItemDataList.Add(new AngryBirdFriendItemData(uidSet[i], refreshGap));
                // The union tip is suppressed only if the player is in a union (nonzero UnionId)
                // and at least one shootable friend has a matching familyId.
                if (CSharpSingleton<UnionData>.Instance.UnionId != 0 && _friendItemDataList[i].FriendData.familyId == CSharpSingleton<UnionData>.Instance.UnionId && _friendItemDataList[i].isCanShot)
                {
                    sendHaveCanShotFriend = true;
                }
            }
            // Puts shootable friends first: for [A(false), B(true)] the result is B, A. List.Sort
            // is not stable, so the order within each group is not kept.
            _friendItemDataList.Sort((a, b) =>
            {
                if (a.uid == b.uid)
                    return 0;
                if(a.isCanShot == b.isCanShot)
                    return 0;
                return a.isCanShot == false ? 1 : -1;
            });

            friendList.SetData(_friendItemDataList, true);
            friendList.gameObject.SetActive(true);
            noFriendsGo.SetActive(false);
            shotMsgGo.SetActive(true);
        }
        loading.SetActive(false);

        // Shown only for union-task jumps when no shootable union member was found, and this also
        // covers an empty list.
        if(_formType == JumpFormType.UnionTask &&  sendHaveCanShotFriend == false)
        {
            TopTip.Show(Language.GetText("union.task.noangry"), 2);
        }
    }

    IEnumerator RequestRecommendFriend()
    {
        if (NeedRefreshRecommendData)
        {
            loading.SetActive(true);

            WWWForm form = new WWWForm();
            form.AddField("samePlat", 1);
            form.AddField("friendNum", 5);
            var op = HTTP.Submit("relation/recommend/", form);
            yield return op;
            loading.SetActive(false);

            var data = op.GetJsonData();
            // Stamped after the reply arrives, so an empty result also starts the five-minute
            // wait.
            _lastReqRecommendTime = System.DateTime.Now;
            var recommendSet = JsonUtils.GetArray(data, "list");
            // No recommendations: the recommend list is shown with no rows, along with the
            // empty-state object.
            if (recommendSet == null || recommendSet.Length == 0)
            {
                friendList.gameObject.SetActive(false);
                recommendFriendList.gameObject.SetActive(true);
                shotMsgGo.SetActive(false);
                noFriendsGo.SetActive(true);
            }
            else
            {
                _recommendFriendDatas = new RelationData[recommendSet.Length];
                for (int i = 0; i < recommendSet.Length; i++)
                {
                    _recommendFriendDatas[i] = new RelationData(recommendSet[i]);
                    // Each entry is marked as a recommendation before the list asks its rows for
                    // data.
                    _recommendFriendDatas[i].status = RelationData.inviteStatus.recommend;
                }
                // Rebuild with a count makes the list call OnRequestRecommendItem for its items,
                // which index into _recommendFriendDatas.
                recommendFriendList.Rebuild(_recommendFriendDatas.Length);
                addFriend.SetActive(true);
                noFriendsGo.SetActive(false);
                friendList.gameObject.SetActive(false);

            }
        }
        //避免重新加载
        else
        {
            // Inside the throttle window the earlier results are reused. Only the empty-state
            // object follows whether any were ever loaded.
            if (_recommendFriendDatas == null)
            {
                noFriendsGo.SetActive(true);
            }
            else
            {
                noFriendsGo.SetActive(false);
            }
        }
    }

    void OnRequestRecommendItem(VirtualListItem vItem)
    {
        RelationData data = null;
        // With no data, the row is still initialized, with null.
        if (_recommendFriendDatas != null && _recommendFriendDatas.Length > 0)
        {
            data = _recommendFriendDatas[vItem.Index];
        }

        UIMyNewFriend comp = vItem.gameObject.GetComponent<UIMyNewFriend>();
        comp.Init(data);
    }

    void OnMessageClick()
    {
        // Opens the message panel with the GiftSteal message type.
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.AngryBirdMsgPanel, null, AngryBirdMsgType.GiftSteal));
    }
}
