/*
 * Fills one entry's display fields from JSON; each read passes an empty string, zero or false as
 * its default instead of the field's current value.
 */
using LitJson;

public class StealData
{
    public string name;
    public int head;
    public string platformHeadUrl;
    public long money;
    public bool cashKing;

    public void Parse(JsonData json)
    {
        name = JsonUtils.GetString(json, "name", string.Empty);
        head = JsonUtils.GetInt(json, "cur_pic", 0);
        platformHeadUrl = JsonUtils.GetString(json, "fbpic", string.Empty);
        money = JsonUtils.GetLong(json, "money", 0L);
        cashKing = JsonUtils.GetBool(json, "king", false);
    }
}
