/*
 * Shows the union chat room as a virtual list of recycled items. Each list index is resolved
 * through MyChatMgr to a message, which picks a prefab slot and is then filled by a setter chosen
 * by the type of its extra info. While enabled, the component sets MyChatMgr's isUnionChating flag
 * and calls the union red controller's AddRed for UnionChat with false. Rebuilding waits until
 * chat login and joining the union room have both succeeded, and then sizes the list from the
 * union room's message count.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChatUnionComponent : UIChatComponentBase
{
    private void OnEnable()
    {
        base.OnEnable();
        CSharpSingleton<UnionManager>.Instance.RedController.AddRed(UnionRedType.UnionChat, false);
        MyChatMgr.Instance.isUnionChating = true;
    }

    private void OnDisable()
    {
        base.OnDisable();
        MyChatMgr.Instance.isUnionChating = false;
    }

    /// <summary>
    /// Prefab slots: system messages use 2, and plain messages use 0 for the local user and 1 for
    /// others.
    /// </summary>
    protected override int GetItemPrefabIndex(int index)
    {
        RoomChatMsg msg = MyChatMgr.Instance.GetRoomMsg(_chatType, index);
        if (msg.isSystem) return 2;
        if (msg.extralInfo == null) return msg.senderID == Global.userData.uid ? 0 : 1;
        // For messages with extra info, the slot is twice the extra type plus 1 for the local
        // user's own message or plus 2 for others, so extra type 2 gives slot 5 for own and 6 for
        // others.
        return (int)msg.extralInfo.Type * 2 + (msg.senderID == Global.userData.uid ? 1 : 2);
    }

    protected override bool NeedAddItem(NewMsgInfo info)
    {
        return info.type == MyChatMgr.RoomType.Union;
    }

    /// <summary>
    /// Fills the recycled item by message kind; an extra info of a type not listed here gets no
    /// setter call.
    /// </summary>
    protected override void OnRequestItem(VirtualListItem vItem)
    {
        RoomChatMsg msg = MyChatMgr.Instance.GetRoomMsg(_chatType, vItem.Index);
        if (msg.isSystem)
        {
            vItem.gameObject.GetComponentInChildren<UIChatSysMsg>().SetMsg(msg.msg);
        }
        else if (msg.extralInfo == null)
        {
            SetNormalMsg(vItem, msg);
        }
        else if (msg.extralInfo is UnionGroupExtra)
        {
            SetUnionGroupMsg(vItem, msg);
        }
        else if (msg.extralInfo is DungeonHelpExtra)
        {
            SetDungeonMsg(vItem, msg);
        }
        else if (msg.extralInfo is BombHelpExtra)
        {
            SetBombMsg(vItem, msg);
        }
    }

    private void SetNormalMsg(VirtualListItem vItem, RoomChatMsg msg)
    {
        UIChatNormalMsg item = vItem.gameObject.GetComponentInChildren<UIChatNormalMsg>();
        SetCommonComponents(item, msg);
        item.SetMsg(msg.msg);
    }

    private void SetUnionGroupMsg(VirtualListItem vItem, RoomChatMsg msg)
    {
        UIChatUnionSkipMsg item = vItem.gameObject.GetComponentInChildren<UIChatUnionSkipMsg>();
        SetCommonComponents(item, msg);
        item.SetMsg(msg.extralInfo.Msg);
        // Clicking the skip button in this item closes the ChatCenter window through this
        // callback.
        item.SetExtraInfo(msg.extralInfo, () =>
        {
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.ChatCenter, null);
        });
    }

    private void SetDungeonMsg(VirtualListItem vItem, RoomChatMsg msg)
    {
        UIChatDungeonMsg item = vItem.gameObject.GetComponentInChildren<UIChatDungeonMsg>();
        SetCommonComponents(item, msg);
        if (msg.extralInfo is DungeonHelpExtra)
        {
            item.SetExtraInfo((DungeonHelpExtra)msg.extralInfo, () =>
            {
                MonoSingleton<UIManager>.Instance.CloseWin(WinID.ChatCenter, null);
            });
        }
    }

    private void SetBombMsg(VirtualListItem vItem, RoomChatMsg msg)
    {
        UIChatBombMsg item = vItem.gameObject.GetComponentInChildren<UIChatBombMsg>();
        SetCommonComponents(item, msg);
        if (msg.extralInfo is BombHelpExtra)
        {
            item.SetItem(((BombHelpExtra)msg.extralInfo).Data);
        }
    }

    /// <summary>
    /// Fills the parts shared by every non-system item: sender info, a cleared tag, and the avatar
    /// click handler.
    /// </summary>
    private void SetCommonComponents(UIChatMsgBase item, RoomChatMsg msg)
    {
        item.SetUserInfo(msg);
        item.HideTag();
        HeadClickUtils headClickUtils = item.GetComponentInChildren<HeadClickUtils>(true);
        if (headClickUtils != null) {
            // The CheckIslandInfo is built inside the callback, so it uses this message's sender
            // fields; its close action exits the union and its open action re-enters it through a
            // coroutine with argument 0.
            headClickUtils.Init(msg.senderID, () => {
                CheckIslandInfo info = new CheckIslandInfo(msg.senderID, msg.nick, msg.headUrl, msg.isVIP, msg.star);
                info.CheckJumpInfo.SetClosePanel(() =>
                {
                    CSharpSingleton<UnionManager>.Instance.Exit();
                });
                info.CheckJumpInfo.SetOpenPanel(() =>
                {
                    CoroutineProxy.Start(CSharpSingleton<UnionManager>.Instance.EnterUnion(0));
                });

                return info;
            }, null);
        }

        // Rank tags appear only in the union room and only for UnionChatMsg messages, which carry
        // the sender's position.
        if (_chatType != MyChatMgr.RoomType.Union || !(msg is UnionChatMsg)) return;
        UnionChatMsg unionMsg = (UnionChatMsg)msg;
        UnionUtils unionUtils = new UnionUtils();
        // Only chief, deputy and elder get a tag; every other position keeps the tag hidden by
        // HideTag above.
        switch ((UnionMemberType)unionMsg.position)
        {
            case UnionMemberType.Chief:
            case UnionMemberType.Deputy:
            case UnionMemberType.Elder:
                item.SetTag(unionUtils.GetUnionMemberTypeBG((UnionMemberType)unionMsg.position), unionUtils.GetUnionMemberTypeDesc((UnionMemberType)unionMsg.position));
                break;
        }
    }

    protected override float SetOffset()
    {
        // Returns the empty height left below short content plus 76: with an 800-high viewport and
        // 500-high content this gives 376, and with content taller than the viewport it gives 76.
        return Mathf.Max(0, _scrollViewRect.rect.height - _scrollContentRect.rect.height) + 76;
    }

    protected override bool NeedWait4Rebuild
    {
        get
        {
            // True while chat login has not succeeded or the union room has not been joined, which
            // holds off the rebuild.
            return !MyChatMgr.isChatLoginSucc || !MyChatMgr.Instance.IsJoinRoomSucc(MyChatMgr.RoomType.Union);
        }
    }

    protected override void RebuildList()
    {
        _vlist.Rebuild(MyChatMgr.Instance.GetRoomChatCount(MyChatMgr.RoomType.Union));
    }

    public void Hide()
    {
        // Empties the list and stops every coroutine started on this component.
        _vlist.ClearList();
        StopAllCoroutines();
    }
}
