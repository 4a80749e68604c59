/*
 * A panel where the player picks friends to get a quiet message. The data class carries the
 * localized title and tip text and the friend list. OnOpen binds that data and rebuilds a virtual
 * list whose items report taps by uid. Per-item taps and the select-all toggle keep _selectUidList
 * and the toggle state in step. _changeSelectAllByItem stops the toggle handler from redoing the
 * bulk update when an item tap flips the toggle. Sending gathers the selected friends' platform
 * ids, removes those friends from the list and closes with the ids as the result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 安静消息列表的数据类
/// </summary>
public class UIQuietMessageListPanelData
{
    public string TitleText { get; private set; }
    public string TipsText { get; private set; }
    public List<FriendData> FriendListData { get; private set; }
    /// <summary>
    /// The keys are localized once here. The list is kept by reference, so the panel's later
    /// removals also change the caller's list.
    /// </summary>
    public UIQuietMessageListPanelData(string titlekey, string tipsKey,List<FriendData> friendListData)
    {
        TitleText = Language.GetText(titlekey);
        TipsText = Language.GetText(tipsKey);
        FriendListData = friendListData;
    }
}

/// <summary>
/// 安静消息列表面板
/// </summary>
public class UIQuietMessageListPanel : UIWin
{
    [SerializeField]
    private Button _sendQuietBtn;
    [SerializeField]
    private Button _closeBtn;
    [SerializeField]
    private Button _cancelBtn;
    [SerializeField]
    private VirtualList _vList;
    [SerializeField]
    private Toggle _selectAllToggle;
    [SerializeField]
    private Text _tittleText;
    [SerializeField]
    private Text _bottomTipText;

    GameObject _item;
    List<FriendData> _friendList = new List<FriendData>();
    List<int> _invitedList = new List<int>();
    List<int> _selectUidList = new List<int>();
    private bool _changeSelectAllByItem = false;

    protected override void OnAwake()
    {
        base.OnAwake();
        _selectAllToggle.isOn = false;
        _sendQuietBtn.onClick.AddListener(OnSendQuietClickCallBack);
        _closeBtn.onClick.AddListener(OnCloseBtnClick);
        _cancelBtn.onClick.AddListener(OnBtnCancelClick);
        _vList.GetItemPrefabIndex = GetItemPrefab;
        _vList.OnRequestItem = RequestItem;
        _selectAllToggle.onValueChanged.AddListener(OnValueChanged);
    }

    private int GetItemPrefab(int index)
    {
        // Every row uses the same prefab.
        return 0;
    }

    private void OnCloseBtnClick()
    {
        Close();
    }


    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        if (openParams is UIQuietMessageListPanelData)
        {
            // Setting false and then true makes sure the toggle really changes. The change to true
            // fires OnValueChanged, which selects every friend who is not invited. If the toggle
            // was already on, the change to false first clears the old selection.
            _selectAllToggle.isOn = false;
            UIQuietMessageListPanelData param = (UIQuietMessageListPanelData)openParams;
            _friendList = param.FriendListData;
            _tittleText.text = param.TitleText;
            _bottomTipText.text = param.TipsText;
            _selectAllToggle.isOn = true;
            // Rebuilt after the selection is filled, so the rows render as checked.
            _vList.Rebuild(_friendList.Count);
        }
        else
        {
            // Any other open parameter clears the friends, invited and selected lists.
            ResetData();
        }
    }
    /// <summary>
    /// 取消按钮
    /// </summary>
    private void OnBtnCancelClick()
    {
        Close();
    }

    /// <summary>
    /// 发送安静消息
    /// </summary>
    private void OnSendQuietClickCallBack()
    {
        if (_selectUidList.Count == 0)
        {
            TopTip.Show(Language.GetText("UI.quietMessage.SpinSent.nofriend"));
            return;
        }
        List<string> platformIDs = new List<string>();
        int tempCount = _friendList.Count;
        // Walks backward, so removing a friend does not shift entries that have not been checked
        // yet.
        for (int i = tempCount - 1; i >= 0; i--)
        {
            var friend = _friendList[i];
            if (_selectUidList.Contains(friend.uid))
            {
                platformIDs.Add(friend.platformId);
                _friendList.Remove(friend);
            }
        }

        // The collected platform ids go back as the panel's close result.
        Close(platformIDs);
    }
    private void OnSendQuietCallBack(FriendShareResult result)
    {
        if (result.IsSucc)
        {
            TopTip.Show(Language.GetText("UI.quietMessage.SendSucce"));
        }
    }

    public void RequestItem(VirtualListItem vitem)
    {
        UIQuietMessageListItem item = vitem.rectTransform.GetComponent<UIQuietMessageListItem>();
        item.SetData(_friendList[vitem.Index], _selectUidList.Contains(_friendList[vitem.Index].uid));
        item.OnSelectClick = OnSelectItemClickCallBack;
    }
    /// <summary>
    /// 选择item回调
    /// </summary>
    /// <param name="opendidStr"></param>
    private void OnSelectItemClickCallBack(string opendidStr)
    {
        // The item passes the uid as a string. Text that is not numeric throws a FormatException
        // here.
        int opendid = int.Parse(opendidStr);
        if (_selectUidList.Contains(opendid))
        {
            _selectUidList.Remove(opendid);
            // Unchecking one friend turns the toggle off without clearing the other selections.
            if (_selectAllToggle.isOn)
            {
                _changeSelectAllByItem = true;
                _selectAllToggle.isOn = false;
            }
        }
        else
        {
            _selectUidList.Add(opendid);
            // The toggle comes back on when the selected count equals the friends minus the
            // invited: 5 friends with 1 invited need 4 selections.
            if (_selectUidList.Count == _friendList.Count - _invitedList.Count && !_selectAllToggle.isOn)
            {
                _changeSelectAllByItem = true;
                _selectAllToggle.isOn = true;
            }
        }
    }

    /// <summary>
    /// 重置数据
    /// </summary>
    private void ResetData()
    {
        _friendList.Clear();
        _invitedList.Clear();
        _selectUidList.Clear();
        _changeSelectAllByItem = false;
    }

    /// <summary>
    /// 全选改变回调
    /// </summary>
    /// <param name="state"></param>
    private void OnValueChanged(bool state)
    {
        // The flag is consumed once, so a flip caused by an item does not clear or refill the
        // selection.
        if (_changeSelectAllByItem)
        {
            _changeSelectAllByItem = false;
            return;
        }
        if (state)
        {
            for (int i = 0; i < _friendList.Count; i++)
            {
                // Skips invited friends and friends already selected, so no uid is added twice.
                if (!_invitedList.Contains(_friendList[i].uid) && !_selectUidList.Contains(_friendList[i].uid))
                    _selectUidList.Add(_friendList[i].uid);
            }
        }
        else
        {
            _selectUidList.Clear();
        }
        // Broadcasts the new state so the visible rows can update their checked state.
        EventCenter.Invoke("OnUIQuietMessageListSelectAllChange", state);
    }
}
