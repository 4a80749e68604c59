/*
 * A single panel instance, loaded from a prefab on demand, shows two tabbed virtual lists filled
 * from server data. Show loads the instance if it is missing, then runs ShowInternal, which clears
 * the lists, may start RequestData, opens the popup and selects a tab. A tab change restarts
 * ChangeTab, which waits for any running request before it rebuilds the selected list. After a
 * successful fetch, RequestData is blocked until 30 seconds have passed. OnDestroy removes the
 * event listeners, clears the instance and unloads the prefab request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XLua;

/// <summary>
/// 功能：大海盗面板
/// </summary>

[Hotfix]
public class UIBadman : MonoBehaviour
{
	/// <summary>
	/// Set by Initialize from the instantiated prefab and cleared in OnDestroy; the static Show and
	/// Hide act on it.
	/// </summary>
	private static UIBadman mInstance;
	private UIWantedBuy wantedBuy;
	[SerializeField] public ScrollRect[] scrollRects = new ScrollRect[2];
	public VirtualList[] lists = new VirtualList[2];
	public Popup popup;
	public SliderPanel sliderPanel;
	public TabGroup tabGroup;
	public GameObject loading;
	public Text wantedCount;
	public GameObject icon;
	public Button closeBtn;

	public GameObject empty;

	#region hotfix

	/// <summary>
	/// Awake resets this to true; RequestData clears it after a successful fetch and sets it again
	/// once 30 seconds have passed since requestTime.
	/// </summary>
	public static bool canRequest = true;
	// 加载界面资源的协程
	public static IEnumerator Initialize ()
	{
		if ( mInstance == null )
		{
			// Kept in a static field so OnDestroy can unload the prefab asset.
			request = GameAssets.LoadAsync<GameObject> ("BadGuys/UI_Badman");
			yield return GameStateUtils.DisableInputUntil (request);
			GameObject original = request.asset as GameObject;
			GameObject go = GameObject.Instantiate (original) as GameObject;
			mInstance = go.GetComponent<UIBadman> ();
		}
	}

	Coroutine tabCoroutine;
	private bool isRequesting;
	private bool mVisible;
	/// <summary>
	/// -1 marks that no successful fetch has happened yet.
	/// </summary>
	private float requestTime = -1f;
	/// <summary>
	/// Holds the last non-negative tab, because hiding selects -1; CheckIslandBack reopens on this
	/// tab.
	/// </summary>
	private int lastTabIndex;
	private BadGuysDataSummary datas;
	private static GameAssetRequest request;

	private void Awake ()
	{
		empty.SetActive(false);
		canRequest = true;
		icon.SetActive(true);
		loading.SetActive (false);

		tabGroup.onChanged += OnTabChanged;
		closeBtn.onClick.AddListener (Hide);
		// Each list's callback passes its own index, so OnRequestItem reads the matching data
		// array.
		lists [0].OnRequestItem = (vItem) => {
			OnRequestItem (0, vItem);
		};
		lists [1].OnRequestItem = (vItem) => {
			OnRequestItem (1, vItem);
		};

		// 监听计数变化
		EventCenter.AddListener<object> ("OnWantedCountChange", onWantedCountChange);
		EventCenter.AddListener<object> ("OnWantedUse", OnWantedUse);
	}

	private void Start ()
	{
		// Passing false to SetParent keeps the spinner's local layout under the loading object.
		GameObject loadingPrefab = GameObject.Instantiate (Global.assets.loadingPrefab) as GameObject;
		loadingPrefab.transform.SetParent (loading.transform, false);
	}

	/// <summary>
	/// 显示大海盗界面
	/// </summary>
	/// <returns>The show.</returns>
	/// <param name="tabIndex">Tab index.</param>
	public static IEnumerator Show (int tabIndex = 0)
	{
		if (mInstance == null) {
			yield return Initialize();
		}
		CoroutineProxy.Start (mInstance.ShowInternal (tabIndex,true));
	}

	public IEnumerator ShowInternal (int tabIndex, bool checkData = true)
	{
		if (mVisible) {
			yield break;
		}

		mVisible = true;

		VirtualList[] lists = this.lists;
		for (int i = 0; i < lists.Length; i++) {
			VirtualList list = lists [i];
			list.ClearList ();
		}
		// CheckIslandBack passes false, so reopening reuses the current datas without a new fetch.
		if (checkData) {
			CoroutineProxy.Start (RequestData());
		}
		CoroutineProxy.Start (popup.Show());

		Select (tabIndex);
		BackInfo backInfo = new BackInfo (this.name);
		// Setting close to Hide lets a listener of the window-change event close this panel.
		backInfo.close = Hide;
		EventCenter.Invoke ("WindowChange", backInfo);
	}

	public static void Hide ()
	{
		Hide (true);
	}

	public static void Hide (bool autoDestroy)
	{
		if (mInstance != null) {
			mInstance.HideInternal (autoDestroy);
		}
	}

	public void HideInternal (bool autoDestroy)
	{
		if (!mVisible) {
			return;
		}

		mVisible = false;

		// Select does not store -1 in lastTabIndex, and ChangeTab hides the slider panel when the
		// index is negative.
		Select (-1);

		BackInfo backInfo = new BackInfo (this.name);
		EventCenter.Invoke ("CloseWindow", backInfo);
		popup.autoDestory = autoDestroy;
		CoroutineProxy.Start (popup.Hide());
	}

	private void OnDestroy ()
	{
		// 消除监听
		EventCenter.RemoveListener<object> ("OnWantedUse", OnWantedUse);

		// 消除监听
		EventCenter.RemoveListener<object> ("OnWantedCountChange", onWantedCountChange);
		mInstance = null;

		// 卸载界面prefab资源
		request.Unload ();
	}

	/// <summary>
	/// For example, Select(1) stores 1; a later Select(-1) keeps lastTabIndex at 1 but sets the tab
	/// group to -1.
	/// </summary>
	public void Select (int tabIndex)
	{
		if (tabIndex >= 0) {
			lastTabIndex = tabIndex;
		}
		tabGroup.SelectedIndex = tabIndex;
	}

	private void OnTabChanged (int tabIndex)
	{
		// Stops any ChangeTab still running, so only one can rebuild the lists at a time.
		if (tabCoroutine != null) {
			CoroutineProxy.Stop (tabCoroutine);
			tabCoroutine = null;
		}
		tabCoroutine = CoroutineProxy.Start (ChangeTab ());
	}

	private IEnumerator ChangeTab ()
	{
		empty.SetActive(false);
		loading.SetActive (false);
		VirtualList[] lists = this.lists;
		for (int i = 0; i < lists.Length; i++) {
			VirtualList list = lists [i];
			list.ClearList ();
		}
		if (tabGroup.SelectedIndex >= 0) {
			scrollRects[0].gameObject.SetActive(tabGroup.SelectedIndex == 0);
			scrollRects[1].gameObject.SetActive(tabGroup.SelectedIndex == 1);

			// 游戏中的滚动框置顶
			scrollRects[0].normalizedPosition = new Vector2 (0, 1);
			scrollRects[1].normalizedPosition = new Vector2 (0, 1);

			yield return 0;
			yield return sliderPanel.Show ();
			// The spinner shows only while RequestData is still running, and the loop below polls
			// each frame until that request ends.
			loading.SetActive (isRequesting);
			while (isRequesting) {
				yield return 0;
			}
			UpdateList (tabGroup.SelectedIndex);
		} else {

			yield return StartCoroutine (sliderPanel.Hide ());
		}
		tabCoroutine = null;
	}

	private void OnRequestItem (int tabIndex, VirtualListItem vItem)
	{
		// If data has not arrived yet, or the item index is past the end of the array, the item is
		// left as it was.
		if (datas != null && tabIndex >= 0) {
			BadGuysData[] array = datas.GetListFromIndex (tabIndex);
			if (array != null && array.Length > vItem.Index) {
				BadmanListItem item = vItem.gameObject.GetComponent<BadmanListItem> ();
				item.onCheckIslandBack = CheckIslandBack;
				item.data = array [vItem.Index];
			}
		}
	}

	/// <summary>
	/// 请求数据回来之后，小岛检查回来的数据
	/// </summary>
	private void CheckIslandBack(){
		// ShowInternal returns at once while mVisible is true, so this reopens the panel only
		// after it has been hidden.
		CoroutineProxy.Start (ShowInternal(lastTabIndex,false));
	}

	private IEnumerator RequestData ()
	{
		// requestTime<0 说明从未请求过
		// requestTime>0 && timeNow-requestTime > 30s 说明已过了超时时间
		if (requestTime < 0 || Time.time - requestTime > 30) {
			canRequest = true;
		}
		// 如果正在请求数据或者不允许请求
		if (isRequesting || !canRequest) {
			yield break;
		}
		empty.SetActive(false);
		isRequesting = true;

		// 等待游戏恢复状态
		while (Global.gameStatus != GameStatus.Playing) {
			yield return 0;
		}

		HTTPOperation op = HTTP.Submit ("tongji/list/", false);
		yield return op;
		// This is cleared whether or not the request succeeded, which lets a waiting ChangeTab go
		// on.
		isRequesting = false;
		loading.SetActive (false);
		LitJson.JsonData root = op.GetJsonData ();
		if (JsonUtils.GetRequestRet (root) == 0) {
			canRequest = false;
			requestTime = Time.time;
			root = JsonUtils.GetJson (root, "data");
			// The count is read from the "data" node, with 0 as the default.
			SetCount (JsonUtils.GetInt (root,"tongjiling",0));
			if (root == null) {
				Debug.LogError ("[Badman]List not exists.");
			} else {
				datas = BadGuysData.AnalyseData (root);
			}
			yield break;
		} else {
			// On a failure, canRequest and requestTime are left unchanged, so the next RequestData
			// can try again at once.
			ErrorCodeHelper.ProcessErrorCodeGenerally (JsonUtils.GetRequestRet (root), null);
		}
	}

	private void SetCount (int count)
	{
		Global.userData.Wanted.Value = count;
		wantedCount.text = count.ToString ();
	}

	public void ClickWantedCountBtn(){
		StartCoroutine (OnWantedButtonDelegete());
	}

	/// <summary>
	/// 点击计数旁边按钮
	/// </summary>
	private IEnumerator OnWantedButtonDelegete ()
	{
		// 如果在iOS完审时候，游客进入大海盗弹框，强制流导入绑定界面
		if(Global.isGuest && !Global.GuestOpenWanted){
			yield return  MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestAccountBinding);
		}else{
			// 如果一切正常，返回武斗欲望spy对应的报告模块
			yield return UIWantedBuy.Show(new ReportModules(ReportPrimaryModuleID.play));
		}
	}



	/// <summary>
	/// 根据Index,更新某一个list
	/// </summary>
	private void UpdateList (int index)
	{
		// 获取数据报错，不处理数据
		if (index < 0 || datas == null || datas.GetListFromIndex (index) == null) {
			return;
		}
		// 当前显示的结果，小岛空时候显示empty
		if (tabGroup.SelectedIndex == index) {
			// The empty marker is changed only for the tab that is currently shown.
			empty.SetActive(datas.GetListFromIndex(index).Length == 0);
		}
		int count = datas.GetListFromIndex (index).Length;
		// Rebuild creates count items, and OnRequestItem fills each of them from the array.
		lists [index].ClearList ();
		lists [index].Rebuild (count);
	}

	// 计数变化
	private void onWantedCountChange (object obj)
	{

		// 防止隐藏之后还有回调
		if (mInstance == null) {
			// After OnDestroy has cleared the instance, a late event does not touch the label.
			return;
		}
		wantedCount.text = Global.userData.Wanted.ValueText;
	}

	// 使用武斗欲望之后
	private void OnWantedUse (object obj)
	{
		// Hide() passes autoDestroy as true, so using the item closes the panel and marks the
		// popup to destroy itself.
		UIBadman.Hide ();
	}

	#endregion
}
