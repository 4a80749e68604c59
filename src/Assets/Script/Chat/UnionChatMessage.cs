/*
 * Builds a union chat message from a protobuf message and pulls a position out of JSON nested in
 * its Ext bytes.
 */
using System.Text;
using LitJson;
using UnityEngine;

public class UnionChatMsg : RoomChatMsg
{
    public int position;

    public UnionChatMsg(pb.ChatMsg pbMsg) : base(pbMsg)
    {
        JsonData initialObj = JsonMapper.ToObject(Encoding.Default.GetString(pbMsg.Ext));
        // The outer object's "ext" string is decoded and parsed a second time; if no position is
        // present, the default of 0 is used.
        JsonData extObj = JsonMapper.ToObject(Utils.DecodeChatData(JsonUtils.GetString(initialObj, "ext", string.Empty)));
        position = JsonUtils.GetInt(extObj, "position", 0);
    }
    
    public UnionChatMsg()
    {
    }
}
