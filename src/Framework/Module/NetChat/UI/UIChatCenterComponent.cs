/*
 * Fills the chat center's virtual list from MyChatMgr's messages for the current room.
 * GetItemPrefabIndex picks a prefab per message, and OnRequestItem binds that prefab's UI. Both
 * branch on whether the message is a system message, plain text or carries extra info of a given
 * type. Every binder except the system one goes through SetCommonComponents for sender info,
 * head-click jumps and union rank tags. New messages are added only for the current room, and
 * rebuilds wait until chat login and the room join succeed.
 */
using UnityEngine;
using UnityEngine.UI;
using XLua;

[Hotfix]
public class UIChatCenterComponent : UIChatComponentBase
{
    private RectTransform _rect;
    
    private void Awake()
    {
        base.Awake();
        _rect = transform as RectTransform;
    }

    /// <summary>
    /// Prefab indices: 2 for system, 0 for own plain text, 1 for others' plain text. Messages with
    /// extra info use Type*2+1 when sent by self and Type*2+2 otherwise; for example, Type 1 gives
    /// 3 for self and 4 for others.
    /// </summary>
    protected override int GetItemPrefabIndex(int index)
    {
        var msg = MyChatMgr.Instance.GetRoomMsg(_chatType, index);

        //系统消息
        if (msg.isSystem)
        {
            return 2;
        }


        //聊天消息
        if (msg.extralInfo == null)
        {
            return msg.senderID == Global.userData.uid ? 0 : 1;
        }

        return (int) msg.extralInfo.Type * 2 + (msg.senderID == Global.userData.uid ? 1 : 2);
    }

    /// <summary>
    /// The branches must line up with the prefab chosen in GetItemPrefabIndex; an extra type not
    /// listed here leaves the item unbound.
    /// </summary>
    protected override void OnRequestItem(VirtualListItem vItem)
    {
        RoomChatMsg msg = MyChatMgr.Instance.GetRoomMsg(_chatType, vItem.Index);

        if (msg.isSystem)
        {
            vItem.gameObject.GetComponentInChildren<UIChatSysMsg>().SetMsg(msg.msg);
            return;
        }

        if (msg.extralInfo == null)
        {
            SetNormalMsg(vItem, msg);
            return;
        }

        if (msg.extralInfo is UnionGroupExtra)
        {
            SetUnionGroupMsg(vItem, msg);
            return;
        }

        if (msg.extralInfo is DungeonHelpExtra)
        {
            SetDungeonMsg(vItem, msg);
            return;
        }

        if (msg.extralInfo is BombHelpExtra)
        {
            SetBombMsg(vItem, msg);
            return;
        }

        if (msg.extralInfo is UnionRecruitExtra)
        {
            SetUnionRecruitMsg(vItem, msg);
        }
    }

    private void SetNormalMsg(VirtualListItem vItem, RoomChatMsg msg)
    {
        UIChatNormalMsg ui = vItem.gameObject.GetComponentInChildren<UIChatNormalMsg>();
        SetCommonComponents(ui, msg);
        ui.SetMsg(msg.msg);
    }

    private void SetUnionGroupMsg(VirtualListItem vItem, RoomChatMsg msg)
    {
        UIChatUnionSkipMsg ui = vItem.gameObject.GetComponentInChildren<UIChatUnionSkipMsg>();
        SetCommonComponents(ui, msg);
        ui.SetMsg(msg.extralInfo.Msg);
        // The callback handed over closes the chat center window when invoked.
        ui.SetExtraInfo(msg.extralInfo, () => { MonoSingleton<UIManager>.Instance.CloseWin(WinID.ChatCenter); });
    }

    private void SetDungeonMsg(VirtualListItem vItem, RoomChatMsg msg)
    {
        UIChatDungeonMsg ui = vItem.gameObject.GetComponentInChildren<UIChatDungeonMsg>();
        SetCommonComponents(ui, msg);
        if (msg.extralInfo is DungeonHelpExtra)
        {
            ui.SetExtraInfo((DungeonHelpExtra) msg.extralInfo, () =>
            {
                MonoSingleton<UIManager>.Instance.CloseWin(WinID.ChatCenter);
            });
        }
    }

