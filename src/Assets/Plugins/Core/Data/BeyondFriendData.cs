/*
 * Plain data for one friend entry: profile fields, two reward flags that start false, and a
 * rewards dictionary that stays null until assigned.
 */
using System.Collections.Generic;

public class BeyondFriendData
{
    public string nick;
    public string headUrl;
    public int head;
    public int level;
    public int energy;
    public int money;
    public bool mCanReward = false;
    public bool rewarded = false;
    public Dictionary<string, int> rewards; //领取后台的奖励
}
