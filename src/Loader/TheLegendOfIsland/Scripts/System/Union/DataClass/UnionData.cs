/*
 * Holds the player's own union state as a singleton: union info with its member list, the player's
 * own member record, and rank and task data. Three EventCenter listeners keep the member count and
 * the player's position in step. The constructor adds them, and ResetData removes and re-adds them
 * with fresh data objects. Server JSON comes in through InitLoginUnionData at login,
 * SetMyUnionDataByJson and SetMemberData for full details, and GetUnionMessage for applications
 * and history. Several members look up the entry whose uid is Global.userData.uid in MyData's
 * member list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using XLua;

[Hotfix]
public class UnionData : CSharpSingleton<UnionData>
{
    public UnionMemberData SelfData;
    public UnionInfoData MyData;
    public UnionRankData RankData;
    public UnionTaskData TaskData;

    private DataCDTime _unionCreateDisExpireCD;
    public DataCDTime UnionCreateDisExpireCD
    {
        get
        {
            return _unionCreateDisExpireCD;
        }

        set
        {
            _unionCreateDisExpireCD = value;
        }
    }

    /// <summary>
    /// Both get and set go through MyData, so after SetMyUnionInfoData or ResetData swaps MyData,
    /// this reads and writes the new object.
    /// </summary>
    public int UnionId
    {
        get
        {
            return MyData.UnionId;
        }
        set
        {
            MyData.SetUnionId(value);
        }
    }

    /// <summary>
    /// Read from the current player's own entry in MyData's member list, not from SelfData.
    /// </summary>
    public int ContributeDay
    {
        get
        {
            return MyData.GetMemberItemByUId(Global.userData.uid).ContributeDay;
        }
    }
    public bool IsHaveContri
    {
        get
        {
            return TaskData.IsHaveContri;
        }
    }
    public UnionData()
    {
        MyData = new UnionInfoData();
        RankData = new UnionRankData();
        TaskData = new UnionTaskData();
        SelfData = new UnionMemberData(UnionMemberType.Member);
        // Handlers are registered once here; ResetData removes them before adding them again, so
        // repeated resets don't stack duplicates.
        AddListener();
       
    }

    private void AddListener()
    {
        EventCenter.AddListener("PositionChangeSelf", OnMyPositionChange);
        EventCenter.AddListener("UnionMemberJoin", OnMemberCountChangeAdd);
        EventCenter.AddListener("UnionMemberExit", OnMemberCountChangeDel);
    }

    public bool IsMemberType(UnionMemberType type)
    {
        return SelfData.Position.Type == type;
    }

    public void SetMemberType(UnionMemberType type)
    {
        SelfData.SetMemberType(type);
    }

    public void SetMyUnionInfoData(UnionInfoData myData)
    {
        MyData = myData;
    }

    private void OnMemberCountChangeAdd(object obj)
    {
        MyData.MemberCountchange(true);
    }

    private void OnMemberCountChangeDel(object obj)
    {
        MyData.MemberCountchange(false);
    }

    private void OnMyPositionChange(object obj)
    {
        // The payload must be a boxed int holding a UnionMemberType value; any other payload type
        // throws on this cast.
        int ppType = (int)obj;

        SelfData.SetMemberType((UnionMemberType)ppType);
    }

    /// <summary>
    /// {"code":0,"msg":"OK!","data":{"familyId":17,"name":"...","icon":1,"joinOption":1,"star":0,"notice":"hello","position":1,"cdTime":1490071605584}}
    /// </summary>
    public void SetMyUnionDataByJson(JsonData json)
    {
        JsonData data = JsonUtils.GetJson(json, "data");
        if (data == null)
        {
            return;
        }

        MyData.InitDataInfo(data);

        // SelfData is replaced by the matching entry from the new member list. SetMemberData, by
        // contrast, only copies the type into the existing SelfData.
        SelfData = MyData.GetMemberItemByUId(Global.userData.uid);

    }

    public void SetMemberData(JsonData json)
    {
        JsonData[] jsonArray = JsonUtils.GetArray(json, "members");
        // A missing or empty "members" array leaves the existing member list and SelfData
        // untouched.
        if (jsonArray== null||jsonArray.Length==0)
            return;
        MyData.SetMemberData(jsonArray);

        SelfData.SetMemberType(MyData.GetMemberItemByUId(Global.userData.uid).GetMemberType());
    }

    public List<UnionMemberData> GetUnionMessage(JsonData json,bool isFirst=false)
    {
        List<UnionMemberData> UDDlist = new List<UnionMemberData>();
       
        JsonData data = JsonUtils.GetJson(json, "data");

        JsonData[] recArray = JsonUtils.ToArray(JsonUtils.GetJson(data, "list"));

        JsonData[] HisArray = JsonUtils.ToArray(JsonUtils.GetJson(data, "history"));

        if (isFirst==true)
        {
            // Only the first load sets the apply-message red dot, turning it on when at least one
            // pending application exists.
            CSharpSingleton<UnionManager>.Instance.RedController.AddRed(UnionRedType.ApplyMessage, recArray.Length > 0);

        }

        // The result lists pending entries from "list" first, marked as needing approval, then
        // "history" entries marked as not needing it.
        for (int i = 0; i < recArray.Length; i++)
        {
            JsonData udJson = recArray[i];
            UnionMemberData UDData = new UnionMemberData();
            UDData.SetData(udJson);
            UDData.IsNeedApprove = true;
            UDDlist.Add(UDData);
        }
        for (int i = 0; i < HisArray.Length; i++)
        {
            JsonData udJson = HisArray[i];
            UnionMemberData UDData = new UnionMemberData();
            UDData.SetData(udJson);
            UDData.IsNeedApprove = false;
            UDDlist.Add(UDData);
        }
        return UDDlist;
    }

    public bool IsUnionMemberByUId(int uid)
    {
        UnionMemberData data = MyData.GetMemberItemByUId(uid);
        // A member entry with Uid 0 counts as not found, so uid 0 is never reported as a member.
        return data.Uid == 0 ? false : true;
    }

    //{"code":0,"msg":"OK!","data":null,"time":1496711169896}
    //{"code":0,"msg":"OK!","data":{"uid":1,"familyId":15,"familyName":"15",
    //"icon":1,"diamond":14579,"hp":14650,"star":8,"position":4,"CDTime":1496265033087,"dailyNum":0}}

    public void InitLoginUnionData(JsonData json)
    {
        // Missing fields fall back to union id 0, an empty name, icon 0 and position 4, the value
        // UnionDefine.UnionMinMemberType holds.
        MyData.SetUnionId(JsonUtils.GetInt(json, "familyId", 0));
        MyData.SetName(JsonUtils.GetString(json, "familyName", string.Empty));
        MyData.SetFlag(JsonUtils.GetInt(json, "icon", 0));

        SelfData.SetMemberType((UnionMemberType)JsonUtils.GetInt(json, "position", 4));
    }

    public void ResetData()
    {
        // Listeners come off before the fields are replaced and go back on afterwards, so each
        // handler stays registered exactly once.
        RemoveListener();
        MyData = new UnionInfoData();
        RankData = new UnionRankData();
        TaskData = new UnionTaskData();
        SelfData = new UnionMemberData(UnionMemberType.Member);
        AddListener();
    }

    private void RemoveListener()
    {
        EventCenter.RemoveListener("PositionChangeSelf", OnMyPositionChange);
        EventCenter.RemoveListener("UnionMemberJoin", OnMemberCountChangeAdd);
        EventCenter.RemoveListener("UnionMemberExit", OnMemberCountChangeDel);
    }
}
