/*
 * Fills one reward-rule row: a label from inner, hidden when inner is empty, and reward previews
 * that ruleData builds from the plus template into rewardLayout.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRuleRewardDetail : MonoBehaviour
{
    public Text innerText;
    public GameObject rewardLayout;
    [SerializeField] private GameObject _rewardItemPlus = null;
    [SerializeField] private System.Collections.Generic.List<RewardPreviewItem> _rewardViewItem = null;

    public void SetItem(int rank, string inner, RewardData ruleData)
    {
        if (inner == string.Empty)
        {
            innerText.gameObject.SetActive(false);
        }
        innerText.text = inner;
        ruleData.ShowByAutoLoadPreviewItem(_rewardItemPlus, rewardLayout.transform, _rewardViewItem);
    }
}
