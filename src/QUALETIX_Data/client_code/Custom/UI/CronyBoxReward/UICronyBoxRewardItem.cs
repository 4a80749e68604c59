/*
 * Shows one box marker on the progress bar. Init stores the data, moves the marker to the given x
 * and works out its reward status, which decides whether the can-claim effect or the claimed mark
 * is shown. Clicking a claimable box asks CronyMgr to claim it by its target number. Clicking any
 * other box shows a reward preview and pauses the animator, and OnStageBoxLoose hides the preview
 * and resumes the animator. The item does not refresh its own status after a claim; it waits for
 * the parent to call Init again.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 密友助力节点物品
/// </summary>
[XLua.Hotfix]
public class UICronyBoxRewardItem : MonoBehaviour
{
    [SerializeField]
    GameObject _canGetEffectObj = null;
    [SerializeField]
    Button _rewardBtn = null;
    [SerializeField]
    Text _needCountText = null;
    [SerializeField]
    GameObject _hasGetObj = null;
    [SerializeField]
    Animator _animator = null;

    CronyBoxReward _rewardData = null;
    CronyInviteData _inviteData = null;
    RewardStatus _rewardStatus;
    CronyType _cronyType = CronyType.Normal;

    public void Init(CronyType cronyType, CronyInviteData inviteData, CronyBoxReward boxRewardData,float positionX)
    {
        _cronyType = cronyType;
        _rewardData = boxRewardData;
        _inviteData = inviteData;
        _needCountText.text = _rewardData.TargetNumber.ToString();
        // Keeps the current y, takes the given x and sets z to 1.
        transform.localPosition = new Vector3(positionX, transform.localPosition.y, 1f);
        SetRewardStatus();
        ShowRewaradInfo();
    }

    /// <summary>
    /// The status follows the invite count. A count below the target gives CanNotGet. A reached
    /// target gives HasGot if Status is true, otherwise CanGet.
    /// </summary>
    void SetRewardStatus()
    {
        if(_inviteData.CurrentNum >= _rewardData.TargetNumber)
        {
            if(_rewardData.Status)
            {
                _rewardStatus = RewardStatus.HasGot;
            }
            else
            {
                _rewardStatus = RewardStatus.CanGet;
            }
        }
        else
        {
            _rewardStatus = RewardStatus.CanNotGet;
        }
    }

    void ShowRewaradInfo()
    {
        _canGetEffectObj.SetActive(_rewardStatus == RewardStatus.CanGet);
        _hasGetObj.SetActive(_rewardStatus == RewardStatus.HasGot);
    }

    public  void OnStageBoxClick()
    {
        switch(_rewardStatus)
        {
            case RewardStatus.CanGet:
                CSharpSingleton<CronyMgr>.Instance.GetBoxReward(_cronyType, _rewardData.TargetNumber);
                break;
            default:
                // The default branch covers both HasGot and CanNotGet, so both only show the
                // preview.
                StartCoroutine(RecallStageReward.Show(transform, _rewardData));
                if(_animator.enabled)
                    _animator.enabled = false;
                break;
        }
    }

    public void OnStageBoxLoose()
    {
        RecallStageReward.Hide();
        if(!_animator.enabled)
            _animator.enabled = true;
    }
}
