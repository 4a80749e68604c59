/*
 * Tracks binding the union to a group: the group id, flags for whether binding is allowed, whether
 * it is the first bind and whether binding has started, and the reward for binding.
 * ParseBindGroupData sets the flags and ParseBindGroupReward sets the reward, raising
 * "UnionGroupRewardUpdate". SetCreatFinish and SetCanBindFinish clear flags locally after a bind.
 */
using UnityEngine;
using LitJson;
using XLua;

[Hotfix]
public class UnionGroupData
{
    public string GroupId { get; private set; }
    public bool CanBind { get; private set; }
    public bool FirstBind { get; private set; }
    public bool StartToBind { get; private set; }

    private RewardData _bindGroupReward;

    public void ParseBindGroupReward(JsonData json)
    {
        JsonData data = JsonUtils.GetJson(json, "bindDiamond");

        // RewardData is built from an array, so the single "bindDiamond" object is wrapped in a
        // one-element JSON array; index 0 reads it back later.
        JsonData jsonData2 = new JsonData();
        jsonData2.SetJsonType(JsonType.Array);
        jsonData2.Add(data);

        _bindGroupReward = new RewardData(jsonData2);
        EventCenter.Invoke("UnionGroupRewardUpdate");
    }

    public void ParseBindGroupData(JsonData json)
    {
        // Each flag is true only when its field equals 1; a missing field reads as 0, so false.
        CanBind = JsonUtils.GetInt(json, "canBind", 0)==1;
        GroupId = JsonUtils.GetString(json, "groupNum", string.Empty);
        FirstBind = JsonUtils.GetInt(json, "firstBind", 0)==1;
        StartToBind= JsonUtils.GetInt(json, "startToBind", 0)==1;
    }

    public void SetGroupId(string name)
    {
        GroupId = name;
    }

    public long GetBindGroupRewardNum()
    {
        if (_bindGroupReward == null)
        {
            // Until the reward has been parsed, the count falls back to 50.
            return 50;
        }

        return _bindGroupReward.GetRewardByIndex(0).Num;
    }

    public void SetCreatFinish(string groupid)
    {
        FirstBind = false;

        SetGroupId(groupid);
    }

    public void SetCanBindFinish()
    {
        CanBind = false;
    }

    public RewardDetailData GetBindGroupReward()
    {
        if (_bindGroupReward == null)
        {
            return null;
        }

        return _bindGroupReward.GetRewardByIndex(0);
    }

    public void ResetData()
    {
        // CanBind, GroupId and StartToBind are reset, while FirstBind and the parsed reward keep
        // their values.
        CanBind = true;
        GroupId = string.Empty;
        StartToBind = false;
    }
}
