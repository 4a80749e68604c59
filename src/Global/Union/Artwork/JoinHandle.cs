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
}
