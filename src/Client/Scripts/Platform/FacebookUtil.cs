/*
 * Runs a callback once the Facebook SDK is ready: at once if already initialized, else from
 * FB.Init's completion; a null callback is skipped.
 */
using Facebook.Unity;

public class FacebookUtil
{
    public delegate void SdkInitCallback();

    public static void InitSdk(SdkInitCallback callback)
    {
        if (FB.IsInitialized)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        FB.Init(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }
}
