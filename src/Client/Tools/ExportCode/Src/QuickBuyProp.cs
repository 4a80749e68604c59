/*
 * Shows a single shared popup for quickly buying one prop with diamonds. Buy starts a coroutine
 * that loads and instantiates the prefab on first use, with input disabled while it loads.
 * ShowInternal then opens the popup, announces the window and waits in Wait4ShowItem until the
 * official payment data is back, showing a loading view until then. The item is handed to
 * TradeTimes, which sends the total cost back through SetCost, and the view is reported. OnBuy
 * hides the popup and passes the item and chosen multiplier to TradeController.TradeGoods.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class QuickBuyProp : MonoBehaviour
{
	/// <summary>
	/// Created by the first Show and reused by every later Buy call.
	/// </summary>
	private static QuickBuyProp s_instance;
	/// <summary>
	/// Kept after loading so OnDestroy can unload the prefab asset.
	/// </summary>
	private static GameAssetRequest s_request;

	[SerializeField] private Text content;
	[SerializeField] private Text count;
	[SerializeField] private Text price;
	[SerializeField] private Text _diamondLeft;

	public PropSpineController spine;
	public Button closeButton;
	public Button buyButton;
	public GameObject loading;
	public Popup popup;
	public UpdatePayIcon payIcon;

	private ShopListItem _item;
	[SerializeField] private TradeTimes tradeTimes;
	private ReportModules _reportModules;

	/// <summary>
	/// True only when an instance exists and is active in the hierarchy; Hide returns early when
	/// this is false.
	/// </summary>
	public static bool Active
	{
		get
		{
			return s_instance != null && s_instance.gameObject.activeInHierarchy;
		}
	}

	private void Awake()
	{
		// The instance starts inactive, with the loading view off and the content views on.
		gameObject.SetActive(false);
		SetLoadingActive(false);
		closeButton.onClick.AddListener(Hide);
		buyButton.onClick.AddListener(OnBuy);
	}

	private void Start()
	{
		Instantiate(Global.assets.loadingPrefab).transform.SetParent(
			loading.transform, false);
	}

	private void OnDestroy()
	{
		s_request.Unload();
	}

	public static void Buy(string propertyName, ReportModules modules)
	{
		CoroutineProxy.Start(Show(propertyName, modules));
	}

	private static IEnumerator Show(string type, ReportModules modules)
	{
		if (s_instance == null)
		{
			s_request = GameAssets.LoadAsync<GameObject>("Common/Shop/QuickBuyProp");
			// Input stays disabled until the prefab request completes.
			yield return GameStateUtils.DisableInputUntil(s_request);
			var prefab = s_request.asset as GameObject;
			var go = Instantiate(prefab);
			s_instance = go.GetComponent<QuickBuyProp>();
		}
		yield return s_instance.ShowInternal(type, modules);
	}

	IEnumerator ShowInternal(string type, ReportModules modules)
	{
		PayController.CheckSupported();
		if (GuideMgr.Instance.IsGuideing)
		{
			GuideMgr.Instance.StopGuide(GuideID.Pet);
		}
		_reportModules = modules;
		spine.spineNameOnUnityPrefab = type;
		CoroutineProxy.Start(popup.Show());
		// Listeners of WindowChange get Hide as the close action for this window.
		var info = new BackInfo(name);
		info.close = Hide;
		EventCenter.Invoke("WindowChange", info);

		payIcon.UpdateIcon();
		// Clears the price text until the item is known and TradeTimes reports a real cost.
		SetCost(0);
		yield return s_instance.StartCoroutine(s_instance.Wait4ShowItem(type));
		Report();
	}

	private IEnumerator Wait4ShowItem(string type)
	{
		if (!PaymentData.IsDataBack("official"))
		{
			SetLoadingActive(true);
		}
		// Polls once per frame until the official payment data has arrived.
		while (!PaymentData.IsDataBack("official"))
		{
			yield return 0;
		}
		SetLoadingActive(false);
		_item = PaymentData.GetPropItem(type);
		// Init resets the multiplier to 1 and calls SetCost with the price times 1.
		tradeTimes.Init(_item, SetCost);
		count.text = _item.BuyNum.ToString();
		content.text = string.Format(Global.userData.GetUserPropertyData(type).PropertyDescription);
		_diamondLeft.text = Utils.FormatNum(Global.userData.Diamond.Value);
	}

	private void Report()
	{
		ReportOptionalData data = new ReportOptionalData(ReportAction.QuickTrade,
			ReportOperationType.Automatic, _reportModules);
		data.SetProp(_item);
		ReportHelper.ReportAction(data);
	}

	private void SetLoadingActive(bool value)
	{
		loading.SetActive(value);
		// The loading indicator and the item details are shown mutually exclusively.
		price.gameObject.SetActive(!value);
		spine.gameObject.SetActive(!value);
		count.gameObject.SetActive(!value);
		content.gameObject.SetActive(!value);
	}

	private void SetCost(int cost)
	{
		// A zero cost shows an empty price rather than "0".
		if (cost == 0)
		{
			price.text = string.Empty;
		}
		else
		{
			price.text = cost.ToString();
		}
	}

	public static void Hide()
	{
		if (!Active)
		{
			return;
		}
		var info = new BackInfo(s_instance.name);
		EventCenter.Invoke("CloseWindow", info);
		s_instance.StartCoroutine(s_instance.popup.Hide());
	}

	private void OnBuy()
	{
		// Clicks are ignored while loading or before an item has been loaded.
		if (loading.activeSelf || _item == null)
		{
			return;
		}
		Hide();
		// tradeTimes.times is the multiplier the player chose with the plus and minus buttons.
		TradeController.TradeGoods(_item, Hide, _reportModules, tradeTimes.times);
	}
}
