/*
 * Tracks the daily union return reward: a yesterday-dinner request opens the reward window when
 * dnLevel exceeds level, and claiming shows the granted or selectable rewards, then claims again
 * while the returned dnLevel is still below level. Whether the reward can still be claimed today
 * is cached from UserPrefs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine.Events;
using System.Collections;
using pb;
using UnityEngine;

public class UnionBackReward
{
    //领取回流礼包的次数
    public int _GetBackRewardNum = 0;

    private bool backReward = false;

    //回流礼包的阈值
    public int RewardDnLevel;
    public int RewardLevel;

    //缓存：回流是否领取奖励（避免多次读取缓存）
    private bool isGetRewardFlag = false;
    //回流奖励是否可领取
    public bool CanGetBackReward
    {
        get
        {
            // UserPrefs is read only on the first get, after which the cached backReward is
            // returned; a stored date equal to today's yyyy-MM-dd means already claimed.
            if (!isGetRewardFlag)
            {
                string temp = UserPrefs.GetString("UnionBackReward", string.Empty);
                if (temp.Equals(DateTime.Now.ToString("yyyy-MM-dd")))
                {
                    backReward = false;
                }
                else
                {
                    backReward = true;
                }
                isGetRewardFlag = true;
            }

            return backReward;
        }
        set
        {
            backReward = value;
            // Setting false records today's date so later sessions see it as claimed; setting true
            // changes only the in-memory value.
            if (!backReward)
            {
                UserPrefs.SetString("UnionBackReward", DateTime.Now.ToString("yyyy-MM-dd"));
            }
        }
    }
    //请求昨日晚餐信息
    public void GetYesterDayDinnerInfo()
    {
        UnionRequest.UnionYesterDayDinnerRequest(SetConditionCallBack);
    }
    //条件回调
    private static void SetConditionCallBack(JsonData json)
    {
        int DnLevel = JsonUtils.GetInt(json, "dnLevel",0);
        int Level = JsonUtils.GetInt(json, "level", 0);
        if (DnLevel > Level)
        {
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionBackReward, null, json));
        }
    }
    //领取回流礼包
    public void GetBackReward()
    {
        UnionRequest.UnionGetYesterDayRewardRequest(CSharpSingleton<UnionData>.Instance.UnionId,  RequestCallBack);
    }
    //领取回流礼包回调
    private void RequestCallBack(JsonData json)
    {
        MonoSingleton<UIManager>.Instance.CloseWin(WinID.UnionBackReward, null);
        CoroutineProxy.Start(RewardcallBack(json));
    }
    //回调
    IEnumerator RewardcallBack(JsonData json)
    {
        _GetBackRewardNum++;
        JsonData data = JsonUtils.GetJson(json, "data");
        RewardDnLevel = JsonUtils.GetInt(json, "dnLevel", 0);
        RewardLevel = JsonUtils.GetInt(json, "level", 0);
        JsonData props = JsonUtils.GetJson(json,"props");
        // A data object shows fixed rewards; otherwise props offers a chest to pick from through
        // UnionSelectRewardRequest.
        if (data != null)
        {
            yield return MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(data).Display().WaitForComplete();
        }
        else if (props != null)
        {
            //点击选取宝箱
            yield return MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(json).SetOptionalReward(props, UnionRequest.UnionSelectRewardRequest, 1, true).Display().WaitForComplete();
        }
        else
        {
            yield return null;
        }
        // Each claim returns new levels; for example dnLevel 1 and level 3 triggers another claim,
        // repeating until dnLevel reaches level, with _GetBackRewardNum counting every pass.
        if (RewardDnLevel < RewardLevel)
        {
            GetBackReward();
        }
    }
}
