/*
 * Lets the player pick how many times to buy an item, showing the total count and reporting the
 * total cost through a callback. Init resets the multiplier to 1, and each button click updates it
 * and re-renders through SetBtnStatus.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TradeTimes : MonoBehaviour
{
    [SerializeField]
    private Button minus;
    [SerializeField]
    private Button plus;
    [SerializeField]
    private Text num;

    private ShopListItem _item;
    private Action<int> _CostChange;

    public int times { get; private set; }

    private void Awake()
    {
        minus.onClick.AddListener(OnBtnMinusClick);
        plus.onClick.AddListener(OnBtnPlusClick);
    }

    public void Init(ShopListItem item, Action<int> costChangeCallBack)
    {
        _item = item; 
        _CostChange = costChangeCallBack;
        times = 1;
        SetBtnStatus();
    }

    private void SetBtnStatus()
    {
        if (_item == null) return;

        // Minus is locked at one purchase or fewer.
        Utils.SetButtonLocked(minus, times <= 1, true);
        Utils.SetImageGreyStatus(plus.gameObject, (times * _item.BuyNum < 100000));
        num.text = (times * _item.BuyNum).ToString();
        if (_CostChange != null)
        {
            // Example: price "20" and times 3 pass 60 to the callback.
            _CostChange(int.Parse(_item.price) * times);
        }
    }

    public void OnBtnMinusClick()
    {
        times--;
        SetBtnStatus();
    }

    public void OnBtnPlusClick()
    {
        // Example: with BuyNum 10000 and times 10 the total is 100000, so a tip shows and times
        // stays at 10.
        if (times * _item.BuyNum >= 100000)
        {
            TopTip.Show(Language.GetText("Quickpay.prop.limit", true), 2f, null);
            return;
        }
        times++;
        SetBtnStatus();
    }
}
