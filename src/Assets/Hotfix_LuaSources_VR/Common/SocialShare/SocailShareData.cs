using LitJson;

/// <summary>
/// Share settings for one type, read from one config JSON object with a default for each missing
/// key; a null object leaves every field at its type default.
/// </summary>
public class SocailShareData
{
    public string id;
    public int showLimit;
    public int olTimeRewardNum;
    public int multiple;
    public int moneyLimit;

    public SocailShareData(JsonData json)
    {
        if (json == null)
            return;
        id = JsonUtils.GetString(json, "id", string.Empty);
        showLimit = JsonUtils.GetInt(json, "showLimit", 0);
        // Read from the JSON key drawTime, not olTimeRewardNum, and defaults to 1.
        olTimeRewardNum = JsonUtils.GetInt(json, "drawTime", 1);
        multiple = JsonUtils.GetInt(json, "multiple", 1);
        moneyLimit = JsonUtils.GetInt(json, "moneyLimit", 0);
    }
}
