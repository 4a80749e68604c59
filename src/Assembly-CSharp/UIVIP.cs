/*
 * Shows the VIP benefits panel and its purchase button. On awake it builds one row for each
 * localized "UI.VIP.newItem" entry except index 2, and puts an empty spacer in that slot. On open
 * it reads Params and starts a coroutine. The coroutine shows a loading spinner until "official"
 * payment data arrives, then caches the VIP item and writes its price. Buy clicks are ignored
 * while loading. Closing runs the optional onCloseCallBack.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIVIP : UIWin
{
	public class Params
	{
		public bool showPrice;

		public System.Action onCloseCallBack;

		public Params(bool showPrice)
		{
			this.showPrice = showPrice;
		}
	}

	[SerializeField]
	private GameObject _loading;

	[SerializeField]
	private GameObject _item;

	[SerializeField]
	private Transform _container;

	[SerializeField]
	private Button _btnBuy;

	[SerializeField]
	private Button _btnClose;

	[SerializeField]
	private Button _btnGetIt;

	[SerializeField]
	private Text _vipLeft;

	private ShopListItem item;

	private Params _params;

	/// <summary>
	/// This is set in OnWinEnable and cleared in OnWinDisable, so other code can check whether the
	/// panel is showing.
	/// </summary>
	public static bool Visible { get; private set; }

	protected override void OnAwake()
	{
		base.OnAwake();
		Object.Instantiate(Global.assets.loadingPrefab).transform.SetParent(_loading.transform, false);
		_btnBuy.onClick.AddListener(OnBtnBuyClick);
		_btnClose.onClick.AddListener(delegate
		{
			Close();
		});
		_btnGetIt.onClick.AddListener(delegate
		{
			Close();
		});
		string unlockIconName = null;
		string[] array = Language.GetArray("UI.VIP.newItem");
		for (int i = 0; i < array.Length; i++)
		{
			if (i != 2)
			{
				UIVIPItem component = Object.Instantiate(_item).GetComponent<UIVIPItem>();
				// Row 0 gets the level-up icon, row 1 the new icon, and any later row no icon.
				switch (i)
				{
				case 0:
					unlockIconName = "vipIconLvUp";
					break;
				case 1:
				case 2:
					unlockIconName = "vipIconNew";
					break;
				default:
					unlockIconName = string.Empty;
					break;
				}
				// International builds show no icon on any row.
				if (Global.IsInternationalVersion)
				{
					unlockIconName = string.Empty;
				}
				component.Init(array[i], unlockIconName);
				component.transform.SetParent(_container, false);
			}
		}
		// The empty RectTransform is moved to sibling index 2, where the skipped entry would have
		// been. With entries 0, 1 and 3 the order becomes 0, 1, spacer, 3.
		RectTransform rectTransform = new GameObject().AddComponent<RectTransform>();
		rectTransform.SetParent(_container, false);
		rectTransform.SetSiblingIndex(2);
	}

	protected override void OnWinEnable()
	{
		base.OnWinEnable();
		Visible = true;
	}

	protected override void OnWinDisable()
	{
		base.OnWinDisable();
		Visible = false;
	}

	protected override void OnOpen(object openParams)
	{
		base.OnOpen(openParams);
		_params = (Params)openParams;
		StartCoroutine(ShowPanel());
		PayController.CheckSupported();
	}

	private IEnumerator ShowPanel()
	{
		_loading.SetActive(true);
		// With showPrice the panel offers Buy; otherwise it offers only the Get It close button.
		_btnBuy.gameObject.SetActive(_params.showPrice);
		_btnGetIt.gameObject.SetActive(!_params.showPrice);
		// The price text stays blank until payment data is available.
		_btnBuy.GetComponentInChildren<Text>().text = string.Empty;
		_vipLeft.gameObject.SetActive(Global.userData.Vip.Status == VIPStatus.vip);
		_vipLeft.text = string.Format(Language.GetText("UI.shop.vipLeft", true), Global.userData.Vip.LeftDays);
		// This polls once per frame with no timeout, so the spinner stays up until the data
		// arrives.
		while (!PaymentData.IsDataBack("official"))
		{
			yield return null;
		}
		_loading.SetActive(false);
		// The item is cached for OnBtnBuyClick.
		item = PaymentData.GetPropItem("vip");
		// Non-VIP users see only the price. Current VIPs see the price followed by the carry-on
		// text.
		if (Global.userData.Vip.Status == VIPStatus.notVIP)
		{
			_btnBuy.GetComponentInChildren<Text>().text = PaymentData.FormatPrice(item);
		}
		else
		{
			_btnBuy.GetComponentInChildren<Text>().text = PaymentData.FormatPrice(item) + Language.GetText("UI.VIP.carryOn", true);
		}
	}

	private void OnBtnBuyClick()
	{
		// While the spinner is active, item hasn't been fetched yet, so the click does nothing.
		if (!_loading.activeSelf)
		{
			CSharpSingleton<PayReportCache>.Instance.SetOperation(new ReportModules(ReportPrimaryModuleID.action));
			PayController.Pay(item, new ReportModules(ReportPrimaryModuleID.action), null, 1);
		}
	}

	protected override void Close()
	{
		base.Close();
		// The callback runs even when the base Close does nothing because of the back-button type.
		if (_params != null && _params.onCloseCallBack != null)
		{
			_params.onCloseCallBack();
		}
	}
}
