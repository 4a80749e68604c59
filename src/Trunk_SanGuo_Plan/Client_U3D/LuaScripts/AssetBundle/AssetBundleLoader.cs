/*
 * Loads Unity asset bundles by name from streaming assets, the download cache or a URL set with
 * SetURL, and resolves their dependencies from the manifest that LoadManifest fetches. Dependency
 * lookups do nothing until that manifest is loaded. Each Load or LoadAsync raises a reference
 * count on a bundle and its dependencies, and each Unload lowers those counts. Async loads run as
 * coroutines that write per-bundle progress into a shared table. Update polls the returned
 * operations against that table and also frees parked zero-reference bundles one at a time.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AssetBundleLoader : MonoBehaviour
{
	private const int ConstVersionCode = 0;

	private const int MaxLoadFromFileCount = 1;

	/// <summary>
	/// Set in Awake to the game's version code times 100 plus the last two digits of the build
	/// number; for example, code 12 and build 345 give 1245.
	/// </summary>
	private int _fullVersionCode;

	/// <summary>
	/// Number of file or cache loads now running; StartLoad makes further ones wait while it is 1
	/// or more.
	/// </summary>
	private int _loadingFromFileCount;

	/// <summary>
	/// Per-bundle URL overrides; GetAssetBundleURL also stores the streaming-assets fallback here
	/// on first lookup.
	/// </summary>
	private Dictionary<string, string> _assetBundleURLs = new Dictionary<string, string>();

	private Dictionary<string, AssetBundle> _loadedAssetBundles = new Dictionary<string, AssetBundle>();

	/// <summary>
	/// Bundles whose count fell to zero but that were not freed; LoadInternal can revive them, and
	/// Update or UnloadUnused frees them.
	/// </summary>
	private Dictionary<string, AssetBundle> _unloadedAssetBundles = new Dictionary<string, AssetBundle>();

	private List<AssetBundleOperation> _inProgressOperations = new List<AssetBundleOperation>();

	/// <summary>
	/// Full dependency lists from the manifest, stored only for bundles that have at least one
	/// dependency.
	/// </summary>
	private Dictionary<string, string[]> _dependencies = new Dictionary<string, string[]>();

	private Dictionary<string, int> _referencedCounts = new Dictionary<string, int>();

	/// <summary>
	/// Raw progress of each bundle's own load, from 0 to 1; a value below 1 means a coroutine is
	/// still loading it.
	/// </summary>
	private Dictionary<string, float> _allProgress = new Dictionary<string, float>();

	/// <summary>
	/// Bundles known to have no dependencies, so the manifest is not queried for them again.
	/// </summary>
	private HashSet<string> _noDependencySet = new HashSet<string>();

	public static float ProgressTimeout = 5f;

	private AssetBundleManifest _manifest;

	private string _streamingAssetsURL;

	private string _streamingAssetsPath;

	private void Awake()
	{
		_streamingAssetsURL = Path.Combine(Utils.GetStreamingAssetsURL(), Config.AssetBundlePath);
		_streamingAssetsURL = Path.Combine(_streamingAssetsURL, Utils.GetPlatformFolder());
		_streamingAssetsPath = Path.Combine(Utils.GetStreamingAssetsPath(), Config.AssetBundlePath);
		_streamingAssetsPath = Path.Combine(_streamingAssetsPath, Utils.GetPlatformFolder());
		_fullVersionCode = Utils.GetVersionCode(Global.fullVersion) * 100 + GameSettings.Instance.BuildNumber % 100;
	}

	private void Update()
	{
		// Index advances only when nothing is removed, so the element shifted into slot i is not
		// skipped.
		int i = 0;
		while (i < _inProgressOperations.Count)
		{
			AssetBundleOperation assetBundleOperation = _inProgressOperations[i];
			assetBundleOperation.progress = GetProgress(assetBundleOperation.assetBundleName);
			// A failed load also ends at progress 1, so the operation can finish with a null
			// bundle and the error text set by StartLoad.
			if (assetBundleOperation.progress == 1f)
			{
				assetBundleOperation.assetBundle = GetLoaded(assetBundleOperation.assetBundleName);
				_inProgressOperations.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}
		// The key is found first and removed after the enumeration ends, because changing the
		// dictionary while enumerating it throws. At most one bundle is freed per pass.
		if (Time.frameCount % 23 == 0)
		{
			string text = string.Empty;
			using (Dictionary<string, AssetBundle>.Enumerator enumerator2 = _unloadedAssetBundles.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					if (GetReferencedCount(enumerator2.Current.Key) <= 0)
					{
						text = enumerator2.Current.Key;
						break;
					}
				}
			}
			if (!string.IsNullOrEmpty(text))
			{
				AssetBundle value = null;
				if (_unloadedAssetBundles.TryGetValue(text, out value))
				{
					value.Unload(true);
					_unloadedAssetBundles.Remove(text);
				}
			}
		}
	}

	private void OnDestroy()
	{
		using (Dictionary<string, AssetBundle>.Enumerator enumerator = _loadedAssetBundles.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, AssetBundle> current = enumerator.Current;
				if (null != current.Value)
				{
					// Unload(false) frees the bundle data but leaves assets already loaded from it
					// alive.
					current.Value.Unload(false);
				}
			}
		}
		_assetBundleURLs.Clear();
		_loadedAssetBundles.Clear();
		_inProgressOperations.Clear();
		_dependencies.Clear();
		_referencedCounts.Clear();
		_allProgress.Clear();
	}

	public void SetURL(string assetBundleName, string url)
	{
		_assetBundleURLs[assetBundleName] = url;
	}

	public IEnumerator LoadManifest()
	{
		if (AssetBundleManager.SimulateAssetBundleInEditor)
		{
			yield break;
		}
		// Up to three attempts; the loop stops as soon as one attempt yields a manifest.
		int retryCount = 3;
		while (_manifest == null && retryCount-- > 0)
		{
			AssetBundleOperation assetBundleOperation = LoadAsync(Utils.GetPlatformFolder(), true);
			yield return assetBundleOperation;
			AssetBundle assetBundle = assetBundleOperation.assetBundle;
			if (assetBundle != null)
			{
				_manifest = assetBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
				// The manifest object is kept after its bundle is released with Unload(false).
				assetBundle.Unload(false);
			}
		}
	}

	/// <summary>
	/// Returns a bundle only when it and every recorded dependency are loaded; otherwise it returns
	/// null even if the bundle itself is loaded.
	/// </summary>
	public AssetBundle GetLoaded(string assetBundleName)
	{
		AssetBundle value = null;
		_loadedAssetBundles.TryGetValue(assetBundleName, out value);
		if (value == null)
		{
			return null;
		}
		string[] value2 = null;
		if (!_dependencies.TryGetValue(assetBundleName, out value2))
		{
			return value;
		}
		string[] array = value2;
		foreach (string key in array)
		{
			AssetBundle value3;
			_loadedAssetBundles.TryGetValue(key, out value3);
			if (value3 == null)
			{
				return null;
			}
		}
		return value;
	}

	/// <summary>
	/// isManifest skips the dependency lookup. Callers poll or yield on the returned operation, and
	/// Update fills in its bundle.
	/// </summary>
	public AssetBundleOperation LoadAsync(string assetBundleName, bool isManifest = false)
	{
		LoadInternal(assetBundleName, true);
		if (!isManifest)
		{
			LoadDependencies(assetBundleName, true);
		}
		AssetBundleOperation assetBundleOperation = new AssetBundleOperation(assetBundleName);
		_inProgressOperations.Add(assetBundleOperation);
		return assetBundleOperation;
	}

	/// <summary>
	/// Returns the bundle even if one of its dependencies failed to load.
	/// </summary>
	public AssetBundle Load(string assetBundleName, bool isManifest = false)
	{
		LoadInternal(assetBundleName, false);
		if (!isManifest)
		{
			LoadDependencies(assetBundleName, false);
		}
		AssetBundle value = null;
		_loadedAssetBundles.TryGetValue(assetBundleName, out value);
		return value;
	}

	private void LoadInternal(string assetBundleName, bool async)
	{
		// The count goes up before any early return, so every call must be matched by an Unload,
		// even when the bundle is already loaded or fails to load.
		ModifyReferencedCount(assetBundleName, 1);
		AssetBundle value = null;
		if (_loadedAssetBundles.TryGetValue(assetBundleName, out value))
		{
			return;
		}
		// A parked bundle is reused instead of being read again.
		if (_unloadedAssetBundles.TryGetValue(assetBundleName, out value))
		{
			_unloadedAssetBundles.Remove(assetBundleName);
			_loadedAssetBundles.Add(assetBundleName, value);
			SetProgress(assetBundleName, 1f);
			return;
		}
		bool flag = SyncEnabled(assetBundleName);
		if (async)
		{
			float value2;
			// Progress below 1 means a coroutine is already loading this bundle, so only the count
			// is raised. A value of 1 for a bundle not loaded means an earlier load failed or was
			// dropped, and the load starts again.
			if (_allProgress.TryGetValue(assetBundleName, out value2) && value2 != 1f)
			{
				return;
			}
			string assetBundleURL = GetAssetBundleURL(assetBundleName);
			// Bundles that may be loaded synchronously are passed cache=false and are not stored
			// in the download cache.
			StartCoroutine(StartLoad(assetBundleName, assetBundleURL, !flag));
		}
		else
		{
			// The error is only logged; the file load is still attempted from the streaming assets
			// path.
			if (!flag)
			{
				Debug.LogError("[AssetBundle]This asset bundle can't be sync load:" + assetBundleName);
			}
			string streamAssetsPath = GetStreamAssetsPath(assetBundleName);
			value = AssetBundle.LoadFromFile(streamAssetsPath);
			if (value == null)
			{
				Debug.LogError("[AssetBundle]Load error:" + assetBundleName);
				return;
			}
			if (Debug.enabled)
			{
				Debug.Log("Load AssetBundle :" + streamAssetsPath);
			}
			_loadedAssetBundles.Add(assetBundleName, value);
			SetProgress(assetBundleName, 1f);
		}
	}

	private void LoadDependencies(string assetBundleName, bool async)
	{
		// Without a manifest no dependencies are loaded.
		if (!(_manifest == null) && !_noDependencySet.Contains(assetBundleName))
		{
			string[] value;
			if (!_dependencies.TryGetValue(assetBundleName, out value))
			{
				value = _manifest.GetAllDependencies(assetBundleName);
				// An empty list is not stored in _dependencies, so UnloadInternal later parks such
				// a bundle instead of freeing it at once.
				if (value.Length == 0)
				{
					_noDependencySet.Add(assetBundleName);
					return;
				}
				_dependencies.Add(assetBundleName, value);
			}
			for (int i = 0; i < value.Length; i++)
			{
				LoadInternal(value[i], async);
			}
		}
	}

	private IEnumerator StartLoad(string assetBundleName, string url, bool cache)
	{
		if (Debug.enabled)
		{
			Debug.Log("LoadAsync AssetBundle :" + url);
		}
		// Progress 0 marks the bundle as in flight, so concurrent LoadInternal calls skip starting
		// a second coroutine.
		SetProgress(assetBundleName, 0f);
		float time = Time.time;
		// Streaming-assets and already cached bundles count as file loads and run one at a time.
		bool loadFromFile = url.StartsWith(_streamingAssetsURL) || IsCached(assetBundleName);
		if (loadFromFile)
		{
			while (_loadingFromFileCount >= 1)
			{
				yield return null;
			}
			_loadingFromFileCount++;
		}
		GameCrashHelper.Instance.Log("start to load(async) ab:", url);
		float start = Time.time;
		WWW www = null;
		// Outside editor simulation, non-streaming URLs go through the download cache with the
		// version from GetVersionCode.
		if ((!Application.isEditor || !AssetBundleManager.SimulateAssetBundleInEditor) && !url.StartsWith(_streamingAssetsURL))
		{
			if (cache)
			{
				www = WWW.LoadFromCacheOrDownload(url, GetVersionCode(url));
			}
			else
			{
				www = new WWW(url);
			}
		}
		else
		{
			www = new WWW(url);
		}
		if (loadFromFile)
		{
			while (!www.isDone)
			{
				// Progress is capped at 0.9999 so the bundle never reads as finished before the
				// request is done.
				SetProgress(assetBundleName, Mathf.Clamp(www.progress, 0f, 0.9999f));
				yield return 0;
			}
		}
		else
		{
			// Remote loads stop if progress stays the same for more than ProgressTimeout seconds;
			// for example, if it stays at 0.4 from time 10, the loop breaks after time 15. File
			// loads have no timeout.
			float num = 0f;
			float prevChange = Time.time;
			while (!www.isDone)
			{
				if (num != www.progress)
				{
					num = www.progress;
					prevChange = Time.time;
				}
				else if (Time.time - prevChange > ProgressTimeout)
				{
					break;
				}
				SetProgress(assetBundleName, Mathf.Clamp(www.progress, 0f, 0.9999f));
				yield return 0;
			}
		}
		// Set to 1 even on failure so that waiting operations finish.
		SetProgress(assetBundleName, 1f);
		if (!www.isDone || !string.IsNullOrEmpty(www.error) || www.assetBundle == null)
		{
			string text = (www.isDone ? (string.IsNullOrEmpty(www.error) ? "AssetBundle is null." : www.error) : "Timeout.");
			// Only the first operation found for this bundle receives the error text.
			for (int i = 0; i < _inProgressOperations.Count; i++)
			{
				AssetBundleOperation assetBundleOperation = _inProgressOperations[i];
				if (assetBundleOperation.assetBundleName == assetBundleName)
				{
					assetBundleOperation.error = text;
					Debug.LogError("Load AssetBundle error. AssetBundleName:" + assetBundleName + " Error:" + text);
					break;
				}
			}
		}
		else
		{
			// If every reference was dropped while the load was running, the bundle is released
			// instead of being stored.
			if (GetReferencedCount(assetBundleName) <= 0)
			{
				www.assetBundle.Unload(false);
			}
			else
			{
				_loadedAssetBundles.Add(assetBundleName, www.assetBundle);
			}
			if (Debug.enabled)
			{
				Debug.Log(string.Format("Load AssetBundle success. {0} WaitTime: {1}; LoadTime:{2}", assetBundleName, (start - time).ToString("F4"), (Time.time - start).ToString("F4")));
			}
			GameCrashHelper.Instance.Log("load ab success:ab=", assetBundleName);
		}
		if (loadFromFile && _loadingFromFileCount > 0)
		{
			_loadingFromFileCount--;
		}
		www.Dispose();
	}

	/// <summary>
	/// Averages the bundle's own progress with each dependency's, with missing entries counting as
	/// 0. For example, own progress 1 and two dependencies at 0.5 and 0 give 1.5 / 3 = 0.5.
	/// </summary>
	public float GetProgress(string assetBundleName)
	{
		float num = 0f;
		AssetBundle loaded = GetLoaded(assetBundleName);
		if (loaded != null)
		{
			return 1f;
		}
		float value = 0f;
		_allProgress.TryGetValue(assetBundleName, out value);
		num += value;
		string[] value2 = null;
		if (_dependencies.TryGetValue(assetBundleName, out value2) && value2 != null)
		{
			int num2 = value2.Length;
			for (int i = 0; i < num2; i++)
			{
				value = 0f;
				_allProgress.TryGetValue(value2[i], out value);
				num += value;
			}
			num /= (float)(num2 + 1);
		}
		return num;
	}

	private void SetProgress(string assetBundleName, float progress)
	{
		_allProgress[assetBundleName] = Mathf.Clamp01(progress);
	}

	/// <summary>
	/// Lowers the count of the bundle and of each dependency recorded by LoadDependencies.
	/// </summary>
	public void Unload(string assetBundleName)
	{
		UnloadInternal(assetBundleName);
		UnloadDependencies(assetBundleName);
	}

	public bool IsCached(string assetBundleName)
	{
		string assetBundleURL = GetAssetBundleURL(assetBundleName);
		bool result = Caching.IsVersionCached(assetBundleURL, GetVersionCode(assetBundleURL));
		return result;
	}

	/// <summary>
	/// Frees every parked bundle at once with Unload(true), which also destroys assets loaded from
	/// it.
	/// </summary>
	public void UnloadUnused()
	{
		using (Dictionary<string, AssetBundle>.Enumerator enumerator = _unloadedAssetBundles.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				enumerator.Current.Value.Unload(true);
			}
		}
		_unloadedAssetBundles.Clear();
	}

	public static bool SyncEnabled(string assetBundleName)
	{
		return assetBundleName.StartsWith(Config.SyncFolder);
	}

	private void UnloadDependencies(string assetBundleName)
	{
		string[] value = null;
		if (_dependencies.TryGetValue(assetBundleName, out value))
		{
			string[] array = value;
			foreach (string assetBundleName2 in array)
			{
				UnloadInternal(assetBundleName2);
			}
		}
	}

	private void UnloadInternal(string assetBundleName)
	{
		ModifyReferencedCount(assetBundleName, -1);
		if (GetReferencedCount(assetBundleName) <= 0)
		{
			AssetBundle value = null;
			if (_loadedAssetBundles.TryGetValue(assetBundleName, out value))
			{
				// Bundles with recorded dependencies are freed at once; all others are parked in
				// _unloadedAssetBundles for deferred freeing.
				if (!_dependencies.ContainsKey(assetBundleName))
				{
					_unloadedAssetBundles[assetBundleName] = value;
				}
				else
				{
					value.Unload(true);
				}
				_loadedAssetBundles.Remove(assetBundleName);
			}
		}
	}

	private void ModifyReferencedCount(string assetBundleName, int delta)
	{
		int value = 0;
		if (!_referencedCounts.TryGetValue(assetBundleName, out value))
		{
			value = 0;
		}
		// Counts never go below zero, so extra Unload calls leave the count at 0.
		_referencedCounts[assetBundleName] = Mathf.Max(0, value + delta);
	}

	public int GetReferencedCount(string assetBundleName)
	{
		return (!_referencedCounts.ContainsKey(assetBundleName)) ? 0 : _referencedCounts[assetBundleName];
	}

	/// <summary>
	/// The fallback is stored, and a later SetURL overwrites it.
	/// </summary>
	public string GetAssetBundleURL(string assetBundleName)
	{
		string value = null;
		if (!_assetBundleURLs.TryGetValue(assetBundleName, out value))
		{
			value = GetStreamAssetsURL(assetBundleName);
			_assetBundleURLs[assetBundleName] = value;
		}
		return value;
	}

	public string GetStreamAssetsURL(string assetBundleName)
	{
		return Path.Combine(_streamingAssetsURL, assetBundleName);
	}

	public string GetStreamAssetsPath(string assetBundleName)
	{
		return Path.Combine(_streamingAssetsPath, assetBundleName);
	}

	/// <summary>
	/// Only streaming-assets URLs get the full version code; every other URL gets 0 for caching and
	/// for IsCached.
	/// </summary>
	public int GetVersionCode(string url)
	{
		return (!url.StartsWith(_streamingAssetsURL)) ? 0 : _fullVersionCode;
	}
}
