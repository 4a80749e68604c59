/*
 * Room chat message that adds sender profile fields (nick, head URL, VIP, star, sex). These come
 * from the same doubly encoded Ext JSON the base constructor reads, and missing keys fall back to
 * empty strings, false or 0.
 */
using System.Text;
using LitJson;

[System.Serializable]
public class RoomChatMsg : ChatMsg
{
    public string nick;
    public string headUrl;
    public bool isVIP;
    public int star;
    public string sex;

    public RoomChatMsg(pb.ChatMsg pbMsg) : base(pbMsg)
    {
        // Ext is parsed again here because the base constructor keeps neither JSON object.
        JsonData initialObj = JsonMapper.ToObject(Encoding.Default.GetString(pbMsg.Ext));
        JsonData extObj = JsonMapper.ToObject(Utils.DecodeChatData(JsonUtils.GetString(initialObj, "ext", string.Empty)));
        nick = JsonUtils.GetString(extObj, "nick", string.Empty);
        headUrl = JsonUtils.GetString(extObj, "headUrl", string.Empty);
        isVIP = JsonUtils.GetBool(extObj, "vip", false);
        star = JsonUtils.GetInt(extObj, "star", 0);
        sex = JsonUtils.GetString(extObj, "sex", string.Empty);
    }

    public RoomChatMsg()
    {
        nick = string.Empty;
        headUrl = string.Empty;
        sex = string.Empty;
    }
}
