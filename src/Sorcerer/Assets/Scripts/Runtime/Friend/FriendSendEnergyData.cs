/*
 * Holds one friend's claim and send state for the energy list. It is read from JSON, where a flag
 * is true only when it is 1, or built for the NPC friend. Claim and Send clear their flag locally.
 */
using LitJson;

public class FriendSendEnergyData
{
    public int uid;
    public bool canClaim;
    public bool canSend;
    public bool received;

    public FriendData FriendData { get; private set; }

    /// <summary>
    /// The NPC entry gets a new FriendData for NpcUid instead of a lookup.
    /// </summary>
    public FriendSendEnergyData(bool canClaimBoom)
    {
        uid = FriendData.NpcUid;
        FriendData = new FriendData(uid);
        canClaim = canClaimBoom;
    }

    public FriendSendEnergyData(JsonData json)
    {
        uid = JsonUtils.GetInt(json, "uid", 0);
        FriendData = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid);
        canClaim = JsonUtils.GetInt(json, "canClaim", 0) == 1;
        canSend = JsonUtils.GetInt(json, "canSend", 0) == 1;
        received = JsonUtils.GetInt(json, "received", 0) == 1;
    }

    public void Claim()
    {
        canClaim = false;
    }

    public void Send()
    {
        canSend = false;
    }
}
