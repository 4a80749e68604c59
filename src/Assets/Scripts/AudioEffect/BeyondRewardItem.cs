/*
 * Fills one reward slot with the icon of the user property named by the reward key, sized to its
 * native size, and a label of "X" followed by the shortened amount.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BeyondRewardItem : MonoBehaviour
{
    public Image RewardIcon;

    public Text RewardNumLabel;

    public void SetData(BeyondFriendReward reward, KeyValuePair<string, int> rewardKv)
    {
        RewardIcon.sprite = Global.userData.GetUserPropertyData(rewardKv.Key).IconSprite;
        RewardIcon.SetNativeSize();
        RewardNumLabel.gameObject.GetComponent<Text>().text = string.Format("X{0}", Utils.ShortenMoney(rewardKv.Value));
    }
}
