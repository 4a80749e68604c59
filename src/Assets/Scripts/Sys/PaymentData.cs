/*
 * Keeps the shop catalogue in a lazily created singleton. Init asks the server for product lists,
 * stores the diamond array under the "official" key and every other array by category name, and
 * indexes every item by pid. Outside the editor and Tencent builds it may then ask the native
 * store for localized prices. Those prices come back through the "ProductInfoBack" event, and
 * ChangeValue applies them once the diamond list exists, then raises the ready flag. Failed list
 * loads retry after a delay. Static lookups sort items by effective amount to pick one that covers
 * a needed amount of diamonds, money or energy. Logout removes both listeners and drops the
 * instance, so the next access starts empty.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PaymentData
{
	/// <summary>
	/// Key for the diamond list in propByCash. It is also the payType that IsDataBack answers with
	/// the price-ready flag instead of a list check.
	/// </summary>
	private const string official = "official";

	/// <summary>
	/// Set right after Load in editor, Tencent or Oasis SDK builds. Otherwise it is set only when
	/// ChangeValue finishes applying native prices. IsDataBack("official") returns it.
	/// </summary>
	private bool isOfficialBack;

	/// <summary>
	/// Only the "official" key is used here. A null value makes ChangeValue keep waiting.
	/// </summary>
	private Dictionary<string, List<ShopListItem>> propByCash = new Dictionary<string, List<ShopListItem>>();

	/// <summary>
	/// Categories keyed by the server's field names. AddItem also files items here, under "other"
	/// by default.
	/// </summary>
	private Dictionary<string, List<ShopListItem>> datas = new Dictionary<string, List<ShopListItem>>();

	/// <summary>
	/// The lists in propByCash and datas hold these same instances, so price or sale changes made
	/// through this index show up in those lists too.
	/// </summary>
	private Dictionary<string, ShopListItem> items = new Dictionary<string, ShopListItem>();

	private static PaymentData _paymentData;

	public static bool hasNewIslandRate;

	private int _retryTime = 3;

	/// <summary>
	/// Holds the coroutine returned for a pending retry. Init returns early while it is non-null,
	/// so a second retry chain is not started.
	/// </summary>
	private Coroutine _retryCoroutine;

	private PaymentData()
	{
		EventCenter.AddListener("ProductInfoBack", this.OnOfficialInfoBack);
		EventCenter.AddListener("Logout", this.OnLogout);
	}

	/// <summary>
	/// After OnLogout nulls _paymentData, the next access builds a new instance with empty
	/// dictionaries and registers the listeners again.
	/// </summary>
	private static PaymentData paymentData
	{
		get
		{
			if (_paymentData == null)
			{
				_paymentData = new PaymentData();
			}
			return _paymentData;
		}
	}

	public static float lastMoneyRate {
		get;
		private set;
	}

	public static float lastEnergyRate {
		get;
		private set;
	}

	public static float moneyRate {
		get;
		private set;
	}

	public static float energyRate {
		get;
		private set;
	}

	/// <summary>
	/// Tencent loads the paycenter list directly. Other platforms first call paycenter/get to learn
	/// which pay types are listed.
	/// </summary>
	public static void Init()
	{
		PaymentData.paymentData._retryTime = 3;
		if (PaymentData.paymentData._retryCoroutine != null)
		{
			return;
		}
		if (Global.platform == Platform.Tencent)
		{
			PaymentData.paymentData.LoadOfficial();
		}
		else
		{
			PaymentData.paymentData.LoadList();
		}
	}

	private void OnLogout(object obj)
	{
		EventCenter.RemoveListener("ProductInfoBack", this.OnOfficialInfoBack);
		EventCenter.RemoveListener("Logout", this.OnLogout);
		// The static rates outlive the instance, so they are zeroed here as well.
		PaymentData._paymentData = null;
		PaymentData.lastMoneyRate = 0f;
		PaymentData.lastEnergyRate = 0f;
		PaymentData.moneyRate = 0f;
		PaymentData.energyRate = 0f;
		this._retryTime = 3;
		this._retryCoroutine = null;
	}

	public static void SetIslandRate(JsonData json)
	{
		PaymentData.lastMoneyRate = 1f;
		PaymentData.lastEnergyRate = 1f;
		PaymentData.moneyRate = 1f;
		PaymentData.energyRate = 1f;
		PaymentData.hasNewIslandRate = false;
	}

	private void LoadList()
	{
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("subscriberId", Global.userData.subscriberId);
		// Any nonzero ret schedules LoadListDelay, which calls this again after 5 seconds with no
		// retry limit.
		HTTP.Submit("paycenter/get/", wWWForm, delegate(JsonData json, object protoData)
		{
			if (JsonUtils.GetRequestRet(json) != 0)
			{
				CoroutineProxy.Start(this.LoadListDelay());
			}
			else
			{
				json = json["list"];
				string text;
				JsonData[] array = JsonUtils.ToArray(json);
				for (int i = 0; i < array.Length; i++)
				{
					text = JsonUtils.GetString(array[i], "type", string.Empty);
					if (!string.IsNullOrEmpty(text))
					{
						// Each "android" or "ios" entry nulls the diamond slot, so ChangeValue
						// waits, and then runs LoadOfficial. If both types are listed, the list
						// loads twice.
						if (text.Equals("android") || text.Equals("ios"))
						{
							this.propByCash[official] = null;
							this.LoadOfficial();
						}
					}
				}
			}
		}, false);
	}

	private IEnumerator LoadListDelay()
	{
		yield return new WaitForSeconds(5f);
		this.LoadList();
	}

	/// <summary>
	/// Only these three platforms load the list. On any other platform isOfficialBack stays false.
	/// </summary>
	private void LoadOfficial()
	{
		switch (Global.platform)
		{
		case Platform.Brarolia:
		case Platform.Oasis:
		case Platform.Tencent:
			this.Load("paycenter/list/");
			return;
		default:
			return;
		}
	}

	private void Load(string url)
	{
		WWWForm wWWForm = new WWWForm();
		HTTP.SubmitWithoutStop(url, wWWForm, delegate(JsonData json, object protoData)
		{
			if (JsonUtils.GetRequestRet(json) != 0)
			{
				// Each failure schedules RetryDelay. With the counter starting at 3 there are
				// three retries, and the fourth failure only clears _retryCoroutine.
				this._retryCoroutine = CoroutineProxy.StartWithoutStop(this.RetryDelay(url));
			}
			else
			{
				this._retryCoroutine = null;
				// "list" holds a "diamond" array plus other arrays keyed by category. Both parses
				// below also fill items.
				JsonData json4 = JsonUtils.GetJson(json, "list");
				this.propByCash[official] = this.ResolutionDiamonds(json4);
				this.datas = this.Resolution(json4);
				// Editor and Tencent builds keep the server prices and are marked ready at once.
				// Other builds are either marked ready through the Oasis SDK path or request
				// native prices and wait for ChangeValue.
				if (!UnityEngine.Application.isEditor)
				{
					if (Global.platform != Platform.Tencent)
					{
						if (Global.IsInternationalVersion)
						{
							GameManager.Instance.SetCurrency(JsonUtils.GetString(json4, "adjustCurrency", string.Empty));
							if (Config.UseOasisSDK)
							{
								this.isOfficialBack = true;
								return;
							}
						}
						string[] officialParam = this.GetOfficialParam();
						// When no pid qualifies, no query is sent and isOfficialBack stays false.
						if (officialParam.Length > 0)
						{
							this.QueryProductInfo(officialParam);
						}
						return;
					}
				}
				this.isOfficialBack = true;
			}
		}, false);
	}

	private IEnumerator RetryDelay(string url)
	{
		// First waits each frame while the shop or the quick-pay window is showing, so the lists
		// are not replaced under an open shop, then waits 5 more seconds. The counter is
		// decremented only after Load has been called.
		if (this._retryTime > 0)
		{
			while (UIShop.active || MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIQuickPay))
			{
				yield return null;
			}
			yield return new WaitForSeconds(5f);
			this.Load(url);
			this._retryTime--;
		}
		else
		{
			this._retryCoroutine = null;
		}
		yield break;
	}

	/// <summary>
	/// The native call happens only on Android or iPhone. Elsewhere the request is only logged.
	/// </summary>
	private void QueryProductInfo(params string[] param)
	{
		Debug.Log(new object[]
		{
			"QueryProductInfo:",
			string.Join(",", param)
		});
		if (Utils.IsAndroid())
		{
			AndroidNative.QueryProductInfo(param);
		}
		else if (Utils.IsIPhone())
		{
			IOSNative.QueryProductInfo(param);
		}
	}

	private string[] GetOfficialParam()
	{
		List<string> list = new List<string>();
		// Pids are gathered in dictionary enumeration order from the whole index. These are the
		// same four types that AddItem queries one at a time.
		Dictionary<string, ShopListItem>.ValueCollection.Enumerator enumerator = this.items.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			switch (enumerator.Current.buyType)
			{
			case ShopType.Diamond:
			case ShopType.VIP:
			case ShopType.FirstPay:
			case ShopType.SuperGiftBagMoney:
				list.Add(enumerator.Current.pid);
				break;
			}
		}
		return list.ToArray();
	}

	private void OnOfficialInfoBack(object obj)
	{
		JsonData jsonData = (JsonData)obj;
		Debug.Log(new object[]
		{
			"OnOfficialInfoBack",
			jsonData.ToJson()
		});
		CoroutineProxy.Start(this.ChangeValue(jsonData));
	}

	private IEnumerator ChangeValue(JsonData data)
	{
		// Native results that arrive before the diamond list are held here, and the check runs
		// again every frame until propByCash["official"] is non-null.
		while (!this.propByCash.ContainsKey(official) || this.propByCash[official] == null)
		{
			yield return 0;
		}
		JsonData[] objs = JsonUtils.ToArray(data);
		for (int i = 0; i < objs.Length; i++)
		{
			// Android answers use "sku" and "price", other platforms use "productIdentifier" and
			// "localizedPrice". A missing price keeps the current one.
			string pid = JsonUtils.GetString(objs[i], (!Utils.IsAndroid()) ? "productIdentifier" : "sku", string.Empty);
			Debug.Log(new object[]
			{
				"changeValue:",
				pid
			});
			if (string.IsNullOrEmpty(pid) || !this.items.ContainsKey(pid))
			{
				// An unknown pid is logged and skipped, and the flag below is still set.
				Debug.LogError("Unknow product:" + pid);
			}
			else
			{
				ShopListItem shopListItem = this.items[pid];
				shopListItem.price = JsonUtils.GetString(objs[i], (!Utils.IsAndroid()) ? "localizedPrice" : "price", shopListItem.price);
				Debug.Log(new object[]
				{
					"new price:",
					shopListItem.price
				});
			}
		}
		this.isOfficialBack = true;
		yield break;
	}

	private List<ShopListItem> ResolutionDiamonds(JsonData data)
	{
		List<ShopListItem> list = new List<ShopListItem>();
		return this.BuildListItem(JsonUtils.GetArray(data, "diamond"));
	}

	/// <summary>
	/// Every non-empty array except "diamond" becomes a category. Empty arrays and non-array fields
	/// are left out, so IsDataBack(type) is false for them.
	/// </summary>
	private Dictionary<string, List<ShopListItem>> Resolution(JsonData data)
	{
		Dictionary<string, List<ShopListItem>> dictionary = new Dictionary<string, List<ShopListItem>>();
		if (data.Count <= 0)
		{
			return dictionary;
		}
		foreach (string current in data.Keys)
		{
			if (!current.Equals("diamond"))
			{
				if (data[current].IsArray)
				{
					if (data[current].Count > 0)
					{
						dictionary[current] = this.BuildListItem(JsonUtils.GetArray(data, current));
					}
				}
			}
		}
		return dictionary;
	}

	/// <summary>
	/// A later entry with the same pid replaces the earlier one in items, but both stay in the
	/// returned list.
	/// </summary>
	private List<ShopListItem> BuildListItem(JsonData[] data)
	{
		List<ShopListItem> list = new List<ShopListItem>();
		if (data == null || data.Length <= 0)
		{
			return list;
		}
		for (int i = 0; i < data.Length; i++)
		{
			ShopListItem shopListItem = new ShopListItem(data[i]);
			list.Add(shopListItem);
			this.items[shopListItem.pid] = shopListItem;
		}
		return list;
	}

	/// <summary>
	/// Creates the category list when it is missing or null. Store-priced types also send a one-pid
	/// native query, and its answer passes through ChangeValue.
	/// </summary>
	public static void AddItem(ShopListItem item, string type = "other")
	{
		if (!PaymentData.paymentData.datas.ContainsKey(type))
		{
			PaymentData.paymentData.datas[type] = new List<ShopListItem>();
		}
		else
		{
			List<ShopListItem> list = PaymentData.paymentData.datas[type];
			if (list == null)
			{
				PaymentData.paymentData.datas[type] = new List<ShopListItem>();
			}
		}
		PaymentData.paymentData.datas[type].Add(item);
		PaymentData.paymentData.items[item.pid] = item;
		switch (item.buyType)
		{
		case ShopType.Diamond:
		case ShopType.VIP:
		case ShopType.FirstPay:
		case ShopType.SuperGiftBagMoney:
			PaymentData.paymentData.QueryProductInfo(new string[]
			{
				item.pid
			});
			break;
		}
	}

	/// <summary>
	/// Per dictionary, RemoveItem drops only the first matching entry it finds.
	/// </summary>
	public static void DeleteItem(string pid)
	{
		if (PaymentData.paymentData.items.ContainsKey(pid))
		{
			PaymentData.paymentData.items.Remove(pid);
		}
		PaymentData.RemoveItem(pid, PaymentData.paymentData.propByCash);
		PaymentData.RemoveItem(pid, PaymentData.paymentData.datas);
	}

	private static void RemoveItem(string pid, Dictionary<string, List<ShopListItem>> dic)
	{
		Dictionary<string, List<ShopListItem>>.KeyCollection.Enumerator enumerator = dic.Keys.GetEnumerator();
		string text = string.Empty;
		int num = 0;
		while (enumerator.MoveNext())
		{
			int i = 0;
			// A null list counts as empty, so it is skipped instead of being read.
			int count = (dic[enumerator.Current] != null) ? dic[enumerator.Current].Count : 0;
			while (i < count)
			{
				if (dic[enumerator.Current][i].pid.Equals(pid))
				{
					text = enumerator.Current;
					num = i;
					break;
				}
				i++;
			}
			if (!string.IsNullOrEmpty(text))
			{
				break;
			}
		}
		if (dic.ContainsKey(text))
		{
			if (num < dic[text].Count)
			{
				dic[text].RemoveAt(num);
			}
		}
	}

	/// <summary>
	/// Returns the stored list itself, so a caller that changes it changes the cache. A missing or
	/// null category gives a new empty list.
	/// </summary>
	public static List<ShopListItem> GetItemList(string type)
	{
		if (type.Equals("diamond"))
		{
			if (PaymentData.paymentData.propByCash == null || !PaymentData.paymentData.propByCash.ContainsKey(official))
			{
				return new List<ShopListItem>();
			}
			return PaymentData.paymentData.propByCash[official];
		}
		else
		{
			if (PaymentData.paymentData.datas == null || !PaymentData.paymentData.datas.ContainsKey(type))
			{
				return new List<ShopListItem>();
			}
			List<ShopListItem> list = PaymentData.paymentData.datas[type];
			return (list != null) ? list : new List<ShopListItem>();
		}
	}

	public static ShopListItem GetItemByPid(string pid)
	{
		ShopListItem result = null;
		PaymentData.paymentData.items.TryGetValue(pid, out result);
		return result;
	}

	/// <summary>
	/// Scans diamond items in list order for the first whose amount, BuyNum times quickDis and
	/// doubled for firstDouble, reaches need. Example: BuyNum 60, quickDis 1 and firstDouble give
	/// 120, which covers a need of 100. If none is enough it returns the last Diamond item, or null
	/// when there is none.
	/// </summary>
	public static ShopListItem GetItemByDiamond(int need)
	{
		if (!PaymentData.CheckDataBack(official))
		{
			return new ShopListItem();
		}
		List<ShopListItem> list = PaymentData.paymentData.propByCash[official];
		ShopListItem shopListItem = null;
		int i = 0;
		int count = list.Count;
		while (i < count)
		{
			if (list[i].buyType == ShopType.Diamond)
			{
				shopListItem = list[i];
				if (Mathf.RoundToInt((float)(shopListItem.BuyNum * shopListItem.quickDis) * ((shopListItem.sale != saleType.firstDouble) ? 1f : 2f)) >= need)
				{
					return shopListItem;
				}
			}
			i++;
		}
		return shopListItem;
	}

	public static ShopListItem GetPropItem(string propType)
	{
		// "vip" is looked for by PropName in the diamond list first. If it is not found there, the
		// search falls through to the "item" category.
		if (propType.Equals("vip"))
		{
			if (!PaymentData.CheckDataBack(official))
			{
				return new ShopListItem();
			}
			int i = 0;
			int count = PaymentData.paymentData.propByCash[official].Count;
			while (i < count)
			{
				if (PaymentData.paymentData.propByCash[official][i].PropName.Equals("vip"))
				{
					return PaymentData.paymentData.propByCash[official][i];
				}
				i++;
			}
		}
		List<ShopListItem> itemList = PaymentData.GetItemList("item");
		int j = 0;
		int count2 = itemList.Count;
		while (j < count2)
		{
			if (itemList[j].PropName.Equals(propType))
			{
				return itemList[j];
			}
			j++;
		}
		return new ShopListItem();
	}

	public static ShopListItem GetItemByMoney(long money)
	{
		// The "money" list is copied so that adding "other" items leaves the cache as it was. The
		// target is the shortfall, the needed money minus the player's current money.
		List<ShopListItem> itemList = new List<ShopListItem>(PaymentData.GetItemList("money"));
		List<ShopListItem> itemList2 = PaymentData.GetItemList("other");
		int i = 0;
		int count = itemList2.Count;
		while (i < count)
		{
			if (itemList2[i].buyType == ShopType.Money)
			{
				itemList.Add(itemList2[i]);
			}
			i++;
		}
		itemList.Sort(new Comparison<ShopListItem>(PaymentData.SortUp));
		return PaymentData.GetItemBuyTarget(money - Global.userData.Money.Value, itemList, 0);
	}

	public static ShopListItem GetItemByTili()
	{
		List<ShopListItem> itemList = new List<ShopListItem>(PaymentData.GetItemList("tili"));
		List<ShopListItem> itemList2 = PaymentData.GetItemList("other");
		int i = 0;
		int count = itemList2.Count;
		while (i < count)
		{
			if (itemList2[i].buyType == ShopType.Energy)
			{
				itemList.Add(itemList2[i]);
			}
			i++;
		}
		itemList.Sort(new Comparison<ShopListItem>(PaymentData.SortUp));
		// Energy uses the same selection, and the recommended grade moves the pick up that many
		// tiers.
		return PaymentData.GetItemBuyTarget(Global.userData.energyBuyNum, itemList, Global.userData.recommendEnergyAddGrade);
	}

	/// <summary>
	/// Expects list sorted ascending by SortUp. Example: amounts [100, 500, 1000], tarNum 300 and
	/// addGrade 1 stop at index 1 and then step to 2, giving the 1000 item. When nothing reaches
	/// tarNum, the clamp returns the largest item. A tarNum of 0 or less returns the smallest item
	/// with no grade offset.
	/// </summary>
	private static ShopListItem GetItemBuyTarget(long tarNum, List<ShopListItem> list, int addGrade = 0)
	{
		if (list == null || list.Count <= 0)
		{
			return new ShopListItem();
		}
		if (tarNum <= 0L)
		{
			return list[0];
		}
		int i = 0;
		int count = list.Count;
		while (i < count)
		{
			if (tarNum <= PaymentData.GetQuickBuyNum(list[i]))
			{
				break;
			}
			i++;
		}
		i += addGrade;
		return list[Mathf.Clamp(i, 0, list.Count - 1)];
	}

	/// <summary>
	/// List.Sort is not stable, so items with equal amounts may end up in any order.
	/// </summary>
	private static int SortUp(ShopListItem item0, ShopListItem item1)
	{
		long quickBuyNum = PaymentData.GetQuickBuyNum(item0);
		long quickBuyNum2 = PaymentData.GetQuickBuyNum(item1);
		if (quickBuyNum == quickBuyNum2)
		{
			return 0;
		}
		if (quickBuyNum < quickBuyNum2)
		{
			return -1;
		}
		return 1;
	}

	/// <summary>
	/// quickDis takes precedence over dis, and a multiplier of 1 or less is ignored. Example:
	/// BuyNum 100 with quickDis 1.2 gives 120.
	/// </summary>
	private static long GetQuickBuyNum(ShopListItem item)
	{
		bool flag = item.quickDis > 1f;
		bool flag2 = item.dis > 1f;
		long result = item.BuyNum;
		if (flag)
		{
			result = (long)Mathf.RoundToInt((float)item.BuyNum * item.quickDis);
		}
		else if (flag2)
		{
			result = (long)Mathf.RoundToInt((float)item.BuyNum * item.dis);
		}
		return result;
	}

	/// <summary>
	/// For "official" this reports price readiness rather than whether the diamond list exists.
	/// Other types count as back once their list is non-null.
	/// </summary>
	public static bool IsDataBack(string payType = "official")
	{
		if (payType.Equals(official))
		{
			return PaymentData.paymentData.isOfficialBack;
		}
		return PaymentData.paymentData.datas.ContainsKey(payType) && PaymentData.paymentData.datas[payType] != null;
	}

	public static bool CheckDataBack(string payType = "official")
	{
		if (PaymentData.IsDataBack(payType))
		{
			return true;
		}
		TopTip.Show("Common.tryOpenShop", 2f, null);
		return false;
	}

	/// <summary>
	/// A num of 0 means the item's own BuyNum is used. Packages give one formatted line per reward,
	/// joined with newlines.
	/// </summary>
	public static string GetItemDesc(ShopListItem item, long num = 0L)
	{
		string result;
		if (num == 0L)
		{
			num = item.BuyNum;
		}
		switch (item.buyType)
		{
		case ShopType.Money:
		case ShopType.Energy:
		case ShopType.Diamond:
			result = Utils.FormatNum(num);
			break;
		case ShopType.Prop:
		case ShopType.VIP:
			result = string.Format(Global.userData.GetUserPropertyData(item.PropName).NameForShop, num);
			break;
		case ShopType.Package:
			if (item.reward.RewardCount > 0)
			{
				List<string> texts = new List<string>();
				item.reward.ShowReward(delegate(int index, RewardDetailData reward)
				{
					texts.Add(string.Format(Global.userData.GetUserPropertyData(reward.propertyKey).NameForShop, reward.Num));
				});
				result = string.Join("\n", texts.ToArray());
			}
			else
			{
				result = string.Empty;
			}
			break;
		default:
			result = string.Empty;
			break;
		}
		return result;
	}

	public static string FormatPrice(ShopListItem item)
	{
		// Depends on enum order: on Tencent, every type at or after Diamond gets the diamond-price
		// wording.
		if (item.buyType >= ShopType.Diamond && Global.platform == Platform.Tencent)
		{
			string text = string.Format(Language.GetText("UI.Shop.diamondPrice", true), item.price);
			if (item.buyType == ShopType.VIP)
			{
				if (Global.userData.Vip.Status != VIPStatus.notVIP)
				{
					text = string.Format("{0}", text);
				}
			}
			return text;
		}
		return item.price;
	}

	public static void RemoveFirstDoubleMark(string pid)
	{
		PaymentData.paymentData.RemoveDoubleMark(pid);
	}

	/// <summary>
	/// The change lands on the shared instance, so GetItemByDiamond stops doubling this item's
	/// amount.
	/// </summary>
	private void RemoveDoubleMark(string pid)
	{
		if (!this.items.ContainsKey(pid))
		{
			return;
		}
		this.items[pid].sale = saleType.none;
	}
}
