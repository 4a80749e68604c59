/*
 * Shows pending friend applications in a virtual list. Opening the window asks FriendMgr for the
 * apply list unless a request is running or has already returned. A coroutine then waits for the
 * request to finish, runs the caller's callback and raises OnRefreshFriendApplyList. The listener
 * rebuilds the list from ApplyListCount, and each row is filled on demand from FriendMgr.
 * Accept-all and ignore-all raise the same event when they succeed, so the list redraws from
 * FriendMgr's current data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMyNewFriends : UIWin
{
    /// <summary>
    /// Optional argument to OnOpen. Its callback runs once the apply request is no longer running,
    /// before the list refresh or the network error.
    /// </summary>
    public class OpenParams
    {
        public System.Action showContentCallBack;

        public OpenParams(Action showContentCallBack)
        {
            this.showContentCallBack = showContentCallBack;
        }
    }

    [SerializeField] private VirtualList _vList;

    [SerializeField] private GameObject _noRelations;

    [SerializeField] private Button _btnAcceptAll;

    [SerializeField] private Button _btnIgnoreAll;

    public static bool Visible { get; private set; }

    Action _showContentCallBack = null;
    /// <summary>
    /// When non-null, every requested row is filled with this one record instead of the entry at
    /// its index; OnOpen resets it to null.
    /// </summary>
    RelationData _searchData = null;

    protected override void OnAwake()
    {
        base.OnAwake();

        _vList.OnRequestItem = OnRequestItem;
        // Removed again in OnWinDestroy, so a destroyed window no longer receives refreshes.
        EventCenter.AddListener<object>("OnRefreshFriendApplyList", OnRefreshWholeList);

        _btnAcceptAll.onClick.AddListener(OnBtnAcceptAllClick);
        _btnIgnoreAll.onClick.AddListener(OnBtnIgnoreAllClick);

    }

    /// <summary>
    /// For example, a count of 0 builds an empty list and shows the no-relations placeholder.
    /// </summary>
    void OnRefreshWholeList(object obj)
    {
        int cellCount = MonoSingleton<FriendMgr>.Instance.ApplyListCount;

        _vList.Rebuild(cellCount);

        _noRelations.SetActive(cellCount == 0);
    }

    void OnRequestItem(VirtualListItem vItem)
    {
        if (_searchData != null)
        {
            vItem.gameObject.GetComponent<UIMyNewFriend>().Init(_searchData);
            return;
        }

        int index = vItem.Index;
        int count = MonoSingleton<FriendMgr>.Instance.ApplyListCount;

        // Indices outside 0 to count-1 leave the row as it was.
        if (index >= 0 && index < count)
        {
            RelationData data = MonoSingleton<FriendMgr>.Instance.GetApplyDataByIndex(index);
            vItem.gameObject.GetComponent<UIMyNewFriend>().Init(data);
        }
    }

    protected override void OnWinDestroy()
    {
        base.OnWinDestroy();

        EventCenter.RemoveListener<object>("OnRefreshFriendApplyList", OnRefreshWholeList);
    }

    protected override void OnOpen(object openParams)
    {
        Visible = true;
        _searchData = null;

        // Stays hidden until a refresh decides whether the list is empty.
        _noRelations.SetActive(false);

        if (openParams is OpenParams)
        {
            _showContentCallBack = (openParams as OpenParams).showContentCallBack;
        }
        else
        {
            _showContentCallBack = null;
        }
        _vList.ClearList();

        // Requests only when none is running and no result has come back, so reopening reuses an
        // earlier result.
        if (!MonoSingleton<FriendMgr>.Instance.IsRequestingApplyList && !MonoSingleton<FriendMgr>.Instance.IsRequestApplyListBack)
        {
            MonoSingleton<FriendMgr>.Instance.RequestFriendApplyData();
        }

        StartCoroutine(ShowDetails());
    }

    IEnumerator ShowDetails()
    {
        // Polls once per frame; if no request is running this ends at once.
        while (MonoSingleton<FriendMgr>.Instance.IsRequestingApplyList)
            yield return null;

        if (_showContentCallBack != null)
        {
            _showContentCallBack();
        }

        // A result that still has not come back after the wait is treated as a failed request.
        if (!MonoSingleton<FriendMgr>.Instance.IsRequestApplyListBack)
        {
            _vList.ClearList();
            NetUtils.BadNetwork();
        }
        else
        {
            // Scrolls to the top (1 is the top for vertical normalized position) before the
            // refresh rebuilds the rows.
            _vList.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
            MonoSingleton<FriendMgr>.Instance.CleanFriendApplyNotice();
            EventCenter.Invoke("OnRefreshFriendApplyList", null);
        }
    }

    protected override void OnClose()
    {
        Visible = false;
    }

    void OnBtnAcceptAllClick()
    {
        // On failure the list is left as it is; on success it is rebuilt from FriendMgr.
        GameStateUtils.ActiveLoadingUntil(MonoSingleton<FriendMgr>.Instance.AcceptAllFriendApplicontion((succ) =>
        {
            if (succ == false)
            {
                return;
            }
            EventCenter.Invoke("OnRefreshFriendApplyList", null);
        }));
    }

    void OnBtnIgnoreAllClick()
    {
        GameStateUtils.ActiveLoadingUntil(MonoSingleton<FriendMgr>.Instance.IgnoreAllFriendApplication((succ) =>
        {
            if (succ == false)
            {
                return;
            }
            EventCenter.Invoke("OnRefreshFriendApplyList", null);
        }));
    }
}
