/*
 * App Store channel. It skips the order step, buys the product id directly through the native iOS
 * bridge and forwards the delivery's Receipt to the server. A delivery is valid only with a
 * non-empty receipt, and the transaction is finished by the delivery's key before the base success
 * handling.
 */
using LitJson;
using UnityEngine;

public class PayIOS : PayBase
{
    public PayIOS()
    {
        deliveryURL = "paycenter/oadelivery/";
    }

    public override bool Pay()
    {
        // No order JSON is used here, since NeedOrder is false. The method returns true whatever
        // the native call does.
        IOSNative.Buy(item.pid);
        return true;
    }

    public override WWWForm GetServerDeliveryForm()
    {
        WWWForm form = ReportHelper.AddReportField(modules);     //添加渠道上报信息
        form.AddField("receipt", JsonUtils.GetString(jsonPlatformDelivery, "Receipt", string.Empty));
        return form;
    }

    protected override void OnServerDeliverySucc()
    {
        IOSNative.FinishTransaction(JsonUtils.GetString(jsonPlatformDelivery, "key", string.Empty));
        base.OnServerDeliverySucc();
    }

    protected override bool IsPlatformDeliverySucc()
    {
        string receiptStr = JsonUtils.GetString(jsonPlatformDelivery, "Receipt", string.Empty);
        Debug.Log(string.Format("[IOSPay] Pay receipt = \"{0}\", length = {1}", receiptStr, receiptStr.Length));
        if (receiptStr.Length == 0)
        {
            WWWForm form = new WWWForm();
            form.AddField("type", "deliveryFail");
            form.AddField("subType", "ios");
            form.AddField("rawData", jsonPlatformDelivery.ToJson());
            HTTP.Submit("report/info", form);
            return false;
        }
        return true;
    }

    protected override bool NeedServerDelivery()
    {
        return true;
    }

    protected override bool IsPlatformDeliveryCancel()
    {
        // A value of 2 read from the delivery data marks a cancelled purchase.
        return JsonUtils.GetRequestRet(jsonPlatformDelivery) == 2;
    }

    protected override bool NeedOrder()
    {
        return false;
    }
}
