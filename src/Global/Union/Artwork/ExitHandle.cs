/*
 * Handles a member leaving the union. It builds the texts for the player's own quit, sends the
 * quit request and builds the system message. On a server notice it raises an exit event and then
 * removes the member locally.
 */
using LitJson;
using UnityEngine.Events;

public class ExitHandle : UnionHandleBase
{
    public ExitHandle(HandleData handleData) : base(handleData)
    {
        _handleType = UnionHandleType.Exit;
    }

    public override void SetSelfInfo()
    {
        _tittle = Language.GetText("UI.union.handle.title.Exit");
        // The leaver is described with the name of their current type.
        _desc = string.Format(Language.GetText("UI.union.handle.desc.Exit"), _handleData.Name, PositionName(_handleData.MemberType));
        _topTips = string.Format(Language.GetText("UI.union.handle.succ.Exit"), _handleData.Name);
    }

    public override void SetSysInfo()
    {
        SetTime();
        _desc = _handleData.Name;
        _msg = _handleData.Name + CSharpSingleton<UnionManager>.Instance.UUtils.GetMessageAboutUnion("quit", PositionName(_handleData.NewMemberType));
    }

    public override void SelfFinishHandle(UnityAction handleCallback = null)
    {
        base.SelfFinishHandle(handleCallback);
        // Quits the player's current union by its id; _handleData.UId is not sent.
        UnionRequest.UnionQuitRequest(CSharpSingleton<UnionData>.Instance.UnionId, OnRefreshInfoCallBack);
    }

    public override void OnRefreshInfoCallBack(JsonData data)
    {
        base.OnRefreshInfoCallBack(data);
        // Runs after the base refresh handling, so UnionQuit follows the reply being processed.
        EventCenter.Invoke("UnionQuit", true);
    }

    public override void SysProcessData()
    {
        // The event fires before the removal, so listeners can still find the member in the list.
        EventCenter.Invoke("UnionMemberExit", _handleData.UId);
        CSharpSingleton<UnionData>.Instance.MyData.RemvoeMemberItemById(_handleData.UId);
    }

    private static string PositionName(UnionMemberType type)
    {
        return PositionProxy.Instance.SetPosition(type).Name;
    }
}
