/*
 * Holds the client's copy of one union: scalar attributes such as name, stars, flag, join rule,
 * member counts and kick counts, plus a list of UnionMemberData built from JSON. InitDataInfo
 * loads a full record including members and passes the same JSON on to UnionGroupMgr's group data.
 * InitDataICtb and SetUnionInfo load a shorter record whose stars and contribution come from
 * differently named keys. Every property has a private setter, so outside code changes state only
 * through the Init and Set methods. The member list and CurrentMeberNum are stored separately, and
 * only RemvoeMemberItemById brings the count back in line with the list.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Logic;

public class UnionInfoData
{
    // 军团ID
    private int unionId;

    // 成员对象列表
    private List<UnionMemberData>
        _memberData = new List<UnionMemberData>();

    // 军团名称
    private string name;

    // 等级
    private int level;

    // 总星星数目
    private int totalStars;

    // 国旗
    private int flag;

    // 军团加入方式
    private UnionApproveType approveType;

    // 加入军团需要的星星数
    private int needStar;

    // 军团贡献值
    private int contribution;

    // 最大成员数量
    private int maxMemberNum;

    // 当前的成员数量
    private int curMemberNum;

    // 是否自动审批
    private bool isApply;

    // 公告
    private string notice;

    // 军团等级
    private int rank;

    // 踢人次数
    private int kick;

    // 最大踢人次数
    private int maxKick;

    // 军团贡献值最大值 
    private int dnLevel;

    // 是否已签到
    private bool isSign;

    /// <summary>
    /// 集团ID
    /// </summary>
    public int UnionId
    {
        get { return unionId; }
        private set { unionId = value; }
    }

    /// <summary>
    /// 名称
    /// </summary>
    public string Name
    {
        get { return name; }
        private set { name = value; }
    }

    /// <summary>
    /// 等级
    /// </summary>
    public int Level
    {
        get { return level; }
        private set { level = value; }
    }

    /// <summary>
    /// 星星数量
    /// </summary>
    public int TotalStars
    {
        get { return totalStars; }
        private set { totalStars = value; }
    }

    /// <summary>
    /// 旗织
    /// </summary>
    public int Flag
    {
        get { return flag; }
        private set { flag = value; }
    }

    /// <summary>
    /// 加入方式
    /// </summary>
    public UnionApproveType ApproveType
    {
        get { return approveType; }
        private set { approveType = value; }
    }

    /// <summary>
    /// 限制条件 - 星星
    /// </summary>
    public int NeedStar
    {
        get { return needStar; }
        private set { needStar = value; }
    }

    /// <summary>
    /// 军团贡献
    /// </summary>
    public int Contribution
    {
        get { return contribution; }
        private set { contribution = value; }
    }

    /// <summary>
    /// 最大成员数量
    /// </summary>
    public int MaxMemberNum
    {
        get { return maxMemberNum; }
        private set { maxMemberNum = value; }
    }

    /// <summary>
    /// 当前成员数量
    /// </summary>
    public int CurrentMeberNum
    {
        get { return curMemberNum; }
        private set { curMemberNum = value; }
    }

    /// <summary>
    /// 申请信息
    /// </summary>
    public bool IsApply
    {
        get { return isApply; }
        private set { isApply = value; }
    }


    /// <summary>
    /// 军团公告
    /// </summary>
    public string Notice
    {
        get { return notice; }
        private set { notice = value; }
    }

    public int Rank
    {
        get { return rank; }
        private set { rank = value; }
    }

    /// <summary>
    /// 踢人次数
    /// </summary>
    public int kicking
    {
        get { return kick; }
        private set { kick = value; }
    }

    /// <summary>
    /// 最大踢人次数
    /// </summary>
    public int MaxKicking
    {
        get { return maxKick; }
        private set { maxKick = value; }
    }

    /// <summary>
    /// 军团贡献值最大值
    /// </summary>
    public int DnLevel
    {
        get { return dnLevel; }
        private set { dnLevel = value; }
    }

    /// <summary>
    /// 是否已经签到
    /// </summary>
    public bool IsSign
    {
        private set { isSign = value; }
        get { return isSign; }
    }

    /// <summary>
    /// Loads the full union record; fields whose keys are absent here (such as isSign) keep their
    /// previous values.
    /// </summary>
    public void InitDataInfo(JsonData json)
    {
        UnionId = JsonUtils.GetInt(json, "familyId");
        Name = JsonUtils.GetString(json, "name");
        NeedStar = JsonUtils.GetInt(json, "joinStar");
        Flag = JsonUtils.GetInt(json, "icon");
        TotalStars = JsonUtils.GetInt(json, "totalStar");
        CurrentMeberNum = JsonUtils.GetInt(json, "memNum");
        int maxMemNum = JsonUtils.GetInt(json, "number");
        // A server value of 0 falls back to the shared constant: "number" 0 gives
        // UnionDefine.UnionMaxMemberNum, while "number" 30 gives 30.
        MaxMemberNum = maxMemNum != 0 ? maxMemNum : UnionDefine.UnionMaxMemberNum;
        // Only status 1 counts as true; 0, 2 or any other value yields false.
        IsApply = JsonUtils.GetInt(json, "status") == 1;
        Rank = JsonUtils.GetInt(json, "rank");
        kicking = JsonUtils.GetInt(json, "kicking");
        MaxKicking = JsonUtils.GetInt(json, "MaxKicking");
        Notice = JsonUtils.GetString(json, "notice");
        DnLevel = JsonUtils.GetInt(json, "dnLevel");
        // Level is the only field read with an extra argument (1) passed to GetInt.
        Level = JsonUtils.GetInt(json, "level", 1);
        Contribution = JsonUtils.GetInt(json, "contribution");
        // 设置军团类型
        ParesData(json);
        // 设置成员信息
        JsonData[] members = JsonUtils.GetArray(json, "members");
        // A missing or empty "members" array leaves the existing member list untouched rather than
        // clearing it.
        if (members != null && members.Length > 0)
            SetMemberData(members);
        //设置军团团队租赁数据
        CSharpSingleton<UnionGroupMgr>.Instance.GroupData.ParseBindGroupData(json);
    }

    /// <summary>
    /// Same as SetUnionInfo but also overwrites UnionId, so use this when the record may belong to
    /// a different union.
    /// </summary>
    public void InitDataICtb(JsonData json)
    {
        UnionId = JsonUtils.GetInt(json, "familyId");
        ParesCTBData(json);
        ParesData(json);
    }

    /// <summary>
    /// Reads stars from "star" and contribution from "ctb", unlike InitDataInfo's "totalStar" and
    /// "contribution"; members, notice, kicks and status are not touched.
    /// </summary>
    private void ParesCTBData(JsonData json)
    {
        Name = JsonUtils.GetString(json, "name");
        NeedStar = JsonUtils.GetInt(json, "joinStar");
        Flag = JsonUtils.GetInt(json, "icon");
        CurrentMeberNum = JsonUtils.GetInt(json, "memNum");
        int maxMemNum = JsonUtils.GetInt(json, "number");
        MaxMemberNum = maxMemNum != 0 ? maxMemNum : UnionDefine.UnionMaxMemberNum;
        Rank = JsonUtils.GetInt(json, "rank");
        TotalStars = JsonUtils.GetInt(json, "star");
        Contribution = JsonUtils.GetInt(json, "ctb");
        Level = JsonUtils.GetInt(json, "level", 1);
    }

    /// <summary>
    /// Refreshes the short record without changing UnionId, so the object keeps its current
    /// identity.
    /// </summary>
    public void SetUnionInfo(JsonData json)
    {
        ParesCTBData(json);
        ParesData(json);
    }

    /// <summary>
    /// 解析数据
    /// </summary>
    /// <param name="json"></param>
    private void ParesData(JsonData json)
    {
        // The integer is cast straight to the enum with no range check, so an unknown joinOp value
        // is stored as-is.
        int apporveNum = JsonUtils.GetInt(json, "joinOp");
        ApproveType = (UnionApproveType)apporveNum;
    }

    /// <summary>
    /// 成员数量变化
    /// </summary>
    public void MemberCountchange(bool add)
    {
        // Adjusts only the counter, not the member list, and applies no lower or upper bound, so
        // repeated removals can drive it below zero.
        if (add)
            CurrentMeberNum = CurrentMeberNum + 1;
        else
            CurrentMeberNum = CurrentMeberNum - 1;
        // Raised after the count changes so listeners read the new value; it carries no payload.
        EventCenter.Invoke("UnionMemberCountchange", null);
    }


    /// <summary>
    /// 设置成员数据
    /// </summary>
    /// <param name="memberData">成员数据</param>
    public void SetMemberData(JsonData[] memberData)
    {
        // An empty array returns early and keeps the old list; the array itself must not be null,
        // which InitDataInfo checks before calling.
        if (memberData.Length <= 0)
            return;

        // Both branches rebuild the list one entry per JSON element in the same order;
        // CurrentMeberNum is not updated here.
        if (_memberData.Count > 0)
        {
            _memberData.Clear();
            // 更新列表
            for (int index = 0; index < memberData.Length; index++)
            {
                UnionMemberData data = new UnionMemberData();
                data.SetData(memberData[index]);
                _memberData.Add(data);
            }
        }
        else
        {
            //填充列表
            for (int index = 0; index < memberData.Length; index++)
            {
                UnionMemberData data = new UnionMemberData();
                data.SetData(memberData[index]);
                _memberData.Add(data);
            }
        }
    }

    /// <summary>
    /// 根据UID移除列表
    /// </summary>
    public void RemvoeMemberItemById(int uid)
    {
        // Scans the whole list without breaking, so if a uid appears twice the last match is the
        // one removed.
        UnionMemberData itemData = null;
        for (int index = 0; index < _memberData.Count; index++)
        {
            if (_memberData[index].Uid == uid)
                itemData = _memberData[index];
        }
        if (itemData != null)
            _memberData.Remove(itemData);
        // Resyncs the count to the list size even when no member matched, e.g. 3 members with the
        // uid present leaves a count of 2.
        CurrentMeberNum = _memberData.Count;
    }

    /// <summary>
    /// 根据UID获取成员基本信息
    /// </summary>
    /// <returns></returns>
    public UnionMemberData GetMemberItemByUId(int uid)
    {
        // Returns the first match, or a freshly created empty UnionMemberData when none matches,
        // so the result is never null and callers cannot test for absence with null.
        UnionMemberData data = new UnionMemberData();
        for (int index = 0; index < _memberData.Count; index++)
        {
            if (_memberData[index].Uid == uid)
            {
                data = _memberData[index];
                break;
            }
        }
        return data;
    }

    /// <summary>
    /// 获取军团成员列表
    /// </summary>
    /// <returns></returns>
    public List<UnionMemberData> GetMemberData()
    {
        // Returns the live list itself; changes made by callers affect this object and are not
        // reflected in CurrentMeberNum.
        return _memberData;
    }

    /// <summary>
    /// 设置军团名称
    /// </summary>
    /// <param name="name"></param>
    public void SetName(string name)
    {
        Name = name;
    }

    /// <summary>
    /// 设置军团公告
    /// </summary>
    /// <param name="notice"></param>
    public void SetNotice(string notice)
    {
        Notice = notice;
    }

    /// <summary>
    /// 设置军团国旗
    /// </summary>
    /// <param name="flag"></param>
    public void SetFlag(int flag)
    {
        Flag = flag;
    }

    /// <summary>
    /// 设置踢人次数
    /// </summary>
    /// <param name="count"></param>
    public void SetKicking(int count)
    {
        // Writes the current kick count only; MaxKicking is changed only by InitDataInfo.
        kicking = count;
    }

    /// <summary>
    /// 设置军团排行
    /// </summary>
    /// <param name="rank"></param>
    public void SetRank(int rank)
    {
        Rank = rank;
    }

    /// <summary>
    /// 设置军团加入方式
    /// </summary>
    /// <param name="approveType"></param>
    public void SetApprove(UnionApproveType approveType)
    {
        ApproveType = approveType;
    }

    /// <summary>
    /// 限制条件 - 星星
    /// </summary>
    /// <param name="needStar"></param>
    public void SetNeedStar(int needStar)
    {
        NeedStar = needStar;
    }

    /// <summary>
    /// 设置军团id
    /// </summary>
    /// <param name="id"></param>
    public void SetUnionId(int id)
    {
        UnionId = id;
    }

    /// <summary>
    /// 设置军团等级
    /// </summary>
    /// <param name="level"></param>
    public void SetLevel(int level)
    {
        Level = level;
    }

    /// <summary>
    /// 设置军团贡献
    /// </summary>
    /// <param name="contri"></param>
    public void SetContribution(int contri)
    {
        // SetContribution and SetCTb both write the same Contribution value.
        Contribution = contri;
    }

    /// <summary>
    /// 总积分
    /// </summary>
    /// <param name="_star"></param>
    public void SetStar(int _star)
    {
        TotalStars = _star;
    }

    /// <summary>
    /// 贡献值
    /// </summary>
    /// <param name="_ctb"></param>
    public void SetCTb(int _ctb)
    {
        Contribution = _ctb;
    }

    /// <summary>
    /// 设置申请
    /// </summary>
    /// <param name="isOk"></param>
    public void SetIsApply(bool isOk)
    {
        IsApply = isOk;
    }
}
