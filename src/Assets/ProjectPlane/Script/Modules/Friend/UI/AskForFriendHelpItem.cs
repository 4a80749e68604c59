/*
 * A row in the list for choosing friends to ask for an item. Awake wires the row click and the
 * notify button. The list then calls SetItem, which binds friendList[index] and the list's notify
 * callback and fills in the head, name, source icon and online status. Online friends can be
 * selected through a sub-toggle linked to the list's main toggle. Offline friends show a notify
 * button instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 选好友请求道具界面
/// </summary>
public class AskForFriendHelpItem : MonoBehaviour
{
    private Transform _transform;
    private Text _onlineStatusText;
    private GameObject _notifyButtonGO;
    private GameObject _selectGO;

    private HeadImage _headImage;
    private PlayerInfoUI _playerInfoUI;
    private FriendSrcIcon _friendTypeFlag;
    private SelectAllSubToggle _selectToggle;

    private FriendData _friendData;
    private Action<FriendData> _onNotify;

    private void Awake()
    {
        InitUI();
    }

    private void InitUI()
    {
        _transform = transform;
        // The whole row is a button, and tapping it toggles selection.
        _transform.GetComponent<Button>().onClick.AddListener(OnClickItem);

        for (int i = 0, cnt = _transform.childCount; i < cnt; ++i)
        {
            Transform tf = _transform.GetChild(i);
            switch (tf.name)
            {
                case "Head":
                    _headImage = tf.Find("Head").GetComponent<HeadImage>();
                    _friendTypeFlag = tf.Find("FriendSrc").GetComponent<FriendSrcIcon>();
                    break;

                case "Name":
                    _playerInfoUI = tf.GetComponent<PlayerInfoUI>();
                    break;

                case "OnlineStatus":
                    _onlineStatusText = tf.GetComponent<Text>();
                    break;

                case "Notify":
                    _notifyButtonGO = tf.gameObject;
                    tf.GetComponent<Button>().onClick.AddListener(OnClickNotify);
                    break;

                case "Select":
                    _selectGO = tf.gameObject;
                    _selectToggle = tf.GetComponentInChildren<SelectAllSubToggle>();
                    break;
            }
        }
    }

    public void SetItem(int index, AskHelpWinParams askHelpParams, SelectAllMainToggle mainToggle)
    {
        // The sub-toggle is bound to its index and the main toggle before the data is read; index
        // must be a valid position in friendList.
        _selectToggle.Init(index, mainToggle);

        _friendData = askHelpParams.friendList[index];
        _onNotify = askHelpParams.OnFriendNotifyClick;
        
        SetInfoUI();
    }

    private void SetInfoUI()
    {
        // 头像
        _headImage.SetHead(_friendData.headUrl);
        // 名字
        _playerInfoUI.SetContentForOthers(_friendData, RankType.TrophyRankWithLevel);
        // 来自哪种类型频道的好友
        _friendTypeFlag.SetIcon(_friendData);

        // Online and offline are exclusive: online rows show the selector, and offline rows show
        // the notify button.
        _selectGO.SetActive(_friendData.isOnline);
        _notifyButtonGO.SetActive(!_friendData.isOnline);
        _onlineStatusText.text = !_friendData.isOnline ? Language.GetText("Common.Offline") : Language.GetText("Common.Online");
    }

    private void OnClickItem()
    {
        // Offline rows ignore taps, so only online friends can be selected.
        if (!_friendData.isOnline)
        {
            return;
        }
        _selectToggle.ChangeSelect();
    }

    private void OnClickNotify()
    {
        // This repeats the visibility rule and also tolerates a list that supplied no callback.
        if (_friendData.isOnline || null == _onNotify)
        {
            return;
        }
        _onNotify(_friendData);
    }
}
