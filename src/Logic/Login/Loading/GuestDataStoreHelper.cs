/*
 * Saves the last non-guest login's platform, nickname and star count in PlayerPrefs. The getters
 * read them back, defaulting to LoginType.None, an empty string and 0.
 */
using UnityEngine;

public static class GuestDataStoreHelper
{
    private const string PlatformKey = "GuestDataStore.platform";
    private const string NickKey = "GuestDataStore.nick";
    private const string StarKey = "GuestDataStore.star";

    public static void CheckAndSaveCurrentUserDataToLocal()
    {
        // A guest session returns early, so the last non-guest user's values stay stored.
        if (LoginPlatformManager.Instance.CurrentLoginPlatform.IsGuest())
        {
            return;
        }
        PlayerPrefs.SetInt(PlatformKey, Global.loginType);
        PlayerPrefs.SetString(NickKey, Global.userData.nick);
        PlayerPrefs.SetInt(StarKey, Global.userData.stars);
    }

    public static int GetSavedPlatform()
    {
        return PlayerPrefs.GetInt(PlatformKey, LoginType.None);
    }

    public static string GetSavedUserNick()
    {
        return PlayerPrefs.GetString(NickKey, string.Empty);
    }

    public static int GetSavedUserStar()
    {
        return PlayerPrefs.GetInt(StarKey, 0);
    }
}
