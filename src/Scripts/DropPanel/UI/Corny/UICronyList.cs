/*
 * Builds the crony friend list and handles selecting and inviting friends through one toggle and
 * one button. Initialize asks CronyMgr for a batch of friends, 6 when IsWX is set and 20
 * otherwise. InitInfo stores the batch, selects all of it and starts InitList, which creates one
 * UICronyItem row for each entry. The toggle handler, the row callbacks and the send callbacks all
 * share _cronyList, _invitedList and _selectOpendList. Ids that CronyMgr reports as sent leave the
 * selection and join the invited list. When IsWX is set, the button fetches a new batch instead of
 * sending invites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XLua;

public class UICronyList : MonoBehaviour
{
    [SerializeField] private Text _inviteBtnText;
    [SerializeField] private Button _inviteBtn;
    [SerializeField] private Toggle _selectAllToggle;
    [SerializeField] private GameObject _cronyPrefabItem;
    [SerializeField] private GameObject _noFriendsTips;
    [SerializeField] private Transform _listContent;
    private List<CronyFriendData> _cronyList = new List<CronyFriendData>();
    private List<string> _invitedList = new List<string>();
    /// <summary>
    /// Open ids ticked for the next bulk invite. The select-all path never adds ids that are
    /// already invited.
    /// </summary>
    private List<string> _selectOpendList = new List<string>();
    private CronyInviteData _inviteData = new CronyInviteData();
    /// <summary>
    /// Set just before this class changes the toggle itself, so that onValueChanged skips exactly
    /// one resulting event and leaves the selection untouched.
    /// </summary>
    private bool _changeSelectAllByItem = false;
    /// <summary>
    /// Starts true, so the IsWX change button does nothing until the first InitList has finished
    /// creating rows.
    /// </summary>
    private bool _isRequesting = true;
    private CronyType _cronyType = CronyType.Normal;
    /// <summary>
    /// Overwritten with 6 or 20 according to IsWX in Initialize and ResetData.
    /// </summary>
    private int _shouFriendCount = 6; //展示的闺蜜数量

    public void SetCronyType(CronyType cronyType)
    {
        _cronyType = cronyType;
    }

    private void Awake()
    {
        _selectAllToggle.onValueChanged.AddListener(onValueChanged);
        _inviteBtn.onClick.AddListener(OnClickCrony);
    }

    private void OnEnable()
    {
        // A Toggle fires onValueChanged only when isOn actually changes. So if the toggle was on,
        // this runs onValueChanged(false), which clears the selection.
        _selectAllToggle.isOn = false;
    }

    private void OnDisable()
    {
        _selectAllToggle.isOn = false;
        // Rows are destroyed so that the next Initialize rebuilds the list from scratch.
        HideAllInList();
    }


    //清理数据
    private void ResetData()
    {
        _cronyList.Clear();
        _invitedList.Clear();
        _selectOpendList.Clear();
        _shouFriendCount = CSharpSingleton<CronyMgr>.Instance.IsWX?6:20;
    }

    public IEnumerator Initialize(CronyType type)
    {
        _cronyType = type;
        _shouFriendCount = CSharpSingleton<CronyMgr>.Instance.IsWX?6:20;
        _inviteBtnText.text = Language.GetText(CSharpSingleton<CronyMgr>.Instance.IsWX?"ui.crony.change":"ui.crony.inviteAll");
        // Yields CronyMgr's enumerator so the caller waits for the fetch. InitInfo receives the
        // fetched list.
        yield return CSharpSingleton<CronyMgr>.Instance.GetCronyList(_cronyType, _shouFriendCount, InitInfo, false);
    }

    private void InitInfo(List<CronyFriendData> cronyList)
    {
        _cronyList = cronyList;
        _inviteData = CSharpSingleton<CronyMgr>.Instance.GetCronyInviteItem(_cronyType);
        // This must come after _cronyList is assigned. Turning the toggle from off to on runs
        // onValueChanged(true), which selects every friend not yet invited, so the list opens
        // fully selected.
        _selectAllToggle.isOn = true;
        _noFriendsTips.SetActive(_cronyList.Count == 0);
        SetBtn();
        StartCoroutine(InitList());
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("closeFriend", false, false, false);
    }

    /// <summary>
    /// Clears the old rows, waits 0.1 s, then adds one row every 0.05 s. For example, 6 friends
    /// take about 0.1 + 6 × 0.05 = 0.4 s. Only then does _isRequesting drop, which re-enables the
    /// change button.
    /// </summary>
    private IEnumerator InitList()
    {
        HideAllInList();
        yield return new WaitForSeconds(.1f);
        for (int i = 0; i < _cronyList.Count; i++)
        {
            UICronyItem prefabItem = GetCronyItemPrefab();
            // A row starts ticked when its open id is already in the selection.
            prefabItem.Init(_cronyList[i], _inviteData, _selectOpendList.Contains(_cronyList[i].Openid));
            prefabItem.OnInviteClick = OnInviteItemClickCallBack;
            prefabItem.OnSelectClick = OnSelectItemClickCallBack;
            yield return new WaitForSeconds(.05f);
        }

        _isRequesting = false;
    }

    private void OnInviteItemClickCallBack(string opendid)
    {
        CSharpSingleton<CronyMgr>.Instance.SendMsg(_cronyType, opendid, UpdateSendAllData);
    }

    private UICronyItem GetCronyItemPrefab()
    {
        GameObject itemObj = GameObject.Instantiate(_cronyPrefabItem);
        itemObj.SetActive(true);
        // Passing false keeps the prefab's local layout relative to the new parent. Position and
        // scale are then reset explicitly.
        itemObj.transform.SetParent(_listContent, false);
        itemObj.transform.localPosition = Vector3.zero;
        itemObj.transform.localScale = Vector3.one;
        return itemObj.GetComponent<UICronyItem>();
    }

    /// <summary>
    /// 邀请结束回调
    /// </summary>
    /// <param name="obj"></param>
    public void OnCronyInviteFinish(object obj)
    {
        // A null result is ignored. Every entry with a matching id is marked invited, and CronyMgr
        // is told even when no entry matched.
        if (obj == null)
            return;
        string openId = (string) obj;
        for (int i = 0; i < _cronyList.Count; i++)
        {
            if (_cronyList[i].Openid == openId)
            {
                _cronyList[i].SetInvieted();
                _invitedList.Add(openId);
            }
        }

        CSharpSingleton<CronyMgr>.Instance.SetCronyInvited(_cronyType, openId);
    }

    private void OnSelectItemClickCallBack(string opendid)
    {
        OnCronyItemClick(opendid);
    }

    private void SetBtn()
    {
        _selectAllToggle.gameObject.SetActive(!CSharpSingleton<CronyMgr>.Instance.IsWX);
        // The invite button is hidden only when IsWX is set and the type is not Normal.
        _inviteBtn.gameObject.SetActive(!CSharpSingleton<CronyMgr>.Instance.IsWX || _cronyType == CronyType.Normal);
    }

    private void OnClickCrony()
    {
        if (CSharpSingleton<CronyMgr>.Instance.IsWX)
        {
            // A fetch or row build is still running, so the click is dropped. The flag is cleared
            // at the end of InitList.
            if (_isRequesting)
            {
                return;
            }
            _isRequesting = true;
            StartCoroutine(CSharpSingleton<CronyMgr>.Instance.GetCronyList(_cronyType, _shouFriendCount,OnChangeList,true));
            HideAllInList();
        }
        else
        {
            // Without IsWX, the button opens the confirm window with the selection size. An empty
            // selection shows a tip instead.
            if (_selectOpendList.Count == 0)
            {
                TopTip.Show(Language.GetText("ui.crony.sendMsg.nofriend"), 2, null);
                return;
            }

            StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UICronyConfirm, OnCronyConfirm, _selectOpendList.Count, _inviteData));
            for (int i = 0; i < _selectOpendList.Count; i++)
            {
                Debug.Log(_selectOpendList[i]);
            }
        }
    }

    /// <summary>
    /// 邀请确认框结束回调
    /// </summary>
    /// <param name="obj"></param>
    private void OnCronyConfirm(object obj)
    {
        // obj is the confirm window's boolean answer. Invites are sent only on confirm, but both
        // outcomes report their status and the selection size.
        if (obj == null)
            return;
        bool isConfirm = (bool) obj;
        if (isConfirm)
        {
            CSharpSingleton<CronyMgr>.Instance.SendMsgList(_cronyType, _selectOpendList, UpdateSendAllData);
        }

        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportQuietResult(
            CSharpSingleton<CronyMgr>.Instance.GetQuietReportType(_cronyType),
            isConfirm ? QuietResultStatus.Send : QuietResultStatus.Cancel);
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportQuietData(_selectOpendList.Count);
    }

    /// <summary>
    /// 刷新全选显示
    /// </summary>
    /// <param name="state"></param>
    private void onValueChanged(bool state)
    {
        // Skips the event once when OnCronyItemClick flipped the toggle. Without this, unticking
        // one row would clear the whole selection.
        if (_changeSelectAllByItem)
        {
            _changeSelectAllByItem = false;
            return;
        }

        // Example: friends A, B and C with B already invited gives a selection of A and C. The
        // event lets rows refresh their ticks.
        if (state)
        {
            for (int i = 0; i < _cronyList.Count; i++)
            {
                if (!_invitedList.Contains(_cronyList[i].Openid) && !_selectOpendList.Contains(_cronyList[i].Openid))
                {
                    _selectOpendList.Add(_cronyList[i].Openid);
                }
            }
        }
        else
        {
            _selectOpendList.Clear();
        }
        EventCenter.Invoke("OnCronySelectAllChange", state);
    }

    private void UpdateSendAllData(List<string> sendList)
    {
        // Walks backwards so that removing an item never shifts indices that have not been visited
        // yet.
        int count = _selectOpendList.Count;
        for (int j = count - 1; j >= 0; j--)
        {
            string data = _selectOpendList[j];
            if (sendList.Contains(data))
            {
                _selectOpendList.Remove(data);
            }
        }

        for (int i = 0; i < _cronyList.Count; i++)
        {
            if (sendList.Contains(_cronyList[i].Openid))
            {
                _cronyList[i].SetInvieted();
                _invitedList.Add(_cronyList[i].Openid);
            }
        }
        // Broadcasts the sent ids so rows can refresh their state.
        EventCenter.Invoke("CronyInviteFinish", sendList);
    }

    private void OnCronyItemClick(object obj)
    {
        string openId = (string) obj;
        if (_selectOpendList.Contains(openId))
        {
            _selectOpendList.Remove(openId);
            if (_selectAllToggle.isOn)
            {
                _changeSelectAllByItem = true;
                _selectAllToggle.isOn = false;
            }
        }
        else
        {
            _selectOpendList.Add(openId);
            // Select-all turns on once the selection covers every friend not yet invited. Example:
            // 6 friends with 2 invited switch it on at the 4th pick.
            if (_selectOpendList.Count == _cronyList.Count - _invitedList.Count && !_selectAllToggle.isOn)
            {
                _changeSelectAllByItem = true;
                _selectAllToggle.isOn = true;
            }
        }
    }

    private void OnChangeList(List<CronyFriendData> cronyList)
    {
        // Replaces the batch and rebuilds the rows. The selection and invited lists are kept as
        // they are.
        _cronyList = cronyList;
        StartCoroutine(InitList());
    }

    #region 继续邀请隐藏列表

    /// <summary>
    /// DestroyImmediate removes the rows at once instead of at the end of the frame.
    /// </summary>
    private void HideAllInList()
    {
        UICronyItem[] items = _listContent.GetComponentsInChildren<UICronyItem>();
        for (int i = 0,count=items.Length; i < count; i++)
        {
            DestroyImmediate(items[i].gameObject);
        }
    }

    #endregion

}
