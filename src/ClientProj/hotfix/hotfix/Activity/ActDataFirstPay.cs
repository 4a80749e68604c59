/*
 * Construction registers the JSON as first-pay gift bag info, stores planet (default 2) as the
 * island id and clears opened. The entry shows once the model is triggered, and its notice stays
 * on until the model is marked opened.
 */
using System;
using LitJson;
using UnityEngine;
using Random = UnityEngine.Random;

class ActDataFirstPay : ActivityData
{
    public ActDataFirstPay(JsonData json)
        : base(json)
    {
        MonoSingleton<GiftBagMgr>.Instance.SetupGiftBagInfo(GiftBagType.FirstPay, "firstPay", json);
        CSharpSingleton<FirstPayModel>.Instance.islandId = JsonUtils.GetInt(json, "planet", 2);
        CSharpSingleton<FirstPayModel>.Instance.opened = false;
    }

    protected override bool ShowCondition()
    {
        return CSharpSingleton<FirstPayModel>.Instance.IsTriggered;
    }

    public override void NoticeCondition()
    {
        IsNotice = !CSharpSingleton<FirstPayModel>.Instance.opened;
    }
}
