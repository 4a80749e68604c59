// Stand-in for the Adjust SDK (attribution analytics): start and tracked events are accepted and nothing is recorded or sent.
using UnityEngine;

namespace com.adjust.sdk
{
    public enum AdjustEnvironment { Sandbox, Production }
    public enum AdjustLogLevel { Verbose = 1, Debug, Info, Warn, Error, Assert, Suppress }

    public class AdjustConfig
    {
        public AdjustConfig(string appToken, AdjustEnvironment environment, bool allowSuppressLogLevel) { }
        public void setLogLevel(AdjustLogLevel logLevel) { }
        public void setSendInBackground(bool sendInBackground) { }
        public void setEventBufferingEnabled(bool eventBufferingEnabled) { }
        public void setLaunchDeferredDeeplink(bool launchDeferredDeeplink) { }
    }

    public class AdjustEvent
    {
        public AdjustEvent(string eventToken) { }
        public void setRevenue(double amount, string currency) { }
    }

    public class Adjust : MonoBehaviour
    {
        /// <summary>
        /// These inspector fields are never read in this stub, while the SDK's own component starts
        /// itself from them in Awake when startManually is false.
        /// </summary>
        public bool startManually = true, eventBuffering, sendInBackground, launchDeferredDeeplink = true;
        public string appToken;
        public AdjustLogLevel logLevel = AdjustLogLevel.Info;
        public AdjustEnvironment environment = AdjustEnvironment.Sandbox;

        public static void start(AdjustConfig adjustConfig) { }
        public static void trackEvent(AdjustEvent adjustEvent) { }
    }
}
