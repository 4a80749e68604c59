/*
 * Construction registers the JSON as super gift bag info under bigItem. The entry keeps the base
 * show rule, and notice follows the dailyBigItem daily flag.
 */
using LitJson;

class ActDataSuperGiftBag : ActivityData
{
    public ActDataSuperGiftBag(JsonData json)
        : base(json)
    {
        MonoSingleton<GiftBagMgr>.Instance.SetupGiftBagInfo(GiftBagType.Super, "bigItem", json);
    }

    protected override bool ShowCondition()
    {
        return base.ShowCondition();
    }

    public override void NoticeCondition()
    {
        IsNotice = CSharpSingleton<DailyFlag>.Instance.IsFresh("dailyBigItem");
    }
}
