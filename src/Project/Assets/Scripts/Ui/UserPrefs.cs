/*
 * Stores PlayerPrefs values per user by prefixing each key with the current user's uid and an
 * underscore, so uid 42 with key "sound" is stored as "42_sound".
 */
using UnityEngine;

public static class UserPrefs
{
    private static string UserKey(string key)
    {
        // The uid is read on every call, so after a change of user every method reads and writes
        // the new user's values.
        return Global.userData.uid + "_" + key;
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(UserKey(key));
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(UserKey(key));
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(UserKey(key), defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(UserKey(key), value);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(UserKey(key), defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(UserKey(key), value);
    }
}
