/*
 * Acts as the Mercy entrance. It sets Type to Mercy after base setup, and its status hooks only
 * pass through to the base, which toggles the using effect. Clicks in the NotInUse and Using
 * states open UIFunPropDetail with the manager's current Mercy data. Clicks in the BeUsed and
 * Unavailable states do nothing.
 */
using System;
using UnityEngine;

public class FunPropEntrance_Mercy : FunPropEntrance
{
    protected override void OnAwake()
    {
        base.OnAwake();
        // Set after base setup, so SetStatus and RefreshOpenStatus query FunPropMgr with Mercy.
        Type = FunPropType.Mercy;
    }

    protected override void SetStatus_NotInUse()
    {
        base.SetStatus_NotInUse();
    }
    protected override void SetStatus_Using()
    {
        base.SetStatus_Using();
    }
    protected override void SetStatus_BeUsed()
    {
        base.SetStatus_BeUsed();
    }
    protected override void SetStatus_Unavailable()
    {
        base.SetStatus_Unavailable();
    }

    protected override void OnClick_NotInUse()
    {
        // Fetches the data fresh at click time rather than using the _data cached by SetStatus.
        UIFunPropDetail.Show(MonoSingleton<FunPropMgr>.Instance.GetFunPropData(Type));
    }
    protected override void OnClick_Using()
    {
        UIFunPropDetail.Show(MonoSingleton<FunPropMgr>.Instance.GetFunPropData(Type));
    }
    protected override void OnClick_BeUsed()
    {
    }
    protected override void OnClick_Unavailable()
    {
    }
}
