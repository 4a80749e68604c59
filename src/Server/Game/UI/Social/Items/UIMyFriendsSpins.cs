/*
 * Drives one friends page that lists friends with their spins. On Awake it picks a platform or
 * in-game list object by the serialized type and hands it the virtual list's item callbacks. While
 * enabled it sets isActive, shows the claimed-of-limit counter and reloads the list, also on
 * OnRefreshFriendList. The search buttons forward to the list object, and ShowClaimSpins flies a
 * "+N" label from a given point to the spin target.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIMyFriendsSpins : MonoBehaviour
{
    public static bool isActive { get; private set; }

    [SerializeField]
    private UIMyFriends.showType _type;
    [SerializeField]
    private VirtualList _vList;
    [SerializeField]
    private Text _spinNotice;
    [SerializeField]
    private Text _multiSpinsTip;
    [SerializeField]
    private InputField _searchInput;
    [SerializeField]
    private Button _searchButton;
    [SerializeField]
    private Button _cleanSearchButton;
    [SerializeField]
    private RectTransform _spinTarget;
    [SerializeField]
    private Text _addSpinText;

    private FriendListPanelBase _content;

    private void Awake()
    {
        // Any other type, inGame and chatList included, gets the in-game list.
        if (_type == UIMyFriends.showType.platfrom)
        {
            _content = new UIPlatformFriendList(this);
        }
        else
        {
            _content = new UIInGameFriendList(this);
        }
        _vList.OnRequestItem = _content.OnRequestItem;
        _vList.GetItemPrefabIndex = _content.GetItemPrefabIndex;
        _searchButton.onClick.AddListener(OnSearchClick);
        _cleanSearchButton.onClick.AddListener(OnCleanSearchClick);
        _addSpinText.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        isActive = true;
        UpdateSpinNotice();
        StartCoroutine(_content.ShowContent(null));
        // The listener is added here and removed in OnDisable, so a hidden page takes no
        // refreshes.
        EventCenter.AddListener("OnRefreshFriendList", OnRefreshFriendList);
    }

    private void OnDisable()
    {
        isActive = false;
        EventCenter.RemoveListener("OnRefreshFriendList", OnRefreshFriendList);
    }

    // The friends changed (one deleted, one added): the list shows them again once their spins are back.
    private void OnRefreshFriendList(object args)
    {
        StartCoroutine(_content.ShowContent(null));
    }

    public void RebuildVirtualList(int count)
    {
        _vList.Rebuild(count);
    }

    public void UpdateSpinNotice()
    {
        FriendSendEnergyMgr mgr = FriendSendEnergyMgr.Instance;
        _spinNotice.text = string.Format("{0}/{1}", mgr.spinsHaveClaimed, mgr.spinsClaimLimit);
        // The multiple-spin tip shows only when the multiple is above 1.
        _multiSpinsTip.gameObject.SetActive(mgr.MultipleSpinInfo.multipleNum > 1);
        _multiSpinsTip.text = mgr.MultiSpinsTipText;
    }

    public IEnumerator ShowClaimSpins(int multiple, RectTransform from)
    {
        RectTransform trans = _addSpinText.rectTransform;
        // Kills an earlier flight of the same label, so a new claim starts the move again from its
        // own point.
        DOTween.Kill(trans);
        // A multiple of 0 or less still reads "+1".
        _addSpinText.text = "+" + Mathf.Max(1, multiple);
        _addSpinText.gameObject.SetActive(true);
        trans.position = from.position;
        yield return trans.DOMove(_spinTarget.position, 0.6f).SetEase(Ease.InQuad).WaitForCompletion();
        _addSpinText.gameObject.SetActive(false);
    }

    private void OnSearchClick()
    {
        int uid;
        // Text that isn't an int, whether empty, non-numeric or out of range, shows the addEmpty
        // tip instead of searching.
        if (int.TryParse(_searchInput.text, out uid))
        {
            _content.OnSearchClick(uid);
        }
        else
        {
            TopTip.Show(Language.GetText("UI.MyFriends.addEmpty", true), 2f, null);
        }
    }

    private void OnCleanSearchClick()
    {
        _searchInput.text = string.Empty;
        _content.OnCleanSearchClick();
    }
}
