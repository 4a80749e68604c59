/*
 * Holds invite progress read from JSON: how many invites are made and allowed, a reward per
 * invite, and a numbered set of box-reward stages. ParseData must run first, because every other
 * method reads the counts, the reward or the stage dictionary that it fills. AddInviteNum and
 * FinishBoxReward then change that state in memory.
 */
using System.Collections.Generic;
using LitJson;

public class CronyInviteData
{
    /// <summary>
    /// 当前已邀请人数
    /// </summary>
    public int CurrentNum { get; private set; }

    /// <summary>
    /// 已开放邀请人数
    /// </summary>
    public int MaxNum { get; private set; }
    
    /// <summary>
    /// Stages are keyed 1 to N in the order of the "process" array, so loops read them as i + 1 and
    /// the last stage is key Count.
    /// </summary>
    private Dictionary<int, CronyBoxReward> _boxRewardDic = new Dictionary<int, CronyBoxReward>();
    private RewardData _reward;

    public void ParseData(JsonData json)
    {
        CurrentNum = JsonUtils.GetInt(json, "cur", 0);
        MaxNum = JsonUtils.GetInt(json, "max", 0);
        _reward = new RewardData(JsonUtils.GetJson(json, "perReward"));

        ParseBoxReward(json);
    }

    private void ParseBoxReward(JsonData json)
    {
        JsonData[] boxRewardArray = JsonUtils.GetArray(json, "process");
        for (int i = 0; i < boxRewardArray.Length; i++)
        {
            CronyBoxReward boxReward = new CronyBoxReward();
            boxReward.ParseData(boxRewardArray[i]);
            _boxRewardDic.Add(i + 1, boxReward);
        }
    }

    public RewardData GetInviteReward()
    {
        return _reward;
    }

    public bool CanInvite()
    {
        // Equal counts block further invites; for example, 5 of 5 returns false.
        return CurrentNum < MaxNum;
    }

    public bool CanGetBoxReward()
    {
        for (int i = 0; i < _boxRewardDic.Count; i++)
        {
            // Returns true as soon as any stage's Status is false.
            if (!_boxRewardDic[i + 1].Status)
            {
                return true;
            }
        }
        
        return false;
    }

    public string GetRewardName()
    {
        if (_reward == null)
        {
            return string.Empty;
        }
        
        // Only the first entry of the per-invite reward is used here and in GetRewardNum.
        return _reward.GetRewardByIndex(0).propertyKey;
    }

    public long GetRewardNum()
    {
        if (_reward == null)
        {
            return 0;
        }
        
        return _reward.GetRewardByIndex(0).Num;
    }

    public void AddInviteNum(int addCount)
    {
        CurrentNum += addCount;
    }

    public int GetLastBoxRewardTarget()
    {
        if (_boxRewardDic.Count == 0)
        {
            // With no parsed stages, 20 is returned in place of a stage target.
            return 20;
        }

        return _boxRewardDic[_boxRewardDic.Count].TargetNumber;
    }
    
    public CronyBoxReward GetBoxReward(int index)
    {
        if (_boxRewardDic.ContainsKey(index))
        {
            return _boxRewardDic[index];
        }
        
        return null;
    }

    public void FinishBoxReward(int target)
    {
        for (int i = 0; i < _boxRewardDic.Count; i++)
        {
            // Every stage whose target matches is marked, not just the first one.
            if (_boxRewardDic[i + 1].TargetNumber == target)
            {
                _boxRewardDic[i + 1].SetFinishStatus();
            }
        }
    }
}
