/*
 * Construction starts a coroutine that requests subscription data.
 */
using LitJson;

internal class ActDataWxSubscription : ActivityData
{
    public ActDataWxSubscription(JsonData json)
        : base(json)
    {
        CoroutineProxy.Start(MonoSingleton<SubscriptionMgr>.Instance.RequestData());
    }
}
