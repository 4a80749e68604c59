/*
 * Shows two union leaderboards in one window, with a tab choosing which one is visible. On open it
 * gets the rank model from the union manager, asks it for data and subscribes to its two
 * list-changed events; disabling the window removes both handlers. The event handlers store each
 * list and the player's own union entry in fields. Each virtual list builds its rows on demand
 * from its stored list, and the `_myRank` row shows the player's entry for whichever tab is
 * selected.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class UIUnionRankPanel : UIWin
{
    [SerializeField]
    private Button _closeBtn;
    [SerializeField]
    private Sprite[] _iconSprites;
    [SerializeField]
    private UIUnionRankItem _myRank;
    [SerializeField]
    private Button _helpBtn;
    [SerializeField]
    private TabSelectMain _mainTab;
    [SerializeField]
    private VirtualList _ctbVlist;
    [SerializeField]
    private VirtualList _starVlist;

    private List<UnionInfoData> _ctbUnionList = new List<UnionInfoData>();
    private List<UnionInfoData> _starUnionList = new List<UnionInfoData>();
    private UnionInfoData myUnionStarRank = new UnionInfoData();
    private UnionInfoData myUnionCtbRank = new UnionInfoData();
    private UnionRank _unionRank;
    /// <summary>
    /// Decides which list is rebuilt and which own-union entry `SetMyRank` and the row callbacks
    /// use.
    /// </summary>
    private int currentTabGroupIndex = 0; // 0:星耀 1:船票

	protected override void OnAwake()
    {
        base.OnAwake();

        _closeBtn.onClick.AddListener(OnCloseBtnClickCallBack);
        _helpBtn.onClick.AddListener(OnHelpBtnClickCallBack);
        _mainTab.OnTabSelectChanged = TabChange;
        _ctbVlist.OnRequestItem = CTBOnRequestItem;
        _starVlist.OnRequestItem = StarOnRequestItem;
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        _unionRank.OnStarRankListChangedEvent -= UpdateStarRank;
        _unionRank.OnCtbRankListChangedEvent -= UpdateCTBRankData;
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        // Each open starts on tab 0, the star list.
        _mainTab.SetDefaultSelectIndex(0);
        _unionRank = CSharpSingleton<UnionManager>.Instance.GetUnionModel().GetUnionRank();
        // Each open adds both handlers again, so every open must be matched by a disable, or the
        // handlers run twice.
        _unionRank.RequestRankData();
        _unionRank.OnStarRankListChangedEvent += UpdateStarRank;
        _unionRank.OnCtbRankListChangedEvent += UpdateCTBRankData;
    }

    //帮助按钮点击回调
    private void OnHelpBtnClickCallBack()
    {
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionRankHelpPanel));
    }

    /// <summary>
    /// Only stores the data. The ctb list is redrawn later, by a tab change or by a star event that
    /// arrives while tab 1 is shown.
    /// </summary>
    private void UpdateCTBRankData(UnionInfoData myCtbRank, List<UnionInfoData> ctbRankList)
    {
        _ctbUnionList = ctbRankList;
        myUnionCtbRank = myCtbRank;
    }

    /// <summary>
    /// On tab 0 this stores the new star data and redraws the star list. On tab 1 it ignores the
    /// star data and redraws the ctb list from the stored ctb data.
    /// </summary>
    private void UpdateStarRank(UnionInfoData myStarRank, List<UnionInfoData> starRankList)
    {
        if (currentTabGroupIndex == 0)
        {
            _starUnionList = starRankList;
            myUnionStarRank = myStarRank;
            _starVlist.ClearList();
            _starVlist.Rebuild(_starUnionList.Count);
        }
        else
        {
            _ctbVlist.ClearList();
            _ctbVlist.Rebuild(_ctbUnionList.Count);
        }
        SetMyRank();

    }

    private void SetMyRank()
    {
        // Tab 0 passes the star entry and true; tab 1 passes the ctb entry and false. The last
        // argument is true here, while the list row callbacks pass false.
        _myRank.SetData(
            currentTabGroupIndex == 0 ? myUnionStarRank : myUnionCtbRank,
            currentTabGroupIndex == 0,
            currentTabGroupIndex == 0 ? myUnionStarRank.Rank : myUnionCtbRank.Rank,
            _iconSprites,
            true);
    }

    //tab切换
    private void TabChange(int index)
    {
        // Reads the tab's own `SelectedIndex` and ignores the `index` argument.
        currentTabGroupIndex = (int)_mainTab.SelectedIndex;

        SetMyRank();

        if (currentTabGroupIndex == 0)
        {
            _starVlist.ClearList();
            _starVlist.Rebuild(_starUnionList.Count);
        }
        else
        {
            _ctbVlist.ClearList();
            _ctbVlist.Rebuild(_ctbUnionList.Count);
        }
    }

    //VirtualList代理
    private void CTBOnRequestItem(VirtualListItem vItem)
    {
        // The rank shown is the row position plus one, so row 0 shows rank 1. The flag is false
        // whenever this list is on screen.
        vItem.gameObject.GetComponent<UIUnionRankItem>().SetData(_ctbUnionList[vItem.Index], currentTabGroupIndex == 0, vItem.Index + 1, _iconSprites, false);
    }

    //VirtualList代理
    private void StarOnRequestItem(VirtualListItem vItem)
    {
        vItem.gameObject.GetComponent<UIUnionRankItem>().SetData(_starUnionList[vItem.Index], currentTabGroupIndex == 0, vItem.Index + 1, _iconSprites, false);
    }

    //关闭回调
    private void OnCloseBtnClickCallBack()
    {
        // Empties both lists before the window closes.
        _starVlist.ClearList();
        _ctbVlist.ClearList();
        Close();
    }
}
