/*
 * Throttles logins after repeated failures, keeping the failure count and the tick time of the
 * last failure in PlayerPrefs. A cooldown applies at the third failure and at every later multiple
 * of three, but never in the Editor. WaitForForbidden counts that cooldown down in a top tip, one
 * step per wait.
 */
using System;
using System.Collections;
using UnityEngine;

public class ForbidLogin
{
    /// <summary>
    /// -1 marks a value not yet read from PlayerPrefs; the properties load it on first access.
    /// </summary>
    long _lastLoginTicks = -1;
    int _loginFailTimes = -1;

	public static long FirstOverloadProtectTime = 10;
	public static long SecondOverloadProtectTime = 10;

	WaitForSeconds _forbidInterval = new WaitForSeconds(1.01f);

    public bool IsNeedToForbidLogin()
    {
        return !Application.isEditor && GetForbiddenDuration() > 0;
    }

    public long GetForbiddenDuration()
    {
        if (LoginFailTimes == 3)
        {
            // Ticks are 100 ns, so dividing by 10,000,000 gives whole seconds. A failure 4 s ago
            // against a 10 s limit leaves 6; a negative result means the cooldown has expired.
            return FirstOverloadProtectTime - (DateTime.Now.Ticks - LastLoginTicks) / 10000000L;
        }
        else if (LoginFailTimes > 3 && LoginFailTimes % 3 == 0)
        {
            return SecondOverloadProtectTime - (DateTime.Now.Ticks - LastLoginTicks) / 10000000L;
        }

        return 0;
    }

    public IEnumerator WaitForForbidden()
    {
        var duration = GetForbiddenDuration();
        if (duration > 0)
        {
            var top = TopTip.ShowForever(string.Format(Language.GetText("Login.forbidLogin"), duration));
            while (duration > 0)
            {
                top.UpdateMessage(string.Format(Language.GetText("Login.forbidLogin"), duration));
                yield return _forbidInterval;
                --duration;
            }

            top.Hide();
        }
    }

    public void NotifyLoginFail()
    {
        LastLoginTicks = DateTime.Now.Ticks;
        ++LoginFailTimes;
    }

    public int LoginFailTimes
    {
        get
        {
            if (_loginFailTimes == -1)
            {
                _loginFailTimes = PlayerPrefs.GetInt("LoginFailTimes");
            }

            return _loginFailTimes;
        }

        set
        {
            if (_loginFailTimes != value)
            {
                _loginFailTimes = value;
                PlayerPrefs.SetInt("LoginFailTimes", _loginFailTimes);
            }
        }
    }

    public long LastLoginTicks
    {
        get
        {
            if (_lastLoginTicks == -1)
            {
                // Stored as a string because PlayerPrefs has no long accessor.
                _lastLoginTicks = long.Parse(PlayerPrefs.GetString("LastLoginTicks", "0"));
            }

            return _lastLoginTicks;
        }

        set
        {
            if (_lastLoginTicks != value)
            {
                _lastLoginTicks = value;
                PlayerPrefs.SetString("LastLoginTicks", value.ToString());
            }
        }
    }
}
