/*
 * Keeps the player's union chat-group binding and drives binding, unbinding and joining. Bind and
 * unbind send a request with the user's OpenID, and their reply callbacks update GroupData, show a
 * tip and pass the JSON on to the optional caller callback. Joining from a chat message first
 * checks the message's group id against the bound one. It then branches by platform: query whether
 * the player is already in the group, otherwise open the create-group panel and join only if it
 * returns true. Every join reports to one handler that raises a reward-refresh event.
 */
using System;
using LitJson;
using UnityEngine.Events;

public class UnionGroupMgr : CSharpSingleton<UnionGroupMgr>
{
    #region data

    GroupCallback _groupResultCallBack;

    /// <summary>
    /// Holds the bound group id; an empty string means nothing is bound, which CanRemind relies on.
    /// </summary>
    public UnionGroupData GroupData;

    #endregion

    public UnionGroupMgr()
    {
        GroupData = new UnionGroupData();
        // Subscribed once per instance; OnLogout removes it again.
        EventCenter.AddListener("Logout", OnLogout);
    }

    void OnLogout(object obj)
    {
        // Unsubscribes before Reset so this instance handles Logout only once.
        EventCenter.RemoveListener("Logout", OnLogout);
        Reset();
    }

    public void BindRequest(string groupid, UnityAction<JsonData> callBack = null)
    {
        // The tip, the stored id and the caller's callback all happen inside the reply callback,
        // so GroupData changes only when that callback runs.
        UnionRequest.UnionBindGroupRequest(groupid, Utils.ConvertNullString(Global.tencentUserData.OpenID), (json) =>
        {
            TopTip.Show(Language.GetText("UnionGroup.Bind.descSucc"));
            GroupData.SetGroupId(groupid);
            if (callBack != null)
            {
                callBack(json);
            }
        });
    }

    public void UnBindRequest(UnityAction<JsonData> callBack = null)
    {
        // Sends the currently stored id; the reply then sets it to string.Empty, which CanRemind
        // treats as unbound.
        UnionRequest.UnionUnBindGroupRequest(Utils.ConvertNullString(Global.tencentUserData.OpenID), GroupData.GroupId, (json) =>
        {
            TopTip.Show(Language.GetText("UnionGroup.unBind.descSucc"));
            GroupData.SetGroupId(string.Empty);
            if (callBack != null)
            {
                callBack(json);
            }
        });
    }

    public void JoinGroupFromChat(UnionGroupExtra extraInfo)
    {
        // A chat link counts only when it names the bound group; an extra id "A" with stored "B",
        // or an empty extra id, just shows the unbound tip.
        if (string.IsNullOrEmpty(extraInfo.GroupId) || !GroupData.GroupId.Equals(extraInfo.GroupId))
        {
            TopTip.Show(Language.GetText("UnionGroup.skip.unBind"));
            return;
        }

        //判断平台 及前往对应平台加群
        if (Global.isWeiXin)
        {
            WXJoinFormUnionChat(extraInfo.GroupId);
        }
        else
        {
            QQJoinFormUnionChat(extraInfo.GroupId);
        }
    }

    void WXJoinFormUnionChat(string groupId)
    {
        TencentWXGroup wxGroup = new TencentWXGroup();
        wxGroup.QueryMeIn(groupId, Utils.ConvertNullString(Global.tencentUserData.OpenID), (result) =>
        {
            // Success here means the player is already in the group, so only a tip is shown.
            if (result.IsSucc)
            {
                TopTip.Show(Language.GetText("UnionGroup.skip.binded"));
            }
            else
            {
                CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionCreateGroupPanel,
                                                                               (obj) =>
                {
                    // The panel opens in join mode (true), and its callback joins only when it
                    // gets back a boxed true; anything else leaves the group untouched.
                    if ((obj is bool) && (bool)obj)
                    {
                        // The WeChat join sends the player's nickname; the result goes to the
                        // shared handler.
                        wxGroup.Join(groupId, Global.userData.nick, OpenUIUnionCreateGroupPanelCallBack);
                    }
                }
                                                                               , true
                                                                              ));
            }
        });
    }

    void QQJoinFormUnionChat(string groupId)
    {
        TencentQQGroup qqGroup = new TencentQQGroup();
        qqGroup.Query(groupId, (result) =>
        {
            if (result.IsSucc)
            {
                // A successful query whose relation is non-empty and not "4" counts as already
                // joined; "4" or an empty relation falls through to the join offer.
                if (!string.IsNullOrEmpty(result.relation) && !result.relation.Equals("4"))
                {
                    TopTip.Show(Language.GetText("UnionGroup.skip.binded"));
                }
                else
                {
                    CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionCreateGroupPanel,
                                                                                   (obj) =>
                    {
                        if ((obj is bool) && (bool)obj)
                        {
                            // The QQ join sends the union id as a string instead of a nickname.
                            qqGroup.Join(CSharpSingleton<UnionData>.Instance.UnionId.ToString(), groupId, OpenUIUnionCreateGroupPanelCallBack);
                        }
                    }
                                                                                   , true
                                                                                  ));
                }
            }
            else
            {
                // A failed query gets the same tip as an unbound group.
                TopTip.Show(Language.GetText("UnionGroup.skip.unBind"));
            }
        });
    }

    protected void OpenUIUnionCreateGroupPanelCallBack(GroupResult result)
    {
        // Raises the refresh event for every join result without inspecting it.
        EventCenter.Invoke("UnionGroupRewardUpdate");
    }

    public void ShowConfirmUnBindUI(Action<bool> callBack)
    {
        // callBack receives the player's choice as a bool.
        CoroutineProxy.Start(UIConfirmOption.Show(new ConfirmOptionParam(Language.GetText("UnionGroup.unBind.desc")
                , callBack
                , Language.GetText("Common.ok")
                , Language.GetText("Common.cancel")
                , Language.GetText("UnionQuerGroup.btn.unCreate")
                                                                          )
                                                 )
                            );
    }

    public void ShowUnionCreateGroupPanel(bool isJoin, Action<object> callBack)
    {
        // When CanRemind returns false nothing opens and callBack is never called.
        if (CanRemind())
        {
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionCreateGroupPanel,
                                                                           callBack
                                                                           , isJoin
                                                                          ));
        }

    }

    /// <summary>
    /// 当天可弹出
    /// </summary>
    /// <returns></returns>
    bool CanRemind()
    {
        // True at most once per day and only while no group is bound; the first qualifying call
        // marks the day done, so a second call that day returns false.
        if (CSharpSingleton<DaySignUtils>.Instance.IsFreshDay("CanOpenCreateGroupPanel")
             && string.IsNullOrEmpty(CSharpSingleton<UnionGroupMgr>.Instance.GroupData.GroupId))
        {
            CSharpSingleton<DaySignUtils>.Instance.SetFinishDay("CanOpenCreateGroupPanel");
            return true;
        }
        else
        {
            return false;
        }
    }
}
