/*
 * Handles handing the Chief type to a member. The prompt, the request and the local update all
 * name Chief directly, while the system text uses the type the server reported.
 */
using UnityEngine.Events;

public class TransferHandle : UnionHandleBase
{
    public TransferHandle(HandleData handleData) : base(handleData)
    {
        _handleType = UnionHandleType.Transfer;
    }

    public override void SetSelfInfo()
    {
        _tittle = Language.GetText("UI.union.handle.title.Transfer");
        // Always names the Chief type, whatever the member's current type is.
        _desc = string.Format(Language.GetText("UI.union.handle.desc.Transfer"), _handleData.Name, PositionName(UnionMemberType.Chief));
        _topTips = string.Format(Language.GetText("UI.union.handle.succ.Transfer"), _handleData.Name);
    }

    public override void SetSysInfo()
    {
        SetTime();
        _desc = _handleData.Name;
        _msg = _handleData.Name + CSharpSingleton<UnionManager>.Instance.UUtils.GetMessageAboutUnion("Appoint", PositionName(_handleData.NewMemberType));
    }

    public override void SelfFinishHandle(UnityAction handleCallback = null)
    {
        base.SelfFinishHandle(handleCallback);
        // Requests Chief for the member, whatever their current type is.
        UnionRequest.UnionAppointRequest(_handleData.UId, (int)UnionMemberType.Chief, OnRefreshInfoCallBack);
    }

    public override void SysProcessData()
    {
        // Sets Chief rather than NewMemberType; parsed Appoint messages give Transfer only when
        // position is Chief, so the two then match.
        CSharpSingleton<UnionData>.Instance.MyData.GetMemberItemByUId(_handleData.UId).SetMemberType(UnionMemberType.Chief);
    }

    private static string PositionName(UnionMemberType type)
    {
        return PositionProxy.Instance.SetPosition(type).Name;
    }
}
