/*
 * Drives a two-level leaderboard window: the top tab group picks star or union rankings, and a
 * second tab group under each picks which VirtualList is shown. A tab change clears the lists,
 * then either asks LeaderboardMgr for data with a callback or rebuilds at once from its cached
 * lists. Each rebuild sets an item count, and the list calls back per row so the handlers can fill
 * it. The friends list may add one trailing social row, counted in _socialItemCount. After changes
 * the rank tip and the loading spinner are refreshed from the manager's state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class LeaderboardPanel : UIWin
{
    [SerializeField] VirtualList[] _starLists;//个人、公会、好友
    [SerializeField] VirtualList[] _unionLists;//公会贡献榜，公会战力榜
    [SerializeField] GameObject _starRank;
    [SerializeField] GameObject _unionRank;
    [SerializeField] SliderPanel _sliderPanel;
    [SerializeField] TabGroup _tabGroup; //页签 星星榜 公会榜
    [SerializeField] TabGroup _starTabGroup;
    [SerializeField] TabGroup _unionTabGroup;
    [SerializeField] GameObject _loading;
    [SerializeField] Text _rankTip;
    [SerializeField] Text _curseTip;
    [SerializeField] Button _unionLockBtn;
    [SerializeField] Button _closeButton;
    [SerializeField] TapShowItem _curseTipItem;

    /// <summary>
    /// Either 0 or 1, set in OnOpen: the number of trailing social rows on the friends list (index
    /// 2), used both for its item count and for picking prefabs, so the two stay in step.
    /// </summary>
    int _socialItemCount;

    protected override void OnAwake()
    {
        _loading.SetActive(false);

        _tabGroup.onChanged += OnTabChanged;
        _starTabGroup.onChanged += OnStarTabChanged;
        _unionTabGroup.onChanged += OnUnionTabChanged;

        for (int i = 0; i < _starLists.Length; i++)
        {
            // Passing i through a method copies its value into each closure; a lambda written here
            // would share the loop variable and see its final value.
            _starLists[i].OnRequestItem = GetRequestDelegate(i, OnRequestStarItem);
        }
        // Only the friends list uses more than one row prefab.
        _starLists[2].GetItemPrefabIndex = GetFriendItemPrefabIndex;

        for (int i = 0; i < _unionLists.Length; i++)
        {
            _unionLists[i].OnRequestItem = GetRequestDelegate(i, OnRequestUnionItem);
        }

        _closeButton.onClick.AddListener(Close);
        _unionLockBtn.onClick.AddListener(OnLockUnion);
        // The lock button is only visible while unions are closed; clicking it tells when they
        // open.
        _unionLockBtn.gameObject.SetActive(!UnionDefine.IsUnionOpen);
    }

    protected override void OnStart()
    {
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(_loading.transform, false);
    }

    protected override void OnOpen(object openParams)
    {
        // openParams is read as a bool; true opens the star rankings straight on the friends tab
        // (index 2).
        bool friendsTag = Utils.EnsureObject<bool>(openParams);
        // The social row is dropped only when the platform cannot invite friends and the player is
        // not a guest; guests always get it.
        _socialItemCount = (!PlatformSocialMgr.Instance.CanInviteFriends && !Global.isGuest)
            ? 0 : 1; 
        LeaderboardMgr.Instance.UpdateSelfStars();
        CoroutineProxy.Start(_sliderPanel.Show());
        _tabGroup.SelectedIndex = 0;
        _starTabGroup.SelectedIndex = friendsTag ? 2 : 0;

        // - 公会榜通过点击后刷新
        _unionTabGroup.SelectedIndex = -1;
    }

    protected override void OnClose()
    {
        // With no top tab selected, OnTabChanged hides the slider panel and skips the rank tip.
        _tabGroup.SelectedIndex = -1;
    }

    void UpdateRankTip()
    {
        string tip = string.Empty;
        // 检查是否有公会权限
        if (_tabGroup.SelectedIndex == 1)
        {
            // Union tab without a union, or with unions closed: show the unlock text and jump past
            // the rank lookup.
            if (!UnionManager.Instance.IsHaveUnion || !UnionDefine.IsUnionOpen)
            {
                tip = Language.GetText("UI.Profile.UnlockUnion.tip");
                goto _SET_TIP;
            }
        }          
       
        int selfRank = LeaderboardMgr.Instance.GetSelfRank(_tabGroup.SelectedIndex, GetSecondTabIndex());
        // Only ranks 1 to 999 are shown as numbers; 0, negatives and 1000 or more all show
        // "1000+", e.g. 1500 gives "1000+".
        string rank = (selfRank > 0 && selfRank < 1000) ? selfRank.ToString() : 1000 + "+";
        tip = string.Format(Language.GetText("Leaderboard.TopGlobal"), rank);
        _SET_TIP:
        _rankTip.text = tip;
    }

    void UpdateLoadingActive()
    {
        bool isRequesting = false;
        int tabIndex2 = GetSecondTabIndex();
        // The spinner is only queried when both tab levels have a selection; otherwise it is
        // hidden.
        if (_tabGroup.SelectedIndex >= 0 && tabIndex2 >= 0)
        {
            isRequesting = LeaderboardMgr.Instance.isRequesting(_tabGroup.SelectedIndex, tabIndex2);
        }
        _loading.SetActive(isRequesting);
    }

    public int GetSecondTabIndex()
    {
        if (_tabGroup.SelectedIndex == 0)
            return _starTabGroup.SelectedIndex;
        if (_tabGroup.SelectedIndex == 1)
            return _unionTabGroup.SelectedIndex;
        // No top tab selected, so there is no sub tab either.
        return -1;
    }

    void OnTabChanged(int tabIndex)
    {
        if (_tabGroup.SelectedIndex == 0)
        {	
            _starRank.SetActive(true);
            _unionRank.SetActive(false);

            // First visit to this top tab falls back to its first sub tab.
            if (_starTabGroup.SelectedIndex < 0)
            {	
                _starTabGroup.SelectedIndex = 0;
            }

            UpdateStarList(_starTabGroup.SelectedIndex);
        }
        else if (_tabGroup.SelectedIndex == 1)
        {
            _starRank.SetActive(false);
            _unionRank.SetActive(true);

            if (_unionTabGroup.SelectedIndex < 0)
            {
                _unionTabGroup.SelectedIndex = 0;
            }

            UpdateUnionList(_unionTabGroup.SelectedIndex);
        }

        // The slider panel is shown while any top tab is selected and hidden when none is.
        if (_tabGroup.SelectedIndex >= 0 && !_sliderPanel.visible)
        {
            CoroutineProxy.Start(_sliderPanel.Show());
        }
        else if (_tabGroup.SelectedIndex < 0 && _sliderPanel.visible)
        {
            CoroutineProxy.Start(_sliderPanel.Hide());
        }

        if (_tabGroup.SelectedIndex >= 0)
            UpdateRankTip();
        UpdateLoadingActive();
    }

    void OnLockUnion()
    {      
        if (!UnionDefine.IsUnionOpen)
        {
            string text = string.Format(Language.GetText("UI.union.notopen"), UnionManager.Instance.UUtils.GetStartTimeDay());
            TopTip.Show(text, 2.0f);
        }
    }

    void OnStarTabChanged(int tabIndex)
    {
        // A deselection (-1) changes nothing.
        if (tabIndex < 0) return;

        for (int i = 0; i < _starLists.Length; i++)
        {
            _starLists[i].gameObject.SetActive(tabIndex == i);
            // Every list is cleared, not only the one being shown.
            _starLists[i].ClearList();
            if (tabIndex == i)
            {
                // In a ScrollRect, a normalized position of (0, 1) is the top of the content.
                _starLists[i].scrollRect.normalizedPosition = new Vector2(0, 1);
                // When a request is needed, RequestStarData calls UpdateStarList back with the
                // index; that call ignores tabs no longer selected, so a late reply for a tab the
                // user left does not rebuild it.
                if (LeaderboardMgr.Instance.NeedReqeustData(0,tabIndex))
                {
                    LeaderboardMgr.Instance.RequestStarData(i, UpdateStarList);
                }
                else
                {
                    UpdateStarList(i);
                }
            }
        }

        UpdateRankTip();
        UpdateLoadingActive();
    }

    void OnUnionTabChanged(int tabIndex)
    {
        // Union sub tabs do nothing while unions are closed.
        if (tabIndex < 0 || !UnionDefine.IsUnionOpen) return;
        CoroutineProxy.Start(UnionTabChangedIEnumerator(tabIndex));
    }

    IEnumerator UnionTabChangedIEnumerator(int tabIndex)
    {      
        for (int i = 0; i < _unionLists.Length; i++)
        {
            _unionLists[i].gameObject.SetActive(_unionTabGroup.SelectedIndex == i);
            _unionLists[i].ClearList();
            // Each union list in turn is either requested, waiting for that request before moving
            // on, or rebuilt at once; UpdateUnionList only rebuilds the one still selected.
            if (LeaderboardMgr.Instance.NeedReqeustData(1,tabIndex))
            {
                yield return LeaderboardMgr.Instance.RequestUnionData( i, UpdateUnionList);
            }
            else
            {
                UpdateUnionList(i);
            }
        }

        UpdateRankTip();
        UpdateLoadingActive();
    }

    Action<VirtualListItem> GetRequestDelegate(int tabIndex, Action<int, VirtualListItem> onRequestItem)
    {
        return (vItem) => { onRequestItem(tabIndex, vItem); };
    }

    int GetFriendItemPrefabIndex(int index)
    {
        // The last _socialItemCount rows use a social prefab, 2 for guests and 1 otherwise; e.g.
        // 10 friends plus one social row give ItemCount 11, so index 10 gets it.
        if (index >= _starLists[2].ItemCount - _socialItemCount)
        {
            return Global.isGuest ? 2 : 1;
        }
        return 0;
    }

    void OnRequestStarItem(int tabIndex, VirtualListItem vItem)
    {   
		// Social rows only get their source set; ranking rows are filled from cached data when the
		// index is in range and otherwise left as they are.
		if (tabIndex == 2 && vItem.PrefabIndex != 0)
		{
            SocialListItem socialItem = vItem.gameObject.GetComponent<SocialListItem>();
            socialItem.SetSourceType(SocialListItem.SourceType.LeaderBorad);
        }
		else
		{
			List<LeaderboardItemData> dataList = LeaderboardMgr.Instance.GetStarItemDataList(tabIndex);
			if (dataList.Count > vItem.Index)
			{
				LeaderboardListItem listItem = vItem.gameObject.GetComponent<LeaderboardListItem>();
                listItem.onCheckIslandBack = CheckIslandBack;
                listItem.onCurseMedalItemClick = ShowCuesreItem;
				listItem.data = dataList[vItem.Index];
		    }
        }
    }
    void OnRequestUnionItem(int tabIndex, VirtualListItem vItem)
    {
        List<UnionInfoData> dataList = LeaderboardMgr.Instance.GetUnionItemDataList(tabIndex);
        LeaderboardUnionItem listItem = vItem.gameObject.GetComponent<LeaderboardUnionItem>();
        if (dataList.Count > vItem.Index)
        {
            // Union tab 0 is treated as the star ranking and others as contribution; the shown
            // rank is the 1-based row index.
            listItem.SetData(dataList[vItem.Index], tabIndex == 0, vItem.Index + 1);
        }
    }

    void ShowCuesreItem(Vector3 tipPosition, int curseLevel)
    {
        _curseTipItem.transform.position = tipPosition;
        _curseTip.text = string.Format(Language.GetText("IslandCurse.Medal.Description"), curseLevel);
        _curseTipItem.Show();
    }

    void CheckIslandBack()
    {
        // Called back from a list item; opens this window again through UIManager.
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.LeaderboardPanel, null, null));
    }

    void UpdateStarList(int tabIndex)
    {
        if (tabIndex >=0 && tabIndex == _starTabGroup.SelectedIndex)
        {
            // The friends list adds the social row to its count, e.g. 10 entries plus 1 gives 11.
            int itemCount = LeaderboardMgr.Instance.GetStarItemDataList(tabIndex).Count + (tabIndex == 2 ? _socialItemCount : 0);
            _starLists[tabIndex].Rebuild(itemCount);
        }   

        UpdateLoadingActive();
        UpdateRankTip();
    }

    void UpdateUnionList(int tabIndex)
    {
        if (tabIndex >= 0 && tabIndex == _unionTabGroup.SelectedIndex)
        {
            int itemCount = LeaderboardMgr.Instance.GetUnionItemDataList(tabIndex).Count;
            _unionLists[tabIndex].Rebuild(itemCount);
        }

        UpdateLoadingActive();
    }
}
