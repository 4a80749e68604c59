/*
 * Static helpers shared across the client: platform checks and paths, store and page links, report
 * posting, text formatting for money, numbers, nicknames, versions and time spans, epoch-second
 * conversion, hex colour parsing, MD5 hashing, a repeating-key XOR plus Base64 transform for chat
 * text, and greying of UI images. Most members stand alone. The countdown formatters build on
 * SecondToHMS and GetLeftTimeStringRoughly, and the grey helpers share one lazily loaded material.
 * Chat encode and decode run the same XOR step in opposite order around Base64.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Utils
{
    /// <summary>
    /// Unix epoch in UTC; the timestamp helpers count seconds from it.
    /// </summary>
    private static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    private static Material s_greyMaterial;

    public static bool IsEditor
    {
        get { return Application.isEditor; }
    }

    public static bool IsAndroid()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    public static bool IsIPhone()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static string GetPlatform(RuntimePlatform platform)
    {
        switch (platform)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
            default:
                // Any platform other than Android and iPhone, desktop builds included, reports as
                // Editor.
                return "Editor";
        }
    }

    public static string GetPlatformFolder()
    {
        // Every platform except iPhone, the editor included, uses the Android folder.
        return IsIPhone() ? "iOS" : "Android";
    }

    public static string GetStreamingAssetsPath()
    {
        return Application.streamingAssetsPath;
    }

    public static string GetStreamingAssetsURL()
    {
        return IsAndroid() ? Application.streamingAssetsPath : "file://" + Application.streamingAssetsPath;
    }

    public static Vector2 GetResolution()
    {
        return new Vector2(Screen.width, Screen.height);
    }

    public static bool IsAppInstalled(string appName)
    {
        if (IsAndroid())
        {
            return AndroidNative.IsAppInstalled(appName);
        }
        if (IsIPhone())
        {
            return IOSNative.IsAppInstalled(appName);
        }
        // Other platforms, the editor included, report the app as not installed.
        return false;
    }

    public static void QuitGame()
    {
        Application.Quit();
    }

    public static void ToAppStore()
    {
        Application.OpenURL(Global.UpdateUrl);
    }

    public static void ToFansPage()
    {
        Application.OpenURL(Global.FeedUrl);
    }

    public static void ToThumbUp()
    {
        Application.OpenURL(Global.CommentUrl);
    }

    public static void CheckInternet()
    {
        NetUtils.BadNetwork();
    }

    public static void CheckDirectory(string path)
    {
        // Takes the directory part of a file path, so "a/b/c.txt" creates "a/b"; a bare file name
        // has no directory part, and nothing is created.
        string directory = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
    }

    public static void Report(WWWForm form, HTTPCallback callback = null)
    {
        HTTP.Submit("report/info/", form, callback);
    }

    public static void ReportLogin(WWWForm form)
    {
        // Posts to the same endpoint as Report, with no callback.
        HTTP.SubmitWithoutStop("report/info/", form, null);
    }

    public static void LogErrorSocket(string message)
    {
        Debug.LogError("[Socket] " + message);
    }

    public static string ConvertNullString(string str)
    {
        return str ?? string.Empty;
    }

    public static T EnsureObject<T>(object obj)
    {
        // Returns default(T), null or zero, instead of throwing when obj is not a T, null
        // included.
        return obj is T ? (T)obj : default(T);
    }

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        // Reads args as key, value pairs: ("a", 1, "b") yields only a→1, because a trailing key
        // without a value is ignored; a repeated key keeps its later value.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MergeDictionary<TKey, TValue>(Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> source, bool overwrite)
    {
        if (source == null)
        {
            return;
        }
        foreach (KeyValuePair<TKey, TValue> pair in source)
        {
            // Without overwrite, keys already in target keep their values; a null source changes
            // nothing.
            if (overwrite || !target.ContainsKey(pair.Key))
            {
                target[pair.Key] = pair.Value;
            }
        }
    }

    public static void IteratorHandle(int count, Action<int> handle)
    {
        // Calls handle with 0 through count-1; a zero or negative count makes no calls.
        for (int i = 0; i < count; i++)
        {
            handle(i);
        }
    }

    public static string Format(string format, params object[] args)
    {
        if (string.IsNullOrEmpty(format))
        {
            return string.Empty;
        }
        for (int i = 0; i < args.Length; i++)
        {
            // Replaces "{0}", "{1}" and so on literally instead of calling string.Format, so stray
            // braces need no escaping and "{0:N0}" is left as written; null arguments become empty
            // text.
            format = format.Replace("{" + i + "}", args[i] == null ? string.Empty : args[i].ToString());
        }
        return format;
    }

    public static string FormatNum(long num)
    {
        // Invariant culture always groups with commas: 1234567 gives "1,234,567".
        return num.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string FormatMoneyString(this string money, StringBuilder builder = null)
    {
        // A builder passed in is cleared and reused, so no new builder is allocated per call.
        builder = builder ?? new StringBuilder();
        builder.Length = 0;
        // A leading minus sign is skipped when commas are placed.
        int start = money.StartsWith("-") ? 1 : 0;
        for (int i = 0; i < money.Length; i++)
        {
            // A comma goes before each digit whose distance from the end is a multiple of three:
            // "1234567" gives "1,234,567", and "-123456" gives "-123,456" because position 1 is
            // the start.
            if (i > start && (money.Length - i) % 3 == 0)
            {
                builder.Append(',');
            }
            builder.Append(money[i]);
        }
        return builder.ToString();
    }

    public static string ShortenMoney(long money, bool keepDecimal = true)
    {
        string[] units = { string.Empty, "K", "M", "B", "T" };
        double value = money;
        int unit = 0;
        // Divides by 1000 at most four times and stops at T: 1,234,567 becomes 1.234567 with unit
        // M.
        while (Math.Abs(value) >= 1000 && unit < units.Length - 1)
        {
            value /= 1000;
            unit++;
        }
        if (unit == 0)
        {
            // Below 1000 the plain integer is returned, with no unit and no rounding.
            return money.ToString();
        }
        // Truncates to one decimal with Floor: 1,299,999 shows 1.2M; for negatives Floor moves
        // away from zero, so -1.25 becomes -1.3.
        value = Math.Floor(value * 10) / 10;
        // The "0.#" format drops a zero decimal, so 2.0 shows as "2M"; without keepDecimal the
        // cast truncates 1.2 to 1.
        return (keepDecimal ? value.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) : ((long)value).ToString()) + units[unit];
    }

    public static string ShortenNick(this string nick, int length = 6)
    {
        // Null gives an empty string, and a nick at or under the length passes unchanged; a longer
        // one keeps its first length characters plus "..", so "Adventurer" with 6 gives
        // "Advent..".
        if (string.IsNullOrEmpty(nick) || nick.Length <= length)
        {
            return nick ?? string.Empty;
        }
        return nick.Substring(0, length) + "..";
    }

    public static string TrimFullVersionToShortVersion(string fullVersion)
    {
        string[] parts = fullVersion.Split('.');
        return parts.Length > 3 ? string.Join(".", parts, 0, 3) : fullVersion;
    }

    public static int GetVersionCode(string version)
    {
        if (string.IsNullOrEmpty(version))
        {
            return 0;
        }
        string[] parts = version.Split('.');
        int code = 0;
        // Packs the first three parts two decimal digits each: "1.2.3" gives 10203 and "2.10"
        // gives 21000; non-numeric parts count as 0, and a part of 100 or more spills into the
        // next slot.
        for (int i = 0; i < 3; i++)
        {
            int part = 0;
            if (i < parts.Length)
            {
                int.TryParse(parts[i], out part);
            }
            code = code * 100 + part;
        }
        return code;
    }

    public static string AddVersionFlag(string version)
    {
        return "V" + version;
    }

    public static string GetDate(string format)
    {
        // Uses local time, formatted with the current culture.
        return DateTime.Now.ToString(format);
    }

    public static int ConvertUTCDateTimeInt(DateTime time)
    {
        // Converts to UTC first, treating a Local or Unspecified kind as local time; the cast to
        // int drops fractional seconds.
        return (int)(time.ToUniversalTime() - s_epoch).TotalSeconds;
    }

    private static DateTime ToLocalTime(long timestamp)
    {
        // Converts epoch seconds to the device's local time zone.
        return s_epoch.AddSeconds(timestamp).ToLocalTime();
    }

    public static string FormatHHMMData(long timestamp)
    {
        return ToLocalTime(timestamp).ToString("HH:mm");
    }

    public static string FormatMMDDHHMMDate(long timestamp)
    {
        return ToLocalTime(timestamp).ToString("MM-dd HH:mm");
    }

    public static string SecondToHMS(long seconds)
    {
        seconds = Math.Max(0, seconds);
        // The hour field is not wrapped at a day; minutes are seconds / 60 % 60, and negative
        // input is clamped to 00:00:00.
        return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / NewDays.SecondPerHour, seconds / 60 % 60, seconds % 60);
    }

    public static string GetCountdownString(long seconds)
    {
        seconds = Math.Max(0, seconds);
        if (seconds >= NewDays.SecondPerHour)
        {
            return SecondToHMS(seconds);
        }
        // Under the hour threshold only minutes and seconds are shown: 125 gives "02:05".
        return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
    }

    public static string GetCountDownLongString(long seconds)
    {
        seconds = Math.Max(0, seconds);
        if (seconds >= NewDays.SecondPerDay)
        {
            // Whole days go in front and the remainder is shown in HMS form, so the hour field
            // stays below a day.
            return string.Format("{0}d {1}", seconds / NewDays.SecondPerDay, SecondToHMS(seconds % NewDays.SecondPerDay));
        }
        return SecondToHMS(seconds);
    }

    public static string GetLeftTimeStringRoughly(long seconds)
    {
        seconds = Math.Max(0, seconds);
        // Picks the largest unit that fits and truncates: 150 gives "2m" and 59 gives "59s";
        // negative input shows "0s".
        if (seconds >= NewDays.SecondPerDay)
        {
            return seconds / NewDays.SecondPerDay + "d";
        }
        if (seconds >= NewDays.SecondPerHour)
        {
            return seconds / NewDays.SecondPerHour + "h";
        }
        if (seconds >= 60)
        {
            return seconds / 60 + "m";
        }
        return seconds + "s";
    }

    public static string GetLast24Hour(int seconds)
    {
        // Caps the input at one day, so any longer span shows as "1d".
        return GetLeftTimeStringRoughly(Math.Min(seconds, NewDays.SecondPerDay));
    }

    public static string GetTimeStringBeforeNow(long seconds)
    {
        return GetLeftTimeStringRoughly(seconds);
    }

    public static string GetMillisecondString(int milliseconds)
    {
        // Splits into seconds and three-digit milliseconds: 1234 gives "1.234s" and 5 gives
        // "0.005s".
        return string.Format("{0}.{1:D3}s", milliseconds / 1000, milliseconds % 1000);
    }

    public static string GetBitValue(char[] bits, int index)
    {
        // Index counts from the right end: for bits {'1','0','0'}, index 0 returns "0" and index 2
        // returns "1"; an index past the end reads as "0".
        return index < bits.Length ? bits[bits.Length - index - 1].ToString() : "0";
    }

    public static Color GetColorByHex(string hex)
    {
        // Accepts RRGGBB or RRGGBBAA, with or without a leading '#'; alpha defaults to 255, so
        // "#FF8000" gives (255, 128, 0, 255).
        hex = hex.TrimStart('#');
        byte r = Convert.ToByte(hex.Substring(0, 2), 16);
        byte g = Convert.ToByte(hex.Substring(2, 2), 16);
        byte b = Convert.ToByte(hex.Substring(4, 2), 16);
        byte a = hex.Length >= 8 ? Convert.ToByte(hex.Substring(6, 2), 16) : (byte)255;
        return new Color32(r, g, b, a);
    }

    public static string StringToMD5(string str)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
            StringBuilder builder = new StringBuilder();
            foreach (byte b in hash)
            {
                // "x2" writes each byte as two lowercase hex digits, giving a 32-character string.
                builder.Append(b.ToString("x2"));
            }
            return builder.ToString();
        }
    }

    public static string GetMD5RoomId(string roomId)
    {
        return StringToMD5(roomId);
    }

    /// <summary>
    /// XORs each byte with the key bytes repeated in a cycle; applying it twice restores the input,
    /// which lets encode and decode share it.
    /// </summary>
    private static byte[] XorWithKey(byte[] data)
    {
        byte[] key = Encoding.UTF8.GetBytes(Config.XOR_KEY_FOR_IM);
        byte[] result = new byte[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            result[i] = (byte)(data[i] ^ key[i % key.Length]);
        }
        return result;
    }

    public static string EncodeChatData(string data)
    {
        // UTF-8 bytes, then XOR, then Base64; DecodeChatData runs these steps in reverse order.
        return Convert.ToBase64String(XorWithKey(Encoding.UTF8.GetBytes(data)));
    }

    public static string DecodeChatData(string data)
    {
        // Convert throws FormatException when data is not valid Base64.
        return Encoding.UTF8.GetString(XorWithKey(Convert.FromBase64String(data)));
    }

    public static string FilterText(string text)
    {
        return text;
    }

    public static bool IsCurrentAlphabeticLanguage()
    {
        string language = Language.CurrentLanguage;
        // Any current language other than the five listed counts as alphabetic.
        return language != SupportedLanguages.Chinese && language != SupportedLanguages.ChineseTraditional && language != SupportedLanguages.Japanese && language != SupportedLanguages.Korean && language != SupportedLanguages.KoreanEA;
    }

    public static string GetTransformPath(Transform trans)
    {
        string path = trans.name;
        // Walks up to the root, prefixing each parent's name, which gives a path such as
        // "Canvas/Panel/Button".
        while (trans.parent != null)
        {
            trans = trans.parent;
            path = trans.name + "/" + path;
        }
        return path;
    }

    public static Material GetSharedMaterial(this Renderer renderer)
    {
        // Returns the shared material, not a per-renderer copy, so changes to it affect every
        // renderer that uses it.
        return renderer.sharedMaterial;
    }

    private static Material GreyMaterial
    {
        get
        {
            // Loaded once from Resources and cached; if the asset is missing the cache stays null
            // and every later access tries the load again.
            if (s_greyMaterial == null)
            {
                s_greyMaterial = Resources.Load<Material>("Materials/UIGrey");
            }
            return s_greyMaterial;
        }
    }

    public static void SetImageGreyStatus(Image image, bool normal)
    {
        // A null material makes the Image use its default UI material again.
        image.material = normal ? null : GreyMaterial;
    }

    public static void SetImageGreyStatus(GameObject go, bool normal)
    {
        SetImageGreyStatus(go.GetComponent<Image>(), normal);
    }

    public static void SetGreyStatusRecursively(this GameObject go, bool normal)
    {
        // Includes inactive children and the object itself.
        foreach (Image image in go.GetComponentsInChildren<Image>(true))
        {
            SetImageGreyStatus(image, normal);
        }
    }

    public static void SetButtonLocked(Button button, bool locked, bool recursively = false)
    {
        // Locking disables clicks and greys the button's image; recursive mode also greys every
        // child Image, such as an icon inside the button.
        button.interactable = !locked;
        if (recursively)
        {
            SetGreyStatusRecursively(button.gameObject, !locked);
        }
        else
        {
            SetImageGreyStatus(button.gameObject, !locked);
        }
    }
}
