/*
 * Keeps two caches keyed by path: s_requests holds shared asynchronous GameAssetRequest objects,
 * and s_loadedAssets holds synchronously loaded assets with reference counts. Load reads from an
 * asset bundle through AssetBundleManager, but only for paths AllowSyncLoad permits; Unload
 * decrements the count and, at zero, releases the bundle and frees sprites or textures directly or
 * schedules a Resources sweep. Update runs on every 37th frame outside loading, evicting the
 * request with the earliest unloadTime when more than three are marked or the oldest is over ten
 * seconds old, otherwise performing any scheduled sweep.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class GameAssets : MonoBehaviour {
	public static string PlatformPath = string.Empty;
	public static string LocalizationPath = string.Empty;

	private const int MaxCacheCount = 3;
	private const float MaxCacheTime = 10f;
	private const float UnloadUnusedDelay = 10f;

	private static Dictionary<string, GameAssetRequest> s_requests = new Dictionary<string, GameAssetRequest>();
	private static Dictionary<string, LoadedGameAsset> s_loadedAssets = new Dictionary<string, LoadedGameAsset>();
	/// <summary>
	/// -1 means no sweep is scheduled; otherwise the Time.time after which Update calls
	/// Resources.UnloadUnusedAssets.
	/// </summary>
	private static float s_unloadUnusedTime = -1; 

	void Awake() {
		PlatformPath = string.Format("Platform/{0}/", Global.platform.ToString());
		LocalizationPath = string.Format("Localization/{0}/", Language.CurrentLanguage);
		DontDestroyOnLoad(gameObject);
	}

	void Update() {
		if (Time.frameCount % 37 != 0 || Global.gameStatus == GameStatus.Loading) {
			return;
		}
		// 如果加载太多资源或者在很长一段时间没使用则卸载掉
        int count = 0;
        // Only requests with a positive unloadTime are counted, and only those older than now can
        // become earliestPath; e.g. times 2, 5, 7, 9 at time 12 give count 4, above 3, so the
        // entry at 2 is destroyed.
        float earliestUnloadTime = Time.time;
        string earliestPath = null;
        foreach (var pair in s_requests) {
            if (pair.Value.unloadTime > 0) {
                count++;
                if (s_requests[pair.Key].unloadTime < earliestUnloadTime) {
                    earliestUnloadTime = s_requests[pair.Key].unloadTime;
                    earliestPath = pair.Key;
                }
            }
        }
        // If nothing qualified, earliestUnloadTime is still Time.time, the age difference is 0 and
        // fails, so the eviction branch runs only with earliestPath set.
        if ((earliestPath != null && count > MaxCacheCount) || (Time.time - earliestUnloadTime > MaxCacheTime)) {
            // The entry is removed only when Destroy returns true; otherwise it stays and is
            // checked again on a later pass.
            if (s_requests[earliestPath].Destroy()) {
                s_requests.Remove(earliestPath);
            }
        }
		// 卸载未使用的资源
		else if (s_unloadUnusedTime > 0 && Time.time > s_unloadUnusedTime) {
     		Resources.UnloadUnusedAssets();
     		s_unloadUnusedTime = -1;
		}
	}

	/// <summary>
	/// 异步加载资源
	/// </summary>
	/// <param name="path">实例化资源路径</param>
	public static GameAssetRequest LoadAsync<T>(string path) where T : UnityEngine.Object {
		GameAssetRequest request;
		// One request per path is shared by all callers; a repeat call Reloads the existing
		// request instead of creating another.
		if (!s_requests.TryGetValue(path, out request)) {
			request = new GameAssetRequest(path, typeof(T));
			s_requests.Add(path, request);
		}
		else {
			request.Reload();
		}
		return request;
	}

	/// <summary>
	/// 加载资源
	/// </summary>
	/// <param name="path">实例化资源路径</param>
	public static T Load<T>(string path) where T : UnityEngine.Object {
		// 已经加载过则直接返回
		LoadedGameAsset loadedAsset;
		// Each cache hit adds a reference, so every Load must be matched by an Unload before the
		// asset is released.
		if (s_loadedAssets.TryGetValue(path, out loadedAsset)) {
			loadedAsset.ReferencedCount += 1;
			return loadedAsset.Asset as T;
		}

		string assetBundleName = string.Empty;
		string assetName = string.Empty;
		// ParsePath splits the path into asset and bundle names; a path it rejects yields null.
		if (!GameAssetRequest.ParsePath(path, ref assetName, ref assetBundleName)) {
			return null;
		}

		if (!AllowSyncLoad(path, assetBundleName)) {
			Debug.LogError("[GameAsset] This asset can't be sync load:" + path);
			return null;
		}

		AssetBundle assetBundle = AssetBundleManager.LoadSync(assetBundleName);
		T t = assetBundle.LoadAsset<T>(assetName);
		// Whatever LoadAsset returned is cached with a count of 1.
		s_loadedAssets[path] = new LoadedGameAsset(t as UnityEngine.Object);
		return t;
	}

	/// <summary>
	/// 卸载资源
	/// </summary>
	public static void Unload(UnityEngine.Object asset) {
		// 如果是资源方式卸载的，则查找是哪个资源被卸载
		var e = s_loadedAssets.GetEnumerator();
		string unloadAssetPath = null;
		while (e.MoveNext()) {
			if (e.Current.Value.Asset == asset) {
				unloadAssetPath = e.Current.Key;
				break;
			}
		}
		if (!string.IsNullOrEmpty(unloadAssetPath)) {
			Unload(unloadAssetPath);
		}
	}

	public static void Unload(string path) {
		if (!s_loadedAssets.ContainsKey(path)) {
			return;
		}
		
		LoadedGameAsset loadedAsset = s_loadedAssets[path];
		// Returns while other holders remain; an asset loaded twice goes from 2 to 1 here and
		// stays cached.
		if (--loadedAsset.ReferencedCount > 0) {
			return;
		}

		UnityEngine.Object asset = loadedAsset.Asset;
		s_loadedAssets.Remove(path);
		// UnloadAssetsBundle returns true once the bundle's reference count is zero or below;
		// then, or if the asset is already gone, no per-type unloading follows.
		bool isShareAsset = UnloadAssetsBundle(path);
		if (isShareAsset || asset == null) {
			return;
		}

		// 对常用资源类型的资源针对性的处理
		var assetType = asset.GetType();
		if (assetType == typeof(Sprite)) {
			var sprite = asset as Sprite;
            if (sprite.texture != null) {
                Resources.UnloadAsset(sprite.texture);
            }
            Resources.UnloadAsset(sprite);
		}
		else if (typeof(Texture).IsAssignableFrom(assetType)) {
			var texture = asset as Texture;
			Resources.UnloadAsset(texture);
		}
		else {
			// Other asset types are left to a Resources sweep that Update runs UnloadUnusedDelay
			// seconds from now.
			s_unloadUnusedTime = Time.time + UnloadUnusedDelay;
		}
	}

	private static bool UnloadAssetsBundle(string path) {
		int index = path.LastIndexOf('/');
		if (index < 0) {
			Debug.LogError("[GameAsset] Invild path:" + path);
			return false;
		}

		// The bundle name is the lowercased folder part with an "assets/" prefix, e.g.
		// "UI/Icons/star" becomes "assets/ui/icons".
		string assetBundle = ("assets/" + path.Substring(0, index)).ToLower();
		AssetBundleManager.Unload(assetBundle);
		return AssetBundleManager.loader.GetReferencedCount(assetBundle) <= 0;
	}

	/// <summary>
	/// Destroys every request marked for unload, has the loader unload unused bundles, schedules a
	/// Resources sweep ten seconds later and forces a garbage collection.
	/// </summary>
	public static void UnloadUnusedAssets() {
		var e = s_requests.GetEnumerator();
		List<string> removeRequests = new List<string>();
		while (e.MoveNext()) {
			if (e.Current.Value.unloadTime > 0) {
				if (s_requests[e.Current.Key].Destroy()) {
					removeRequests.Add(e.Current.Key);
				}
			}
		}
		// Keys are removed after enumeration because changing a Dictionary while enumerating it
		// throws InvalidOperationException.
		foreach (var key in removeRequests) {
			s_requests.Remove(key);
		}
		AssetBundleManager.loader.UnloadUnused();
		s_unloadUnusedTime = Time.time + 10f;
        GC.Collect();
    }

    private static bool AllowSyncLoad(string path, string assetBundleName) {
		// Synchronous loading is allowed for bundles under Config.SyncFolder, the localization or
		// platform prefixes set in Awake, and the "assets/common" bundle.
		return assetBundleName.StartsWith(Config.SyncFolder)
			|| path.StartsWith(LocalizationPath)
			|| path.StartsWith(PlatformPath)
			|| assetBundleName == "assets/common";
	}
}

/// <summary>
/// Cache entry for a synchronously loaded asset; the count starts at 1 because an entry is created
/// by its first Load.
/// </summary>
class LoadedGameAsset {
	public LoadedGameAsset(UnityEngine.Object asset) {
		Asset = asset;
		ReferencedCount = 1;
	}

	public UnityEngine.Object Asset { get; set; }
	public int ReferencedCount { get; set; }
}
