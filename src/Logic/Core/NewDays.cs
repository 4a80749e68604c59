/*
 * Tracks the time left until the next day boundary in the configured time zone by anchoring the
 * server's login time to the device clock. init must run first: it sets the zone, records the
 * start stamp (which derives timeStampRefresh from the server stamp) and starts a once-per-second
 * countdown of remainTime. UpdateRemainTime recomputes the value from the clock, and the day
 * helpers measure against the same boundary.
 */
using UnityEngine;
using System;
using System.Collections;

public class NewDays
{
    public const int SecondPerMinute = 60;
    public const int SecondPerHour = SecondPerMinute * 60;
    public const int SecondPerDay = SecondPerHour * 24;

    private static long timeStampRefresh = 0L;
    public static long remainTime;
    static int timeZone;
    static int days;

    public static void init()
    {
        remainTime = long.MaxValue;
        // Must be set before the start stamp, because TimeCanRefresh reads timeZone.
        timeZone = Config.TimeZone;
        
        GameStartLocalTimeStamp = LocalTimeStamp;
        CoroutineProxy.Start(CalculateTime());

        EventCenter.AddListener("NewDays", OnNewDays);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("NewDays", OnNewDays);
    }

    public static DateTime ConvertIntDateTime(long stamp)
    {
        DateTime dt = DateTime.MinValue;
        DateTime startTime = new DateTime(1970, 1, 1);
        stamp += Config.TimeZone * SecondPerHour;
        dt = startTime.AddSeconds(stamp);
        return dt;
    }

    public static long LocalTimeStamp
    {
        get
        {
            DateTime curTime = DateTime.Now;
            // 621355968000000000 is the tick count of 1970-01-01 UTC, and dividing by ten million
            // ticks per second gives Unix seconds.
            return (curTime.ToUniversalTime().Ticks - 621355968000000000) / 10000000;
        }
    }

    private static long _GameStartTimeStamp = 0;

    public static long GameStartLocalTimeStamp
    {
        get
        {
            return _GameStartTimeStamp;
        }

        set
        {
            // Only the first non-zero assignment takes effect; later ones leave both the start
            // stamp and the refresh point unchanged.
            if (_GameStartTimeStamp != 0)
                return;

            _GameStartTimeStamp = value;
            ServerTimeStamp = Global.userData.loginTimeStamp;
        }
    }

    public static long ServerTimeStamp
    {
        set
        {
            TimeCanRefresh(value);
        }
    }

    static void TimeCanRefresh(long serverStampNow)
    {
        // Adds the seconds left in the zone's day to the local clock. Example: with timeZone 8, a
        // server stamp whose shifted value mod 86400 is 82800 leaves 3600, so the refresh point
        // falls one hour after local now.
        timeStampRefresh = (SecondPerDay - (serverStampNow + timeZone * SecondPerHour) % SecondPerDay) + LocalTimeStamp;
    }

    public static long UpdateRemainTime(long stamp = 0)
    {
        if (GameStartLocalTimeStamp == 0)
            return long.MaxValue;

        if (stamp != 0)
            ServerTimeStamp = stamp;

        remainTime = timeStampRefresh - LocalTimeStamp;

        return remainTime;
    }

    static IEnumerator CalculateTime()
    {
        while (true)
        {
            remainTime--;
            yield return new WaitForSeconds(1);
        }
    }

    static void OnNewDays(object obj)
    {
        days++;
        timeStampRefresh += SecondPerDay * days;
    }

    public static int GetDaysBeforeNow(int secondBeforeNow)
    {
        // interval is the number of seconds already elapsed today. With 3600 seconds left it is
        // 82800, and a secondBeforeNow of 90000 then returns (90000-82800)/86400+1 = 1.
        var interval = SecondPerDay - (int)(timeStampRefresh - LocalTimeStamp);
        if (secondBeforeNow < interval)
        {
            return 0;
        }
        else
        {
            return ((secondBeforeNow - interval) / SecondPerDay) + 1;
        }
    }

    public static bool IsTodayForSecondBefore(int secondBeforeNow)
    {
        var interval = SecondPerDay - (int)(timeStampRefresh - LocalTimeStamp);
        return secondBeforeNow < interval;
    }

    public static bool IsTodayForTimestamp(long timestamp)
    {
        return IsTodayForSecondBefore((int)(LocalTimeStamp - timestamp));
    }
}
