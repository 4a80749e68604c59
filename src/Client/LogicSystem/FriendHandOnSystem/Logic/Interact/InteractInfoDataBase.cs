/*
 * Reads the "fireTarget" object of an interaction-info JSON into a random island, a random attack
 * target and two sorted lists: direct friends and second-degree friends. If the key is missing or
 * has no entries, the constructor returns early. The lists then stay empty and the other fields
 * stay null. RefreshFriendData later runs SetupFriendData on each direct friend.
 */
using System.Collections.Generic;
using LitJson;

public class InteractInfoDataBase
{
    public JsonData originalJson;
    public IslandData randomIslandData;
    public AttackTargetData randomTargetData;
    public List<AttackTargetData> friendList;
    public List<AttackTargetData> secondDegreeFriendList;
    public int multiple;

    public InteractInfoDataBase(JsonData json)
    {
        // The lists are allocated before the early return, so they are empty rather than null when
        // there is no fireTarget data.
        friendList = new List<AttackTargetData>();
        secondDegreeFriendList = new List<AttackTargetData>();
        if (!json.Keys.Contains("fireTarget") || 0 == json["fireTarget"].Count)
            return;

        originalJson = json["fireTarget"];

        randomIslandData = new IslandData();
        // The same fireTarget JSON is parsed twice, once as the island and once as the random
        // attack target.
        randomIslandData.Parse(originalJson);

        randomTargetData = new AttackTargetData();
        randomTargetData.Parse(originalJson);
        randomTargetData.SetType((int)AttackTargetType.RANDOM);

        JsonData[] friendArray = JsonUtils.GetArray(originalJson, "friend");
        for (int i = 0, len = friendArray.Length; i < len; i++)
        {
            var friend = new AttackTargetData();
            friend.ParseForFriend(friendArray[i]);
            // Direct friends are tagged EMPTY_ISLAND, while second-degree friends below are tagged
            // FRIEND_CHILD.
            friend.SetType((int)AttackTargetType.EMPTY_ISLAND);
            friendList.Add(friend);
        }
        // The order comes from AttackTargetDataComparer. Both lists are sorted once, right after
        // parsing.
        friendList.Sort(new AttackTargetDataComparer());

        JsonData[] secondDegreeFriendArray = JsonUtils.GetArray(originalJson, "tofriends");
        for (int i = 0, len = secondDegreeFriendArray.Length; i < len; i++)
        {
            var friend = new AttackTargetData();
            friend.ParseSecondDegreeFriend(secondDegreeFriendArray[i]);
            friend.SetType((int)AttackTargetType.FRIEND_CHILD);
            secondDegreeFriendList.Add(friend);
        }
        secondDegreeFriendList.Sort(new AttackTargetDataComparer());
    }

    /// <summary>
    /// Only direct friends are refreshed. The second-degree list is left as parsed.
    /// </summary>
    public void RefreshFriendData()
    {
        for (int i = 0, len = friendList.Count; i < len; i++)
            friendList[i].SetupFriendData();
    }
}
