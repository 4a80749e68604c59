/*
 * Holds the next pending friend-help gift, filled from either of two protobuf responses or from a
 * JSON object; HasNext says whether Uid, Type and PicUrl describe a real entry. A response with no
 * next entry, or a call to SetEmpty, only clears HasNext, so the other properties keep their
 * earlier values and should be read only while HasNext is true.
 */
using UnityEngine;
using LitJson;
using pb;

public class FriendHelpGiftData 
{
    public bool HasNext { get; private set; }
    public int Uid { get; private set; }
    public int Type { get; private set; }
    public string PicUrl { get; private set; }
    public bool IsFull { get; private set; }

    public FriendHelpGiftData(FriendHelpInfoRsp data)
    {
        ParseProto(data);
    }

    public FriendHelpGiftData(JsonData json)
    {
        ParseJson(json);
    }

    public void ParseProto(FriendHelpInfoRsp data)
    {
        IsFull = (data.isFull == 1);
        if (data.next == null)
        {
            HasNext = false;
        }
        else
        {
            HasNext = true;
            Uid = data.next.uid;
            Type = data.next.type;
            PicUrl = data.next.fbPic;
        }
    }

    public void ParseProto(FriendHelpRewardRsp data)
    {
        // A reward response carries no full flag, so this path always resets IsFull.
        IsFull = false;
        if (data.next == null)
        {
            HasNext = false;
        }
        else
        {
            HasNext = true;
            Uid = data.next.uid;
            Type = data.next.type;
            PicUrl = data.next.fbPic;
        }
    }

    public void ParseJson(JsonData json)
    {
        if (json == null)
        {
            HasNext = false;
        }
        else
        {
            // Any non-null object counts as an entry; missing keys fall back to 0 or an empty
            // string.
            HasNext = true;
            Uid = JsonUtils.GetInt(json, "uid", 0);
            Type = JsonUtils.GetInt(json, "helpType", 0);
            PicUrl = JsonUtils.GetString(json, "fbpic", string.Empty);
            IsFull = JsonUtils.GetInt(json,"isFull", 0)==1;
        }
    }

    public void SetEmpty()
    {
        HasNext = false;
    }
}
