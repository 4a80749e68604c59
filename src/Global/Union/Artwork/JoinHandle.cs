public class JoinHandle : UnionHandleBase
{
    public JoinHandle(HandleData handleData) : base(handleData)
    {
        _handleType = UnionHandleType.Join;
    }

    public override void SetSysInfo()
    {
        SetTime();
        _desc = _handleData.Name;
        _msg = _handleData.Name + CSharpSingleton<UnionManager>.Instance.UUtils.GetMessageAboutUnion("AgreeJoin", string.Empty);
    }

    // Another member joined: the union's data and panels count him (UnionData, FriendMgr listen); the player's own approved
    // application makes him a member, as a direct join's answer does (UnionApply); his union panel shows it when next opened.
    public override void SysProcessData()
    {
        if (!IsMySelf)
        {
            EventCenter.Invoke("UnionMemberJoin", _handleData.UId);
        }
        else if (CSharpSingleton<UnionData>.Instance.UnionId == 0)
        {
            EventCenter.Invoke("UnionJoin", _handleData.FamilyId);
        }
    }
}
