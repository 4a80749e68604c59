#define HOTFIX_ENABLE

using UnityEngine;
using LitJson;

public class PuzzleMsgData
{
    public PuzzleMsgData(JsonData json)
    {
        this.friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(JsonUtils.GetInt(json, "uid", 0));
        this.friendData.SetStar(JsonUtils.GetInt(json, "star", 0));
        this.selfPuzzleId = JsonUtils.GetInt(json, "picId", 0);
        this.sex = (JsonUtils.GetString(json, "sex", string.Empty) == "m") ? SexClassify.Sex.Man : SexClassify.Sex.Woman;
        this.time = JsonUtils.GetLong(json, "time", 0L);
        this.msgRemainSeconds = Utils.GetLast24Hour(JsonUtils.GetInt(json, "remainTime", 0));
        this.msgType = (PuzzleMsgType)JsonUtils.GetInt(json, "type", 0);
        if (this.msgType == PuzzleMsgType.Trade)
        {
            this.tradeType = (TradeType)JsonUtils.GetInt(json, "changeType", -1);
            this.expectId = JsonUtils.GetInt(json, "expPicId", 0);
#if HOTFIX_ENABLE
            if (_c__Hitfix0_ctor != null)
            {
                _c__Hitfix0_ctor(this, json);
            }
#endif
        }
    }

    public FriendData friendData;

    public SexClassify.Sex sex;

    public long time;

    public string msgRemainSeconds;

    public int expectId;

    public int selfPuzzleId;

    public TradeType tradeType;

    public PuzzleMsgType msgType;

#if HOTFIX_ENABLE
    static XLua.__Gen_Hotfix_Delegate0 _c__Hitfix0_ctor;
#endif
}
