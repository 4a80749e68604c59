/*
 * Shows at most one badge on a shop row. The priority order is first-double, then a percentage
 * bonus when dis exceeds 1, then best sales, then best value. HideAll runs first so that a
 * refreshed row drops any badge left from before.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopListItemTag : MonoBehaviour
{
    [SerializeField] private Image _flag;
    [SerializeField] private Text _txt;
    [SerializeField] private GameObject _bestSales;
    [SerializeField] private GameObject _bestValues;

    UIShopListItem _item;

    public void Init(UIShopListItem item)
    {
        _item = item;
        SetFlag();
    }

    void SetFlag()
    {
        HideAll();
        //显示首冲翻倍
        if (_item.Prop.sale == saleType.firstDouble)
        {
            _flag.gameObject.SetActive(true);
            // The language key is built from the numeric sale value.
            _txt.text = Language.GetText(string.Format("UI.shop.flag{0}", (int) _item.Prop.sale));
            return;
        }

        //显示额外比率
        if (_item.Prop.dis > 1)
        {
            _flag.gameObject.SetActive(true);
            // Example: dis 1.25 gives "+25%".
            _txt.text = string.Format("+{0}%", Mathf.RoundToInt((_item.Prop.dis - 1) * 100));
            return;
        }

        if (_item.Prop.sale == saleType.bestSales)
        {
            // Best-sales and best-value use their own objects instead of _flag, though _txt still
            // receives the text.
            _bestSales.SetActive(true);
            _txt.text = Language.GetText(string.Format("UI.shop.flag{0}", (int) _item.Prop.sale));
            return;
        }

        if (_item.Prop.sale == saleType.bestValue)
        {
            _bestValues.SetActive(true);
            _txt.text = Language.GetText(string.Format("UI.shop.flag{0}", (int) _item.Prop.sale));
            return;
        }
    }

    void HideAll()
    {
        _flag.gameObject.SetActive(false);
        _bestSales.SetActive(false);
        _bestValues.SetActive(false);
    }
}
