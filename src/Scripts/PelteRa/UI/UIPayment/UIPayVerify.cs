/*
 * Confirms a quick diamond purchase when the player is short of diamonds. The static Show calls
 * load the panel prefab once, then fill the one live instance with a shop item sized to the
 * shortfall. ShowPanel registers the panel with the window back stack and reports the view. The
 * buy button passes the chosen item to PayController, along with an optional item id and repeat
 * count for a trade to run after payment.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class UIPayVerify : MonoBehaviour
{
    static GameAssetRequest s_request;
    static UIPayVerify s_verify;

    [SerializeField] Popup _popup;
    [SerializeField] Text _count;
    [SerializeField] Text _price;

    ShopListItem _diamond;
    ReportModules _modules;

    string _autoTrade;
    int _tradeTimes;

    void Awake()
    {
        // Instantiating the prefab runs Awake, which sets the static instance that LoadAndShow
        // fills right after Instantiate.
        s_verify = this;
    }

    public static void Show(ShopListItem item, int times, ReportModules modules)
    {
        // The price string must parse as an int. Example: price "50" and times 3 ask for 150
        // diamonds.
        CoroutineProxy.Start(LoadAndShow(int.Parse(item.price) * times, modules, item.pid, times));
    }

    public static void Show(int diamondNum, ReportModules modules)
    {
        CoroutineProxy.Start(LoadAndShow(diamondNum, modules));
    }

    static IEnumerator LoadAndShow(int diamondValue, ReportModules modules, string autoTrade = null, int tradeTimes = 1)
    {
        if (s_verify == null)
        {
            s_request = GameAssets.LoadAsync<GameObject>("Common/Shop/UIPayVerify");
            // Blocks input while the prefab loads, so nothing else opens in between.
            yield return GameStateUtils.DisableInputUntil(s_request);
            Instantiate(s_request.asset as GameObject);
        }

        // Looks up an item by the shortfall, not the total. Example: a 150 cost with 40 diamonds
        // held asks for an item covering 110.
        s_verify._diamond = PaymentData.GetItemByDiamond(diamondValue - Global.userData.Diamond.ValueInt);
        s_verify._autoTrade = autoTrade;
        s_verify._tradeTimes = tradeTimes;
        s_verify._modules = modules;
        s_verify.ShowPanel();
    }

    void ShowPanel()
    {
        CoroutineProxy.Start(_popup.Show());
        _count.text = Utils.FormatNum(_diamond.BuyNum);
        _price.text = PaymentData.FormatPrice(_diamond);

        var backInfo = new BackInfo(name);
        // The back stack closes this panel through HidePanel.
        backInfo.close = HidePanel;
        EventCenter.Invoke("WindowChange", backInfo);
        CSharpSingleton<PayReportCache>.Instance.SetOperation(_modules);
        CSharpSingleton<PayReportCache>.Instance.Report(ReportAction.QuickBuy, _diamond);
    }

    public static void Hide()
    {
        if (s_verify == null)
            return;
        s_verify.HidePanel();
    }

    public void HidePanel()
    {
        // Returns early if the popup is already hidden, so no second CloseWindow event is sent.
        if (!_popup.gameObject.activeInHierarchy)
            return;

        StartCoroutine(_popup.Hide());

        var backInfo = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", backInfo);
    }

    #region 事件
    public void OnBtnBuyCLick()
    {
        CSharpSingleton<PayReportCache>.Instance.Report(ReportAction.ClickPay, _diamond);
        PayController.Pay(_diamond, _modules,_autoTrade,_tradeTimes);
    }
    #endregion
}
