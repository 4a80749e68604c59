/*
 * Fills a shop row's two quantity labels. The upper label describes BuyNum scaled by a percentage
 * rate. The lower label shows a bonus line. Init must run before anything else, because every
 * member reads the item through the owning UIShopListItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopListItemNum : MonoBehaviour
{
    [SerializeField] private Text up;
    [SerializeField] private Text extraNum;

    private UIShopListItem _item;

    private ShopListItem prop
    {
        get { return _item == null ? null : _item.Prop; }
    }

    public void Init(UIShopListItem item)
    {
        _item = item;
        SetUp();
        SetDown();
    }

    /// <summary>
    /// Multiplier as an integer percentage: 1 gives 100. Money items use moneyRate and Energy items
    /// use energyRate, so a rate of 1.5 gives 150.
    /// </summary>
    private int Rate
    {
        get
        {
            float rate = 1f;
            if (prop.buyType == ShopType.Money)
            {
                rate = PaymentData.moneyRate;
            }

            if (prop.buyType == ShopType.Energy)
            {
                rate = PaymentData.energyRate;
            }

            rate *= 100;

            return Mathf.RoundToInt(rate);
        }
    }

    private void SetUp()
    {
        // The long cast keeps the multiply from overflowing int before the division. Example:
        // BuyNum 1000 with Rate 150 gives 1500.
        up.text = PaymentData.GetItemDesc(prop, (long)prop.BuyNum * Rate / 100);
    }

    private void SetDown()
    {
        if (extraNum == null)
            return;

        // Checked in priority order: first-double text, then the diamond bonus, then the rate
        // bonus, and otherwise blank.
        if (prop.sale == saleType.firstDouble)
        {
            extraNum.GetComponent<Text>().text = string.Format(Language.GetText("UI.shop.itemExtra"),
                Utils.FormatNum(prop.BuyNum));
        }
        else if (prop.buyType == ShopType.Diamond && prop.addDiamond > 0)
        {
            extraNum.GetComponent<Text>().text = string.Format(Language.GetText("UI.shop.diamondExtra"),
                Utils.FormatNum(prop.addDiamond));
        }
        else if (Rate > 100)
        {
            // Example: BuyNum 1000 with Rate 150 shows the shortened form of "1000+500".
            extraNum.text = string.Format("{0}+{1}", Utils.ShortenMoney(prop.BuyNum, false),
                Utils.ShortenMoney((long)prop.BuyNum * (Rate - 100) / 100, false));
        }
        else
        {
            extraNum.text = string.Empty;
        }
    }
    
    public void OnIslandExtraClick()
    {
        // Any buy type other than Money is described with energyRate and the "tili" property name.
        var str = string.Format(Language.GetText("UI.shop.desc.islandExtra"),
            prop.buyType == ShopType.Money ? PaymentData.moneyRate : PaymentData.energyRate,
            Global.userData.GetUserPropertyData(prop.buyType == ShopType.Money ? "money" : "tili").PropertyName);

        UIShopItemDesc.Show(extraNum.transform.position, str);
    }
}
