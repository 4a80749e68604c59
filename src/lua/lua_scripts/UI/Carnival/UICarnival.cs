/*
 * Window for the carnival exchange list. Each time it is enabled it asks CarnivalMgr for activity
 * details through a coroutine. On success it records today's check, refreshes the red point, binds
 * the virtual list to the manager's data, and fills the time and rule texts. Rows are filled by
 * index on request, and the rows trigger the shared tip node through a callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICarnival : UIWin
{
    [SerializeField] private VirtualList _vList;
    [SerializeField] private Text _timeText;
    [SerializeField] private Text _tipText;
    [SerializeField] private GameObject _tipNodeGo;
    [SerializeField] private Button _closeBtn;
    [SerializeField] private Button _hideTipBtn;

    private CarnivalActivityData _data;

    protected override void OnAwake()
    {
        _closeBtn.onClick.AddListener(() =>
        {
            Close();
        });
        _hideTipBtn.onClick.AddListener(HideTip);
    }

    protected override void OnWinEnable()
    {
        StartCoroutine(MonoSingleton<CarnivalMgr>.Instance.RequestActivityDetail(ViewUpdate));
    }

    private void ViewUpdate(bool requestSuc)
    {
        // On a failed request nothing is updated, so the window keeps whatever it showed before.
        if(requestSuc)
        {
            //今天看过详细，将红点取消
            MonoSingleton<ActivityCenterMgr> .Instance.RecordCheckDetailTimestamp ("carnival");
            MonoSingleton<CarnivalMgr> .Instance.RefreshActivityRedPoint ();//如果红点来自新活动，则刷新一次红点

            // The handler is set before Rebuild so the rows that Rebuild requests are filled from
            // this window.
            _vList.OnRequestItem = OnRequestItem;
            _data = MonoSingleton<CarnivalMgr>.Instance.data;
            _vList.Rebuild(_data.exchangeDataList.Count);
            _timeText.text = _data.OnlineTimeText;
            // The energy cost is inserted into the localized rule text as its first format
            // argument.
            _tipText.text = string.Format(Language.GetText("Carnival.Bomb.Rule", true), _data.EnergyCostToGainPic);
        }
    }

    protected override void OnWinDestroy()
    {
        // Rebuilding with 0 empties the list when the window is destroyed.
        _vList.Rebuild(0);
    }

    private void OnRequestItem( VirtualListItem vItem)
    {
        UICarnivalExchangeItem item = vItem.rectTransform.GetComponent<UICarnivalExchangeItem>();
        // Indices past the end of the data leave that row unfilled.
        if (_data.exchangeDataList.Count > vItem.Index)
        {
            item.SetItem(_data.exchangeDataList[vItem.Index]);
            // The callback is set on every bind, so whichever row gets this index reports back
            // here.
            item.activeTipCall = ShowTip;
        }
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
    }

    private void HideTip()
    {
        _tipNodeGo.SetActive(false);
    }

    private void ShowTip(Vector3 position)
    {
        _tipNodeGo.transform.position = position;
        // Each call moves the node and then flips its visibility, so a second tap hides it even at
        // a new position.
        _tipNodeGo.SetActive(!_tipNodeGo.activeSelf);
    }
}
