/*
 * Sends game events to the Adjust SDK. Init adds an Adjust component to the given GameObject,
 * configures it for production or sandbox according to GameSettings, and starts the SDK with a
 * matching config. Each public Track method passes a fixed key to TrackEvent, which looks up the
 * event token in the dictionary and sends it. Keys missing from the dictionary are dropped without
 * error. Revenue is attached only for positive amounts, in the currency last set through
 * SetCurrency, which defaults to USD.
 */
using UnityEngine;
using System.Collections.Generic;

public class BraroliaAdjustTracker : GameAdTrackerInterface
{
    private string _appToken = "YOUR_ADJUST_APP_TOKEN";
    private string _currency = "USD";

    /// <summary>
    /// Keys must match the strings passed by the Track methods exactly, including the "revenve"
    /// spelling used by TrackRevenue.
    /// </summary>
    private Dictionary<string, string> _trackEventDict = new Dictionary<string, string>{
        {"login", "LOGIN_EVENT_TOKEN"},
        {"lv", "LEVEL_EVENT_TOKEN"},
        {"guidestart", "GUIDE_START_EVENT_TOKEN"},
        {"guideend", "GUIDE_END_EVENT_TOKEN"},
        {"invite", "INVITE_EVENT_TOKEN"},
        {"request", "REQUEST_EVENT_TOKEN"},
        {"joingroup", "JOIN_GROUP_EVENT_TOKEN"},

        {"revenve", "REVENUE_EVENT_TOKEN"},
    };

    public void Init (GameObject go)
    {
        com.adjust.sdk.Adjust adjust = go.GetComponent<com.adjust.sdk.Adjust>();
        // If the component already exists, Init returns before configuring or starting anything,
        // so repeated calls start the SDK only once.
        if (null != adjust)
        {
            return;
        }
        adjust = go.AddComponent<com.adjust.sdk.Adjust>();
        // Starting manually means the SDK is started by the explicit start call below, using the
        // config built here.
        adjust.startManually = true;
        adjust.appToken = _appToken;
        adjust.environment = GameSettings.Instance.IsReleaseEnv
                                 ? com.adjust.sdk.AdjustEnvironment.Production
                                 : com.adjust.sdk.AdjustEnvironment.Sandbox;
        adjust.logLevel = GameSettings.Instance.IsReleaseEnv
                              ? com.adjust.sdk.AdjustLogLevel.Suppress
                              : com.adjust.sdk.AdjustLogLevel.Verbose;

        com.adjust.sdk.AdjustConfig adjustConfig = new com.adjust.sdk.AdjustConfig(
            adjust.appToken,
            adjust.environment,
            adjust.logLevel == com.adjust.sdk.AdjustLogLevel.Suppress
            );
        adjustConfig.setLogLevel(adjust.logLevel);
        adjustConfig.setSendInBackground(adjust.sendInBackground);
        adjustConfig.setEventBufferingEnabled(adjust.eventBuffering);
        adjustConfig.setLaunchDeferredDeeplink(adjust.launchDeferredDeeplink);

        com.adjust.sdk.Adjust.start(adjustConfig);
    }

    private void TrackEvent(string key, bool isRevenue = false, double amount = 0)
    {
        string tokenl;
        if (_trackEventDict.TryGetValue(key, out tokenl))
        {
            com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(tokenl);
            // A zero or negative amount still sends the event, just without revenue attached.
            if (isRevenue && amount > 0)
            {
                adjustEvent.setRevenue(amount, _currency);
            }
            com.adjust.sdk.Adjust.trackEvent(adjustEvent);
        }
    }

    public void TrackUserLogin()
    {
        TrackEvent("login");
    }

    public void TrackIslandUpgrade(int islandid)
    {
        TrackEvent("lv");
    }

    public void TrackRevenue(double amount)
    {
        TrackEvent("revenve", true, amount);
    }

    public void SetCurrency(string currency)
    {
        // Null or empty input keeps the previous currency.
        if (!string.IsNullOrEmpty(currency))
        {
            _currency = currency;
        }
    }

    public void TrackGuideStart()
    {
        TrackEvent("guidestart");
    }

    public void TrackGuideEnd()
    {
        TrackEvent("guideend");
    }

    public void TrackInvite()
    {
        TrackEvent("invite");
    }

    public void TrackSendHeart()
    {
        TrackEvent("request");
    }

    public void TrackJoinGroup()
    {
        TrackEvent("joingroup");
    }
}
