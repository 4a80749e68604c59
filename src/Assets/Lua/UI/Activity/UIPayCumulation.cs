/*
 * Drives the cumulative-recharge activity window, whose data all comes from PayCumulationMgr. On
 * open it shows a loading spinner, requests data if none is loaded or pending, and waits until the
 * request ends. It then fills the progress texts, rebuilds the virtual reward list, and scrolls to
 * the first unfinished tier. A separate coroutine refreshes the remaining-time text. Closing the
 * window pushes the current claimable state back to the activity centre.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XLua;

public class UIPayCumulation : UIWin
{
    [SerializeField]
    private Text _payMore;
    [SerializeField]
    private Text _goalTip;
    [SerializeField]
    private Text _schedule;
    [SerializeField]
    private Text _time;

    [SerializeField]
    private Slider _slider;

    [SerializeField]
    private Button _btnClose;
    [SerializeField]
    private Button _btnRule;

    [SerializeField]
    private ScrollRect _scrollRect;
    [SerializeField]
    private VirtualList _vList;
    [SerializeField]
    private GameObject _scheduleContainer;
    [SerializeField]
    private GameObject _curDiamondNum;
    [SerializeField]
    private GameObject _countDownContainer;
    [SerializeField]
    private GameObject _loading;

    private ActivityData _activityData;

    /// <summary>
    /// Looked up once by activity id and then cached in the field.
    /// </summary>
    private ActivityData ActData
    {
        get
        {
            if (_activityData == null)
                _activityData = ActivityCenterMgr.Instance.GetActDataByID("cumuRecharge");
            return _activityData;
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();

        // Parenting with worldPositionStays false keeps the spinner's local layout inside the
        // loading container.
        UnityEngine.Object.Instantiate(Global.assets.loadingPrefab).transform.SetParent(_loading.transform, false);

        _btnClose.onClick.AddListener(() => { Close(); });
        _btnRule.onClick.AddListener(OnBtnRuleClick);
        _vList.RequestInterval = 0;
        // All rows share one prefab, so every index maps to prefab 0.
        _vList.GetItemPrefabIndex = (index) => { return 0; };
        _vList.OnRequestItem = OnRequestItem;

        _vList.ClearList();
    }

    void OnRequestItem(VirtualListItem vItem)
    {
        // The item script sits on a child of the pooled row, and the row is refilled with the data
        // at its current virtual index.
        var item = vItem.rectTransform.GetComponentInChildren<UIPayCumulationItem>();
        item.Init(PayCumulationMgr.Instance.GetData(vItem.Index));
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        StartCoroutine(ShowPanel());
        StartCoroutine(CountDown());
        DailyFlag.Instance.DeleteFlag("PayCumulation");
    }

    protected override void OnClose()
    {
        base.OnClose();

        // 更新活动入口红点
        ActivityCenterMgr.Instance.RefreshActData("cumuRecharge", PayCumulationMgr.Instance.CanClaim);
    }

    IEnumerator ShowPanel()
    {
        _loading.SetActive(true);
        HideDetails();

        // Only sends a request when none is pending and no data has come back, so reopening the
        // window reuses loaded data.
        if (!PayCumulationMgr.Instance.IsRequesting && !PayCumulationMgr.Instance.IsDataBack)
            PayCumulationMgr.Instance.RequestData();

        // If data is already back, IsRequesting is false and this loop exits at once.
        while (PayCumulationMgr.Instance.IsRequesting)
            yield return null;

        _loading.SetActive(false);

        SetTexts();
        SetList();
        // Waits two frames after Rebuild before the scroll position is set.
        yield return null;
        yield return null;
        SetScrollPos();
    }

    /// <summary>
    /// 20秒更新一次倒计时
    /// </summary>
    IEnumerator CountDown()
    {
        // The text is set once on start, then again every 20 seconds.
        var wait = new WaitForSeconds(20);
        while (true)
        {
            _time.text = PayCumulationMgr.Instance.RemainTime;
            yield return wait;
        }
    }

    void HideDetails()
    {
        _scheduleContainer.SetActive(false);
        _slider.value = 0;
        _countDownContainer.SetActive(false);

        // Empties the list while loading so stale rows are not shown.
        _vList.Rebuild(0);
    }

    void SetTexts()
    {
        _countDownContainer.SetActive(true);
        _scheduleContainer.SetActive(true);

        int chargedNum = PayCumulationMgr.Instance.ChargedNum;//已充值
        int doneNum = PayCumulationMgr.Instance.DoneNum;//已达成

        PayCumulationData curData;
        // 已满分
        if (PayCumulationMgr.Instance.DoneNum >= PayCumulationMgr.Instance.DataCount)
        {
            _slider.value = 1;
            _goalTip.text = Language.GetText("UI.PayCumulation.getAllReward");
            _curDiamondNum.SetActive(false);
            curData = PayCumulationMgr.Instance.GetData(PayCumulationMgr.Instance.DataCount - 1);
        }
        else
        {
            // Otherwise DoneNum is the index of the next tier to reach. For example, 300 charged
            // against a limit of 500 gives a slider of 0.6, "200" still to pay, and "300/500".
            curData = PayCumulationMgr.Instance.GetData(doneNum);
            _slider.value = (float)chargedNum / curData.DiamondLimit;
            _curDiamondNum.SetActive(true);
            _goalTip.text = Language.GetText("UI.PayCumulation.getMoreReward");
        }
        _payMore.text = (curData.DiamondLimit - chargedNum).ToString();
        _schedule.text = string.Format("{0}/{1}", chargedNum, curData.DiamondLimit);
    }

    void SetList()
    {
        _vList.Rebuild(PayCumulationMgr.Instance.DataCount);
    }

    void SetScrollPos()
    {
        int dataCount = PayCumulationMgr.Instance.DataCount;
        // With zero or one row there is nothing to scroll, and this guard also avoids dividing by
        // zero below.
        if (dataCount <= 1)
            return;

        int doneNum = PayCumulationMgr.Instance.DoneNum;
        // Position 1 is the top. For example, 5 rows with 2 done gives 1 - 0.25 * 2 = 0.5, and all
        // rows done gives 0, the bottom.
        _scrollRect.verticalNormalizedPosition = 1 - (1f / (dataCount - 1)) * doneNum;
    }

    public void OnBtnRuleClick()
    {
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIPayCumulationRule));
    }
}
