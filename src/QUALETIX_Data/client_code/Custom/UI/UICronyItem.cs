/*
 * One friend row in the crony list. Init fills in the name and head image, sets up the invite
 * controls and shows the reward for one invite. When IsWX is true, the invite button opens the
 * confirm dialog, and a true result passes the friend's Openid to OnInviteClick. Otherwise a
 * toggle and a select button are shown, and clicks report the Openid through OnSelectClick. While
 * enabled, the row listens for select-all events, which set its toggle, and invite-finished
 * events, which mark it invited if its Openid is in the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[XLua.Hotfix]
public class UICronyItem : MonoBehaviour
{
    [SerializeField]
    HeadImage _headImage = null;
    [SerializeField]
    Text _nickText = null;
    [SerializeField]
    Button _inviteButton = null;
    [SerializeField]
    Button _selectButton = null;
    [SerializeField]
    Text _invitedText = null;
    [SerializeField]
    Image _rewardIcon = null;
    [SerializeField]
    Text _rewardNumText = null;
    [SerializeField]
    Toggle _selectToggle = null;
    [SerializeField]
    Sprite _tiliSprite = null;

    CronyFriendData _friendData = null;
    CronyInviteData _inviteData;

    /// <summary>
    /// The owner of the row assigns both callbacks. If one is null, that click does nothing.
    /// </summary>
    public UnityAction<string> OnInviteClick { get; set; }
    public UnityAction<string> OnSelectClick { get; set; }

    void Awake()
    {
        // Init later overwrites this starting value with isSelect.
        _selectToggle.isOn = true;
        _inviteButton.onClick.AddListener(OnInviteClickCallBack);
        _selectButton.onClick.AddListener(OnSelectClickCallBack);
    }

    public void Init(CronyFriendData data, CronyInviteData inviteData, bool isSelect)
    {
        _friendData = data;
        _inviteData = inviteData;
        _nickText.text = _friendData.Name;
        _headImage.SetHead(_friendData.HeadUrl);

        InitInviteBtn(isSelect);
        InitInviteRewardInfo(inviteData);
    }

    void InitInviteBtn(bool isSelect = false)
    {
        _invitedText.gameObject.SetActive(_friendData.IsInvited);

        // Here the invite button depends only on IsWX, not on IsInvited. ChangeFinishInvite hides
        // it after an invite.
        _inviteButton.gameObject.SetActive(CSharpSingleton<CronyMgr>.Instance.IsWX);

        _selectToggle.gameObject.SetActive(!CSharpSingleton<CronyMgr>.Instance.IsWX);
        _selectButton.gameObject.SetActive(!CSharpSingleton<CronyMgr>.Instance.IsWX);

        _selectToggle.isOn = isSelect;
    }

    void InitInviteRewardInfo(CronyInviteData inviteData)
    {
        // Missing data or a "tili" reward uses the serialized sprite at scale 0.7. Other rewards
        // use the user-property icon at scale 0.25.
        if (inviteData == null || inviteData.GetRewardName() == "tili")
        {
            _rewardIcon.sprite = _tiliSprite;
            _rewardIcon.SetNativeSize();
            _rewardIcon.transform.localScale = Vector3.one * 0.7f;
        }
        else
        {
            _rewardIcon.sprite = Global.userData.GetUserPropertyData(inviteData.GetRewardName()).IconSprite;
            _rewardIcon.SetNativeSize();
            _rewardIcon.transform.localScale = Vector3.one * 0.25f;
        }

        // With no invite data, the text falls back to "x1".
        _rewardNumText.text = string.Format("x{0}", inviteData != null ? inviteData.GetRewardNum().ToString() : "1");
    }

    void OnEnable()
    {
        EventCenter.AddListener("OnCronySelectAllChange", OnSelectAll);
        EventCenter.AddListener("CronyInviteFinish", OnInviteFinish);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("OnCronySelectAllChange", OnSelectAll);
        EventCenter.RemoveListener("CronyInviteFinish", OnInviteFinish);
    }

    void OnSelectAll(object obj)
    {
        // The event payload must be a boxed bool.
        _selectToggle.isOn = (bool)obj;
    }

    void OnInviteClickCallBack()
    {
        // Passes a count of 1, so the dialog shows the reward for this one friend.
        StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UICronyConfirm, OnCronyConfirm, new object[] { 1, _inviteData }));
    }

    void OnCronyConfirm(object obj)
    {
        // A null result from the dialog is ignored. Otherwise it must be a bool, and only true
        // fires OnInviteClick.
        if (obj == null)
            return;

        bool isConfirm = (bool)obj;
        if (OnInviteClick != null)
        {
            if (isConfirm)
                OnInviteClick(_friendData.Openid);
        }
    }

    void OnInviteFinish(object obj)
    {
        if (obj == null)
            return;

        // The payload must be a List<string> of Openids. Rows whose Openid is not in it are left
        // as they are.
        List<string> list = (List<string>)obj;
        if (list.Contains(_friendData.Openid))
        {
            _friendData.SetInvieted();
            ChangeFinishInvite();
        }
    }

    void ChangeFinishInvite()
    {
        _friendData.SetInvieted();
        _invitedText.gameObject.SetActive(_friendData.IsInvited);
        // After an invite, the invited label is shown and the invite button is hidden. The select
        // toggle is hidden too.
        _inviteButton.gameObject.SetActive(!_friendData.IsInvited);
        if (_selectToggle.gameObject.activeSelf)
        {
            _selectToggle.gameObject.SetActive(false);
        }
    }

    void OnSelectClickCallBack()
    {
        // Flips the toggle here first. The callback gets only the Openid, not the new toggle
        // state.
        _selectToggle.isOn = !_selectToggle.isOn;
        if (OnSelectClick != null)
        {
            OnSelectClick(_friendData.Openid);
        }
    }
}
