/*
 * Drives one entry of the function menu: Awake finds the child widgets by name, then InitItem
 * takes a MenuFunctionData and fills the icon, localized name, background style and notice badges
 * from it. The data object decides visibility and notice state, and RefreshStatus can be called
 * again later to re-apply both. Hovering scales the name text. Clicking closes the menu and
 * disables input until the value returned by the data's OnClick. PlayAppearEffect is a coroutine
 * that staggers the reveal by index.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MenuFunctionItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

	//--------------------- Inspector Field -------------------------

	[SerializeField]
	private Sprite _upperBackgroundSprite;

	[SerializeField]
	private Sprite _normalBackgroundSprite;


	//--------------------- Private Field -------------------------

	private GameObject _gameObject;

	private Transform _transform;

	private Image _backgroundImage;

	private Image _iconImage;

	private Image _specialNoticeImage;

	private Text _nameText;

	private Text _noticeNumText;

	private GameObject _noticeNumGO;

	/// <summary>
	/// Sprite lookup on the same GameObject, keyed by the data's Type string.
	/// </summary>
	private SpriteCache _spriteCache;

	private MenuFunctionData _data;



	// =========== Lifecycle =============

	// Awake
	private void Awake() {
		InitUI();
	}

	// 初始化UI
	private void InitUI() {
		_transform = transform;
		_gameObject = gameObject;

		_spriteCache = _transform.GetComponent<SpriteCache>();

		// Only direct children named Info or Notice are wired and others are skipped; if either is
		// missing, its widget fields stay null.
		for (int i = 0, cnt = _transform.childCount; i < cnt; ++i) {
			Transform child = _transform.GetChild(i);
			Transform tran;

			switch(child.name) {
			case "Info":
				child.GetComponent<Button>().onClick.AddListener(OnClick);
				_backgroundImage = child.GetComponent<Image>();
				_iconImage = child.Find("Icon").GetComponent<Image>();
				_nameText = child.Find("Name").GetComponent<Text>();
				break;
			case "Notice":
				_specialNoticeImage = child.Find("Special").GetComponent<Image>();
				// The special badge starts hidden until SetNotice turns it on.
				_specialNoticeImage.gameObject.SetActive(false);

				tran = child.Find("Num");
				_noticeNumGO = tran.gameObject;
				_noticeNumText = tran.Find("Text").GetComponent<Text>();
				break;
			}
		}
	}

	// 鼠标进入
	public void OnPointerEnter(PointerEventData eventData) {
		_nameText.transform.localScale = Vector3.one * 0.9f;
	}

	// 鼠标离开
	public void OnPointerExit(PointerEventData eventData) {
		_nameText.transform.localScale = Vector3.one;
	}


	// ========== External Interface ==============

	// 设置数据
	public void InitItem(MenuFunctionData data) {
		_data = data;
		_gameObject.name = _data.Type;

		// 图片
		Sprite sprite = _spriteCache.Get(_data.Type);
		// When the cache has no sprite for the Type, the prefab's own icon sprite is kept.
		if (null != sprite) {
			_iconImage.sprite = sprite;
			_iconImage.SetNativeSize();
		}

		// 名字
		_nameText.text = Language.GetText(string.Format("UI.menu.{0}", _data.Type));

		SetupStyle();

		RefreshStatus();

		_data.ProcessItemOnCreate(_transform);
	}

	// 设置样式
	private void SetupStyle() {
		// Upper items get the upper sprite and an outline on the name; others get recolored text
		// with a shadow offset 2 units down.
		_backgroundImage.sprite = _data.IsUpper ? _upperBackgroundSprite : _normalBackgroundSprite;

		// 文字样式
		if (_data.IsUpper) {
			Outline outline = _nameText.gameObject.AddComponent<Outline>();
			outline.effectColor = Utils.GetColorByHex("25529D");
			outline.effectDistance = Vector2.right * 1.5f + Vector2.down * 1.5f;

		} else {
			_nameText.color = Utils.GetColorByHex("25529D");

			Shadow shadow = _nameText.gameObject.AddComponent<Shadow>();
			shadow.effectColor = Utils.GetColorByHex("9DD4FF");
			shadow.effectDistance = Vector2.down * 2f;
		}
	}

	// 播放出场效果
	public IEnumerator PlayAppearEffect(int delayIndex) {
		_iconImage.gameObject.SetActive(false);
		_nameText.gameObject.SetActive(false);

		// The delay grows by 0.025 s per index: index 0 waits 0.3 s, index 4 waits 0.4 s, and the
		// name appears 0.025 s after the icon.
		yield return new WaitForSeconds(0.300f + 0.025f * delayIndex);

		_iconImage.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.025f);
		_nameText.gameObject.SetActive(true);
	}

	// 数据刷新
	public bool RefreshStatus() {
		bool showed = _data.IsShow();
		_gameObject.SetActive(showed);

		if (!showed) {
			return false;
		}

		// 设置提示
		return _data.SetupNotice(SetNotice);
	}

	// 设置提示
	void SetNotice(MenuFunctionNoticeInfo noticeInfo) {
		_noticeNumGO.SetActive(noticeInfo.isShowNumNotice);
		_noticeNumText.text = noticeInfo.numNoticeString;

		_specialNoticeImage.gameObject.SetActive(noticeInfo.isShowSpecialNotice);
	}


	// 是否菜单显示
	public bool IsShow() {
		return _data.IsShow();
	}


	// ============= UI Event =============


	// Click页面功能Item
	private void OnClick() {
		// 先关闭下操作窗口
		UIMenu.Instance.ToggleMenu();

		// The menu is toggled first, and then input is disabled through DisableInputUntil using
		// whatever the data's OnClick returns.
		GameStateUtils.DisableInputUntil(_data.OnClick());
	}

}
