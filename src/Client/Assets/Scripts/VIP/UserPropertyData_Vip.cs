/*
 * Tracks VIP time as a seconds countdown from when it was last set; a missing key reads as -1,
 * meaning not VIP. Status and LeftDays derive from it, and ResumeValue reloads VIP data and
 * notifies listeners instead of using the base Value path.
 */
using LitJson;
using System;
using UnityEngine;

public class UserPropertyData_Vip : UserPropertyData
{
    private long _leftSecond;
    private DateTime _backTime;

    public UserPropertyData_Vip(LitJson.JsonData json, string key)
    {
        propertyKey = key;
        SetupConfig();
        LeftSecond = JsonUtils.GetLong(json, propertyKey, -1);
    }

    public VIPStatus Status
    {
        get
        {
            // -1 is checked on the raw field because LeftSecond clamps negatives to 0 and never
            // returns it.
            if (_leftSecond == -1)
            {
                return VIPStatus.notVIP;
            }
            else if (LeftSecond == 0)
            {
                return VIPStatus.overdue;
            }
            else
            {
                return VIPStatus.vip;
            }
        }
    }
    public int LeftDays
    {
        get
        {
            if (Status != VIPStatus.vip)
            {
                return 0;
            }
            // Subtracts the time elapsed since game start from the remaining seconds and floors to
            // whole 86400-second days.
            return Mathf.FloorToInt((LeftSecond - (NewDays.LocalTimeStamp - NewDays.GameStartLocalTimeStamp)) / 86400L);
        }
    }
    public long LeftSecond
    {
        get
        {
            // Subtracts wall-clock seconds since the last set and clamps at 0, so 3600 set ten
            // minutes ago reads 3000.
            long tempSecond = (long)(_leftSecond - (DateTime.Now - _backTime).TotalSeconds);
            if (tempSecond < 0)
            {
                tempSecond = 0;
            }
            return tempSecond;
        }
        set
        {
            _backTime = DateTime.Now;
            _leftSecond = value;
        }
    }
    public override void ResumeValue()
    {
        VIPMgr.LoadData();
        MonoSingleton<MissionMgr>.Instance.RecordDailyMission("vip", 1);
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("vip");
        // Fires the key's event with no argument, unlike the Value setter, which passes the new
        // value.
        EventCenter.Invoke(_changeValueEventName);
    }
}
