/*
 * Shows a purchase popup for the "tongjiling" prop and, in one mode, spends that prop on a given
 * player uid. The static Show overloads load the "Wanted/UI_Wanted_Buy" prefab into the shared
 * Instance when none exists, then store the report module; the uid overload also stores the target
 * uid and sets UseImmediately. ShowInternal fills in the price, plays the popup and keeps the buy
 * button disabled until payment data arrives, then reports an automatic quick-trade action. Buying
 * goes through TradeController. BuySucc closes the popup, and OnGetReward either posts the use
 * request with up to three attempts or destroys the popup. Every member defers to its static XLua
 * delegate when one is assigned.
 */
using System.Collections.Generic;
using XLua;
using UnityEngine;
using UnityEngine.UI;

public class UIWantedBuy : MonoBehaviour
{
    static XLua.__Gen_Hotfix_Delegate2 _c__Hitfix0_ctor;
    static XLua.__Gen_Hotfix_Delegate147 __Hitfix0_Show;
    static XLua.__Gen_Hotfix_Delegate39 __Hitfix1_Show;
    static XLua.__Gen_Hotfix_Delegate13 __Hitfix0_BuySucc;
    static XLua.__Gen_Hotfix_Delegate13 __Hitfix0_OnGetReward;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_Awake;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_Start;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnDestroy;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_SetPrice;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_ShowInternal;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnCloseClick;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_OnBuyClick;
    static XLua.__Gen_Hotfix_Delegate39 __Hitfix0_UseWanted;
    static XLua.__Gen_Hotfix_Delegate39 __Hitfix0_ShowCoroutine;
    static XLua.__Gen_Hotfix_Delegate2 __Hitfix0_Report;
    public UIWantedBuy()
    {
        // _wanteduid starts empty even when a delegate handles the rest of the constructor.
        _wanteduid = string.Empty;
        if (_c__Hitfix0_ctor != null)
        {
            _c__Hitfix0_ctor(this);
        }
    }
    public static System.Collections.IEnumerator Show(string uid, string tName, ReportModules module)
    {
        if (__Hitfix0_Show != null)
        {
            return __Hitfix0_Show(uid, tName, module);
        }
        return ShowRoutine(uid, module);
    }
    static System.Collections.IEnumerator ShowRoutine(string uid, ReportModules module)
    {
        // The prefab is loaded and instantiated only when no Instance exists, and later calls
        // reuse it and overwrite its uid and module. The routine yields once before starting the
        // asynchronous load and resumes after the load completes.
        if (Instance == null)
        {
            yield return 0;
            request = GameAssets.LoadAsync<GameObject>("Wanted/UI_Wanted_Buy");
            yield return request;
            var assetObj = request.asset as GameObject;
            var go = Instantiate(assetObj) as GameObject;
            Instance = go.GetComponent<UIWantedBuy>();
        }

        Instance._wanteduid = uid;
        Instance._reportModules = module;
        // Marks this show as the use-on-reward mode that OnGetReward checks.
        UseImmediately = true;
        Instance.ShowInternal();
    }
    /// <summary>
    /// Shared by both Show paths: the uid overload sets it to true and the module-only overload
    /// sets it to false, so the last call wins.
    /// </summary>
    public static bool UseImmediately;
    public static System.Collections.IEnumerator Show(ReportModules module)
    {
        if (__Hitfix1_Show != null)
        {
            return __Hitfix1_Show(module);
        }
        return ShowRoutine(module);
    }
    static System.Collections.IEnumerator ShowRoutine(ReportModules module)
    {
        // Unlike the uid overload, this one stops before loading anything when payment data is not
        // back.
        if (!PaymentData.CheckDataBack())
        {
            yield break;
        }

        if (Instance == null)
        {
            yield return 0;
            request = GameAssets.LoadAsync<GameObject>("Wanted/UI_Wanted_Buy");
            yield return request;
            var assetObj = request.asset as GameObject;
            var go = Instantiate(assetObj) as GameObject;
            Instance = go.GetComponent<UIWantedBuy>();
        }

        UseImmediately = false;
        Instance._reportModules = module;
        Instance.ShowInternal();
    }
    public static void BuySucc()
    {
        if (__Hitfix0_BuySucc != null)
        {
            __Hitfix0_BuySucc();
            return;
        }
        if (Instance != null)
        {
            Instance.OnCloseClick();
        }
    }
    public static void OnGetReward()
    {
        if (__Hitfix0_OnGetReward != null)
        {
            __Hitfix0_OnGetReward();
            return;
        }
        if (Instance != null)
        {
            // In use mode, the use request runs behind a loading screen; otherwise the popup
            // object is destroyed directly, without going through OnCloseClick.
            if (UseImmediately)
            {
                GameStateUtils.ActiveLoadingUntil(Instance.UseWanted());
            }
            else
            {
                Destroy(Instance.gameObject);
            }
        }
    }
    void Awake()
    {
        if (__Hitfix0_Awake != null)
        {
            __Hitfix0_Awake(this);
            return;
        }
        popup.autoDestory = false;
    }
    void Start()
    {
        if (__Hitfix0_Start != null)
        {
            __Hitfix0_Start(this);
            return;
        }
        var loading = Instantiate(Global.assets.loadingPrefab);
        // this.loading is the inspector field, not the local spinner; the spinner keeps its local
        // transform under it.
        loading.transform.SetParent(this.loading.transform, false);
    }
    void OnDestroy()
    {
        if (__Hitfix0_OnDestroy != null)
        {
            __Hitfix0_OnDestroy(this);
            return;
        }
        // request is static and holds the asset loaded in ShowRoutine; it is unloaded when this
        // popup object is destroyed.
        request.Unload();
    }
    void SetPrice()
    {
        if (__Hitfix0_SetPrice != null)
        {
            __Hitfix0_SetPrice(this);
            return;
        }
        // item is kept for OnBuyClick and Report, so SetPrice must run before either of them;
        // ShowInternal calls it first.
        item = PaymentData.GetPropItem("tongjiling");
        this.priceText.text = item.price;
    }
    void ShowInternal()
    {
        if (__Hitfix0_ShowInternal != null)
        {
            __Hitfix0_ShowInternal(this);
            return;
        }
        SetPrice();
        CoroutineProxy.Start(popup.Show());
        StartCoroutine(ShowCoroutine());
        PayController.CheckSupported();
    }
    public void OnCloseClick()
    {
        if (__Hitfix0_OnCloseClick != null)
        {
            __Hitfix0_OnCloseClick(this);
            return;
        }
        // Returns early when no popup exists. Otherwise the hide runs on CoroutineProxy, and
        // "CloseWindow" carries this object's name.
        if (Instance == null)
            return;
        CoroutineProxy.Start(popup.Hide());
        var info = new BackInfo(this.name);
        EventCenter.Invoke("CloseWindow", info);
    }
    public void OnBuyClick()
    {
        if (__Hitfix0_OnBuyClick != null)
        {
            __Hitfix0_OnBuyClick(this);
            return;
        }
        // Buying needs payment data to be back; OnCloseClick is passed to TradeGoods as its
        // callback.
        if (!PaymentData.CheckDataBack())
        {
            return;
        }
        TradeController.TradeGoods(item, OnCloseClick, _reportModules);
    }
    System.Collections.IEnumerator UseWanted()
    {
        if (__Hitfix0_UseWanted != null)
        {
            return __Hitfix0_UseWanted(this);
        }
        return UseWantedRoutine();
    }
    System.Collections.IEnumerator UseWantedRoutine()
    {
        // At most three attempts are made. Each reply that is not a success lowers retryCount, so
        // three failures in a row (3, 2, 1, then 0) end the loop, destroy the popup and show the
        // bad-network notice. UIBadman.canRequest is reset after every reply, success or not.
        var retryCount = 3;
        while (retryCount > 0)
        {
            var form = new WWWForm();
            form.AddField("puid", _wanteduid);
            var operate = HTTP.Submit("tongji/use/", form, false);
            yield return operate;
            UIBadman.canRequest = true;
            var json = operate.GetJsonData();
            var ret = JsonUtils.GetRequestRet(json);
            if (ret == (int)ErrCode.EC_Success)
            {
                // The local count comes from the reply's "tongjiling" field and falls back to the
                // current value when that field is absent.
                Global.userData.Wanted.Value = JsonUtils.GetInt(json, "tongjiling", Global.userData.Wanted.ValueInt);
                MonoSingleton<RewardMgr>.Instance.SyncPropertyByRealValue(json);
                EventCenter.Invoke("OnWantedUse", _wanteduid);
                Destroy(Instance.gameObject);

                var fs = MonoSingleton<FriendMgr>.Instance.GetFriendListByType(FriendType.FBandTencent);
                var count = fs.Count;
                // The list is walked from the end so that removing an entry does not shift entries
                // not yet checked; every friend whose uid string equals _wanteduid is dropped
                // before the list is sent.
                for (int i = count - 1; i >= 0; i--)
                {
                    var curF = fs[i];
                    if (curF.uid.ToString() == _wanteduid)
                    {
                        fs.Remove(curF);
                    }
                }
                CSharpSingleton<QuietMgr>.Instance.SendQuietList("WantedSend", fs);

                // Yields once before recording the daily mission; by then the popup has already
                // been destroyed.
                yield return 0;
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("useWanted", 1);
                yield break;
            }
            retryCount--;
        }
        Destroy(Instance.gameObject);
        NetUtils.BadNetwork();
    }
    System.Collections.IEnumerator ShowCoroutine()
    {
        if (__Hitfix0_ShowCoroutine != null)
        {
            return __Hitfix0_ShowCoroutine(this);
        }
        return ShowCoroutineRoutine();
    }
    System.Collections.IEnumerator ShowCoroutineRoutine()
    {
        // Registers this window through "WindowChange" with OnCloseClick as its close callback,
        // the counterpart to the "CloseWindow" event that OnCloseClick raises.
        var info = new BackInfo(name);
        info.close = OnCloseClick;
        EventCenter.Invoke("WindowChange", info);
        loading.SetActive(true);
        buyButton.interactable = false;
        // Polls once per frame; the spinner stays visible and the buy button disabled until
        // payment data is back, and only then is the report sent.
        while (PaymentData.IsDataBack() == false)
        {
            yield return null;
        }

        loading.SetActive(false);
        buyButton.interactable = true;
        Report();
    }
    void Report()
    {
        if (__Hitfix0_Report != null)
        {
            __Hitfix0_Report(this);
            return;
        }
        // The report uses the item chosen in SetPrice and the module stored by Show.
        var reportOptionalData = new ReportOptionalData(ReportAction.QuickTrade, ReportOperationType.Automatic, _reportModules);
        reportOptionalData.SetProp(item);
        ReportHelper.ReportAction(reportOptionalData);
    }
    /// <summary>
    /// The single shared popup is assigned after the prefab loads in ShowRoutine; the static
    /// members check it for null before use.
    /// </summary>
    public static UIWantedBuy Instance;
    static GameAssetRequest request;
    public Popup popup;
    public GameObject loading;
    public Text priceText;
    public Button buyButton;
    ShopListItem item;
    string _wanteduid;

    ReportModules _reportModules;
}
