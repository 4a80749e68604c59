/*
 * Runs a dungeon exit button that slides horizontally into and out of view. Init loads the prefab
 * asynchronously once, instantiates it and deactivates it. Awake records the panel's on-screen
 * position, parks it to the left, and subscribes to the extra-UI visibility flag and the
 * "ExitDungeon" event. Visibility changes drive Show and Hide, which tween the first grandchild
 * and toggle the first child. The event destroys the object, and OnDestroy clears the static
 * instance and unloads the request.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using GMDebug;

public class UIDungeonExit : MonoBehaviour
{
	public static UIDungeonExit mInstance;

	private bool visible = false;
	private static GameAssetRequest request;
	/// <summary>
	/// Lazily caches the first child, which Show and Hide switch on and off around the slide tween.
	/// </summary>
	private GameObject container { get {
			if (mContainer == null)
				mContainer = transform.GetChild(0).gameObject;
			return mContainer;
		}
	}
	GameObject mContainer;

	private Vector2 visiblePos;
	private Vector2 hidePos;

	public static IEnumerator Init()
	{
		if (mInstance == null)
		{
			request = GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonExit");
			yield return request;
			mInstance = Instantiate<GameObject>(request.asset as GameObject).GetComponent<UIDungeonExit>();
			mInstance.gameObject.SetActive(false);
		}
	}

	void Awake()
	{
		InitStatus();
		EventCenter.AddListener("ExitDungeon", OnExitDungeon);

		var visible = GameStateMgr.Instance.UIExtraVisible;
		visible.OnValueChanged += OnVisibleChanged;
		// Applies the current flag at once. Because visible starts false, an initial false leaves
		// the panel at hidePos, while true slides it in.
		OnVisibleChanged(GameStateMgr.Instance.UIExtraVisible);
	}

	void OnDestroy()
	{
		mInstance = null;
		request.Unload();
		EventCenter.RemoveListener("ExitDungeon", OnExitDungeon);

		var visible = GameStateMgr.Instance.UIExtraVisible;
		visible.OnValueChanged -= OnVisibleChanged;
	}

	void OnVisibleChanged(bool value)
	{
		if (value)
			Show();
		else
			Hide();
	}

	void InitStatus()
	{
		visiblePos = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition;
		// Example: a visiblePos of (300, 50) gives a hidePos of (180, 50).
		hidePos = visiblePos + Vector2.left * 120;
		transform.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition = hidePos;
	}

	void EnterDungeonShow(object parms)
	{
		gameObject.SetActive(true);
	}

	void Show()
	{
		if (visible) return;
		visible = true;

		gameObject.SetActive(true);
		RectTransform rect = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
		container.SetActive(true);
		// Killing the running tween stops a pending Hide OnComplete from deactivating the
		// container after it has been shown again.
		DOTween.Kill(rect);
		rect.DOAnchorPos(visiblePos, 0.4f);
	}

	void Hide()
	{
		if (!visible) return;
		visible = false;

		// Activates the object so the tween can run even if it was inactive.
		gameObject.SetActive(true);
		RectTransform rect = transform.GetChild(0).GetChild(0).GetComponent<RectTransform>();
		DOTween.Kill(rect);
		rect.DOAnchorPos(hidePos, 0.4f).OnComplete(() => container.SetActive(false));
	}

	public void OnExitDungeon(object args)
	{
		Destroy(gameObject);
	}

	public void Click()
	{
		if (GuideMgr.Instance.IsGuideingById(GuideID.Dungeon))
			return;

		if (MonoSingleton<DungeonMgr>.Instance.IsStage(DungeonStage.NotInBattle))
		{
			MonoSingleton<DungeonMgr>.Instance.ExitDungeon();
		}
		else if (MonoSingleton<DungeonMgr>.Instance.IsInBattle() && !MonoSingleton<DungeonSceneManager>.Instance.isShooting)
			GameStateUtils.DisableInputUntil(MonoSingleton<DungeonMgr>.Instance.ExitBattle());
	}
}
