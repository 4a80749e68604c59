/// <summary>
/// 多倍事件信息
/// </summary>
public class DungeonMultipleInfo
{

    /// <summary>
    /// Absolute end stamp of the multiplier event. It stays 0 when the reply has no "multiple"
    /// object.
    /// </summary>
    private long _endTime;

    public DungeonMultipleInfo(LitJson.JsonData json)
    {
        Parse(json);
    }

    private int _multiple;

    public int Multiple
    {
        get { return _multiple; }
        private set { _multiple = value; }
    }

    public long Expire
    {
        // Remaining time is the end stamp minus the current local stamp. It is not clamped, so it
        // turns negative once the event ends or when no event was parsed.
        get { return _endTime - NewDays.LocalTimeStamp; }
    }

    private void Parse(LitJson.JsonData json)
    {
        // The multiplier defaults to 1, so a reply without the "multiple" child leaves a neutral
        // multiplier.
        Multiple = 1;

        json = JsonUtils.GetJson(json, "multiple");

        if (json == null)
            return;

        // If the child is present but "times" is missing, the multiplier becomes 0, not 1.
        Multiple = JsonUtils.GetInt(json, "times", 0);
        _endTime = JsonUtils.GetLong(json, "endTime", 0) + NewDays.LocalTimeStamp;
    }
}
