/*
 * Shows a gift-bag purchase window for the GiftBagData passed to OnOpen. The window has a title
 * sprite, a real price, a fake price shown only when positive, a reward layout chosen by reward
 * count, and a countdown for bags that are not permanent. Child widgets are found by name once in
 * OnAwake. Opening records exposure reports by bag type and refreshes the activity's data. Buying
 * goes through TradeGoods for diamond prices and Pay otherwise, and while the window is enabled a
 * success event for its own product refreshes the activity and closes the window.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIGiftBag : UIWin
{
    private LocalizationSprite _titleSprite;
    private Text _countDownText;
    private Text _realPriceText;
    private Text _fakePriceText;
    private GameObject _priceDiamondGO;
    private GameObject _fakePriceGo;
    private GameObject _countDownGo;

    /// <summary>
    /// Reward layouts keyed by how many rewards they hold: OneReward is 1, TwoReward is 2 and
    /// ThreeReward is 3.
    /// </summary>
    private Dictionary<int, RewardSet> _rewardSetDict = new Dictionary<int, RewardSet>();

    private GiftBagData _data;

    protected override void OnAwake()
    {
        base.OnAwake();
        InitUI();
    }

    private void InitUI()
    {
        for (int i = 0, length = _transform.childCount; i < length; i++)
        {
            Transform child = _transform.GetChild(i);
            Transform tempTrans;
            switch (child.name)
            {
                case "Title":
                    _titleSprite = child.GetComponent<LocalizationSprite>();
                    break;
                case "LeftTime":
                    _countDownGo = child.gameObject;
                    _countDownText = child.Find("CountDown").GetComponent<Text>();
                    break;
                case "Close":
                    child.GetComponent<Button>().onClick.AddListener(() =>{ Close();});
                    break;
                case "Buy":
                    child.GetComponent<Button>().onClick.AddListener(OnBuy);
                    tempTrans = child.Find("RealPrice");
                    _realPriceText = tempTrans.GetComponent<Text>();
                    _priceDiamondGO = tempTrans.Find("Diamond").gameObject;
                    _fakePriceGo = child.Find("FakePrice").gameObject;
                    _fakePriceText = _fakePriceGo.GetComponent<Text>();
                    break;
                case "ThreeReward":
                    _rewardSetDict[3] = new RewardSet(child);
                    break;
                case "TwoReward":
                    _rewardSetDict[2] = new RewardSet(child);
                    break;
                case "OneReward":
                    _rewardSetDict[1] = new RewardSet(child);
                    break;
            }
        }
    }

    /// <summary>
    /// Pairs one reward layout's GameObject with the RewardPreviewItem of each direct child, in
    /// child order; a child without that component adds null.
    /// </summary>
    private class RewardSet
    {
        public GameObject parentGO;
        public List<RewardPreviewItem> rewardItemList = new List<RewardPreviewItem>();

        public RewardSet(Transform parentTrans)
        {
            parentGO = parentTrans.gameObject;
            for (int i = 0, length = parentTrans.childCount; i < length; i++)
            {
                rewardItemList.Add(parentTrans.GetChild(i).GetComponent<RewardPreviewItem>());
            }
        }
    }

    protected override void OnWinEnable()
    {
        base.OnWinEnable();
        // Both success events go to the same handler; adding the listeners on enable and removing
        // them on disable keeps the pair balanced.
        EventCenter.AddListener("PaySuccessBeforeShowReward", OnPaySuccess);
        EventCenter.AddListener("TradeSuccessBeforeShowReward", OnPaySuccess);
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        EventCenter.RemoveListener("PaySuccessBeforeShowReward", OnPaySuccess);
        EventCenter.RemoveListener("TradeSuccessBeforeShowReward", OnPaySuccess);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        if (openParams == null)
        {
            Debug.LogError("No openParams for open UIGiftBag");
            Close();
            return;
        }

        // The cast throws if openParams is not a GiftBagData.
        _data = (GiftBagData) openParams;
        SetContent();
        switch (_data.giftBagType)
        {
            // FirstPay also marks the first-pay model as opened. Both listed types report an
            // exposure and set the pay report operation to the same module path, while other types
            // report nothing.
            case GiftBagType.FirstPay:
                CSharpSingleton<FirstPayModel>.Instance.opened = true;
                ReportHelper.ReportAction(new ReportOptionalData(ReportAction.Exposure, ReportOperationType.Active, new ReportModules(ReportPrimaryModuleID.action,
                    ReportSecondaryModuleID.giftPackage, ReportTernaryModuleID.firstPay)));
                CSharpSingleton<PayReportCache>.Instance.SetOperation(new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.giftPackage, ReportTernaryModuleID.firstPay));
                break;
            case GiftBagType.Super:
                ReportHelper.ReportAction(new ReportOptionalData(ReportAction.Exposure, ReportOperationType.Active, new ReportModules(ReportPrimaryModuleID.action,
                    ReportSecondaryModuleID.giftPackage, ReportTernaryModuleID.buy_bigItem_diamond)));
                CSharpSingleton<PayReportCache>.Instance.SetOperation(new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.giftPackage,
                    ReportTernaryModuleID.buy_bigItem_diamond));
                break;
        }

        // Permanent bags hide the countdown and start no countdown coroutine.
        _countDownGo.SetActive(!_data.Permanent);
        if (!_data.Permanent)
        {
            StartCoroutine(SetCountDown());
        }
        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData(_data.activityID, false, false, false);
    }

    private void SetContent()
    {
        _titleSprite.SetSprite(GetTitleSpriteName());
        SetPrice();
        SetReward();
    }

    private IEnumerator SetCountDown()
    {
        WaitForSeconds waitTime = new WaitForSeconds(1);
        while (true)
        {
            var remainSecond = _data.LeftSecond;
            if (remainSecond <= 0)
            {
                // When time runs out, the expiry text is shown with an empty name argument and the
                // loop ends.
                _countDownText.text = string.Format(Language.GetText("Activity.Tips.HasOver"), string.Empty);
                yield break;
            }
            // Hours are not wrapped at 24: 3725 s shows "01:02:05", and 90061 s shows "25:01:01".
            _countDownText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", remainSecond / 3600, remainSecond % 3600 / 60, remainSecond % 60);
            yield return waitTime;
        }
    }

    private void SetPrice()
    {
        bool isDiamond = _data.IsBuyByDiamond();
        _priceDiamondGO.SetActive(isDiamond);
        // The fake price shows only when it is positive; the non-diamond branch leaves its text
        // unchanged.
        _fakePriceGo.SetActive(_data.fakePrice > 0);
        if (isDiamond)
        {
            _realPriceText.text = string.Format(Language.GetText("UI.Shop.diamondPrice"), _data.realPrice);
            _fakePriceText.text = string.Format(Language.GetText("UI.Shop.diamondPrice"), _data.fakePrice);
        }
        else
        {
            // Real-money prices use the shop item's price string as given.
            _realPriceText.text = PaymentData.GetItemByPid(_data.productID).price;
        }
    }

    private void SetReward()
    {
        int currentRewardCount = _data.reward.RewardCount;
        // Every layout is hidden except the one whose key equals the reward count, so a count of 0
        // or above 3 hides all of them and fills none.
        for (int i = 1, length = _rewardSetDict.Count; i <= length; i++)
        {
            _rewardSetDict[i].parentGO.SetActive(i == currentRewardCount);
        }
        if (_rewardSetDict.ContainsKey(currentRewardCount))
        {
            _data.reward.ShowForRewardPreviewItem(_rewardSetDict[currentRewardCount].rewardItemList);
        }
    }

    private string GetTitleSpriteName()
    {
        switch (_data.giftBagType)
        {
            case GiftBagType.FirstPay:
                return "firstPay";
            case GiftBagType.Super:
                return "SuperGiftBag";
        }
        return string.Empty;
    }

    private void OnBuy()
    {
        // && binds tighter than ||, so the bag counts as over either when it is timed and out of
        // time or when the manager no longer shows its activity, even if the bag is permanent.
        if (_data.Permanent == false && _data.LeftSecond <= 0 || MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow(_data.activityID) == false)
        {
            TopTip.Show(string.Format(Language.GetText("Activity.Tips.HasOver"), Language.GetText("ActivityName.Name." + _data.activityID)));
            return;
        }

        ShopListItem item = PaymentData.GetItemByPid(_data.productID);
        if (item == null)
        {
            Debug.LogError("No shop item for shopType : " + _data.shopType);
            return;
        }

        // Diamond prices go through an in-game trade and other prices through a payment, each
        // tagged with the report module that OnOpen set for Super and FirstPay respectively.
        if (_data.IsBuyByDiamond())
        {
            TradeController.TradeGoods(item, null, new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.giftPackage, 
                ReportTernaryModuleID.buy_bigItem_diamond));
        }
        else
        {
            PayController.Pay(item, new ReportModules(ReportPrimaryModuleID.action, ReportSecondaryModuleID.giftPackage, ReportTernaryModuleID.firstPay));
        }
    }

    /// <summary>
    /// Handles both success events while the window is enabled. The argument must be a
    /// ShopListItem, and events for other products are ignored. Only this bag's purchase refreshes
    /// its activity, with the last flag true unlike in OnOpen, and closes the window.
    /// </summary>
    private void OnPaySuccess(object args)
    {
        if (args == null)
        {
            return;
        }

        if (!((ShopListItem)args).pid.Equals(_data.productID))
        {
            return;
        }

        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData(_data.activityID, false, false, true);
        Close();
    }
}
