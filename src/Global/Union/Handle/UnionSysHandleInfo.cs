/*
 * Wraps a handle parsed from a JSON message. Setup, processing and finishing each go through the
 * handle's system-side methods.
 */
using XLua;
using LitJson;

[Hotfix]
public class UnionSysHandleInfo : HandleInfoBase
{
    public UnionSysHandleInfo(object obj)
    {
        _sourceType = HandleSourceType.System;
        // The object must be JsonData, or the cast throws.
        _handleBase = UnionHandleProxy.Instance.CreateUnionHandleJson((JsonData)obj);
        _handleBase.SetSysInfo();
    }

    public override void ProcessData()
    {
        _handleBase.SysProcessData();
    }

    public override void FinishHandle(UnityEngine.Events.UnityAction handleCallback = null)
    {
        _handleBase.SysFinishHandle(handleCallback);
    }
}
