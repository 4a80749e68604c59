/*
 * Carries the fields of a position-change system message, filled by pareData from JSON keys that
 * are named differently from the fields: familyId goes to UnionId, memberId to MemberUid, position
 * to Apppoint and familyName to UnionName. A missing integer becomes 0, and a missing string
 * becomes empty.
 */
using System;
using LitJson;

public class UnionPositionSysMsg
{
    public int UnionId;
    public int MemberUid;
    public string Type;
    public string TypePosition;
    public string MemberName;
    public string Sign;
    public string Apppoint;
    public string UnionName;
    
    public void pareData(JsonData json)
    {
        UnionId = JsonUtils.GetInt(json, "familyId", 0);
        MemberUid = JsonUtils.GetInt(json, "memberId", 0);
        Type = JsonUtils.GetString(json, "type", string.Empty);
        TypePosition = JsonUtils.GetString(json, "typeposition", string.Empty);
        MemberName = JsonUtils.GetString(json, "name", string.Empty);
        Sign = JsonUtils.GetString(json, "sign", string.Empty);
        Apppoint = JsonUtils.GetString(json, "position", string.Empty);
        UnionName = JsonUtils.GetString(json, "familyName", string.Empty);
    }
}
