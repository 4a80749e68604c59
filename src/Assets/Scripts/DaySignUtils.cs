/*
 * Tracks whether a once-a-day action has already been done. It stores today's local date,
 * formatted "yyyy-MM-dd", in UserPrefs under a caller-chosen key and compares later reads against
 * it.
 */
using System;


/// <summary>用于记录每天单次事件的通用类，以后每天一次的东西都可以放过来 </summary>
public class DaySignUtils:CSharpSingleton<DaySignUtils>
{
    /// <summary>判断是否为新的一天 </summary>
    public bool IsFreshDay(string key)
    {
        string LastDay = DateTime.Now.ToString("yyyy-MM-dd");
        string sign = UserPrefs.GetString(key, "");
        // A key that was never set, or was set on an earlier day, yields true until SetFinishDay
        // writes today's date.
        if (sign.Equals(LastDay))
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public void SetFinishDay(string key)
    {
        string LastDay = DateTime.Now.ToString("yyyy-MM-dd");
        UserPrefs.SetString(key, LastDay);
    }
}

public class DaySignKey
{
    public const string SendDungeonHelpToUnion = "SendDungeonHelpToUnion";
    public const string CanOpenCreateGroupPanel = "CanOpenCreateGroupPanel";
}
