/*
 * Runs the activity window's tab pages. On open it selects tab 1, fills the recommend, limit-time
 * and long-time panels from ActivityCenterMgr, and shows each tab's red point. While enabled, it
 * listens for "RefreshActivityItem" and "ToActivityItem" events that carry an activity id, and
 * either refreshes that entry or switches to its tab and scrolls to it. On close the panels
 * release their content, and the combined limit-time and long-time red-point state is pushed to
 * the manager under "Action".
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class UIActivityPanel : UIWin {
    [SerializeField]
    private TabGroup                  _tabGroup;
    [SerializeField]
    private GameObject[]              _showActivityPanel;
    [SerializeField]
    private Button                    _closeBtn;

    [SerializeField]
    private GameObject                _limitTimeActRedPointGo;
    [SerializeField]
    private GameObject                _longTimeActRedPointGo;
    [SerializeField]
    private GameObject                _recommendActRedPointGo;

    [SerializeField]
    private UIActivityPanelRecommend _recommendPanel;
    [SerializeField]
    private ActivityPanelContent     _limitTimeActPanel;
    [SerializeField]
    private ActivityPanelContent     _longTimeActPanel;

    /// <summary>
    /// 当前物体被创建时调用
    /// </summary>
    protected override void OnAwake() {
        base.OnAwake();
        // Subscribed once in OnAwake, so this stays attached for the window's lifetime, unlike the
        // event listeners tied to enable and disable.
        _tabGroup.onChanged += OnTabChange;
        _closeBtn.onClick.AddListener(() => Close());
    }

    /// <summary>
    /// Tab选中切换事件
    /// </summary>
    /// <param name="tabIndex"></param>
    private void OnTabChange(int tabIndex) {
        var showActivityLength = _showActivityPanel.Length;
        
        // Out-of-range indices are ignored and the page currently shown stays as it is.
        if (tabIndex < 0 || tabIndex >= showActivityLength) {
            return;
        }

        // Exactly one page stays active: with three pages and tabIndex 2, pages 0 and 1 are hidden
        // and page 2 is shown.
        for (var i = 0; i < showActivityLength; i++) {
            _showActivityPanel[i].SetActive(i== tabIndex);
        }
        
        SetRedPoint();
    }

    /// <summary>
    /// 当物体激活时调用
    /// </summary>
    protected override void OnWinEnable() {
        base.OnWinEnable();
        // Paired with the removals in OnWinDisable, so these handlers only run while the window is
        // enabled.
        EventCenter.AddListener("RefreshActivityItem", RefreshItem);
        EventCenter.AddListener("ToActivityItem", MoveToActivityItem);
    }

    /// <summary>
    /// 当物体隐藏时调用
    /// </summary>
    protected override void OnWinDisable() {
        base.OnWinDisable();
        EventCenter.RemoveListener("RefreshActivityItem", RefreshItem);
        EventCenter.RemoveListener("ToActivityItem", MoveToActivityItem);
    }

    /// <summary>
    /// 打开窗口时回调
    /// </summary>
    /// <param name="openParams"> 打开界面传入的参数 </param>
    protected override void OnOpen(object openParams) {
        base.OnOpen(openParams);
        InitContent();
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    private void InitContent() {
        // Tab 1 is selected on open, while MoveActivityItem uses 0 for limit-time and 2 for
        // long-time activities.
        _tabGroup.SelectedIndex = 1;
        _recommendPanel.Init();
        _limitTimeActPanel.Init(MonoSingleton<ActivityCenterMgr>.Instance.GetLimitTimeActDataList());
        _longTimeActPanel.Init(MonoSingleton<ActivityCenterMgr>.Instance.GetLongTimeActDataList());
        SetRedPoint();
    }

    /// <summary>
    /// 设置红点
    /// </summary>
    private void SetRedPoint() {
        // Recomputed from the manager here and again after tab changes and item refreshes, so the
        // dots follow the latest manager state.
        _limitTimeActRedPointGo.SetActive(MonoSingleton<ActivityCenterMgr>.Instance.IsEntryRedPoint(ActivityType.LimitTimeActList));
        _longTimeActRedPointGo.SetActive(MonoSingleton<ActivityCenterMgr>.Instance.IsEntryRedPoint(ActivityType.LongTimeActList));
        _recommendActRedPointGo.SetActive(_recommendPanel.IsShowRedPoint);
    }

    /// <summary>
    /// 刷新活动物体条目
    /// </summary>
    /// <param name="obj"></param>
    private void RefreshItem(object obj) {
        // The payload must be a string activity id, or the cast throws; both panels get it because
        // the id's type is not checked here.
        var actId = (string)obj;
        _limitTimeActPanel.RefreshItem(actId);
        _longTimeActPanel.RefreshItem(actId);
        SetRedPoint();
    }

    /// <summary>
    /// 移动到指定条目
    /// </summary>
    /// <param name="obj"></param>
    private void MoveToActivityItem(object obj) {
        var actId = (string)obj;
        // Runs as a coroutine because scrolling has to wait after the tab switch.
        StartCoroutine(MoveActivityItem(actId));
    }


    /// <summary>
    /// 移动到对应物体条目
    /// </summary>
    /// <param name="actId"></param>
    /// <returns></returns>
    private IEnumerator MoveActivityItem(string actId) {
        var actType = MonoSingleton<ActivityCenterMgr>.Instance.GetActTypeByID(actId);
        if (actType == ActivityType.LimitTimeActList) {
            _tabGroup.SelectedIndex = 0;
            // The 0.2 second wait lets the tab switch take effect before the panel scrolls; ids of
            // any other activity type do nothing.
            yield return new WaitForSeconds(0.2f);
            _limitTimeActPanel.MoveToActivityItem(actId);
        }
        else if (actType == ActivityType.LongTimeActList) {
            _tabGroup.SelectedIndex = 2;
            yield return new WaitForSeconds(0.2f);
            _longTimeActPanel.MoveToActivityItem(actId);
        }
    }
    /// <summary>
    /// 刷新入口红点
    /// </summary>
    private void RefreshEntryRedPoint() {
        // The entry red point is on if either list has one; the recommend panel's red point is not
        // included.
        var isShowRedPoint = MonoSingleton<ActivityCenterMgr>.Instance.IsEntryRedPoint(ActivityType.LimitTimeActList) ||
                             MonoSingleton<ActivityCenterMgr>.Instance.IsEntryRedPoint(ActivityType.LongTimeActList);

        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("Action", isShowRedPoint, false, false);
    }

    /// <summary>
    /// 当物体关闭时调用
    /// </summary>
    protected override void OnClose() {
        base.OnClose();
        _recommendPanel.Close();
        _limitTimeActPanel.OnClose();
        _longTimeActPanel.OnClose();
        // Runs last, after all three panels have closed.
        RefreshEntryRedPoint();
    }
}
