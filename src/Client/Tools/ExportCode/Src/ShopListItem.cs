/*
 * Holds one shop entry read from JSON: id, type, price string, discounts, reward and sale flags.
 * Missing keys fall back to defaults; for example both discounts default to 1 and adPrice defaults
 * to 0. The convenience properties all read the first reward entry.
 */
using LitJson;
using UnityEngine;

public class ShopListItem
{
    public ShopType buyType;
    public RewardData reward = new RewardData();
    public string pid;
    public string price;//价格
    public float dis;//折扣
    public float quickDis;//快购折扣
    public saleType sale;
    public int addDiamond;
    public double adjustAmount;
    private bool _IsOnlyOneTime;

    public ShopListItem()
    {
    }

    public ShopListItem(JsonData json)
    {
        pid = JsonUtils.GetString(json, "pid", string.Empty);
        buyType = (ShopType)JsonUtils.GetInt(json, "buyType", 0);
        price = JsonUtils.GetString(json, "price", string.Empty);
        dis = JsonUtils.GetFloat(json, "dis", 1);
        quickDis = JsonUtils.GetFloat(json, "quickDis", 1);
        adjustAmount = JsonUtils.GetDouble(json, "adPrice", 0);
        addDiamond = JsonUtils.GetInt(json, "addDiamond", 0);
        reward = new RewardData(JsonUtils.GetJson(json, "buyItem"));
        sale = (saleType)JsonUtils.GetInt(json, "flag", 0);
        // An ext value of exactly 1 marks a one-time item; TradeController.PlayEffect deletes such
        // items after a successful trade.
        IsOnlyOneTime = JsonUtils.GetInt(json, "ext", 0) == 1;
    }

    public RewardDetailData RewardDetail
    {
        get { return reward.GetRewardByIndex(0); }
    }

    public string PropName
    {
        get { return RewardDetail.propertyKey; }
    }

    public int BuyNum
    {
        // The reward count is truncated to an int.
        get { return (int)RewardDetail.Num; }
    }
    
    public bool IsOnlyOneTime
    {
        get { return _IsOnlyOneTime; }
        private set { _IsOnlyOneTime = value; }
    }
}
