/*
 * Builds chat messages that carry a JSON payload tagged with an integer ExtraChatType, and turns
 * received payloads back into typed ExtraInfo objects. The send methods fill the JSON from union,
 * group and dungeon singletons, then pass localized text plus payload to MyChatMgr.
 * CreateExtraInfo reads the tag and picks a subclass whose constructor parses the fields and sets
 * Msg. ExtraClickToSkip sends a clicked payload to the matching join or jump action. Sender and
 * parser both use the key "ExtraChatType", produced by nameof, so the two sides must keep that key
 * the same.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdditionalChatMgr : CSharpSingleton<AdditionalChatMgr> {
    /// <summary>
    /// Set only by ToSkipToDungeonHelp when the union main panel was open, so the same coroutine
    /// knows to close it after the jump; it is cleared before the wait.
    /// </summary>
    private bool isNeedCloudPanel;

    public void SendUnionGroup(MyChatMgr.RoomType roomType) {
        MyChatMgr.Instance.SendMessageRoom(roomType, Language.GetText("UnionChat.UnionGroup.tips.msg", true), CreateUnionGroupJson());
    }

    public void SendNormalMsg(MyChatMgr.RoomType roomType, string msg) {
        // A null payload sends plain text, which CreateExtraInfo would not turn into any
        // ExtraInfo.
        MyChatMgr.Instance.SendMessageRoom(roomType, msg, null);
    }

    public JsonData CreateUnionGroupJson() {
        JsonData data = new JsonData();
        // The enum is stored as an int, so CreateExtraInfo reads it back with GetInt and casts it.
        data[nameof(ExtraChatType)] = (int)ExtraChatType.UnionGroup;
        data["groupName"] = CSharpSingleton<UnionData>.Instance.MyData.Name;
        data["groupId"] = CSharpSingleton<UnionGroupMgr>.Instance.GroupData.GroupId;
        return data;
    }

    public void SendDungeonHelp(MyChatMgr.RoomType roomType) {
        MyChatMgr.Instance.SendMessageRoom(roomType, Language.GetText("UnionChat.DungeonHelp.tips.msg", true), CreateDungeonHelpJson());
    }

    public JsonData CreateDungeonHelpJson() {
        JsonData data = new JsonData();
        data[nameof(ExtraChatType)] = (int)ExtraChatType.DungeonHelp;
        data["dungeonId"] = MonoSingleton<DungeonMgr>.Instance.Data.id;
        // The sender's own uid goes in the payload, so a receiver can tell whose dungeon the help
        // request is for.
        data["friendId"] = Global.userData.uid;
        data["remainHp"] = MonoSingleton<DungeonMgr>.Instance.Data.remainHp;
        data["totalHp"] = MonoSingleton<DungeonMgr>.Instance.Data.totalHp;
        return data;
    }

    public void SendBoomHelp(MyChatMgr.RoomType roomType, JsonData carnivalBombDataJson) {
        // Adds the tag to the caller's JsonData object itself, so that object keeps the tag after
        // the call.
        carnivalBombDataJson[nameof(ExtraChatType)] = (int)ExtraChatType.BombHelp;
        MyChatMgr.Instance.SendMessageRoom(roomType, Language.GetText("UnionChat.Bomb.tips.msg", true), carnivalBombDataJson);
    }

    /// <summary>
    /// This overload sends to one user, by uid, through the personal channel instead of a room.
    /// </summary>
    public void SendBoomHelp(int uid, JsonData carnivalBombDataJson) {
        carnivalBombDataJson[nameof(ExtraChatType)] = (int)ExtraChatType.BombHelp;
        MyChatMgr.Instance.SendMessagePersonal(Language.GetText("UnionChat.Bomb.tips.msg", true), uid, carnivalBombDataJson);
    }

    public void SendUnionRecruit(MyChatMgr.RoomType roomType) {
        JsonData data = new JsonData();
        data[nameof(ExtraChatType)] = (int)ExtraChatType.UnionRecruit;
        data["id"] = CSharpSingleton<UnionData>.Instance.MyData.UnionId;
        data["name"] = CSharpSingleton<UnionData>.Instance.MyData.Name;
        data["level"] = CSharpSingleton<UnionData>.Instance.MyData.Level;
        data["joinOp"] = (int)CSharpSingleton<UnionData>.Instance.MyData.ApproveType;
        data["count"] = CSharpSingleton<UnionData>.Instance.MyData.CurrentMeberNum;

        // The text is the union name followed by the localized recruit text, for example "Wolves"
        // plus that text.
        MyChatMgr.Instance.SendMessageRoom(roomType, string.Concat(CSharpSingleton<UnionData>.Instance.MyData.Name, Language.GetText("UnionRecruit.mssage.msg", true)), data);
    }

    /// <summary>
    /// BombHelp and None have no branch, so clicking them does nothing here.
    /// </summary>
    public void ExtraClickToSkip(ExtraInfo info) {
        if (info.Type == ExtraChatType.UnionGroup) {
            SkipToUnionGroup(info);
        } else if (info.Type == ExtraChatType.DungeonHelp) {
            SkipToDungeonHelp(info);
        } else if (info.Type == ExtraChatType.UnionRecruit) {
            SkipToUnionRecruit(info);
        }
    }

    void SkipToUnionGroup(ExtraInfo info) {
        CSharpSingleton<UnionGroupMgr>.Instance.JoinGroupFromChat(info as UnionGroupExtra);
    }

    public void SkipToDungeonHelp(ExtraInfo info) {
        // Runs as a coroutine because the sequence has to wait for the exit task and for a fixed
        // delay across frames.
        CoroutineProxy.Start(ToSkipToDungeonHelp());
    }

    void SkipToUnionRecruit(ExtraInfo info) {
        CSharpSingleton<UnionManager>.Instance.GetUnionModel().GetUnionRecruit().JoinUnionFromGlobalChat(info);
    }

    /// <summary>
    /// Order: if the union main panel is showing, wait for ExitFormTask to finish. Then start the
    /// jump without waiting for it, and close the panel 0.3 seconds later, so the jump begins
    /// before the panel goes away.
    /// </summary>
    IEnumerator ToSkipToDungeonHelp() {
        if (MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UnionMainPanel)) {
            isNeedCloudPanel = true;
            yield return CSharpSingleton<UnionManager>.Instance.ExitFormTask();
        }
        CoroutineProxy.Start(JumpInfoHelper.Jump(JumpType.DungeonFriendList, JumpFormType.None, null));
        if (isNeedCloudPanel) {
            isNeedCloudPanel = false;
            yield return new WaitForSeconds(0.3f);
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UnionMainPanel, null);
        }
    }

    /// <summary>
    /// A missing tag reads as 0. Any value without a case leaves info null, so callers must handle
    /// a null result.
    /// </summary>
    public ExtraInfo CreateExtraInfo(JsonData json) {
        ExtraInfo info = null;
        int type = JsonUtils.GetInt(json, nameof(ExtraChatType), 0);
        switch ((ExtraChatType)type) {
            case ExtraChatType.UnionGroup:
                info = new UnionGroupExtra(json);
                break;
            case ExtraChatType.DungeonHelp:
                info = new DungeonHelpExtra(json);
                break;
            case ExtraChatType.BombHelp:
                info = new BombHelpExtra(json);
                break;
            case ExtraChatType.UnionRecruit:
                info = new UnionRecruitExtra(json);
                break;
            default:
                break;
        }
        return info;
    }
}
[System.Serializable]
public class ExtraInfo {
    /// <summary>
    /// Set only by a constructor. The parameterless constructor gives None.
    /// </summary>
    public ExtraChatType Type { get; private set; }
    public string Msg { get; protected set; }

    public ExtraInfo(ExtraChatType extraType) {
        Type = extraType;
    }

    public ExtraInfo() {
        Type = ExtraChatType.None;
    }
}

public class UnionGroupExtra : ExtraInfo {
    public UnionGroupExtra(JsonData json) : base(ExtraChatType.UnionGroup) {
        GroupName = JsonUtils.GetString(json, "groupName", string.Empty);
        // GroupName fills the {0} slot of the localized text. If the key is missing, it becomes an
        // empty string.
        Msg = string.Format(Language.GetText("UnionGroup.mssage.msg", true), GroupName);
        GroupId = JsonUtils.GetString(json, "groupId", string.Empty);
    }

    public string GroupName { get; private set; }
    public string GroupId { get; private set; }
}

public class DungeonHelpExtra : ExtraInfo {
    public DungeonHelpExtra(JsonData json) : base(ExtraChatType.DungeonHelp) {
        // Each field falls back to an empty string or 0 when its key is missing.
        DungeonId = JsonUtils.GetString(json, "dungeonId", string.Empty);
        FriendId = JsonUtils.GetInt(json, "friendId", 0);
        RemainHp = JsonUtils.GetInt(json, "remainHp", 0);
        TotalHp = JsonUtils.GetInt(json, "totalHp", 0);
        Msg = Language.GetText("UnionGroup.extra.msg.dungeonhelp", true);
    }

    public string DungeonId { get; private set; }

    public int FriendId { get; private set; }

    public int TotalHp { get; private set; }

    public int RemainHp { get; private set; }
}

public class BombHelpExtra : ExtraInfo {
    public BombHelpExtra(JsonData json) : base(ExtraChatType.BombHelp) {
        Data = new CarnivalBombData(json);
        // Each time a payload is parsed into this type, CarnivalMgr.AddChatBomb is called. Parsing
        // the same payload twice registers it twice.
        MonoSingleton<CarnivalMgr>.Instance.AddChatBomb(Data);
        Msg = Language.GetText("Carnival.Bomb.RoomChatTips.msg", true);
    }

    public CarnivalBombData Data { get; private set; }
}

public class UnionRecruitExtra : ExtraInfo {
    public UnionRecruitExtra(JsonData json) : base(ExtraChatType.UnionRecruit) {
        UnionId = JsonUtils.GetInt(json, "id", 0);
        UnionName = JsonUtils.GetString(json, "name", string.Empty);
        Level = JsonUtils.GetInt(json, "level", 0);
        Count = JsonUtils.GetInt(json, "count", 0);
        // Reverses the int cast used for "joinOp" in SendUnionRecruit. A missing key yields the
        // enum value 0.
        ApproveType = (UnionApproveType)JsonUtils.GetInt(json, "joinOp", 0);
        // Msg is built here from the parsed UnionName, not taken from the text the sender sent
        // with the payload.
        Msg = string.Format(Language.GetText("UnionRecruit.mssage.msg", true), UnionName);
    }

    public int UnionId { get; private set; }
    public UnionApproveType ApproveType { get; private set; }
    public string UnionName { get; private set; }
    public int Level { get; private set; }
    public int Count { get; private set; }
}
