/*
 * Holds mini shield state read from a server JSON object. ParseData overwrites every field, using
 * 0 for any missing number key, copies the amount into the shared user data and rebuilds the
 * protected building list.
 */
using System.Collections.Generic;
using ElleVik.Attributes;
using ElleVik.Data;
using LitJson;
using UnityEngine;

public class MiniShieldData
{
    public int Amount;
    public int UsedAmountToday;
    public int TimeLimitDaily;
    public int InsetAmountLimit;
    public List<int> ProtectedBuildings = new List<int>();

    public void ParseData(JsonData json)
    {
        Amount = JsonUtils.GetInt(json, "miniShield", 0);
		// The count is kept in two places: in this object and in the global user data value.
		Global.userData.MiniShield.Value = Amount;
        UsedAmountToday = JsonUtils.GetInt(json, "mini_d_s", 0);
        TimeLimitDaily = JsonUtils.GetInt(json, "daily_max", 0);
        InsetAmountLimit = JsonUtils.GetInt(json, "max_protect", 0);
        ParseProtectedBuildings(JsonUtils.GetArray(json,"mini_p"));
    }

    private void ParseProtectedBuildings(JsonData[] list)
    {
        // Clearing first makes each parse a full replacement, not an append, so an empty "mini_p"
        // array leaves no buildings protected.
        ProtectedBuildings.Clear();
        for (int i = 0; i < list.Length; i++)
        {
            ProtectedBuildings.Add(JsonUtils.ToInt(list[i]));
        }
    }
}
