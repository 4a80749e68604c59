/*
 * Shows the reward popup after a dungeon battle as one lazily created instance, loads the battle's
 * damage breakdown, and sends the claim request before the player leaves the battle. Init is the
 * entry coroutine: it either shows the no-earning tip and exits the battle, or loads the prefab
 * once, copies DungeonMgr's LastRewardInfo into _info and runs Show. Show fires the detail
 * request, waits for other popups to close, fills the virtual list and registers a back-key
 * handler. Closing by the back key or by ClaimReward ends in ClaimRequest, which starts Hide to
 * display the rewards. OnDestroy resets the static state so the next Init starts fresh.
 */
using UnityEngine;
using UnityEngine.Events;
using LitJson;
using System.Collections;

public class UIDungeonRewardGet : MonoBehaviour
{
	static UIDungeonRewardGet mInstance;

	/// <summary>
	/// False when no instance exists. Otherwise it is set once Show gets past the popup wait, and
	/// cleared after a successful claim's rewards are displayed or when the object is destroyed.
	/// </summary>
	public static bool isClaim
	{
		get
		{
			if(mInstance == null)
			{
				return false;
			}

			return mInstance._isClaim;
		}
	}

	public Popup popup;
    public GameObject detail;
    public GameObject detailRequestFailed;
	public ShareToggle toggle;
    public VirtualList vList;
    public GameObject damageItem;
    public GameObject detailList;
    public GameObject list;

	DungeonRewardInfo _info;

	public static IEnumerator Init()
	{
		if (UINoEarningEntrance.isNoEarning)
		{
			ShowNoEarning();
			yield return MonoSingleton<DungeonMgr>.Instance.ExitBattle();

			yield break;
		}

		// isIniting stops a second Init from starting another prefab load while the first is still
		// loading. With no LastRewardInfo there is nothing to show, so no popup is created.
		if (isIniting || MonoSingleton<DungeonMgr>.Instance.Data.LastRewardInfo == null)
		{
			yield break;
		}
		
		if (mInstance == null)
		{
			isIniting = true;

			request = GameAssets.LoadAsync<GameObject>("DungeonUI/UI_DungeonRewardGet");
			yield return GameStateUtils.DisableInputUntil(request);

			mInstance = Instantiate(request.asset as GameObject).GetComponent<UIDungeonRewardGet>();
			isIniting = false;
		}

		// Runs on every call, so a reused instance always shows the newest reward info.
		mInstance._info = MonoSingleton<DungeonMgr>.Instance.Data.LastRewardInfo;
		yield return mInstance.Show();
    }
    static bool isIniting = false;

    /// <summary>
    /// Kept static so OnDestroy can unload the asset that Init loaded.
    /// </summary>
    static private GameAssetRequest request;

    void Awake()
	{
        // Awake runs during Instantiate, before Show calls Rebuild, so the list's row callback is
        // already wired when rows are first requested.
        vList.RequestInterval = 0f;
        vList.OnRequestItem = RequestItem;
        detail.SetActive(false);
        detailRequestFailed.SetActive(false);
        // The share type depends on whether the player is fighting in another player's battle.
        toggle.Init(MonoSingleton<DungeonMgr>.Instance.IsStage(DungeonStage.InOthersBattle) ? TencentShareType.HelpKillBoss : TencentShareType.KillBoss, true);
    }

    void RequestItem(VirtualListItem vItem)
    {
        UIDungeonRewardGetItem item = vItem.rectTransform.GetComponent<UIDungeonRewardGetItem>();
        if(item == null)
        {
            return;
        }
        string key = string.Empty;
        var enumerator = _info.rewardJson.Keys.GetEnumerator();
        // Advances the key enumerator Index+1 times to reach the key at this row's position. For
        // example, Index 2 moves three times and takes the third key. Row order follows the order
        // in which rewardJson.Keys yields its keys.
        for (int i = 0; i < vItem.Index + 1; i++)
        {
            enumerator.MoveNext();
            key = enumerator.Current;
        }

        // An empty key leaves the row unchanged.
        if(string.IsNullOrEmpty(key))
        {
            return;
        }

        item.SetView(key, Global.userData.GetUserPropertyData(key).IconSprite, _info.extraRewardRate);
    }

    static void ShowNoEarning()
    {
        UINoEarningEntrance.ShowTip();
    }

