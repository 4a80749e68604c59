/*
 * Keeps one crony activity's state from JSON: ParseData fills the model id, an invite record from
 * "data" and friends from "list". Callers then mark friends as invited, which also raises the
 * invite record's count, ask for friends still open to invitation within the remaining slots, and
 * claim box rewards through the invite record.
 */
using LitJson;
using System.Collections.Generic;

public class CronyActivityData
{
    public int ModelId { get; private set; }
    public CronyType Type { get; private set; }

    /// <summary>
    /// Stays null until ParseData runs; the box-reward methods check for that, and before it they
    /// do nothing or return false.
    /// </summary>
    private CronyInviteData _inviteData;
    private List<CronyFriendData> _items;

    public CronyActivityData(CronyType type)
    {
        Type = type;
        _items = new List<CronyFriendData>();
    }

    public void ParseData(JsonData json)
    {
        ModelId = JsonUtils.GetInt(json, "model_id", 0);
        ParseInviteData(json);
        ParseFriendsData(json);
    }

    private void ParseInviteData(JsonData json)
    {
        _inviteData = new CronyInviteData();
        _inviteData.ParseData(JsonUtils.GetJson(json, "data"));
    }

    private void ParseFriendsData(JsonData json)
    {
        JsonData[] arr = JsonUtils.GetArray(json, "list");
        for (int i = 0; i < arr.Length; i++)
        {
            CronyFriendData data = new CronyFriendData();
            data.ParseData(arr[i]);
            // Entries are appended to the existing list.
            _items.Add(data);
        }
    }

    public bool CanInvite()
    {
        return !(_inviteData.CanInvite() && _items.Count <= _inviteData.CurrentNum);
    }

    public CronyInviteData GetInviteData()
    {
        return _inviteData;
    }

    /// <summary> 邀请了某人 </summary>
    public void SetCronyInvited(string openid)
    {
        // Marks every friend whose id matches; the count still grows by one when none match.
        for (int i = 0; i < _items.Count; i++)
        {
            if (openid == _items[i].Openid)
            {
                _items[i].SetInvieted();
            }
        }
        _inviteData.AddInviteNum(1);
    }

    /// <summary> 多选邀请朋友 </summary>
    public void SetCronyInvited(List<string> openidList)
    {
        for (int i = 0; i < _items.Count; i++)
        {
            if (openidList.Contains(_items[i].Openid))
            {
                _items[i].SetInvieted();
            }
        }
        // Grows by the list's length, including ids that match no friend or appear twice.
        _inviteData.AddInviteNum(openidList.Count);
    }

    /// <summary> 获取可邀请的朋友数据 </summary>
    public List<CronyFriendData> GetCanInviteFriendData()
    {
        List<CronyFriendData> dataList = new List<CronyFriendData>();
        for (int i = 0, cnt = _items.Count; i < cnt; i++)
        {
            if (!_items[i].IsInvited)
            {
                dataList.Add(_items[i]);
            }
            // The cap is the remaining slots, e.g. MaxNum 5 and CurrentNum 3 return at most 2
            // uninvited friends, in list order.
            if (dataList.Count >= _inviteData.MaxNum - _inviteData.CurrentNum)
            {
                break;
            }
        }
        return dataList;
    }

    /// <summary> 完成邀请宝箱领取 </summary>
    public void FinishBoxReward(int target)
    {
        if (_inviteData != null)
        {
            _inviteData.FinishBoxReward(target);
        }
    }

    /// <summary> 能否领取宝箱奖励 </summary>
    public bool CanGetBoxReward()
    {
        return _inviteData != null && _inviteData.CanGetBoxReward();
    }

}
