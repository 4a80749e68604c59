/*
 * Turns a destiny reward JSON object into a type, reward value and multiple. It also writes the
 * new money or energy total straight into the global user data. The constructor builds the lookup
 * map and parses once, and Parse can be called again to reuse the object for a later reward.
 */
using System.Collections.Generic;
using LitJson;
using XLua;

public class WheelDestinyData
{
    private Dictionary<string, WheelDestinyType> _typeMap;

    public WheelDestinyType type;

    public long rewardValue;

    public int multiple;

    public WheelDestinyData(JsonData json)
    {
        this._typeMap = new Dictionary<string, WheelDestinyType>
        {
            {
                "daCaiShen",
                WheelDestinyType.AddMoney
            },
            {
                "xiaoShuaiShen",
                WheelDestinyType.SubMoney
            },
            {
                "xiaoFuShen",
                WheelDestinyType.Tili
            }
        };
        this.Parse(json);
    }

    public void Parse(JsonData json)
    {
        // TryGetValue writes default(WheelDestinyType) when subRewardType is missing or not one of
        // the three keys, so an unknown key never keeps the previous type.
        this._typeMap.TryGetValue(JsonUtils.GetString(json, "subRewardType", string.Empty), out this.type);
        this.multiple = JsonUtils.GetInt(json, "multiple", 0);
        this.rewardValue = JsonUtils.GetLong(json, "rewardVal", 0L);
        // Only the total matching the reward type is written. Money is set for both add and
        // subtract, and any other type writes neither total.
        if (this.type == WheelDestinyType.AddMoney || this.type == WheelDestinyType.SubMoney)
        {
            Global.userData.Money.realValue = JsonUtils.GetLong(json, "money", 0L);
        }
        else if (this.type == WheelDestinyType.Tili)
        {
            Global.userData.Energy.realValue = JsonUtils.GetLong(json, "tili", 0L);
        }
    }
}
