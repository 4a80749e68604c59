/*
 * Opens a quick-buy window for money or energy. QuickPaymentOpenParam carries the shop type, the
 * amount, and the report modules. On open, the window waits until the "official" payment data has
 * arrived, showing a loading spinner meanwhile. It then chooses the shop item, reports the open,
 * and fills in the amount and price. Buying sends VIP items to PayController and all other items
 * to TradeController. The window closes through an override that fires the close callback only
 * when given true.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class QuickPaymentOpenParam
{
    public QuickPaymentOpenParam(ShopType type, long num = 0)
    {
        Type = type;
        Num = num;
        // A zero amount falls back to the user's energyBuyNum.
        if (Num == 0)
        {
            Num = Global.userData.energyBuyNum;
        }
        // Reports use the "none" module until SetReport replaces it.
        Modules = new ReportModules(ReportPrimaryModuleID.none);
    }

    public long Num { get; private set; }
    public ShopType Type { get; private set; }
    public ReportModules Modules { get; private set; }

    public void SetReport(ReportModules modules)
    {
        Modules = modules;
    }
}


public class UIQuickPayment : UIWin
{
    #region 数据

    [SerializeField] Text _diamondNum;
    [SerializeField] GameObject _loading;
    [SerializeField] Text _title;
    [SerializeField] Text _num;
    [SerializeField] UpdatePayIcon _updatePayIcon;

    [SerializeField] Image _inset;
    [SerializeField] Sprite _bgMoney;
    [SerializeField] Sprite _bgEnergy;

    bool _btnCanClick = true;

    QuickPaymentOpenParam param;
    ShopListItem _item;

    [SerializeField] Button _close;
    [SerializeField] Button _buy;
    #endregion

    #region 窗口基本方法

    protected override void OnStart()
    {
        base.OnStart();
        // Puts a copy of the shared loading prefab under the loading holder, so the holder's
        // active state doubles as the "still loading" flag that Buy checks.
        Instantiate(Global.assets.loadingPrefab).transform.SetParent(_loading.transform, false);
        _close.onClick.AddListener(OnClick_Close);
        _buy.onClick.AddListener(Buy);
    }

    protected override void OnWinEnable()
    {
        base.OnWinEnable();
        // The diamond label is refreshed only while the window is enabled. The listener is added
        // here and removed in OnWinDisable to keep the pair balanced.
        EventCenter.AddListener("DiamondChanged", OnChangeDiamond);
    }

    protected override void OnWinDisable()
    {
        base.OnWinDisable();
        EventCenter.RemoveListener("DiamondChanged", OnChangeDiamond);
    }

    void OnChangeDiamond(object obj)
    {
        _diamondNum.text = Global.userData.Diamond.ValueText;
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        param = (QuickPaymentOpenParam)openParams;
        _inset.sprite = param.Type == ShopType.Money ? _bgMoney : _bgEnergy;
        _title.text = Language.GetText(param.Type == ShopType.Money ? "UI.shop.quickTitle.money" : "UI.shop.quickTitle.energy");
        // Clears the buy label until UpdateDisplayInfo has an item price to show.
        _buy.GetComponentInChildren<Text>().text = string.Empty;
        StartCoroutine(UpdateDisplayInfo());
        OnChangeDiamond(null);
        PayController.CheckSupported();
    }
    #endregion

    IEnumerator UpdateDisplayInfo()
    {
        _num.text = string.Empty;
        if (PaymentData.IsDataBack("official") == false)
        {
            _loading.SetActive(true);
            // Polls once per frame, with no timeout, until the data arrives.
            while (PaymentData.IsDataBack("official") == false)
            {
                yield return null;
            }
            _loading.SetActive(false);
        }

        // The item must be resolved before the icon, report and labels that read it.
        GetItem();
        _updatePayIcon.UpdateIcon();
        ReportOpen();
        _btnCanClick = true;
        _num.text = Utils.FormatMoneyString(_item.BuyNum.ToString());
        _buy.GetComponentInChildren<Text>().text = _item.price;
    }

    private string ReplaceLast(ShopListItem item, string strNew)
    {
        // Only Money and Energy items get their last character replaced. Other items return
        // specialImg unchanged. The string must have at least one character for the Substring
        // call.
        if (item.buyType != ShopType.Money && item.buyType != ShopType.Energy)
        {
            return item.RewardDetail.specialImg;
        }
        string str = item.RewardDetail.specialImg;
        str = str.Substring(0, str.Length - 1);
        str += strNew;
        return str;
    }

    void GetItem()
    {
        // Money items are chosen by the requested amount. Every other type uses the energy item,
        // ignoring Num.
        if (param.Type == ShopType.Money)
        {
            _item = PaymentData.GetItemByMoney(param.Num);
        }
        else
        {
            _item = PaymentData.GetItemByTili();
        }
    }

    void ReportOpen()
    {
        var data = new ReportOptionalData(ReportAction.QuickTrade, ReportOperationType.Automatic, param.Modules);
        data.SetProp(_item);
        ReportHelper.ReportAction(data);
    }

    #region 事件

    void Buy()
    {
        // Ignores taps while the spinner is showing, that is, before the item is known.
        if (_loading.activeSelf || _btnCanClick == false)
        {
            return;
        }

        CSharpSingleton<PayReportCache>.Instance.SetOperation(param.Modules);
        CSharpSingleton<PayReportCache>.Instance.Report(ReportAction.ClickTrade, _item);
        if (_item.buyType == ShopType.VIP)
        {
            PayController.Pay(_item, param.Modules);
        }
        else
        {
            // TradeController gets OnClick_BackClose as its callback, which closes the window
            // without firing the close callback.
            TradeController.TradeGoods(_item, OnClick_BackClose, param.Modules);
        }
    }

    public void More()
    {
        Close(false);
        // Opens the shop on tab 1 for money and tab 0 otherwise.
        UIShop.Show(param.Type == ShopType.Money ? 1 : 0);
    }
    #endregion

    protected override void Close()
    {
        // Back-button handling: Response closes with true, Block keeps the window open, and any
        // other setting does nothing.
        switch (_backButtonType)
        {
            case BackButtonInteractiveType.Response:
                Close(true);
                break;
            case BackButtonInteractiveType.Block:
                return;
            default:
                break;
        }
    }
    public override void Close(object msg)
    {
        // Unity's overloaded null check makes this return when the window object has already been
        // destroyed.
        if (!this)
        {
            return;
        }

        // A non-null msg must be a bool. Only true fires the callback, which is then cleared so it
        // runs at most once.
        if (msg != null && (bool)msg)
        {
            if (_onCloseCallback != null)
            {
                _onCloseCallback(msg);
                _onCloseCallback = null;
            }
        }
        var backInfo = new BackInfo(_gameObject.name);
        EventCenter.Invoke("CloseWindow", backInfo);
        OnClose();
        CoroutineProxy.Start(_popup.Hide());
    }

    void OnClick_Close()
    {
        Close(true);
    }

    void OnClick_BackClose()
    {
        Close(false);
    }
}
