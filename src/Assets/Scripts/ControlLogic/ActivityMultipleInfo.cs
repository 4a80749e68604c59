/// <summary>
/// 记录活动多倍信息数据
/// </summary>
public class ActivityMultipleInfo
{
    /// <summary>
    /// 奖励几倍
    /// </summary>
    public int multipleNum;

    /// <summary>
    /// 是否是首购（首购的就不计双倍数量了）
    /// </summary>
    public bool isFirst;

    /// <summary>
    /// 多倍活动的开始时间戳
    /// </summary>
    private long _multipleBeginTimestamp;

    /// <summary>
    /// 多倍活动的结束时间戳
    /// </summary>
    private long _multipleEndTimestamp;

    /// <summary>
    /// 活动开始多倍数据，初始化一次即可
    /// </summary>
    public ActivityMultipleInfo(LitJson.JsonData json)
    {
        // A null json gives a neutral record: multipleNum 1 and zero timestamps, so
        // IsInMultipleReward returns false and LeftSecond returns 0.
        if (null == json)
        {
            multipleNum = 1;
            return;
        }

        // A missing "times" becomes 0, which both getters treat the same as 1, meaning no
        // multiplier.
        multipleNum = JsonUtils.GetInt(json, "times", 0);
        isFirst = 1 == JsonUtils.GetInt(json, "first", 0);
        // "startTime" and "endTime" are offsets added to the local timestamp at construction, not
        // absolute times; parsed at 1000 with startTime 0 and endTime 3600, the window runs from
        // 1000 to 4600.
        long activityTimestamp = NewDays.LocalTimeStamp;
        _multipleBeginTimestamp = activityTimestamp + JsonUtils.GetInt(json, "startTime", 0);
        _multipleEndTimestamp = activityTimestamp + JsonUtils.GetInt(json, "endTime", 0);
    }

    /// <summary>
    /// 活动多倍信息
    /// </summary>
    public bool IsInMultipleReward
    {
        get
        {
            if (multipleNum <= 1)
            {
                return false;
            }

            long localTimestamp = NewDays.LocalTimeStamp;
            // The window is half-open: it is active at exactly the begin time and already over at
            // exactly the end time.
            return (_multipleBeginTimestamp <= localTimestamp) && (_multipleEndTimestamp > localTimestamp);
        }
    }

    /// <summary>
    /// 剩余秒数
    /// </summary>
    public int LeftSecond
    {
        get
        {
            if (multipleNum <= 1)
            {
                return 0;
            }

            // Clamped to 0 once the end has passed.
            return UnityEngine.Mathf.Max(0, (int)(_multipleEndTimestamp - NewDays.LocalTimeStamp));
        }
    }
}
