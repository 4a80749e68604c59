/*
 * Sets the notice flag for a pending reward, or when the base condition holds and today's callBack
 * detail is still unchecked.
 */
using LitJson;

public class ActivityDataCallback : ActivityData
{
    public ActivityDataCallback(JsonData json) : base(json)
    {
    }

    public override void NoticeCondition()
    {
        base.NoticeCondition();
        IsNotice = IsReward || (IsNotice && !MonoSingleton<ActivityCenterMgr>.Instance.HasCheckDetailToday("callBack"));
    }
}
