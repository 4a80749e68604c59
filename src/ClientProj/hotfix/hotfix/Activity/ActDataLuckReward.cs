/*
 * On initialization it registers itself with the luck-reward manager, then hands the manager the
 * activity's original JSON to build its data.
 */
using LitJson;

public class LuckRewardActivityData : ActivityData
{
    public LuckRewardActivityData(JsonData json) : base(json)
    {

    }

    public override void OnInitData()
    {
        base.OnInitData();
        MonoSingleton<LuckRewardMgr>.Instance.luckRewardActivityData = this;
        MonoSingleton<LuckRewardMgr>.Instance.InitData(originalJson);
    }
}
