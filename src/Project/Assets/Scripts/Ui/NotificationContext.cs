/*
 * Decides when to show the push-notification prompt and opens the platform permission flow. The
 * prompt is shown at most twice per app version and once per island. It is shown only while push
 * permission is off and the novice guide is not active. Counters live in UserPrefs and are reset
 * when the stored version changes. ShowNotification queues a shared static GameTask that opens
 * NotificationPanel. The panel's open callback completes and clears that task.
 */
using UnityEngine.Events;
public class NotificationContext
{
	public static NotificationContext Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new NotificationContext();
			return s_instance;
		}
	}

	bool IsOpened
	{
		get
		{
			if (Utils.IsAndroid())
			{
				return AndroidNative.IsPushPermissionOn();
			}
			else if (Utils.IsIPhone())
			{
				return IOSNative.IsPushPermissionOn();
			}

			// Platforms other than Android and iPhone report permission as off.
			return false;
		}
	}

	public void OpenPushAuthUI()
    {
		if (Utils.IsAndroid())
		{
			AndroidNative.OpenPushAuthUI();
		}
		else if (Utils.IsIPhone())
		{
			// The first iOS call registers with the system and sets the flag to 1. Later calls
			// open the authorization UI instead.
			if (!UserPrefs.HasKey("IsIosPopup")) UserPrefs.SetInt("IsIosPopup", 0);

			int isPressPopup = UserPrefs.GetInt("IsIosPopup", 0);
			if (isPressPopup == 0)
			{
				IOSNative.RegisterPushToSystem();
                UserPrefs.SetInt("IsIosPopup", 1);
            }
			else
				IOSNative.OpenPushAuthUI();
		}
	}

    bool IsShowNotify
	{
		get
		{
			var version = Global.fullVersion;

			// On a version change, only the total count and the current island's flag are reset.
			// Other islands keep their flags.
			if (UserPrefs.GetString("PreviousVersion", string.Empty) != version)
			{
				UserPrefs.SetInt("NotificationTimes", 0);
				UserPrefs.SetInt(string.Format("CurIslandNotificationTimes_{0}_", Global.islandData.islandId), 0);
				UserPrefs.SetString("PreviousVersion", version);
			}

			_tatolNotifyTimes = UserPrefs.GetInt("NotificationTimes", 0);
            _isShowNotifyCurIsland = UserPrefs.GetInt(string.Format("CurIslandNotificationTimes_{0}_", Global.islandData.islandId), 0) > 0;
            // Example: total 1, island flag 0, permission off and no guide gives true. After a
            // second show the total is 2, so it gives false.
            return !IsOpened && !_isShowNotifyCurIsland && _tatolNotifyTimes < 2 && !Global.userData.IsOnNoviceGuide;
		}
	}

	public int ShowNotificationBuildingLevel
	{
		get
		{
			// Islands with an id below 10 give 5, and all others give 0.
			return Global.islandData.islandId < 10 ? 5 : 0;
		}
	}

	public void ShowNotification()
	{
		if (!IsShowNotify) { return; }

		// A task not yet cleared by the panel callback is reused rather than replaced.
		s_task = s_task ?? new GameTask(() =>
		{
			CoroutineProxy.Start(ShowNotificationPanel());
		}, 0, ShowNotifyPredicate);
		s_task.Invoke();

		// Counts are recorded when the request is made, before the panel opens.
		UserPrefs.SetInt("NotificationTimes", _tatolNotifyTimes = _tatolNotifyTimes + 1);
		UserPrefs.SetInt(string.Format("CurIslandNotificationTimes_{0}_", Global.islandData.islandId), 1);
	}

	private System.Collections.IEnumerator ShowNotificationPanel()
	{
		yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.NotificationPanel, (obj) => {
			// The null check guards against the task already having been cleared.
			if (s_task != null)
			{
				s_task.Complete();
				s_task = null;
			}
		}, null);
	}

	bool ShowNotifyPredicate()
	{
		return GameStateMgr.Instance.ContentEnabled && TaskPredicate.IsAlmostPlayOrIsland();
	}

    static GameTask s_task;

	static NotificationContext s_instance;

	private int _tatolNotifyTimes;

	private bool _isShowNotifyCurIsland;
}
