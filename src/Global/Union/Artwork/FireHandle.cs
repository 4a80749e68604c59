/*
 * Handles a member being removed from the union. It builds the texts for the player's own kick
 * prompt, sends the kick request and builds the system message. A server notice either ends the
 * player's own membership or drops another member from local data.
 */
using UnityEngine.Events;

public class FireHandle : UnionHandleBase
{
    public FireHandle(HandleData handleData) : base(handleData)
    {
        _handleType = UnionHandleType.Fire;
    }

    public override void SetSelfInfo()
    {
        _tittle = Language.GetText("UI.union.handle.title.Fire");
        _desc = string.Format(Language.GetText("UI.union.handle.desc.Fire"), _handleData.Name, PositionName(_handleData.MemberType));
        _topTips = string.Format(Language.GetText("UI.union.handle.succ.Fire"), _handleData.Name);
    }

    public override void SetSysInfo()
    {
        SetTime();
        _desc = _handleData.Name;
        _msg = _handleData.Name + CSharpSingleton<UnionManager>.Instance.UUtils.GetMessageAboutUnion("Kicking", PositionName(_handleData.NewMemberType));
    }

    public override void SelfFinishHandle(UnityAction handleCallback = null)
    {
        base.SelfFinishHandle(handleCallback);
        // Sends both the target's uid and the current union id.
        UnionRequest.UnionKickingRequest(_handleData.UId, CSharpSingleton<UnionData>.Instance.UnionId, OnRefreshInfoCallBack);
    }

    public override void SysProcessData()
    {
        // When the kicked member is the player, only UnionQuit is raised and no member entry is
        // removed here.
        if (IsMySelf)
        {
            EventCenter.Invoke("UnionQuit", true);
            return;
        }
        // The member left: the union's data and panels drop him (UnionData, the info and member panels, FriendMgr listen).
        EventCenter.Invoke("UnionMemberExit", _handleData.UId);
        CSharpSingleton<UnionData>.Instance.MyData.RemvoeMemberItemById(_handleData.UId);
    }

    private static string PositionName(UnionMemberType type)
    {
        return PositionProxy.Instance.SetPosition(type).Name;
    }
}
