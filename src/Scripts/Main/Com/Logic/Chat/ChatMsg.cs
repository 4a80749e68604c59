/*
 * Chat message built from a protobuf message. The sender id is parsed from text and the content
 * decoded as UTF-8. The Ext bytes are parsed as JSON, and its "ext" string is decoded again into a
 * second JSON object that supplies the record time.
 */
using System.Text;
using LitJson;

[System.Serializable]
public class ChatMsg
{
    public int senderID;
    public string msg;
    public bool isSystem;
    public long recordTime;
    public ExtraInfo extralInfo;

    public ChatMsg()
    {
        msg = string.Empty;
    }

    public ChatMsg(pb.ChatMsg pbMsg)
    {
        // The sender id stays 0 when SrcUID is not an integer.
        int.TryParse(pbMsg.SrcUID, out senderID);
        msg = pbMsg.Content != null ? Encoding.UTF8.GetString(pbMsg.Content) : string.Empty;
        JsonData initialObj = JsonMapper.ToObject(Encoding.Default.GetString(pbMsg.Ext));
        JsonData extObj = JsonMapper.ToObject(Utils.DecodeChatData(JsonUtils.GetString(initialObj, "ext", string.Empty)));
        // Falls back to the current local timestamp when no record time is present.
        recordTime = JsonUtils.GetLong(extObj, "recordTime", NewDays.LocalTimeStamp);
        JsonData append = JsonUtils.GetJson(initialObj, "append");
        if (append != null)
        {
            extralInfo = CSharpSingleton<AdditionalChatMgr>.Instance.CreateExtraInfo(append);
        }
    }
}
