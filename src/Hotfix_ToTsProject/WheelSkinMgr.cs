/*
 * Keeps track of which wheel skin asset bundle to load, using the downloaded wheel file config,
 * server skin info and time limits saved on the device. When the "PreGameStartLoadingPhase2" event
 * fires, it creates skinData, requests the "WheelFiles.bytes" config and reads saved expiry times.
 * Once the config arrives, it keeps only the matching entries, loads the icon bundle and caches
 * the online skin's bundle. LoadAssetBundleById uses a built-in bundle or a cached download, and
 * saves the chosen id as "LastWheelId". GetCurrentId reads that id back and checks it.
 */
using CustomLog;
using DG.Tweening;
using LitJson;
using pb;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
public class WheelSkinMgr : MonoSingleton<WheelSkinMgr>
{
	public const int DefaultSkinId = 0;
	public const int CarnivalSkinId = 201;
	public const int WheelIconBundleId = 10000;
	/// <summary>
	/// Ids listed here are built-in bundles that need no download. IsBuildinBundle and
	/// TryGetBuildInBundleName read only this map.
	/// </summary>
	private readonly Dictionary<int, string> AssetMap = new Dictionary<int, string>
	{
		{
			0,
			"assets/wheeldefault"
		},
		{
			201,
			"assets/wheelcarnival"
		}
	};
	public WheelSkinData skinData;
	public List<WheelFilesConfig> configList = new List<WheelFilesConfig>();
	/// <summary>
	/// Set from the "wheelSkin" key. GetCurrentId falls back to it when the saved id is expired or
	/// its config doesn't match.
	/// </summary>
	private int _onlineId;
	private string _currentBundleName;
	/// <summary>
	/// Holds the previous bundle when LoadAssetBundleById is called with isUnloadCurrent false, so
	/// it stays loaded until the next call unloads it.
	/// </summary>
	private string _lastBundleName;
	private AssetBundle _iconBundle;
	/// <summary>
	/// Maps a skin id to its expiry timestamp, for time-limited skins only. It is filled from prefs
	/// at login and rebuilt by RefreshSkinExpireTimestamp.
	/// </summary>
	private Dictionary<int, long> _skinExpireTimestampDict = new Dictionary<int, long>();
	/// <summary>
	/// Stops repeated DownloadConfig calls from starting overlapping requests. It is cleared on
	/// both success and failure.
	/// </summary>
	private bool _isDownloadingConfig;
	public bool IsConfigBack
	{
		get;
		private set;
	}
	public bool IsIconBundleLoaded
	{
		get
		{
			return null != this._iconBundle;
		}
	}
	public int NormalSkinId
	{
		get
		{
			// For example, an _onlineId of 201 gives 201, while int.MinValue gives the default 0.
			return (!this.IsActivityWheelOnline) ? 0 : this._onlineId;
		}
	}
	private bool IsActivityWheelOnline
	{
		get
		{
			return int.MinValue != this._onlineId;
		}
	}
	protected override void OnAwake()
	{
		base.OnAwake();
		EventCenter.AddListener("PreGameStartLoadingPhase2", new UnityAction<object>(this.OnLoginSuccess));
	}
	public override void ClearDataAndStatus()
	{
		base.ClearDataAndStatus();
		this.IsConfigBack = false;
	}
	private void OnLoginSuccess(object args)
	{
		this.skinData = new WheelSkinData();
		this.DownloadConfig();
		this.LoadSkinExpireTimestamp();
	}
	public void ParseOnlineSkinData(JsonData json)
	{
		// Without the key, the previous _onlineId is kept.
		if (!json.Keys.Contains("wheelSkin"))
		{
			return;
		}
		this._onlineId = JsonUtils.GetInt(json, "wheelSkin", 0);
	}
	public IEnumerator OpenChangeSkinWin()
	{
		// With no config yet, a tip is shown and the download is retried, so the player has to
		// open the window again.
		if (!this.IsConfigBack)
		{
			TopTip.Show(Language.GetText("Common.LoadConfigFail", true), 2f, null);
			this.DownloadConfig();
			yield break;
		}
		yield return this.RequestSkinInfo();
		if (!this.skinData.IsDataBack)
		{
			yield break;
		}
		yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.WheelSkinChange, null, null);
		yield break;
	}
	private IEnumerator RequestSkinInfo()
	{
		HTTPOperation operation = HTTP.Submit("wheelSkin/get", true);
		yield return GameStateUtils.ActiveLoadingUntil(operation);
		JsonData jsonData = operation.GetJsonData();
		// Only a response with ret 0 is parsed; otherwise skinData keeps its old state.
		if (JsonUtils.GetRequestRet(jsonData) == 0)
		{
			this.skinData.Parse(jsonData);
		}
	}
	public AssetBundleOperation LoadGameStartWheelAsset()
	{
		int num = this.GetCurrentId();
		// The carnival skin (201) is swapped for the default (0) at game start.
		if (num == 201)
		{
			num = 0;
		}
		return this.LoadAssetBundleById(num, true);
	}
	public AssetBundleOperation LoadAssetBundleById(int id, bool isUnloadCurrent = true)
	{
		this.UnloadLastBundle();
		// When isUnloadCurrent is false, the current name moves to _lastBundleName, so that bundle
		// is unloaded on the next call instead of now.
		if (isUnloadCurrent && !string.IsNullOrEmpty(this._currentBundleName))
		{
			AssetBundleManager.Unload(this._currentBundleName);
		}
		else
		{
			this._lastBundleName = this._currentBundleName;
		}
		// Built-in ids skip the config lookup and leave _currentBundleName unchanged.
		if (this.IsBuildinBundle(id))
		{
			UserPrefs.SetInt("LastWheelId", id);
			return AssetBundleManager.Load(this.TryGetBuildInBundleName(id));
		}
		string url = AssetBundleManager.SetUrlByFileName(this.GetConfig(id).fileName);
		// During the novice guide, or when the download isn't cached yet, id 0 is loaded instead
		// and saved as LastWheelId.
		if (Global.userData.IsOnNoviceGuide || !AssetBundleManager.IsCached(url))
		{
			id = 0;
			url = this.TryGetBuildInBundleName(id);
		}
		this._currentBundleName = url;
		UserPrefs.SetInt("LastWheelId", id);
		return AssetBundleManager.Load(this._currentBundleName);
	}
	private bool IsBuildinBundle(int id)
	{
		return !string.IsNullOrEmpty(this.TryGetBuildInBundleName(id));
	}
	public IEnumerator Cache(int id, Action<bool> callback = null)
	{
		string fileName = this.GetConfig(id).fileName;
		if (this.IsBuildinBundle(id))
		{
			if (callback != null)
			{
				callback(true);
			}
			yield break;
		}
		string url = AssetBundleManager.SetUrlByFileName(fileName);
		if (string.IsNullOrEmpty(url))
		{
			yield break;
		}
		if (AssetBundleManager.IsCached(url))
		{
			if (callback != null)
			{
				callback(true);
			}
			yield break;
		}
		AssetBundleOperation operation = AssetBundleManager.Load(url);
		yield return operation;
		bool success = string.IsNullOrEmpty(operation.error);
		if (callback != null)
		{
			callback(success);
		}
		// The bundle is loaded only to be fetched, and is unloaded right after the callback.
		AssetBundleManager.Unload(url);
	}
	public WheelFilesConfig GetConfig(int id)
	{
		for (int i = 0; i < this.configList.Count; i++)
		{
			if (this.configList[i].id == id)
			{
				return this.configList[i];
			}
		}
		// An unknown or filtered-out id gives an empty config rather than null.
		return new WheelFilesConfig();
	}
	public int GetCurrentId()
	{
		int @int = UserPrefs.GetInt("LastWheelId", this.NormalSkinId);
		// The saved id defaults to NormalSkinId. For example, if the saved id 305 is expired or
		// its config was filtered out, _onlineId is returned instead.
		return (this.IsSkinExpire(@int) || !this.IsValidConfig(this.GetConfig(@int))) ? this._onlineId : @int;
	}
	public Sprite GetIconSprite(int id)
	{
		// Needs the icon bundle to be loaded (see IsIconBundleLoaded). Sprites are named by skin
		// id.
		return this._iconBundle.LoadAsset<Sprite>(id.ToString());
	}
	public bool HasNewSkin()
	{
		return null != this.skinData && this.skinData.HasNewSkin;
	}
	public bool IsDefaultWheel(int id)
	{
		return 0 == id;
	}
	private void LoadSkinExpireTimestamp()
	{
		// The format is "id:timestamp|id:timestamp", as written by RefreshSkinExpireTimestamp.
		string @string = UserPrefs.GetString("WheelSkinExpireTimestamp", string.Empty);
		if (string.IsNullOrEmpty(@string))
		{
			return;
		}
		string[] array = @string.Split(new char[]
		{
			'|'
		});
		int i = 0;
		int num = array.Length;
		while (i < num)
		{
			string[] array2 = array[i].Split(new char[]
			{
				':'
			});
			int key;
			long value;
			// Entries without two parts or with non-numeric parts are skipped.
			if (array2.Length >= 2 && int.TryParse(array2[0], out key) && long.TryParse(array2[1], out value))
			{
				this._skinExpireTimestampDict.Add(key, value);
			}
			i++;
		}
	}
	public void RefreshSkinExpireTimestamp(List<WheelSkinDetail> skinList)
	{
		List<string> list = new List<string>();
		// Rebuilt from the server list, so skins without a time limit drop out. For example, Id 5
		// expiring at 12345 is stored as "5:12345".
		this._skinExpireTimestampDict.Clear();
		int i = 0;
		int count = skinList.Count;
		while (i < count)
		{
			WheelSkinDetail wheelSkinDetail = skinList[i];
			if (wheelSkinDetail.HasTimeLimit())
			{
				this._skinExpireTimestampDict.Add(wheelSkinDetail.Id, wheelSkinDetail.ExpireTimestamp);
				list.Add(string.Format("{0}:{1}", wheelSkinDetail.Id, wheelSkinDetail.ExpireTimestamp));
			}
			i++;
		}
		UserPrefs.SetString("WheelSkinExpireTimestamp", string.Join("|", list.ToArray()));
	}
	private void DownloadConfig()
	{
		if (this._isDownloadingConfig)
		{
			return;
		}
		this._isDownloadingConfig = true;
		base.StartCoroutine(MonoSingleton<ConfigCenterMgr>.Instance.RequestConfig("WheelFiles.bytes", new Action<object>(this.OnLoadConfigSuccess), delegate
		{
			Debug.LogError("Load WheelFile Fail");
			// Clearing the flag lets a later DownloadConfig call retry.
			this._isDownloadingConfig = false;
		}, false));
	}
	private void OnLoadConfigSuccess(object configObject)
	{
		this._isDownloadingConfig = false;
		WheelFilesConfigAry wheelFilesConfigAry = configObject as WheelFilesConfigAry;
		// A null or wrong-type result leaves IsConfigBack and configList unchanged.
		if (wheelFilesConfigAry == null || wheelFilesConfigAry.ary == null)
		{
			return;
		}
		this.configList.Clear();
		int i = 0;
		int count = wheelFilesConfigAry.ary.Count;
		while (i < count)
		{
			// Only entries whose device and plat match ("all" matches anything) are kept.
			if (this.IsValidConfig(wheelFilesConfigAry.ary[i]))
			{
				this.configList.Add(wheelFilesConfigAry.ary[i]);
			}
			i++;
		}
		this.IsConfigBack = true;
		this.skinData.CheckHasNewBornOwnSkinByConfig();
		// These steps run after the config arrives, because Cache and LoadIconBundle get file
		// names from configList.
		base.StartCoroutine(this.LoadIconBundle());
		if (this.IsActivityWheelOnline)
		{
			base.StartCoroutine(this.Cache(this._onlineId, null));
		}
	}
	private IEnumerator LoadIconBundle()
	{
		// Cache puts the icon bundle in the cache first, then it is loaded and kept in
		// _iconBundle.
		yield return this.Cache(WheelIconBundleId, null);
		string url = AssetBundleManager.SetUrlByFileName(this.GetConfig(WheelIconBundleId).fileName);
		AssetBundleOperation operation = AssetBundleManager.Load(url);
		yield return operation;
		if (!operation.isDone || !string.IsNullOrEmpty(operation.error))
		{
			Debug.LogError("Load AssetBundle Fail : " + url);
			yield break;
		}
		this._iconBundle = operation.assetBundle;
	}
	private bool IsSkinExpire(int id)
	{
		// A skin is expired when its stored timestamp is earlier than NewDays.LocalTimeStamp. Ids
		// with no entry never expire.
		return this._skinExpireTimestampDict.ContainsKey(id) && this._skinExpireTimestampDict[id] < NewDays.LocalTimeStamp;
	}
	private bool IsValidConfig(WheelFilesConfig config)
	{
		return ("all" == config.device || Global.userData.device == config.device) && ("all" == config.plat || Global.userData.GetChannelTag() == config.plat);
	}
	private string TryGetBuildInBundleName(int id)
	{
		string result;
		if (this.AssetMap.TryGetValue(id, out result))
		{
			return result;
		}
		Debug.Log("no including wheel asset of id: " + id);
		return string.Empty;
	}
	private void UnloadLastBundle()
	{
		if (!string.IsNullOrEmpty(this._lastBundleName))
		{
			AssetBundleManager.Unload(this._lastBundleName);
		}
	}
	public string GetDescById(int id)
	{
		return Language.GetText("WheelSkin.desc." + id, true);
	}
}
