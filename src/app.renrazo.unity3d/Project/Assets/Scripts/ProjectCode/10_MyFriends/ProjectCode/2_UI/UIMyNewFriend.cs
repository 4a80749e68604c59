/*
 * One row of a friends list, showing a player's head, star count, nickname and action buttons.
 * Init binds a RelationData and hides the row when it is null. A received application shows Accept
 * and Ignore, and any other status shows Add. Accept and Ignore run FriendMgr coroutines on this
 * component and, on success, raise OnRefreshFriendApplyList.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMyNewFriend : MonoBehaviour
{
    [SerializeField] private NickAndIconsUtil _nick;
    [SerializeField] private Text _lv;
    [SerializeField] private HeadImage _head;
    [SerializeField] private Button _btnAdd;
    [SerializeField] private Button _btnAccept;
    [SerializeField] private Button _btnIgnore;

    RelationData _data;

    private void Awake()
    {
        _btnAdd.onClick.AddListener(OnBtnAddClick);
        _btnAccept.onClick.AddListener(OnBtnAcceptClick);
        _btnIgnore.onClick.AddListener(OnBtnIgnoreClick);
    }

    public void Init(RelationData data)
    {
        _data = data;
        gameObject.SetActive(data != null);
        if (data == null)
        {
            return;
        }

        _head.SetHead(data.headUrl, null);

        _lv.text = data.star.ToString();

        NickAndIconsUtil.NickInfo info = new NickAndIconsUtil.NickInfo(data.nick, 4);
        info.SetVipStatus(data.isVIP);
        info.SetSex(data.sex);
        _nick.Init(info);

        bool isApply = data.status == RelationData.inviteStatus.getApply;
        _btnAccept.gameObject.SetActive(isApply);
        _btnIgnore.gameObject.SetActive(isApply);
        _btnAdd.gameObject.SetActive(!isApply);
        // Add stays visible but locked for recommendApply or pass; any other status leaves it
        // unlocked.
        Utils.SetButtonLocked(_btnAdd, data.status == RelationData.inviteStatus.recommendApply || data.status == RelationData.inviteStatus.pass);
    }

    void OnBtnAddClick()
    {
        // On success, Add is locked so the same request cannot be sent again from this row; on
        // failure it stays usable.
        MonoSingleton<FriendMgr>.Instance.ApplyAddFriend(_data.uid, FriendType.Search, false, true, (succ) =>
        {
            if (succ)
            {
                Utils.SetButtonLocked(_btnAdd, true);
            }
        }, false);
    }

    void OnBtnAcceptClick()
    {
        // The coroutine runs on this component, so deactivating the row can stop it before
        // OnAnswered runs.
        StartCoroutine(MonoSingleton<FriendMgr>.Instance.AcceptFriendApply(OnAnswered, _data.uid.ToString()));
    }

    void OnBtnIgnoreClick()
    {
        StartCoroutine(MonoSingleton<FriendMgr>.Instance.IgnoreFriendApplication(OnAnswered, _data.uid.ToString()));
    }

    // The window lists the requests left, as its accept-all and ignore-all buttons do.
    void OnAnswered(bool succ)
    {
        if (succ)
        {
            EventCenter.Invoke("OnRefreshFriendApplyList", null);
        }
    }
}
