/// <summary>
/// Union group panel backed by TencentWXGroup and keyed by the current union id. Show asks whether
/// the player is already in the group: if so it shows joined info; otherwise the chief sees Create
/// and other members see Join. A successful create sends a bind request whose reply picks the
/// unbind or create view, and a successful join shows joined info and a tip.
/// </summary>
public class UnionGroupWX : UnionGroupUIBase
{
    private TencentWXGroup _wxGroup = new TencentWXGroup();

    public override void Show()
    {
        _wxGroup.QueryMeIn(GetUnionId(), Global.userData.nick, OnQueryResult);
    }

    private void OnQueryResult(GroupResult result)
    {
        if (result.IsSucc)
        {
            ShowJoinedInfo();
        }
        else if (CSharpSingleton<UnionData>.Instance.SelfData.GetMemberType() == UnionMemberType.Chief)
        {
            ShowCreateBtnInfo();
        }
        else
        {
            ShowJoinBtnInfo();
        }
    }

    public override void OnCreateClickCallBack()
    {
        _wxGroup.Create(GetUnionId(), CSharpSingleton<UnionData>.Instance.MyData.Name, Global.userData.nick, OnCreateResult);
    }

    private void OnCreateResult(GroupResult result)
    {
        if (result.IsSucc)
        {
            CSharpSingleton<UnionGroupMgr>.Instance.BindRequest(GetUnionId(), BindGroupRequestCallBack);
        }
        else
        {
            // On failure the current view stays unchanged and only a tip is shown.
            TopTip.Show(Language.GetText("UnionQuerGroup.tips.createFail"));
        }
    }

    public override void OnJoinClickCallBack()
    {
        _wxGroup.Join(GetUnionId(), Global.userData.nick, OnJoinResult);
    }

    private void OnJoinResult(GroupResult result)
    {
        if (result.IsSucc)
        {
            ShowJoinedInfo();
            TopTip.Show(Language.GetText("UnionQuerGroup.tips.joinSucc"));
        }
        else
        {
            TopTip.Show(Language.GetText("UnionQuerGroup.tips.joinFail"));
        }
    }

    private string GetUnionId()
    {
        return CSharpSingleton<UnionData>.Instance.UnionId.ToString();
    }
}
