/*
 * Shows the union group binding reward in a single preview item. The item is visible only while a
 * reward exists and the group data reports a first bind. It redraws on Awake and again each time
 * the "UnionGroupRewardUpdate" event fires, which UnionGroupQQ raises after a group is created.
 * The listener added in Awake is removed in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// 帮派围群奖励预览
/// </summary>
public class UnionGroupRewardPreview : MonoBehaviour
{
    [SerializeField]
    private RewardPreviewItem _rewardPreviewItem;
    private RewardDetailData _rewardDetailData;

    void Awake()
    {
        ShowRewardInfo();
        EventCenter.AddListener("UnionGroupRewardUpdate", OnGroupRewardUpdate);
    }

    private void ShowRewardInfo()
    {
        _rewardDetailData = CSharpSingleton<UnionGroupMgr>.Instance.GroupData.GetBindGroupReward();
        // Both conditions must hold to show the item; a null reward or a false FirstBind hides it.
        if (_rewardDetailData != null && CSharpSingleton<UnionGroupMgr>.Instance.GroupData.FirstBind)
        {
            _rewardPreviewItem.gameObject.SetActive(true);
            _rewardPreviewItem.SetItem(_rewardDetailData);
        }
        else
        {
            _rewardPreviewItem.gameObject.SetActive(false);
        }
    }

    void OnGroupRewardUpdate(object obj)
    {
        ShowRewardInfo();
    }

    void OnDestroy()
    {
        EventCenter.RemoveListener("UnionGroupRewardUpdate", OnGroupRewardUpdate);
    }
}
