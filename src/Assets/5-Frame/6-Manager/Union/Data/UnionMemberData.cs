/*
 * Holds one union member's profile. SetData fills it from a JSON object, and any missing key falls
 * back to 0, false or an empty string. The member's role is kept as a PositionBase object supplied
 * by PositionProxy. The permission checks, the position name and the sprite index all read their
 * answers from that object. After the parameterless constructor, Position stays null until SetData
 * or SetMemberType runs, and only GetMemberType guards against that.
 */
using System.Text;
using UnityEngine;

public class UnionMemberData
{
    public int Uid { get; private set ; }
    public int Star { get; private set ; }
    public string Name { get; private set; }
    public int Head { get; private set ; }
    //头像url
    public string HeadUrl { get; private set ; }
    //是否是会员
    public bool IsVip { get; private set ; }
    //性别
    public string Sex { get; private set ; }
    //职位
    public PositionBase Position { get; private set ; }
    //加入联盟时间
    public System.DateTime JoinTime { get; private set ; }
    //捐献  
    public int ContributeDay { get; private set ; }
    //每周
    public int ContributeWeeky { get; private set ; }
    //排名
    public int Rank { get; private set ; }

    public UnionApplyType ApplyType { get; private set; }
    /// <summary>
    /// SetData never writes this flag, so it keeps whatever a caller set across data refreshes.
    /// </summary>
    public bool IsNeedApprove { get;  set; }
    public bool IsOnline { get; private set; }
    public int LastTime { get; private set; }

    public UnionMemberData()
    {
    }

    public UnionMemberData(UnionMemberType type)
    {
        Position = SetPosition(type);
    }

    public void SetData(LitJson.JsonData json)
    {
        Uid =  JsonUtils.GetInt(json, "uid", 0);
        Name = JsonUtils.GetString(json, "name", string.Empty);
        Position = SetPosition((UnionMemberType)JsonUtils.GetInt(json, "position", 0));
        Star = JsonUtils.GetInt(json, "star", 0);
        // Only the exact value 1 counts as true; 0, 2 or a missing key all give false.
        IsVip = JsonUtils.GetInt(json, "vip", 0) == 1;
        HeadUrl =  JsonUtils.GetString(json, "fbpic", string.Empty);
        Head = JsonUtils.GetInt(json, "cur_pic", 0);
        ContributeDay = JsonUtils.GetInt(json, "today", 0);
        ContributeWeeky = JsonUtils.GetInt(json, "week", 0);
        // The join time arrives as a string stamp and is converted by UnionManager's utility, so
        // that manager instance must exist before SetData is called.
        JoinTime = UnionManager.Instance.UUtils.StampToDateTime( JsonUtils.GetString(json, "joinTime", string.Empty));
        Rank = JsonUtils.GetInt(json, "rank", 0);
        Sex = JsonUtils.GetString(json, "sex", string.Empty);
        ApplyType = (UnionApplyType)JsonUtils.GetInt(json, "type", 0);
        IsOnline = JsonUtils.GetInt(json, "online", 0) == 1;
        // Stores the local stamp minus the server's lasttime, for example 1000 minus 400 gives
        // 600; a missing lasttime becomes 0, so LastTime then equals the whole local stamp.
        LastTime = (int)(NewDays.LocalTimeStamp - JsonUtils.GetLong(json, "lasttime", 0));
    }


    private PositionBase SetPosition(UnionMemberType type)
    {
        return PositionProxy.Instance.SetPosition(type);
    }

    public void SetApplyType(UnionApplyType type)
    {
        ApplyType = type;
    } 
        

    public bool IsCanApprove()
    {
        return Position.IsCanApprove;
    }

    public bool IsCanModify()
    {
        return Position.IsCanModify;
    }

    public bool IsCanQuitUnion()
    {
        return Position.IsCanQuit;
    }

    public bool IsRecruitUnoin()
    {
        return Position.IsRecruit;
    }

    public bool IsApplyType(UnionApplyType type)
    {
        return type == ApplyType;
    }

    public void SetMemberType(UnionMemberType type)
    {
        Position = SetPosition(type);
    }

    public UnionMemberType GetMemberType()
    {
        // This is the only position accessor that tolerates a null Position, and it reports such a
        // member as an ordinary Member.
        return Position == null ? UnionMemberType.Member : Position.Type;
    }

    public string PositionName()
    {
        return Position.Name;
    }

    public int SpriteIndex()
    {
        return Position.Sprite;
    }
   
    public void SetContributeDay(int day)
    {
        ContributeDay = day;
    } 

    /// <summary>
    /// Builds a single space-separated line of "Key:value" pairs; it reads Position.Type directly,
    /// so Position must already be set.
    /// </summary>
    public string ToDataString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("Uid:" + Uid).Append(" ");
        sb.Append("Name:" + Name).Append(" ");
        sb.Append("ContributeDay:" + ContributeDay).Append(" ");
        sb.Append("ContributeWeeky:" + ContributeWeeky).Append(" ");
        sb.Append("Star:" + Star).Append(" ");
        sb.Append("MemberType:" + Position.Type).Append(" ");
        sb.Append("vip:" + IsVip).Append(" ");
        sb.Append("HeadUrl:" + HeadUrl).Append(" ");
        sb.Append("JoinTime:" + JoinTime).Append(" ");
        sb.Append("Rank:" + Rank).Append(" ");
        return sb.ToString();
    }
}
