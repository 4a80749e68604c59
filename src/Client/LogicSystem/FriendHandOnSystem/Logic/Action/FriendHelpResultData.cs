/*
 * Turns a FriendHelpRsp protobuf reply into interaction result data. The base constructor only
 * stores the island, the type and the building index, so this constructor copies the multiplier,
 * the uid, the friend flag, the reward and the limit type from the reply itself.
 */
using pb;

public class FriendHelpResultData : InteractResultDataBase, InteractResultService
{
    private ConfirmParms confirmParms;
    public int multiple;

    private int _limitType;

    public FriendHelpResultData(object protoData, InteractType type, IslandData islandData) : this(protoData, type, islandData, -1)
    {
    }

    /// <summary>
    /// Casts protoData without a check, so it must be a FriendHelpRsp. rewardMoney is the Num of
    /// the first reward entry, read after ModifyProperty has adjusted the display info.
    /// </summary>
    public FriendHelpResultData(object protoData, InteractType type, IslandData islandData, int buildingIndex) : base(protoData, islandData, type, buildingIndex)
    {
        FriendHelpRsp rsp = (FriendHelpRsp)protoData;
        multiple = rsp.multiple;
        platformUid = rsp.siteuid;
        isFriend = 1 == rsp.friSrc;
        RewardDisplayInfo rewardDisplayInfo = new RewardDisplayInfo(rsp.data);
        rewardDisplayInfo.ModifyProperty();
        rewardMoney = rewardDisplayInfo.commonRewardData.GetRewardByIndex(0).Num;
        _limitType = rsp.limitType;
    }

    public string GetFailMsg()
    {
        // The key is the prefix plus the number, so a _limitType of 2 gives
        // "WheelHelp.limitType.2".
        const string BaseKey = "WheelHelp.limitType.";
        return Language.GetText(BaseKey + _limitType, true);
    }

    public EmojiStatus GetEmojiStatus()
    {
        return EmojiStatus.Help;
    }

    public ConfirmParms GetConfirmParms()
    {
        // Created on first request and cached, so every later call returns the same instance.
        return confirmParms ?? (confirmParms = new ConfirmParms(this));
    }
}
