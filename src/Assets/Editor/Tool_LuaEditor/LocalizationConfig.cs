#region using

using System;
using System.Collections.Generic;
using UnityEngine;
using XLuaTest;

#endregion


/// <summary>
/// Class to access specific types of localization configs.
/// </summary>
public class LocalizationConfig
{
    static Dictionary<string, string> dictionary = new Dictionary<string, string>();
    static bool isInitialized = false;

    /// <summary>
    /// Get a string from the dictionary.
    /// </summary>
    public static string GetString(string key)
    {
        Initialize();
        string result;
        if (!dictionary.TryGetValue(key, out result) || string.IsNullOrEmpty(result))
        {
            Debug.LogError("The key \"" + key + "\"doesn't exist or is empty.");
            result = string.Empty;
        }
        return result;
    }

    /// <summary>
    /// Get a int value from the dictionary.
    /// </summary>
    public static int GetInt(string key)
    {
        return Convert.ToInt32(GetString(key));
    }

    /// <summary>
    /// Returns whether a key exists in the dictionary.
    /// </summary>
    public static bool ContainsKey(string key)
    {
        Initialize();
        return dictionary.ContainsKey(key);
    }

    /// <summary>
    /// Initialize this instance.
    /// </summary>
    public static void Initialize()
    {
        if (isInitialized) return;
        isInitialized = true;
        TextAsset asset = Resources.Load<TextAsset>("Localization/" + Language.CurrentLanguage + "/Config");
        if (asset != null)
        {
            TextParser.Parse(asset.text, ref dictionary);
        }
        else
        {
            Debug.LogError("Load config" + " asset failed.");
        }
        Resources.UnloadAsset(asset);
        asset = null;
    }
}
