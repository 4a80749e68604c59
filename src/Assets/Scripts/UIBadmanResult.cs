/*
 * Shows a single shared result popup for a wanted-order attack, loading its prefab the first time
 * it is needed. Static Show stores any incoming JSON in a shared data object created on first
 * access. It then starts a coroutine that instantiates the prefab if there is no instance yet and
 * runs ShowInternal, which fills the texts, opens the popup, sets up the share toggle and plays a
 * sound. Update redraws the countdown every frame from the stored over-time stamp. Hide shares
 * first and closes the popup only from the share callback.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBadmanResult : MonoBehaviour
{
	private static UIBadmanResult s_instance;

	private static GameAssetRequest s_request;

	[SerializeField]
	private Popup popup;

	[SerializeField]
	private AssistHeadDownload headDownload;

	[SerializeField]
	private ShareToggle toggle;

	[SerializeField]
	private Text expirePrefix;

	[SerializeField]
	private Text expire;

	[SerializeField]
	private Text desc;

	[SerializeField]
	private Text damageCount;

	[SerializeField]
	private Text destroyCount;

	[SerializeField]
	private Text defenseCount;

	/// <summary>
	/// Static, so data stored before the prefab exists is still there when the instance reads it.
	/// </summary>
	private static UIBadmanResultData _mData;

	private static UIBadmanResultData _data
	{
		get
		{
			if (_mData == null)
				_mData = new UIBadmanResultData();
			return _mData;
		}
	}

	private static void StoreData(LitJson.JsonData data, long timeOver)
	{
		_data.StoreData(data, timeOver);
	}

	public static void Show(LitJson.JsonData data, long timeOutStamp = 0L)
	{
		// With null data the previously stored results are shown again.
		if (data != null)
		{
			StoreData(data, timeOutStamp);
		}
		CoroutineProxy.Start(Show());
	}

	private static IEnumerator Show()
	{
		if (s_instance == null)
		{
			// Waits for the load to finish so that s_instance is set before ShowInternal is called
			// on it.
			yield return Instantiate();
		}
		yield return s_instance.ShowInternal();
	}

	private static IEnumerator Instantiate()
	{
		s_request = GameAssets.LoadAsync<GameObject>("BadGuys/UI_BadmanResult");
		yield return s_request;
		s_instance = UnityEngine.Object.Instantiate<GameObject>(s_request.asset as GameObject).GetComponent<UIBadmanResult>();
	}

	private IEnumerator ShowInternal()
	{
		ViewUpdate();
		yield return popup.Show();
		toggle.Init(TencentShareType.WantedOrder, true);
		yield return new WaitForSeconds(0.85f);
		AudioPlayer.Play("BadmanResultShow.mp3");
	}

	private void ViewUpdate()
	{
		desc.text = ((_data.GetAttackData().type != UIBadmanResultData.ResultType.beWanted) ? string.Format(Language.GetText("UI.BadGuys.result.desc", true), Utils.ShortenNick(_data.GetAttackData().name, 6)) : string.Format(Language.GetText("UI.BadGuys.result.desc1", true), Utils.ShortenNick(_data.GetAttackData().name, 6)));
		damageCount.text = _data.GetAttackData().damageCount.ToString();
		destroyCount.text = _data.GetAttackData().destroyCount.ToString();
		defenseCount.text = _data.GetAttackData().defenseCount.ToString();
		headDownload.ShowHead(_data.GetHeadData());
		toggle.gameObject.SetActive(!Global.IsHideShareEntry);
	}

	private void Update()
	{
		// An over-time of 0, the default for Show, hides both the countdown and its prefix.
		bool flag = _data.GetOverTime() > 0L;
		if (flag)
		{
			expire.text = GetExpire(_data.GetOverTime());
		}
		expire.enabled = flag;
		expirePrefix.enabled = flag;
	}

	private string GetExpire(long overTime)
	{
		// Remaining seconds are clamped at 0. For example 90061 s gives Days 1, which is not above
		// 1, so the result is 25:01:01; from 2 days on, the day text is used.
		TimeSpan timeSpan = new TimeSpan(0, 0, (int)Math.Max(0L, overTime - NewDays.LocalTimeStamp));
		if (timeSpan.TotalSeconds == 0.0)
		{
			return string.Empty;
		}
		if (timeSpan.Days > 1)
		{
			return Utils.Format(Language.GetText("UI.BadGuys.result.day", true), timeSpan.Days.ToString());
		}
		return (timeSpan.Hours + timeSpan.Days * 24) + ":" + timeSpan.Minutes.ToString().PadLeft(2, '0') + ":" + timeSpan.Seconds.ToString().PadLeft(2, '0');
	}

	private void OnDestroy()
	{
		s_request.Unload();
	}

	public void Hide()
	{
		if (toggle.IsOn)
		{
			CSharpSingleton<PlatformShareReportRecord>.Instance.ReportOpenType(TencentShareType.WantedOrder, ShareOpenType.Initiative);
		}
		// The popup is hidden only when the share callback fires, whatever its result.
		toggle.Share(OnShareTencentCallBack, Global.currentFriendsHeadData);
	}

	private void OnShareTencentCallBack(FriendShareResult result)
	{
		StartCoroutine(popup.Hide());
	}
}