	IEnumerator Show()
	{
        WWWForm form = new WWWForm();
        form.AddField("dungeon_id", _info.Id);
        // Runs alongside the rest of Show. Its callback decides whether the detail panel or the
        // failure panel is shown.
        StartCoroutine(MonoSingleton<DungeonMgr>.Instance.Request("dungeon/detail", form, RequestCallback_Detail));

        // Holds the reward popup back until no other popup is active.
        while (PopupMgr.Instance.PopupActive)
        {
            yield return null;
        }

        _isClaim = true;
        // With no rewards the popup is skipped and the battle is exited directly.
        if (_info.rewardJson == null || _info.rewardJson.Count == 0)
        {
            yield return MonoSingleton<DungeonMgr>.Instance.ExitBattle();
            yield break;
        }

        vList.Rebuild(_info.rewardJson.Count);
		yield return popup.Show();

		// The back handler is registered only after the popup has finished showing.
		AddAndroidBackListener();
	}

    void RequestCallback_Detail(JsonData json)
    {
        int ret = JsonUtils.GetRequestRet(json);
        if (ret == 0)
        {
            MonoSingleton<DungeonMgr>.Instance.Data.ParseBattleDetail(json);
            // Destroy takes effect at the end of the frame, so childCount stays fixed during this
            // loop and each old row is visited.
            for (int i = 0; i < detailList.transform.childCount; i++)
            {
                Destroy(detailList.transform.GetChild(i).gameObject);
            }
            for (int i = 0; i < MonoSingleton<DungeonMgr>.Instance.Data.damageList.Count; i++)
            {
                GameObject item = Instantiate(damageItem);
                item.transform.SetParent(detailList.transform, false);
                UIDungeonDamageItem uidamageItem = item.GetComponent<UIDungeonDamageItem>();
                uidamageItem.userName = MonoSingleton<DungeonMgr>.Instance.Data.damageList[i].name;
                uidamageItem.damageNumber = MonoSingleton<DungeonMgr>.Instance.Data.damageList[i].damage;
                uidamageItem.SetParms(false, true, new Vector2(310, 35), 25);
                uidamageItem.SetCol(new Color32(59, 99, 160, 255));
            }
        }
        // Exactly one of the two panels is active, chosen by the request result.
        detail.SetActive(ret == 0);
        detailRequestFailed.SetActive(ret != 0);
    }
	
	public void OnClose()
	{
		ClaimRequest();
	}

	void AddAndroidBackListener()
	{
		BackInfo bi = new BackInfo(mInstance.name);
		// A back-key press calls OnClose, which claims the reward just as the close button does.
		bi.close = mInstance.OnClose;
		EventCenter.Invoke(EventId.WindowChange, bi);
	}

	void RemoveAndroidBackListener()
	{
		BackInfo bi = new BackInfo(mInstance.name);
		bi.isCleanList = false;
		EventCenter.Invoke(EventId.CloseWindow, bi);
	}

	void OnDestroy()
	{
		mInstance = null;
        request.Unload();
        isIniting = false;
        _isClaim = false;
    }

	public void ClaimReward()
	{
		toggle.Share(TencentCallBack, null);
    }

	void TencentCallBack(FriendShareResult result)
	{
		if(result.IsSucc && Global.platform == Platform.Tencent)
		{
			TopTip.Show(Language.GetText("Tencent.share.Succ"), staytime: 2f);
		}
		ClaimRequest();
	}

	void ClaimRequest()
	{
		WWWForm form = new WWWForm();
		form.AddField("dungeon_id", _info.Id);
		// The loading indicator stays active until the reward request coroutine finishes.
		GameStateUtils.ActiveLoadingUntil(MonoSingleton<DungeonMgr>.Instance.Request("dungeon/reward", form, (json) =>
		{
			int ret = JsonUtils.GetRequestRet(json);
			if(ret != (int) RetCode.Succ)
            {
                // show the message
                ErrorCodeHelper.ProcessErrorCodeGenerally(ret);
            }
			// Hide is started whatever ret was. It shows rewards and exits the battle only on
			// success, so a failed claim just closes the popup after the error is processed.
			CoroutineProxy.Start(Hide(json));
			RemoveAndroidBackListener();
			// A dungeon id that begins with the player's uid counts as the player's own dungeon;
			// any other id counts as helping a friend.
			if(_info.Id.StartsWith(Global.userData.uid.ToString()))
			{
				MonoSingleton<MissionMgr>.Instance.RecordDailyMission("finishSelfiDun",1);
			}else
			{
				MonoSingleton<MissionMgr>.Instance.RecordDailyMission("helpFriDun", 1);
            }

        }));
	}

    bool _isClaim = false;
	IEnumerator Hide(JsonData json)
	{
		yield return popup.Hide();
		if(JsonUtils.GetRequestRet(json) == (int) RetCode.Succ)
		{
			yield return MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data")).Display().WaitForComplete();
            _isClaim = false;
            // The battle is exited only while a dungeon scene manager exists.
            if (MonoSingleton<DungeonSceneManager>.Instance != null)
			{
				yield return MonoSingleton<DungeonMgr>.Instance.ExitBattle();
			}
		}
	}
}
