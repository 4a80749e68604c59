/*
 * Channel whose every hook returns false or an empty form, so it places no order, starts no
 * payment, skips server delivery and treats no delivery as succeeded or cancelled.
 */
using UnityEngine;

public class PayTencent : PayBase
{
    public PayTencent()
    {
    }

    public static void ReLoginOnLoginRetError()
    {
    }

    public override bool Pay()
    {
        return false;
    }

    protected override bool IsPlatformDeliverySucc()
    {
        return false;
    }

    protected override bool IsPlatformDeliveryCancel()
    {
        return false;
    }

    protected override bool NeedServerDelivery()
    {
        return false;
    }

    public override WWWForm GetServerDeliveryForm()
    {
        return new WWWForm();
    }

    protected override bool NeedOrder()
    {
        return false;
    }
}
