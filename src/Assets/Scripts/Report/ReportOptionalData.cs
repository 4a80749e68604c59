/*
 * Carries the optional fields of one report: the action and operation type given at construction,
 * plus prop, count and price data filled by one of the two SetProp overloads. Property keys are
 * mapped to numeric prop IDs by a fixed table, with 0 for any key it does not list.
 */
using System.Collections.Generic;
using Boat.Modules.Shop;

public class ReportOptionalData
{
    public string GiftDetail = string.Empty;

    public string PropId;

    public int IconId;

    public long PropNum;

    public float OriginalPrice;

    public float Price;

    public ReportModules modules;

    public ReportAction Action;

    public ReportOperationType OperateType;

    public ReportOptionalData(ReportAction action, ReportOperationType operateType, ReportModules modules)
    {
        Action = action;
        OperateType = operateType;
        this.modules = modules;
    }

    /// <summary>
    /// Reports one prop ID and the purchase count; prices stay at 0.
    /// </summary>
    public void SetProp(ShopListItem item)
    {
        PropId = ParsePropId(item.RewardDetail.propertyKey).ToString();
        PropNum = item.BuyNum;
    }

    /// <summary>
    /// Unknown or null keys return 0, so a new reward type reports prop 0 until it is added here.
    /// </summary>
    private int ParsePropId(string protertyName)
    {
        switch(protertyName)
        {
            case "dungeongun":
                return 1;
            case "heart":
                return 3;
            case "summon":
                return 4;
            case "speaker":
                return 5;
            case "tongjiling":
                return 6;
            case "tili":
                return 7;
            case "vip":
                return 10;
            case "money":
                return 12;
            case "diamond":
                return 13;
            case "miniShield":
                return 15;
            case "powPic":
                return 16;
            case "broken":
                return 17;
            case "magicBottle":
                return 18;
            case "snowBall":
                return 19;
            case "mercy":
                return 20;
            case "police":
                return 21;
            case "umbrella":
                return 22;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Reports both prices and all reward IDs joined by commas, such as "13,12" for diamond and
    /// money rewards; PropNum is not set and stays 0.
    /// </summary>
    public void SetProp(GiftBagData item)
    {
        OriginalPrice = item.fakePrice;
        Price = item.realPrice;
        var ids = new List<string>();
        // ShowReward calls back once per reward, and the IDs are collected in that order.
        item.reward.ShowReward((index, reward) =>
                {
                    ids.Add(ParsePropId(reward.propertyKey).ToString());
            });
        PropId = string.Join(",", ids.ToArray());
    }
}
