/*
 * Holds one exchange entry read from JSON. Its owned amount and used count are public fields so
 * the owning activity can update them after an exchange or at a day change.
 */
using LitJson;

public class CarnivalExchangeData
{
    public int Id { get; private set; }

    public int ExchangeLimit { get; private set; }

    public int hasExchangeCount;

    public string PropertyKey { get; private set; }

    public int ownNum;

    public int ExtendNum { get; private set; }

    public RewardData RewardInfo { get; private set; }

    public bool Afford
    {
        get
        {
            // A zero owned amount or a zero cost both count as not affordable; otherwise, for
            // example, owning 5 against a cost of 3 is affordable.
            if (ownNum == 0 || ExtendNum == 0) return false;
            return ownNum >= ExtendNum;
        }
    }

    /// <summary>
    /// With a limit of 0 this is true whenever the count is zero or more.
    /// </summary>
    public bool IsArriveExchangeMax { get { return hasExchangeCount >= ExchangeLimit; } }

    public CarnivalExchangeData(JsonData json)
    {
        Id = JsonUtils.GetInt(json, "id", 0);
        ExchangeLimit = JsonUtils.GetInt(json, "limit", 0);
        hasExchangeCount = JsonUtils.GetInt(json, "hasExchange", 0);
        PropertyKey = JsonUtils.GetString(json, "type", string.Empty);
        ownNum = JsonUtils.GetInt(json, "num", 0);
        ExtendNum = JsonUtils.GetInt(json, "needNum", 0);
        RewardInfo = new RewardData(JsonUtils.GetJson(json, "reward"));
    }
}
