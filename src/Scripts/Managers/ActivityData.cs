/*
 * Activity entry parsed from server JSON, with a computed show state. The elapsed and remaining
 * seconds become absolute start and end times against the local clock at parse time, so the
 * remaining time counts down afterwards. Subclasses can override the show rule, the notice rule
 * and the refresh hook.
 */
using LitJson;

public class ActivityData
{
    public string id;
    public ActivityType position;
    public int order;
    public JsonData originalJson;
    public string actDesc;
    public JumpType jump;
    public string url;
    public ActivityDataOperationType operation;
    public bool showRemainSecond;
    public bool isDone;

    protected long _startTime;
    protected long _endTime;

    public bool IsNotice { get; set; }

    public bool IsReward { get; set; }

    public long SubId { get; private set; }

    public bool IsActive
    {
        // Requires the JSON constructor, because the id-only constructors leave originalJson null.
        get { return originalJson != null && IsShow; }
    }

    public bool IsShow
    {
        get { return !isDone && ShowCondition(); }
    }

    public int ActivityRemainSecond
    {
        // With remainSec 120 this starts at 120, falls as the local timestamp advances and turns
        // negative after the end.
        get { return (int)(_endTime - NewDays.LocalTimeStamp); }
    }

    public string OnlineTimeText
    {
        get { return string.Format("{0} - {1}", Utils.FormatMMDDHHMMDate(_startTime), Utils.FormatMMDDHHMMDate(_endTime)); }
    }

    public ActivityData(JsonData json)
    {
        originalJson = json;
        id = JsonUtils.GetString(json, "id", string.Empty);
        position = (ActivityType)JsonUtils.GetInt(json, "position", 0);
        order = JsonUtils.GetInt(json, "order", 0);
        actDesc = JsonUtils.GetString(json, "desc", string.Empty);
        jump = (JumpType)JsonUtils.GetInt(json, "jump", 0);
        url = JsonUtils.GetString(json, "url", string.Empty);
        operation = (ActivityDataOperationType)JsonUtils.GetInt(json, "operation", 0);
        // For showTime, reward and done, only the value 1 counts as true.
        showRemainSecond = JsonUtils.GetInt(json, "showTime", 0) == 1;
        long now = NewDays.LocalTimeStamp;
        _startTime = now - JsonUtils.GetLong(json, "passSec", 0L);
        _endTime = now + JsonUtils.GetLong(json, "remainSec", 0L);
        IsReward = JsonUtils.GetInt(json, "reward", 0) == 1;
        isDone = JsonUtils.GetInt(json, "done", 0) == 1;
        SubId = JsonUtils.GetLong(json, "subId", 0L);
    }

    public ActivityData(string actId)
    {
        id = actId;
        position = ActivityType.None;
    }

    public ActivityData(string actId, ActivityType actType, int actOrder)
    {
        id = actId;
        position = actType;
        order = actOrder;
    }

    public virtual void OnInitData()
    {
    }

    protected virtual bool ShowCondition()
    {
        // An activity without a countdown shows unless it is done. With a countdown, it shows only
        // while time remains.
        return !showRemainSecond || ActivityRemainSecond > 0;
    }

    public virtual void NoticeCondition()
    {
        // A notice value of 1 turns the red point on.
        IsNotice = JsonUtils.GetInt(originalJson, "notice", 0) == 1;
    }

    public void Refresh(bool notice, bool reward, bool done)
    {
        IsNotice = notice;
        IsReward = reward;
        isDone = done;
        // Subclasses react after all three flags have been replaced.
        OnRefreshActData();
    }

    public virtual void OnRefreshActData()
    {
    }
}
