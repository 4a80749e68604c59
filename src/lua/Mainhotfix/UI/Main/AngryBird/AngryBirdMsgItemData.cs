/*
 * Builds the display data for one message row, either from a protobuf message or from a JSON
 * record. Both paths look up the friend, shorten the name to 8 and precompute time and content
 * strings.
 */
using pb;
using LitJson;
public class AngryBirdMsgItemData  {
    private int _fuid;
 
    public AngryBirdMsgType msgType;
    public TradeType tradeType;
    public FriendData friendData;
    public int selfPropId; 
    public int friendPropId;
    public string msgRemainShowTime;//消息剩余显示时间
    public int time;
    public string giftTime;
    public string giftContent;
    public bool canShot;

    /// <summary>
    /// protoData == null 时表示设置自己信息无需赋值
    /// </summary>
    public AngryBirdMsgItemData(object protoData)  {
        // When protoData is null, every field keeps its default. The content key is suffixed with
        // the numeric type, so type 2 reads AngryBird.message.content_2 and is formatted with the
        // friend name.
        if (protoData == null)
            return;
        
        SlingshotMsg msg = protoData as SlingshotMsg;
        _fuid = (int)msg.fuid;
        friendData = FriendMgr.Instance.GetFriendByUid(_fuid);
        var friendName = Utils.ShortenNick(friendData.name, 8);
        msgType = (AngryBirdMsgType)(int)msg.type;
        time = (int)msg.time;
        giftTime = Utils.GetTimeStringBeforeNow(time);
        giftContent = string.Format(Language.GetText("AngryBird.message.content_" + (int)msgType, true), friendName);
    }

    public AngryBirdMsgItemData(JsonData json)
    {

        if (json == null)
            return;

        _fuid = JsonUtils.GetInt(json, "fuid", 0);
        friendData = FriendMgr.Instance.GetFriendByUid(_fuid);
        string friendName = Utils.ShortenNick(friendData.name, 8);
        time = JsonUtils.GetInt(json, "time", 0);
        msgType = (AngryBirdMsgType)JsonUtils.GetInt(json, "type", 0);
        msgRemainShowTime = Utils.GetLast24Hour(JsonUtils.GetInt(json, "remainTime", 0));
        // Trade messages store the trade type and the two prop ids and skip the content text. A
        // missing changeType reads as -1. Other types format the content with the friend name and
        // id.
        if (msgType == AngryBirdMsgType.Trade)
        {
            tradeType = (TradeType)JsonUtils.GetInt(json, "changeType", -1);
            selfPropId = JsonUtils.GetInt(json, "id", 0);
            friendPropId = JsonUtils.GetInt(json, "expId", 0);
        }
        else
        {
            giftTime = Utils.GetTimeStringBeforeNow(time);
            giftContent = string.Format(Language.GetText("AngryBird.message.content_" + (int)msgType, true), friendName, JsonUtils.GetInt(json, "id", 0));
        }
        // Any nonzero canShot counts as true; a missing field reads as 0, so false.
        canShot = JsonUtils.GetInt(json,"canShot",0) == 0 ? false : true;

    }
}
