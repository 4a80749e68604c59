/*
 * Shows the dungeon-failed popup. Init loads and instantiates the prefab on first use while input
 * is blocked, stores the fail info, then runs Show. Show waits until no other popup is active,
 * fills the HP bar, plays the popup and announces it through "WindowChange" with Hide as its close
 * callback. Hide closes the popup, sends "CloseWindow" and exits the battle if one is running.
 * OnDestroy clears the instance and unloads the asset.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GMDebug;

public class UIDungeonFailed : MonoBehaviour
{
    public static UIDungeonFailed mInstance;
	public Popup popup;

    private static GameAssetRequest request;
	[SerializeField]
	private DungeonHpManager _hpManager;
    [SerializeField]
	private Text _title;

    private DungeonFailInfo _info;
    public static IEnumerator Init(DungeonFailInfo info)
	{
		if (mInstance == null)
		{
			request = GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonFailed");
			yield return GameStateUtils.DisableInputUntil(request);
			mInstance = Instantiate<GameObject>(request.asset as GameObject).GetComponent<UIDungeonFailed>();
		}
		mInstance._info = info;
		
		yield return mInstance.Show();
	}

	void Awake()
	{
		_title.text = string.Format(Language.GetText("UI.Dungeon.Fail.Title"), Language.GetText("UI.Dungeon.BossName"));
	}


	IEnumerator Show()
	{
		// The HP bar stays hidden while other popups are waited out; InitUI turns it back on.
		_hpManager.gameObject.SetActive(false);

		while (PopupMgr.Instance.PopupActive)
			yield return null;

		InitUI();
		yield return popup.Show();

		var backInfo = new BackInfo(mInstance.name);
		backInfo.close = mInstance.Hide;
		EventCenter.Invoke("WindowChange", backInfo);
	}

	void InitUI()
	{
		_hpManager.gameObject.SetActive(true);
		_hpManager.totalHp = _info.TotalHp;
		_hpManager.remainHp = _info.RemainHp;
		_hpManager.UpdateLength();
	}

	public void Hide()
	{
        StartCoroutine(popup.Hide());

		var backInfo = new BackInfo(mInstance.name);
		backInfo.isCleanList = false;
        EventCenter.Invoke("CloseWindow", backInfo);

		if (MonoSingleton<DungeonMgr>.Instance.IsInBattle())
			CoroutineProxy.Start(MonoSingleton<DungeonMgr>.Instance.ExitBattle());
	}

	void OnDestroy()
	{
		mInstance = null;
		request.Unload();
	}
}
