/*
 * A popup for buying a chosen quantity of an item, kept as a lazily created singleton. Show runs a
 * coroutine through CoroutineProxy. That coroutine loads and instantiates the prefab on first use,
 * then fills the instance with the item, the verify callback, the quantity control and the spine
 * name. It announces the window and shows the popup. The trade button closes the popup and then
 * either sends the player to the diamond shop or calls the callback with the pid, the report
 * module and the chosen quantity.
 */
using UnityEngine;
using System.Collections;
using NetBase;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIShopTrade : MonoBehaviour
{
    [SerializeField] private Popup popUp;
    [SerializeField] private TradeTimes tradeTimes;
    [SerializeField] private Text price;
    [SerializeField] private PropSpineController _icon;
    /// <summary>
    /// Set true here when diamonds are short. UIShopListItem clears it on a direct purchase.
    /// </summary>
    public static bool NeedAutoShowShop = false;

    private static UIShopTrade s_instance;
    private static GameAssetRequest s_request = null;
    private ShopListItem _item;
    private UnityAction<string, ReportModules, int> _tradeCallBack;

    public static void Show(ShopListItem item, UnityAction<string, ReportModules, int> tradeVerify)
    {
        CoroutineProxy.Start(ShowInternal(item, tradeVerify));
    }

    static IEnumerator ShowInternal(ShopListItem item, UnityAction<string, ReportModules, int> tradeVerify)
    {
        // Only the first call loads the prefab. Later calls reuse s_instance.
        yield return Initialize();

        s_instance.gameObject.SetActive(false);
        s_instance._item = item;
        s_instance._tradeCallBack = tradeVerify;

        // SetCost receives the cost from the quantity control and writes it to the price label.
        s_instance.tradeTimes.Init(item, s_instance.SetCost);
        s_instance._icon.spineNameOnUnityPrefab = item.PropName;

        var info = new BackInfo(s_instance.name);
        info.close = s_instance.OnBtnCloseClick;
        EventCenter.Invoke("WindowChange", info);
        yield return s_instance.popUp.Show();
    }

    private static IEnumerator Initialize()
    {
        if (s_instance == null)
        {
            s_request = GameAssets.LoadAsync<GameObject>("Common/Shop/UI_ShopTrade");
            // Input stays disabled until the asset request completes.
            yield return GameStateUtils.DisableInputUntil(s_request);
            var prefab = s_request.asset as GameObject;
            var go = Instantiate(prefab);
            s_instance = go.GetComponent<UIShopTrade>();
        }
    }

    void SetCost(int cost)
    {
        // A cost of 0 leaves the price label blank.
        if (cost == 0)
        {
            price.text = string.Empty;
            return;
        }

        price.text = cost.ToString();
    }

    public void OnBtnCloseClick()
    {
        var info = new BackInfo(s_instance.name);
        EventCenter.Invoke("CloseWindow", info);
        CoroutineProxy.Start(popUp.Hide());
    }

    public void OnBtnTradeClick()
    {
        // The popup closes before the check, whatever the outcome.
        OnBtnCloseClick();
        // Compares the displayed cost text against the diamond balance, so this depends on SetCost
        // having written a number.
        if (int.Parse(price.text) > Global.userData.Diamond.Value)
        {
            NeedAutoShowShop = true;
            UIShop.Show(3);
            TopTip.Show(Language.GetText("UI.shop.noDiamond"), 2f);
        }
        else if (_tradeCallBack != null)
        {
            _tradeCallBack(_item.pid, new ReportModules(ReportPrimaryModuleID.pay), tradeTimes.times);
        }
    }
}
