/*
 * Holds a dungeon failure's total and remaining HP, read from the JSON keys "hp" and "remain_hp"
 * or given directly; HasFailInfo tells whether a response carries a "fail" entry.
 */
using UnityEngine;
using XLua;
using LitJson;

[Hotfix]
public class DungeonFailInfo
{
    public int TotalHp;
    public int RemainHp;
    public DungeonFailInfo(JsonData json)
    {
        if( json == null ){ return ; }
        TotalHp = JsonUtils.GetInt(json, "hp", 0);
        RemainHp = JsonUtils.GetInt(json, "remain_hp", 0);
    }

    public DungeonFailInfo(int remainHp,int totalHp)
    {
        RemainHp = remainHp;
        TotalHp = totalHp;
    }
    
    public static bool HasFailInfo(JsonData json)
    {
        if( JsonUtils.GetJson(json, "fail") != null ){ return true; }
        return false;
    }
}
