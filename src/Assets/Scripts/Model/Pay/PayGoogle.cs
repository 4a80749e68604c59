/*
 * Google Play channel for the payment flow. It needs a server order before paying, then passes the
 * order id and the product id to the native Android purchase. It sends the delivery's original
 * JSON and signature in the server delivery form. The native transaction is finished in
 * OnServerDeliverySucc before the base handling runs.
 */
using LitJson;
using UnityEngine;

public class PayGoogle : PayBase
{
    public PayGoogle()
    {
        deliveryURL = "paycenter/oadelivery/";
    }

    public override bool Pay()
    {
        // The order id comes from the order step's JSON, because NeedOrder is true here. The
        // method always returns true, so the controller starts its timeout.
        string orderId = JsonUtils.GetString(jsonOrder, "orderId", string.Empty);
        System.Collections.Hashtable hashTable = new System.Collections.Hashtable();
        hashTable.Add("orderId", orderId);
        hashTable.Add("sku", item.pid);
        AndroidNative.PayGoogle(hashTable);
        return true;
    }

    public override WWWForm GetServerDeliveryForm()
    {
        WWWForm form = ReportHelper.AddReportField(modules);     //添加渠道上报信息
        form.AddField("receipt", JsonUtils.GetString(jsonPlatformDelivery, "originalJson", string.Empty));
        form.AddField("signature", JsonUtils.GetString(jsonPlatformDelivery, "signature", string.Empty));
        return form;
    }

    protected override void OnServerDeliverySucc()
    {
        string sku = null;
        // With an item set, the transaction is finished by that item's product id; otherwise the
        // sku from the delivery data is used.
        if (item != null)
        {
            sku = item.pid;
        }
        else
        {
            sku = JsonUtils.GetString(jsonPlatformDelivery, "sku", string.Empty);
        }
        AndroidNative.FinishTransaction(sku);
        base.OnServerDeliverySucc();
    }

    protected override bool IsPlatformDeliverySucc()
    {
        string originalJson = JsonUtils.GetString(jsonPlatformDelivery, "originalJson", string.Empty);
        string signature = JsonUtils.GetString(jsonPlatformDelivery, "signature", string.Empty);
        // Both the receipt and the signature must be non-empty. Otherwise the raw delivery data is
        // reported and the delivery counts as failed.
        if (originalJson.Length > 0 && signature.Length > 0)
        {
            return true;
        }
        else
        {
            WWWForm form = new WWWForm();
            form.AddField("type", "deliveryFail");
            form.AddField("subType", "android");
            form.AddField("rawData", jsonPlatformDelivery.ToJson());
            HTTP.Submit("report/info", form);
            return false;
        }
    }

    protected override bool NeedServerDelivery()
    {
        return true;
    }

    protected override bool IsPlatformDeliveryCancel()
    {
        return JsonUtils.GetRequestRet(jsonPlatformDelivery) == 2;
    }

    protected override bool NeedOrder()
    {
        return true;
    }

}
