/*
 * Requests pay-cumulation data on construction. The notice flag adds to the base condition a fresh
 * daily PayCumulation flag or a claimable reward.
 */
using LitJson;

public class ActDataPayCumulation : ActivityData
{
    public ActDataPayCumulation(JsonData json)  : base(json)
    {
        CSharpSingleton<PayCumulationMgr>.Instance.RequestData(null);
    }
    public override void NoticeCondition()
    {
        base.NoticeCondition();
        IsNotice |= (CSharpSingleton<DailyFlag>.Instance.IsFresh("PayCumulation") || CSharpSingleton<PayCumulationMgr>.Instance.CanClaim);
    }
}
