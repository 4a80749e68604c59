/*
 * Turns server gift-bag json into GiftBagData records and keeps at most one per GiftBagType. Each
 * record is also registered as a payment item under the "other" group of PaymentData.
 * SetupGiftBagInfo must run for a type before OpenWin or GetGiftBagData; otherwise OpenWin does
 * nothing and GetGiftBagData returns null. OpenWin waits for the UIGiftBag window to open with the
 * stored record, then sends an automatic quick-trade report tagged by type. ClearDataAndStatus
 * empties the store on account switch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// 大礼包数据类，见到类型：GiftBagType
/// </summary>
public class GiftBagData
{
    /// <summary>
    /// 对应活动Id
    /// </summary>
    public string activityID;
    /// <summary>
    /// 大礼包类型
    /// </summary>
    public GiftBagType giftBagType;

    /// <summary>
    /// 商品购买类型
    /// </summary>
    public ShopType shopType;
    /// <summary>
    /// 实际购买价格
    /// </summary>
    public int realPrice;
    /// <summary>
    /// 原价
    /// </summary>
    public int fakePrice;
    /// <summary>
    /// 已购买商品获得的物品
    /// </summary>
    public RewardData reward;
    /// <summary>
    /// 商品购买的截止时间（GiftBagType.FirstPay类型不填）
    /// </summary>
    public long endTimestamp;
    /// <summary>
    /// pid
    /// </summary>
    public string productID;
    /// <summary>
    /// 本地数据，判断是否永久，主要是要防止，永久的大礼包关闭转盘
    /// </summary>
    public bool Permanent { get; private set; }

    /// <summary>
    /// 大礼包数据构造函数
    /// </summary>
    /// <param name="type">大类型</param>
    /// <param name="activityName">活动id</param>
    /// <param name="json">活动数据</param>
    public GiftBagData(GiftBagType type, string activityName, LitJson.JsonData json)
    {
        activityID = activityName;
        giftBagType = type;
        // Permanent is derived from the type alone, never from the json, so only FirstPay bags get
        // it.
        Permanent = type == GiftBagType.FirstPay;

        // Every field comes from the nested "product" object; missing keys fall back to 0 or an
        // empty string, so a missing price gives realPrice 0.
        LitJson.JsonData product = JsonUtils.GetJson(json, "product");
        shopType = (ShopType)JsonUtils.GetInt(product, "buyType", 0);
        realPrice = JsonUtils.GetInt(product, "price", 0);
        fakePrice = JsonUtils.GetInt(product, "originalPrice", 0);
        reward = new RewardData(JsonUtils.GetJson(product, "buyItem"));
        // "endTime" is an offset added to the local timestamp at parse time; with now 5000 and
        // endTime 600, endTimestamp is 5600, and LeftSecond starts at 600 and counts down.
        endTimestamp = NewDays.LocalTimeStamp + JsonUtils.GetInt(product, "endTime", 0);
        productID = JsonUtils.GetString(product, "pid", string.Empty);
    }

    /// <summary>
    /// 是否使用钻石购买
    /// </summary>
    /// <returns></returns>
    public bool IsBuyByDiamond()
    {
        return ShopType.SuperGiftBagDiamond == shopType;
    }

    /// <summary>
    /// 剩余秒数
    /// </summary>
    public int LeftSecond
    {
        get
        {
            // Clamped at 0 after expiry, so an expired bag reports 0 rather than a negative value.
            return Mathf.Max(0, (int)(endTimestamp - NewDays.LocalTimeStamp));
        }
    }
}

/// <summary>
/// 大礼包数据管理器
/// </summary>
public class GiftBagMgr : MonoSingleton<GiftBagMgr>
{
    private Dictionary<GiftBagType, GiftBagData> _giftBagDict = new Dictionary<GiftBagType, GiftBagData>();

    /// <summary>
    /// 切换账号的时候调用
    /// </summary>
    public override void ClearDataAndStatus()
    {
        base.ClearDataAndStatus();
        _giftBagDict.Clear();
    }

    /// <summary>
    /// 初始化大礼包数据
    /// </summary>
    /// <param name="type">大礼包数据类型</param>
    /// <param name="activityName">活动id</param>
    /// <param name="json">大礼包数据</param>
    public void SetupGiftBagInfo(GiftBagType type, string activityName, LitJson.JsonData json)
    {
        GiftBagData giftBagData = new GiftBagData(type, activityName, json);
        // A second call for the same type replaces the earlier record, and a payment item is added
        // again on every call.
        _giftBagDict[type] = giftBagData;

        ShopListItem paymentInfo = new ShopListItem();
        paymentInfo.pid = giftBagData.productID;
        paymentInfo.buyType = giftBagData.shopType;
        paymentInfo.reward = giftBagData.reward;
        // The price is handed over as the integer real price in text form, so 30 becomes "30".
        paymentInfo.price = giftBagData.realPrice.ToString();
        PaymentData.AddItem(paymentInfo, "other");
    }

    /// <summary>
    /// 打开指定类型的大礼包
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public IEnumerator OpenWin(GiftBagType type)
    {
        if (!_giftBagDict.ContainsKey(type))
        {
            yield break;
        }

        // The report is sent only after the window-opening coroutine has finished.
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIGiftBag, null, _giftBagDict[type]);

        Report(type);
    }
    private void Report(GiftBagType type)
    {
        if (!_giftBagDict.ContainsKey(type))
        {
            return;
        }

        // Types other than FirstPay and Super are reported with module none.
        ReportTernaryModuleID reportType = ReportTernaryModuleID.none;
        switch (type)
        {
            case GiftBagType.FirstPay:
                reportType = ReportTernaryModuleID.firstPay;
                break;
            case GiftBagType.Super:
                reportType = ReportTernaryModuleID.buy_bigItem_diamond;
                break;
        }

        ReportHelper.ReportAction(new ReportOptionalData(ReportAction.QuickTrade, ReportOperationType.Automatic, new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.giftPackage, reportType)));
    }

    /// <summary>
    /// 根据类型获取大礼包数据
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public GiftBagData GetGiftBagData(GiftBagType type)
    {
        // Returns null for a type that has not been set up since the last clear.
        if (!_giftBagDict.ContainsKey(type))
        {
            return null;
        }
        return _giftBagDict[type];
    }
}
