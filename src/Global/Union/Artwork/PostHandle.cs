/*
 * Handles a member type change in which the number shrinks. The player's own prompt and request
 * use the current type minus one, while the system text and SysProcessData apply a change that the
 * server has already reported.
 */
using UnityEngine.Events;

public class PostHandle : UnionHandleBase
{
    public PostHandle(HandleData handleData) : base(handleData)
    {
        _handleType = UnionHandleType.Post;
    }

    public override void SetSelfInfo()
    {
        _tittle = Language.GetText("UI.union.handle.title.Post");
        // For example, a member of type 3 is described with the name of type 2.
        _desc = string.Format(Language.GetText("UI.union.handle.desc.Post"), _handleData.Name, PositionName(_handleData.MemberType - 1));
        _topTips = string.Format(Language.GetText("UI.union.handle.succ.Post"), _handleData.Name);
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
        // Runs the base step first, then requests type MemberType - 1; OnRefreshInfoCallBack
        // handles the reply.
        UnionRequest.UnionAppointRequest(_handleData.UId, (int)_handleData.MemberType - 1, OnRefreshInfoCallBack);
    }

    public override void SysProcessData()
    {
        // The member must be in the local list, because the lookup result is used without a null
        // check.
        CSharpSingleton<UnionData>.Instance.MyData.GetMemberItemByUId(_handleData.UId).SetMemberType(_handleData.NewMemberType);
    }

    private static string PositionName(UnionMemberType type)
    {
        return PositionProxy.Instance.SetPosition(type).Name;
    }
}
