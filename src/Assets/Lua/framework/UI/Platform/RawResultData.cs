using System.Text;
using LitJson;
using UnityEngine;
using XLua;

/// <summary>
/// Holds the fields parsed from a platform's JSON result string.
/// </summary>
public class RawResultData
{
    public string to { get; private set; }
    public string callId { get; private set; }
    public string request { get; private set; }
    public bool posted { get; private set; }

    /// <summary>
    /// For a null or empty input nothing is parsed: the strings stay null and posted stays false.
    /// Missing keys fall back to an empty string or false.
    /// </summary>
    public RawResultData(string result)
    {
        // 数据为空
        if (string.IsNullOrEmpty(result))
            return;

        JsonData jsonResults = JsonMapper.ToObject(result);

        to = JsonUtils.GetString(jsonResults, "to", string.Empty);
        request = JsonUtils.GetString(jsonResults, "request", string.Empty);
        // The JSON key is callback_id, not callId.
        callId = JsonUtils.GetString(jsonResults, "callback_id", string.Empty);

        posted = JsonUtils.GetBool(jsonResults, "posted", false);
    }

    /// <summary>
    /// Treats null and empty the same, so a result built from empty input has no recipient.
    /// </summary>
    public bool HaveTo()
    {
        if (string.IsNullOrEmpty(to))
        {
            return false;
        }
        return true;
    }
}
