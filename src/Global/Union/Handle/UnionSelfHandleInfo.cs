/*
 * Wraps a handle built from member data for actions the local player starts. The constructor fills
 * in the self-facing text, finishing goes through the handle's self path, and the top tip is shown
 * only when one exists.
 */
using UnityEngine.Events;
using XLua;

[Hotfix]
public class UnionSelfHandleInfo : HandleInfoBase 
{
    public UnionSelfHandleInfo(UnionHandleType handleType, object obj)
    {
        _sourceType = HandleSourceType.Self;
        _handleBase = UnionHandleProxy.Instance.CreateUnionHandleMemberData(handleType, obj);
        _handleBase.SetSelfInfo();
    }

    public override void ProcessData()
    {
    }

    public override void FinishHandle(UnityAction handleCallback = null)
    {
        _handleBase.SelfFinishHandle(handleCallback);
    }

    public override void ShowTopTips()
    {
        // Returns early when the top tip is null or empty, so no blank tip is shown.
        if (string.IsNullOrEmpty(_handleBase.GetTopTips())) { return; }
        TopTip.Show(_handleBase.GetTopTips(), 2);
    }
}
