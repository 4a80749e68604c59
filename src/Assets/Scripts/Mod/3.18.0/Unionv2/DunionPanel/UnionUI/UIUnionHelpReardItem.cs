/*
 * Shows the guaranteed rewards of one union task reward entry in a fixed set of preview slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUnionHelpReardItem : MonoBehaviour
{
    [SerializeField]
    private RewardPreviewItem[] rewards;

    public void SetData(UnionTaskRewardData reward)
    {
        for (int i = 0, count = rewards.Length; i < count; i++)
        {
            rewards[i].gameObject.SetActive(false);
        }
        
        // The callback index goes straight into the slot array, so an entry must not yield more
        // rewards than there are slots.
        reward.MustReward.ShowReward((int index, RewardDetailData rewardDetail) =>
        {
            rewards[index].SetItem(rewardDetail);
            // For a random prop reward, the slot's text becomes a line built from the entry's num
            // and max.
            if (rewardDetail.propertyKey.Equals("propRand"))
            {
                rewards[index].GetComponentInChildren<Text>().text = string.Format(Language.GetText("union.uniontask.helpSelect", true), reward.num, reward.max);
            }
        });
    }
}
