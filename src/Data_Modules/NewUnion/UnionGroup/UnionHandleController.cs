/// <summary>
/// Keeps the latest member-handling info and opens the member handle panel with it; each AddSelf or
/// AddSystem replaces the stored info before opening the panel.
/// </summary>
public class UnionHandleController
{
    private HandleInfoBase infoBase;

    public HandleInfoBase InfoBase
    {
        get
        {
            return infoBase;
        }
    }

    public void AddSelf(UnionHandleType handleType, UnionMemberData memberdata)
    {
        infoBase = new UnionSelfHandleInfo(handleType, memberdata);
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionMemberHandlePanel, null, infoBase));
    }

    public void AddSystem(UnionSysHandleInfo posMsg)
    {
        infoBase = posMsg;
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionMemberHandlePanel, null, infoBase));
    }
}