    private void SetUnionRecruitMsg(VirtualListItem vItem, RoomChatMsg msg)
    {
        UIChatUnionRecruitMsg ui = vItem.gameObject.GetComponentInChildren<UIChatUnionRecruitMsg>();
        SetCommonComponents(ui, msg);
        if (msg.extralInfo is UnionRecruitExtra)
        {
            ui.SetExtraInfo((UnionRecruitExtra) msg.extralInfo, null);
        }
    }
    
    private void SetBombMsg(VirtualListItem vItem, RoomChatMsg msg)
    {
        UIChatBombMsg ui = vItem.gameObject.GetComponentInChildren<UIChatBombMsg>();
        SetCommonComponents(ui, msg);
        if (msg.extralInfo is BombHelpExtra)
        {
            // Passes the bomb data object itself, so the reference check in
            // UIChatBombMsg.OnBombStatusChange can match defuse results for it.
            ui.SetItem((msg.extralInfo as BombHelpExtra).Data);
        }
    }

    private void SetCommonComponents(UIChatMsgBase item, RoomChatMsg msg)
    {
        item.SetUserInfo(msg);
        // The tag is hidden first; only Chief, Deputy and Elder messages in the Union room get one
        // set below.
        item.HideTag();

        //set player head click
        var headClickUtils = item.GetComponentInChildren<HeadClickUtils>(true);
        if (headClickUtils != null)
        {
            // Clicking the head builds a CheckIslandInfo for the sender. Its close action closes
            // the chat center, and its open action reopens it through a coroutine.
            headClickUtils.Init(msg.senderID, () =>
            {
                var islandInfo = new CheckIslandInfo(msg.senderID, msg.nick, msg.headUrl,
                    msg.isVIP, msg.star);
                islandInfo.CheckJumpInfo.SetClosePanel(() =>
                {
                    MonoSingleton<UIManager>.Instance.CloseWin(WinID.ChatCenter);
                });
                islandInfo.CheckJumpInfo.SetOpenPanel(() =>
                {
                    CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.ChatCenter));
                });
                return islandInfo;
            }, null);
        }

        // Rank tags apply only in the Union room and only to UnionChatMsg instances.
        if (_chatType != MyChatMgr.RoomType.Union || !(msg is UnionChatMsg))
        {
            return;
        }

        var unionMsg = (UnionChatMsg) msg;
        var utils = new UnionUtils();
        switch ((UnionMemberType) unionMsg.position)
        {
            case UnionMemberType.Chief:
            case UnionMemberType.Deputy:
            case UnionMemberType.Elder:
                item.SetTag(utils.GetUnionMemberTypeBG((UnionMemberType) unionMsg.position),
                    utils.GetUnionMemberTypeDesc((UnionMemberType) unionMsg.position)
                );
                break;
        }
    }

    protected override bool NeedAddItem(NewMsgInfo info)
    {
        return info.type == _chatType;
    }

    protected override bool NeedWait4Rebuild
    {
        // Waits while chat login or joining the current room has not succeeded.
        get { return !MyChatMgr.isChatLoginSucc || !MyChatMgr.Instance.IsJoinRoomSucc(_chatType); }
    }

    protected override void RebuildList()
    {
        if (_chatType == MyChatMgr.RoomType.Global)
        {
            // Called before the count is read, so the list is sized to the global messages left
            // after cleaning.
            MyChatMgr.Instance.CleanGlobalMsgOnOpen();
        }

        _vlist.Rebuild(MyChatMgr.Instance.GetRoomChatCount(_chatType));
    }

    protected override float SetOffset()
    {
        // The offset is half the gap between the popup canvas height and this rect's height, plus
        // a fixed 126, plus any height the content leaves empty in the scroll view. For example,
        // canvas 1334, rect 1000, view 800 and content 600 give 167 + 126 + 200 = 493.
        float height = (Global.canvas.Popup.transform as RectTransform).rect.height;

        float offsetY = (height - _rect.rect.height) / 2;
        const float gap = 126f;
        offsetY += gap + Mathf.Max(0,_scrollViewRect.rect.height - _scrollContentRect.rect.height);

        return offsetY;
    }

    public void HideLoading()
    {
        _loading.SetActive(false);
    }
}
