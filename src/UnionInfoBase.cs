/*
 * Builds union records from server JSON and produces last week's union ranking message.
 * UnionInfoBase reads the fields every view shares, and each subclass constructor reads its own
 * extra keys from the same JsonData after the base constructor has parsed it. UnionPastRankInfo
 * sends a request only when the stored week differs from the current one, turns the reply into a
 * localized message, and passes that message to subscribers of its event.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class UnionInfoBase
{
    public int UnionId;

    public string Name { get; private set; }
    public int Level { get; private set; }
    public int Flag { get; private set; }
    public UnionApproveType ApproveType { get; private set; }
    public int NeedStar { get; private set; }
    public string Notice { get; private set; }

    public UnionInfoBase(JsonData json)
    {
        ParseData(json);
    }

    public UnionInfoBase()
    {
    }

    /// <summary>
    /// Public, so an instance made with the parameterless constructor can be filled later.
    /// </summary>
    public void ParseData(JsonData json)
    {
        UnionId = JsonUtils.GetInt(json, "familyId");
        Name = JsonUtils.GetString(json, "familyName");
        NeedStar = JsonUtils.GetInt(json, "star");
        Flag = JsonUtils.GetInt(json, "icon");
        Notice = JsonUtils.GetString(json, "notice");
        int approveNum= JsonUtils.GetInt(json, "joinOp");
        Level = JsonUtils.GetInt(json, "level", 1);
        // A plain enum cast, so a joinOp number the enum does not define still becomes an
        // ApproveType value.
        ApproveType = (UnionApproveType) approveNum;
    }
}

public class ApplyUnionInfo : UnionInfoBase
{
    public bool IsApply { get; private set; }
    public int TotalStars { get; private set; }
    public int MaxMemberNum { get; private set; }
    public int CurrentMeberNum { get; private set; }


    public ApplyUnionInfo(JsonData json) : base(json)
    {
        // Only an exact 1 counts as applied, so 0 and any other number read as false.
        IsApply = JsonUtils.GetInt(json, "apply") == 1;
        TotalStars = JsonUtils.GetInt(json, "totalStar");
        CurrentMeberNum = JsonUtils.GetInt(json, "nowNumber");
        MaxMemberNum = JsonUtils.GetInt(json, "number");
    }

    /// <summary>
    /// Changes the apply state on the client without parsing the JSON again.
    /// </summary>
    public void SetIsApply(bool isOk)
    {
        IsApply = isOk;
    }
}


public class NormalUnionInfo : UnionInfoBase
{
    List<UnionMemberData> _memberData;

    public int TotalStars { get; private set; }
    public int Contribution { get; private set; }

    public int MaxMemberNum { get; private set; }
    public int CurrentMeberNum { get; private set; }
    public int Rank { get; private set; }

    public NormalUnionInfo(JsonData json) : base(json)
    {
        _memberData = new List<UnionMemberData>();
        TotalStars = JsonUtils.GetInt(json, "totalStar");
        Contribution = JsonUtils.GetInt(json, "ctb");
        CurrentMeberNum = JsonUtils.GetInt(json, "nowNumber");
        MaxMemberNum = JsonUtils.GetInt(json, "number");
    }
}

public class RankUnionInfo : UnionInfoBase
{
    public int TotalStars { get; private set; }
    public int Contribution { get; private set; }

    public RankUnionInfo(JsonData json) : base(json)
    {
        TotalStars = JsonUtils.GetInt(json, "totalStar");
        Contribution = JsonUtils.GetInt(json, "ctb");
    }
}

public class MyUnionData
{
    public int kicking { get; private set; }
    public int MaxKicking { get; private set; }
    public int DnLevel { get; private set; }
}

/// <summary>
/// 保存上周战队排行信息
/// </summary>
public class UnionPastRankInfo
{
    private string _pastRankMsg;
    public string PastRankMsg { get { return _pastRankMsg; } }

    public event Action<string> OnPastRankChangedEvent;

    public UnionPastRankInfo()
    {
        _pastRankMsg = string.Empty;
    }

    /// <summary>
    /// Skips the request when PlayerPrefs already holds the current week string.
    /// </summary>
    public void RequestPastRankInfo()
    {
        string weekOfYear = UnionManager.Instance.WeekOfYear;
        string locWeek = PlayerPrefs.GetString("WeekOfYear");
        if (locWeek.Equals(weekOfYear))
        {
            return;
        }

        // The week is saved before the reply arrives, so a reply that never comes is not requested
        // again until the week changes.
        PlayerPrefs.SetString("WeekOfYear", weekOfYear);
        UnionRequest.UnionpastRankRequest(UnionData.Instance.UnionId, RequestPastRankCallBack);
    }

    /// <summary>
    /// Keeps the message in PastRankMsg before raising the event, so a handler can read either one.
    /// </summary>
    private void RequestPastRankCallBack(JsonData json)
    {
        _pastRankMsg = GetPastRankInfo(json);
        if (null != OnPastRankChangedEvent)
        {
            OnPastRankChangedEvent(_pastRankMsg);
        }
    }


    /// <summary>
    /// Returns an empty string unless both values are positive; the other keys in the reply are not
    /// read.
    /// </summary>
    private string GetPastRankInfo(JsonData json)
    {
        int myCtb = JsonUtils.GetInt(json, "ctb");
        int myStar = JsonUtils.GetInt(json, "star");
        string msg = string.Empty;
        if (myCtb > 0 && myStar > 0)
        {
            // Both values are 300 or less, so the message shows star and ctb together.
            if (myCtb <= 300 && myStar <= 300)
            {
                msg = string.Format(Language.GetText("UI.union.rank.top"), myStar, myCtb);
            }
            else if (myCtb > 300 && myStar > 300)
            {
                // Both values are already above 300 here, so this test only asks whether at least
                // one is 10000 or less.
                if (myCtb <= 10000 && myCtb > 300 || myStar <= 10000 && myStar > 300)
                {
                    // Shows only the smaller value. For example, ctb 500 and star 2000 gives
                    // topCtb2 with 500.
                    if (myCtb > myStar)
                    {
                        msg = string.Format(Language.GetText("UI.union.rank.topStar2"), myStar);
                    }
                    else
                    {
                        msg = string.Format(Language.GetText("UI.union.rank.topCtb2"), myCtb);
                    }
                }
                else
                {
                    // Both values are above 10000, so both are shown.
                    msg = string.Format(Language.GetText("UI.union.rank.top"), myStar, myCtb);
                }
            }
            else
            {
                // Exactly one value is 300 or less, and only that value is shown. For example, ctb
                // 50 and star 800 gives topCtb1 with 50.
                if (myCtb <= 300)
                {
                    msg = string.Format(Language.GetText("UI.union.rank.topCtb1"), myCtb);
                }
                else if (myStar <= 300)
                {
                    msg = string.Format(Language.GetText("UI.union.rank.topStar1"), myStar);
                }
            }
        }
        return msg;
    }
}
