/*
 * Notice keeps the base condition only until the weeklyPaper detail has been checked today.
 */
using LitJson;

public class ActivityDataWeekly : ActivityData
{
    public ActivityDataWeekly(JsonData json) : base(json)
    {
    }

    public override void NoticeCondition()
    {
        base.NoticeCondition();
        IsNotice = IsNotice && !MonoSingleton<ActivityCenterMgr>.Instance.HasCheckDetailToday("weeklyPaper");
    }
}
