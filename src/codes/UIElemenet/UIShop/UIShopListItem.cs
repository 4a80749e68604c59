/*
 * One row of the shop list. InitData stores the item, sets its icon, refreshes the tag, the count
 * labels and the owned-count line, then fills in the price. While the row is enabled it listens
 * for the two purchase-success events. A success whose pid matches this row either rebuilds the
 * parent UIShop, for one-time items, or refreshes the row in place. The buy button sends a click
 * report first. It then takes a cash-payment path or a diamond-trade path depending on buyType.
 */
using NetBase;
using UnityEngine;
using UnityEngine.UI;

public class UIShopListItem : MonoBehaviour
{
    /// <summary>
    /// Set only by InitData. The event and button handlers all read it, so InitData must run first.
    /// </summary>
    public ShopListItem Prop { get; private set; }

    [SerializeField] private ShopIconWrapper icon;
    [SerializeField] private UIShopListItemTag _tag;
    [SerializeField] private UIShopListItemNum numText;
    [SerializeField] private GameObject diamondIcon;
    [SerializeField] private Text propNum;
    [SerializeField] private Text price;

    /// <summary>
    /// Listeners are added here and removed in OnDisable as a pair, so a disabled row neither
    /// reacts to purchases nor stays registered.
    /// </summary>
    private void OnEnable()
    {
        EventCenter.AddListener("TradeGoodsSucc", OnPaySucc);
        EventCenter.AddListener("PaySucc", OnPaySucc);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener("TradeGoodsSucc", OnPaySucc);
        EventCenter.RemoveListener("PaySucc", OnPaySucc);
    }

    private void OnPaySucc(object obj)
    {
        // Both events carry the bought ShopListItem. Rows for other items return early.
        ShopListItem item = (ShopListItem)obj;
        if (item == null || item.pid != Prop.pid)
            return;

        if (item.IsOnlyOneTime)
        {
            // A one-time item cannot be bought again, so the whole shop panel is hidden and
            // reshown instead of refreshing this row.
            var uiShop = GetComponentInParent<UIShop>();
            if (uiShop != null) CoroutineProxy.Start(uiShop.HideAndShowPande());
        }
        else
        {
            Refresh();
        }
    }

    private void Refresh()
    {
        // The tag component is optional and null-checked, but numText is always initialised.
        if (_tag != null) _tag.Init(this);
        numText.Init(this);
        SetPropLeft();
    }

    private void SetPropLeft()
    {
        if (Prop == null || propNum == null)
            return;

        // -1 means "no owned count". Props missing from the switch keep -1, and their label is
        // hidden.
        int num1 = -1;

        switch (Prop.PropName)
        {
            case "vip":
                // VIP shows remaining days only when the status cast to int is 0. Any other status
                // yields -1.
                num1 = (int)Global.userData.Vip.Status == 0
                    ? Global.userData.Vip.LeftDays
                    : -1;
                break;
            case "heart":
                num1 = Global.userData.Heart.ValueInt;
                break;
            case "tongjiling":
                num1 = Global.userData.Wanted.ValueInt;
                break;
            case "speaker":
                num1 = Global.userData.Speaker.ValueInt;
                break;
            case "summon":
                num1 = Global.userData.Summon.ValueInt;
                break;
            case "dungeongun":
                num1 = Global.userData.Shell.ValueInt;
                break;
            case "miniShield":
                num1 = Global.userData.MiniShield.ValueInt;
                break;
            case "broken":
                num1 = Global.userData.Broken.ValueInt;
                break;
            case "snowBall":
                num1 = Global.userData.ShotBird.ValueInt;
                break;
            case "magicBottle":
                num1 = Global.userData.MagicStick.ValueInt;
                break;
            case "mercy":
                num1 = Global.userData.FunProp_Mercy.ValueInt;
                break;
            case "police":
                num1 = Global.userData.FunProp_Police.ValueInt;
                break;
            case "umbrella":
                num1 = Global.userData.FunProp_Protect.ValueInt;
                break;
        }

        // Example: heart with ValueInt 5 activates the label and formats FormatNum(5) into the
        // propLeft text. VIP items use the vipLeft text instead.
        propNum.gameObject.SetActive(num1 >= 0);
        var textLeft = Language.GetText(Prop.buyType == ShopType.VIP ? "UI.shop.vipLeft" : "UI.shop.propLeft");
        propNum.text = num1 < 0 ? string.Empty : string.Format(textLeft, Utils.FormatNum(num1));
    }

    public void OnBtnCLick()
    {
        ClickReport();
        // buyType values of 100 and above are paid through PayController with a quantity of 1.
        // Lower values are priced in diamonds, matching the diamond icon rule in SetBtn.
        if ((int)Prop.buyType >= 100)
        {
            CSharpSingleton<PayReportCache>.Instance.SetOperation(new ReportModules(ReportPrimaryModuleID.pay));
            PayController.Pay(Prop, new ReportModules(ReportPrimaryModuleID.pay), null, 1);
        }
        else
        {
            // UIShopTrade sets this flag when its own diamond check fails. A direct purchase from
            // a row clears it.
            UIShopTrade.NeedAutoShowShop = false;
            // A guest who does not have wanted access is sent to account binding instead of buying
            // tongjiling.
            if (Prop.PropName.Equals("tongjiling") && Global.isGuest && !Global.GuestOpenWanted)
            {
                StartCoroutine(UIManager.Instance.OpenWin(WinID.UIIOSGuestAccountBinding));
                return;
            }
            // The price string is parsed as a diamond cost. If it exceeds the balance, a tip is
            // shown and the shop opens with argument 3. Otherwise the trade is requested.
            if (int.Parse(Prop.price) > Global.userData.Diamond.Value)
            {
                TopTip.Show(Language.GetText("UI.shop.noDiamond"), 2f);
                UIShop.Show(3);
            }
            else TradeController.TradeGoods(Prop, null, new ReportModules(ReportPrimaryModuleID.pay));
        }
    }

    private void ClickReport()
    {
        ReportOptionalData repData = new ReportOptionalData(ReportAction.Click, ReportOperationType.Active,
            new ReportModules(ReportPrimaryModuleID.pay));
        repData.SetProp(Prop);
        ReportHelper.ReportAction(repData);
    }

    public void InitData(ShopListItem item)
    {
        Prop = item;

        icon.SetIcon(item.RewardDetail.specialImg);
        Refresh();
        SetBtn();
    }

    private void SetBtn()
    {
        price.text = PaymentData.FormatPrice(Prop);
        // Uses the same below-100 threshold as OnBtnCLick, so the icon appears exactly on
        // diamond-priced items.
        diamondIcon.SetActive((int)Prop.buyType < 100);
    }

    public void OnBtnCheckClick()
    {
        // VIP closes the shop and opens the VIP panel. Plain props show their description beside
        // the icon. Other buy types do nothing.
        if (Prop.buyType == ShopType.VIP)
        {
            UIShop.Hide();
            VIPMgr.ShowPanel(VIPMgr.Source.shop);
        }
        else if (Prop.buyType == ShopType.Prop)
        {
            string desc = Global.userData.GetUserPropertyData(Prop.PropName).DescriptionForShop;
            UIShopItemDesc.Show(icon.transform.position, desc);
        }
    }
}
