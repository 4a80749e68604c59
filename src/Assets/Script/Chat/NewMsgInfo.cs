/// <summary>
/// Wraps a received chat message with its room type; the private-chat subclass adds a uid and a
/// flag for a first contact with no chat history.
/// </summary>
public class NewMsgInfo
{
    /// <summary>
    /// 聊天类型
    /// </summary>
    public MyChatMgr.RoomType type;
    /// <summary>
    /// 聊天消息
    /// </summary>
    public ChatMsg msg;
    public NewMsgInfo(MyChatMgr.RoomType type, ChatMsg msg)
    {
        this.type = type;
        this.msg = msg;
    }
}

public class NewPrivateMsgInfo : NewMsgInfo
{
    public int uid;
    /// <summary>
    /// 当收到私聊邀请时，如果邀请者没有聊天记录，将其放入无往来填充界面
    /// </summary>
    public bool isNewFriendRecord;
    /// <summary>
    /// The string uid goes through int.Parse, which throws on null or non-numeric text.
    /// </summary>
    public NewPrivateMsgInfo(string uid, ChatMsg msg,bool isNewFriendRecord = false) : this(int.Parse(uid), msg, isNewFriendRecord) { }

    /// <summary>
    /// The room type is fixed to Private here.
    /// </summary>
    public NewPrivateMsgInfo(int uid, ChatMsg msg, bool isNewFriendRecord = false) : base(MyChatMgr.RoomType.Private, msg)
    {
        this.uid = uid;
        this.isNewFriendRecord = isNewFriendRecord;
    }
}
