/*
 * UnionGroupQQ drives the union group section through a TencentQQGroup client, choosing among the
 * create, join, joined, unbind and empty views. Show decides the first step. With no stored group
 * id, a chief gets the create view and a prompt, and anyone else sees nothing. With a stored id,
 * the client is queried and OnQQQueryResult picks the view from the member's relation and role.
 * Creating goes through CreateGroupFinish, which records the new id, sends a bind request and
 * raises "UnionGroupRewardUpdate". Show builds a new client each time, so the click callbacks and
 * UnBind depend on Show having run first.
 */
using UnityEngine;

public class UnionGroupQQ : UnionGroupUIBase
{
    private TencentQQGroup _qqGroup;

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    public override void Show()
    {
        _qqGroup = new TencentQQGroup();
        // An empty GroupId means the union has no group bound yet.
        if (string.IsNullOrEmpty(CSharpSingleton<UnionGroupMgr>.Instance.GroupData.GroupId))
        {
            // Only the chief may create a group, so only the chief gets the create button and the
            // automatic create prompt.
            if (CSharpSingleton<UnionData>.Instance.SelfData.GetMemberType() == UnionMemberType.Chief)
            {
                ShowCreateBtnInfo();
                RemindCreateGroup();
            }
            else
            {
                ShowNothingInfo();
            }
        }
        else
        {
            Debug.Log("UnionGroupQQ Show _qqGroup:" + _qqGroup);
            Debug.Log("UnionGroupQQ Show GroupData:" + CSharpSingleton<UnionGroupMgr>.Instance.GroupData);
            _qqGroup.Query(CSharpSingleton<UnionGroupMgr>.Instance.GroupData.GroupId, OnQQQueryResult);
        }
    }

    private void OnQQQueryResult(GroupResult result)
    {
        if (result.IsSucc)
        {
            // Any non-empty relation other than "4" counts as already in the group. An empty
            // relation or "4" leads to the join view and a join prompt.
            if (!string.IsNullOrEmpty(result.relation) && !result.relation.Equals("4"))
            {
                if (CSharpSingleton<UnionData>.Instance.SelfData.GetMemberType() == UnionMemberType.Chief)
                {
                    ShowUnBindBtnInfo();
                }
                else
                {
                    ShowJoinedInfo();
                }
            }
            else
            {
                ShowJoinBtnInfo();
                RemindJoinGroup(CSharpSingleton<UnionGroupMgr>.Instance.GroupData.GroupId);
            }
        }
        else
        {
            // A failed query shows the empty view for every role.
            ShowNothingInfo();
        }
    }

    public override void OnCreateClickCallBack()
    {
        // CanBind false stops creation before the client is called and shows the "already created
        // today" tip instead.
        if (CSharpSingleton<UnionGroupMgr>.Instance.GroupData.CanBind)
        {
            _qqGroup.Create(GetUnionId(), CSharpSingleton<UnionData>.Instance.MyData.Name, CreateGroupFinish);
        }
        else
        {
            TopTip.Show(Language.GetText("TencentGroup.WXGroup.error.IDHadCreatedToday"));
        }
    }

    public override void OnJoinClickCallBack()
    {
        _qqGroup.Join(GetUnionId(), CSharpSingleton<UnionGroupMgr>.Instance.GroupData.GroupId,
        (result) =>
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
        });
    }

    public override void OnExitClickCallBack()
    {
        // Unbinding first asks for confirmation. The view changes only after the unbind request's
        // callback returns, and it ignores the returned json.
        CSharpSingleton<UnionGroupMgr>.Instance.ShowConfirmUnBindUI((isSure) =>
        {
            if (isSure)
            {
                CSharpSingleton<UnionGroupMgr>.Instance.UnBindRequest((json) =>
                {
                    if (CSharpSingleton<UnionData>.Instance.SelfData.GetMemberType() == UnionMemberType.Chief)
                    {
                        ShowCreateBtnInfo();
                    }
                    else
                    {
                        ShowNothingInfo();
                    }
                });
            }
        });
    }

    protected void RemindCreateGroup()
    {
        // The panel answers through an object argument. Only a boxed true continues to creation,
        // so false, null or a non-bool leaves the view as it is.
        CSharpSingleton<UnionGroupMgr>.Instance.ShowUnionCreateGroupPanel(false,
            (obj) =>
            {
                if (obj is bool && (bool)obj)
                {
                    OnCreateClickCallBack();
                }
            });
    }

    protected void RemindJoinGroup(string groupId)
    {
        // Passing true opens the same panel in its join mode. A boxed true then runs the join
        // click handler with the stored group id.
        CSharpSingleton<UnionGroupMgr>.Instance.ShowUnionCreateGroupPanel(true,
            (obj) =>
            {
                if (obj is bool && (bool)obj)
                {
                    OnJoinClickCallBack();
                }
            });
    }

    public void UnBind(string groupId)
    {
        _qqGroup.UnBind(GetUnionId(), CSharpSingleton<UnionData>.Instance.MyData.Name,
        (result) =>
        {
            if (result.IsSucc)
            {
                ShowJoinedInfo();
            }
            else
            {
                TopTip.Show(Language.GetText("UnionQuerGroup.tips.joinFail"));
            }
        });
    }

    private void CreateGroupFinish(GroupResult result)
    {
        // Success also needs a non-empty GroupId, because that id is stored and sent in the bind
        // request.
        if (result.IsSucc && !string.IsNullOrEmpty(result.GroupId))
        {
            CSharpSingleton<UnionGroupMgr>.Instance.GroupData.SetCreatFinish(result.GroupId);
            CSharpSingleton<UnionGroupMgr>.Instance.BindRequest(result.GroupId, BindGroupRequestCallBack);
            // Raising this event makes UnionGroupRewardPreview redraw. The bind request is only
            // started here, so the event can fire before its callback has run.
            EventCenter.Invoke("UnionGroupRewardUpdate");
        }
        else
        {
            // The failure tip depends on CanBind as read at this point. When binding is still
            // allowed it is a generic create failure; otherwise it is the daily limit.
            TopTip.Show(Language.GetText(CSharpSingleton<UnionGroupMgr>.Instance.GroupData.CanBind ? "UnionQuerGroup.tips.createFail" : "TencentGroup.WXGroup.error.IDHadCreatedToday"));
        }
    }

    public string GetUnionId()
    {
        // The numeric union id is sent to the group client as a string.
        return CSharpSingleton<UnionData>.Instance.UnionId.ToString();
    }

}
