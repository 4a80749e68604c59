/*
 * Activity data that asks the consume manager for its data once base initialization has run.
 */
using LitJson;

public class ActDataConsume : ActivityData
{
    public ActDataConsume(JsonData json) : base(json)
    {
    }
    public override void OnInitData()
    {
        base.OnInitData();
        CSharpSingleton<ConsumeMgr>.Instance.RequestData();
    }
}
