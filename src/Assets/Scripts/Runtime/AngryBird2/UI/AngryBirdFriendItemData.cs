/*
 * Row data built from one entry of the slingshot friend list JSON. A nonzero canShot means the
 * friend can be shot, and FriendData is looked up in FriendMgr by uid.
 */
using LitJson;
using Selvirel;

public class AngryBirdFriendItemData : IFriendData
{
    int _refreshSceondGap;
    int _lastRefreshGiftTimestamp;
    public bool isCanShot;
    public int uid;
    FriendData _friendData;

    public AngryBirdFriendItemData(JsonData json, int refreshGap)
    {
        uid = JsonUtils.GetInt(json, "uid");
        _friendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
        isCanShot = JsonUtils.GetInt(json, "canShot") != 0;
        _lastRefreshGiftTimestamp = JsonUtils.GetInt(json,"lastRefreshTime");
        _refreshSceondGap = refreshGap;
    }

    public bool NeedCallback
    {
        // Example: a gap of 3600, a lastRefreshTime of 1000 and a local time of 5000 give 4000 >
        // 3600, so this is true, but only when isCanShot is false.
        get { return isCanShot == false && (NewDays.LocalTimeStamp - _lastRefreshGiftTimestamp > _refreshSceondGap); }
    }

    public FriendData FriendData
    {
        get
        {
            return _friendData;
        }
    }
}
