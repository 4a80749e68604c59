/*
 * Holds the star-up activity state as a singleton. RequestData posts to action/detail/ and, on a
 * zero result, ParseData loads the remaining days, a countdown, the origin star count and one
 * StarBoxData per entry of detail. Each box has a star threshold and a status that moves between
 * No, Can and Get as the user's star total changes or a reward is claimed. After each change,
 * SetGetRewardNum recounts claimable and claimed boxes and refreshes the activity center entry.
 * StarUpGetBoxReward events carry the 1-based box index to listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class DataCDTime
{
    private int remTime;
    public DateTime EndTime;

    public DataCDTime()
    {
        EndTime = DateTime.Now;
    }

    public int RemainTimeDay
    {
        get
        {
            // Partial days round up: 1.2 days left gives 2, and exactly 2.0 gives 2. Past the end
            // time the result clamps to 0.
            TimeSpan secs = EndTime.Subtract(System.DateTime.Now);
            double day = secs.TotalDays;
            if (day > (int)secs.TotalDays)
                day++;
            return Math.Max(0, (int)day);
        }
    }

    public int RemainTime
    {
        get {
            TimeSpan secs = EndTime.Subtract(System.DateTime.Now);
            return Math.Max(0, (int)secs.TotalSeconds);
        }
        set
        {
            remTime = value;
            EndTime = DateTime.Now.AddSeconds(remTime);
        }
    }
}

public class StarBoxData
{
    public int index;
    public int star;
    public int status;
    public RewardData rewards;

    public void ParseData(JsonData data,int starIndex)
    {
        star = JsonUtils.GetInt(data, "star", 0);
        status = JsonUtils.GetInt(data, "status",  0);
        rewards = new RewardData(JsonUtils.GetJson(data, "reward"));
        // A stored status of 0 is raised to 1 when the user already has at least star stars.
        if (Global.userData.stars >= star && status == 0)
        {
            status = 1;
        }
    }

    public void SetStatus(StarUpRewardStatus rewardStatus)
    {
        status = (int)rewardStatus;
    }
}


public class SevenDaysStarData : CSharpSingleton<SevenDaysStarData>
{
    public List<StarBoxData> starBoxData;
    private int _remainDay;
    private int _originationStar;
    private DataCDTime _remainCDtime;
    private int _canGetRewardNum;

    public SevenDaysStarData()
    {
        starBoxData = new List<StarBoxData>();
    }

    public int OriginationStar
    {
        get
        {
            return _originationStar;
        }
    }

    public bool CanGetReard
    {
        get
        {
            return _canGetRewardNum > 0;
        }
    }

    public int RemainDay
    {
        get
        {
            return _remainDay;
        }
    }

    public DataCDTime RemainCDtime
    {
        get
        {
            return _remainCDtime;
        }
    }

    public void ParseData(JsonData json)
    {
        // Subscribes to StarChanged so star totals keep box statuses current; SetGetRewardNum
        // removes the listener once three boxes are taken.
        EventCenter.AddListener("StarChanged", OnStarChange);
        _remainDay = JsonUtils.GetInt(json, "remainDay", 0);
        int remainTime = JsonUtils.GetInt(json, "remainTime", 0);
        _remainCDtime = new DataCDTime() { RemainTime = remainTime};
        _originationStar = JsonUtils.GetInt(json, "originStar", 0);
        JsonData[] infoArry = JsonUtils.ToArray(JsonUtils.GetJson(json, "detail"));
        starBoxData.Clear();
        if (infoArry != null)
        {
            for (int i = 0; i < infoArry.Length; ++i)
            {
                JsonData jsonData = infoArry[i];
                StarBoxData starData = new StarBoxData();
                starData.ParseData(jsonData,i+1);
                starData.rewards = new RewardData(JsonUtils.GetJson(jsonData, "reward"));
                starBoxData.Add(starData);
            }
        }
        SetGetRewardNum();
    }

    private void SetGetRewardNum()
    {
        _canGetRewardNum = 0;
        int taken = 0;
        for (int i = 0; i < starBoxData.Count; i++)
        {
            if (starBoxData[i].status == (int)StarUpRewardStatus.Can)
                _canGetRewardNum++;

            if (starBoxData[i].status == (int)StarUpRewardStatus.Get)
                taken++;
        }

        // Exactly three claimed boxes ends tracking: the activity entry is refreshed with its last
        // flag true and the star listener is removed. Otherwise the entry's second argument flags
        // whether any reward is claimable.
        if (taken == 3)
        {
            MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("starUp", false, false, true);
            EventCenter.RemoveListener("StarChanged", OnStarChange);
        }
        else
            MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("starUp", _canGetRewardNum > 0, false, false);
    }

    private void OnStarChange(object obj)
    {
        // For example, with 12 stars and thresholds 10 and 20, box 1 goes from No to Can and fires
        // with 1, while box 2 stays. Dropping to 8 stars turns box 1 back to No. Claimed (Get)
        // boxes never change here.
        for (int i = 0; i < starBoxData.Count; i++)
        {
            if (Global.userData.stars >= starBoxData[i].star)
            {
                if (starBoxData[i].status == (int)StarUpRewardStatus.No)
                {
                    starBoxData[i].SetStatus(StarUpRewardStatus.Can);
                    EventCenter.Invoke("StarUpGetBoxReward", i + 1);
                }
            }
            else
            {
                if (starBoxData[i].status == (int)StarUpRewardStatus.Can)
                {
                    starBoxData[i].SetStatus(StarUpRewardStatus.No);
                    EventCenter.Invoke("StarUpGetBoxReward", i + 1);
                }
            }
        }

        SetGetRewardNum();
    }

    /// <summary>
    /// 设置宝箱已领取
    /// </summary>
    public void UpdateBoxData(int index)
    {
        // index is 1-based, matching the event argument, so box 1 is starBoxData[0].
        starBoxData[index-1].status = (int)StarUpRewardStatus.Get;
        SetGetRewardNum();
        EventCenter.Invoke("StarUpGetBoxReward", index);
    }

    public IEnumerator RequestData()
    {
        var postParam = new UnityEngine.WWWForm();
        postParam.AddField("id", "starUp");

        // Yields until the request finishes; a non-zero result leaves the current data unchanged.
        var http = HTTP.Submit("action/detail/", postParam, false);
        yield return http;

        JsonData retJson = http.GetJsonData();
        if (JsonUtils.GetRequestRet(retJson) == 0)
        {
            ParseData(JsonUtils.GetJson(retJson, "data"));
        }
    }
}
