/*
 * Confirmation dialog for inviting friends. It expects an object array holding an invite count and
 * CronyInviteData, and shows the reward icon with the total amount. The cancel and confirm buttons
 * close the window with false or true, which the opener's callback receives.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 密友助力确认
/// </summary>

[XLua.Hotfix]
public class UICronyConfirm : UIWin
{
    [SerializeField]
    Button _cancelBtn = null;

    [SerializeField]
    Button _sureBtn = null;

    [SerializeField]
    Sprite _tiliSprite = null;

    [SerializeField]
    Image _rewardIcon = null;

    [SerializeField]
    Text _rewardNumText = null;

    int _currentInviteNum;
    CronyInviteData _invietData;

    protected override void OnAwake()
    {
        base.OnAwake();
        _cancelBtn.onClick.AddListener(OnCancelClickCallBack);
        _sureBtn.onClick.AddListener(OnSureClickCallBack);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // Any other parameter type leaves the stored data and the current display unchanged.
        if (openParams is object[])
        {
            var ps = (object[])openParams;
            _currentInviteNum = (int)ps[0];
            _invietData = (CronyInviteData)ps[1];
            ShowInviteRewardInfo();
        }
    }

    void ShowInviteRewardInfo()
    {
        // Missing data or a "tili" reward uses the serialized sprite at scale 1.2. Other rewards
        // use the user-property icon at scale 0.4.
        if (_invietData == null || _invietData.GetRewardName() == "tili")
        {
            _rewardIcon.sprite = _tiliSprite;
            _rewardIcon.SetNativeSize();
            _rewardIcon.transform.localScale = Vector3.one * 1.2f;
        }
        else
        {
            _rewardIcon.sprite = Global.userData.GetUserPropertyData(_invietData.GetRewardName()).IconSprite;
            _rewardIcon.SetNativeSize();
            _rewardIcon.transform.localScale = Vector3.one * 0.4f;
        }

        // Total = reward per invite × invite count. For example, 5 × 3 shows "x15". UICronyItem
        // always passes a count of 1.
        if (_invietData == null)
            _rewardNumText.text = "x1";
        else
            _rewardNumText.text = string.Format("x{0}", (_invietData.GetRewardNum() * _currentInviteNum).ToString());
    }

    void OnCancelClickCallBack()
    {
        Close(false);
    }

    void OnSureClickCallBack()
    {
        Close(true);
    }
}
