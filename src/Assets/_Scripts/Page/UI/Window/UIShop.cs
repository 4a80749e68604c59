/*
 * Runs the shop popup as a single shared instance. Static Show picks a tab, ShowInternal loads and
 * instantiates the prefab once through Initialize, plays the popup, and then selects the tab.
 * Selecting a tab calls OnTabChange, which restarts HideAndShowPande: it waits behind a loading
 * indicator until "official" payment data has arrived, then reveals that tab's list items one at a
 * time. List items are created once per tab, cached in items, and parked under _loading while
 * hidden. Hide is static, and announces the close through EventCenter.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIShop : MonoBehaviour
{
	private static UIShop s_uiShop;
	private static GameAssetRequest s_request;
	/// <summary>
	/// True only when the instance exists and its first child is active in the hierarchy.
	/// </summary>
	public static bool active { get { return s_uiShop != null && s_uiShop.transform.GetChild(0).gameObject.activeInHierarchy; } }

	[SerializeField]
	private UIShopAssetsShower _assets;
	[SerializeField]
	private Animator _head;
	[SerializeField]
	private Transform _listContent;
	[SerializeField]
	private TabGroup _tabGroup;
	[SerializeField]
	private ScrollRect _scrollRect;
	[SerializeField]
	private GameObject _loading;
	[SerializeField]
	private GameObject _itemPrefab;

	private Popup popup;
	private int tabIndex = -1;
	/// <summary>
	/// One cached item array per tab index 0 to 3, matching the switch in AddItems2List.
	/// </summary>
	private UIShopListItem[][] items = new UIShopListItem[4][];



	private void Awake()
	{
		popup = GetComponent<Popup>();

		_tabGroup.onChanged = OnTabChange;

		_loading.SetActive(false);
	}

	private void Start()
	{
		Instantiate(Global.assets.loadingPrefab).transform.SetParent(_loading.transform, false);
	}

	private void OnTabChange(int index)
	{
		if (index < 0)
			return;

		tabIndex = index;

		// Stops an earlier tab's fill, so two tabs never add items to the list at once.
		StopAllCoroutines();
		StartCoroutine(HideAndShowPande());

        UIShopItemDesc.Hide();
    }

	public IEnumerator HideAndShowPande()
	{
		HideAllInList();
		_loading.SetActive(true);
		while (PaymentData.IsDataBack("official") == false)
		{
			yield return 0;
		}
		_loading.SetActive(false);
		yield return StartCoroutine(AddItems2List());
	}
	private void HideAllInList()
	{
		UIShopListItem[] childs = _listContent.GetComponentsInChildren<UIShopListItem>();

		for (int i = 0; i < childs.Length; i++)
		{
			childs[i].gameObject.SetActive(false);
			// Items are moved out under _loading rather than destroyed, so AddItems2List can reuse
			// them later.
			childs[i].transform.SetParent(_loading.transform, false);
		}
	}
	IEnumerator AddItems2List()
	{
		string type = null;
		switch (tabIndex)
		{
			case 0:
				type = "tili";
				break;
			case 1:
				type = "money";
				break;
			case 2:
				type = "item";
				break;
			case 3:
				type = "diamond";
				break;
			default:
				yield break;
		}

		var list = PaymentData.GetItemList(type);
		// The array is sized from the list count on the first visit to a tab; later visits reuse
		// the same instances.
		if (items[tabIndex] == null || items[tabIndex].Length <= 0)
		{
			items[tabIndex] = new UIShopListItem[list.Count];
			for (int i = 0; i < list.Count; i++)
			{ 
				items[tabIndex][i] = Instantiate(_itemPrefab).GetComponent<UIShopListItem>();
				items[tabIndex][i].gameObject.SetActive(false);
				items[tabIndex][i].transform.SetParent(_loading.transform, false);
			}
		}
		
		// A value of 1 scrolls the vertical list back to the top.
		_scrollRect.verticalNormalizedPosition = 1;
		var waitTime = new WaitForSeconds(0.05f);

		for (int i = 0, imax = list.Count; i < imax; i++)
		{
			items[tabIndex][i].gameObject.SetActive(true);
			items[tabIndex][i].transform.SetParent(_listContent, false);
			items[tabIndex][i].InitData(list[i]);
			// Items appear 0.05 seconds apart, so ten items take about half a second.
			yield return waitTime;
		}
	}

	public static IEnumerator Initialize()
	{
		// 提前预加载 UI prefab
		if (s_uiShop == null)
		{
			s_request = GameAssets.LoadAsync<GameObject>("Common/Shop/UI_Shop");
			yield return GameStateUtils.DisableInputUntil(s_request);
			var go = Instantiate(s_request.asset as GameObject);
			s_uiShop = go.GetComponent<UIShop>();
		}
	}

	public static void Show(int pType = -1)
	{
		if (GuideMgr.Instance.IsGuideingById(GuideID.Pet))
		{
			return;
		}
		UIIslandUpgrade.Hide();
        pType = HandleShowType(pType);
        CoroutineProxy.Start(ShowInternal(pType));
		PayController.CheckSupported();
	}

    static int HandleShowType(int pType)
    {
        // A value of -1 means no tab was requested, so the tab is chosen from the player's
        // diamonds.
        if(pType == -1)
        {
            int tilicount = 120;
            if(PaymentData.IsDataBack("official"))
            {
                var tiliList = PaymentData.GetItemList("tili");
                if(tiliList.Count > 0)
                {
                    tilicount = tiliList[0].BuyNum;      
                }    
            }
            
            // If the first "tili" item costs 200 and the player has 150 diamonds, 150 < 200 gives
            // tab 3; with 300 diamonds it gives tab 0. Without the data, 120 is the threshold.
            pType =  Global.userData.Diamond.Value < tilicount ? 3 : 0; 
        }    
        // Out-of-range requests are clamped, so 7 becomes 3.
        return Mathf.Clamp(pType, 0, 3);        
    }    

	static IEnumerator ShowInternal(int pType)
	{
		if (s_uiShop == null)
		{
			yield return GameStateUtils.DisableInputUntil(Initialize());
		}
		if (!PaymentData.IsDataBack("official"))
		{
			PaymentData.Init();
		}
		// OnTabChange ignores negative indices, so this reset loads nothing.
		s_uiShop._tabGroup.SelectedIndex = -1;


		var op = new ReportOptionalData(ReportAction.Enter, ReportOperationType.Active, new ReportModules(ReportPrimaryModuleID.pay));
		ReportHelper.ReportAction(op, null);

		s_uiShop.HideAllInList();
		s_uiShop._assets.Hide(true);
		s_uiShop._head.enabled = true;
		var tabShower = s_uiShop._tabGroup.GetComponent<UIShopTabShower>();
		CoroutineProxy.Start(tabShower.Show(pType));
		s_uiShop._assets.Show();
		yield return s_uiShop.popup.Show();

		var binfo = new BackInfo(s_uiShop.name);
		binfo.close = Hide;
		EventCenter.Invoke("WindowChange", binfo);

		s_uiShop._tabGroup.SelectedIndex = pType;
		// The head animator runs for 1.2 seconds counting the popup's show time; with a
		// showDuration of 0.4 this waits 0.8 seconds.
		yield return new WaitForSeconds(1.2f - s_uiShop.popup.showDuration);
		s_uiShop._head.enabled = false;
	}

	public void OnClose()
	{
		// Only this button path clears NeedAutoShowShop; the static Hide leaves it unchanged.
		UIShopTrade.NeedAutoShowShop = false;
		Hide();
	}

	public static void Hide()
	{
		if (s_uiShop == null)
			return;

		s_uiShop._assets.Hide(false);
		CoroutineProxy.Start(s_uiShop.popup.Hide());

		BackInfo info = new BackInfo(s_uiShop.name);
		EventCenter.Invoke("CloseWindow", info);

		PaymentData.hasNewIslandRate = false;
	}

	public void OnBtnAssetClick(int page)
	{
		// Clicking the asset bar for the tab already selected does nothing.
		if (page == _tabGroup.SelectedIndex)
			return;

		_tabGroup.SelectedIndex = page;
	}

	private void OnDestroy()
	{
		// s_request is static, so this unloads the shared prefab request.
		s_request.Unload();
	}
}
