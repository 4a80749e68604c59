/*
 * Builds one island from its asset bundle: a land model plus five building slots, each picked by a
 * name made from slot index, level and status and placed with offsets from a per-island config.
 * Setting data tears down the current models, and CreatIsland then caches the config, creates the
 * land and creates each building in turn. Each load runs as a tracked coroutine that a newer
 * request or DestroyIsland stops. Show and Hide move the island between its start position and a
 * lower one, and they share one tween field so that two moves never run at once. The show and hide
 * effects hang under one static parent shared by every island.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// 岛屿类
/// </summary>
public class Island : MonoBehaviour {

	private const string LandName = "Land";
	/// <summary>
	/// Sizes the buildings, damageEffects and buildingCoroutines arrays and bounds every per-slot
	/// loop.
	/// </summary>
	private const int BuildingCount = 5;

	/// <summary>
	/// 岛型摆放点Y轴偏移
	/// </summary>
	public static readonly Vector3 hideOffset = new Vector3 (0, 5f, 0);

	private static List<int> cachedAssetBundles;

	/// <summary>
	/// 岛屿相关特效对象（所有岛屿公用的，非该岛屿实例所有）
	/// </summary>
	private static GameObject islandEffects;

	/// <summary>
	/// Shared by all islands and keyed by island id; LoadConfig adds an entry only once, and the
	/// Get...Config helpers fall back to zero or null for ids not yet loaded.
	/// </summary>
	public static Dictionary<int, IslandConfig> configs =  new Dictionary<int, IslandConfig>();

	/// <summary>
	/// -1 means not looked up yet; CheckLayer fills it on first use.
	/// </summary>
	private int islandLayer = -1;
	/// <summary>
	/// While false, CheckLayer returns at once and neither checks nor fixes layers.
	/// </summary>
	private bool setLayerEnable = false;

	private GameObject land;
	private GameObject[] buildings;
	private GameObject[] damageEffects;
	private Shield mShield;

	private GameObjectProxy hideEffect;
	private GameObjectProxy showEffect;

	private Vector3 showPosition;
	private Vector3 hidePosition;

	private Coroutine islandCoroutine;
	private Coroutine landCoroutine;
	/// <summary>
	/// Holds the running CreatBuildingInternal for each slot so a new request or DestroyIsland can
	/// stop it; null means idle.
	/// </summary>
	private Coroutine[] buildingCoroutines;
	/// <summary>
	/// Non-null while a Show or Hide move runs; the tweening property reads it and the opposite
	/// call waits on it.
	/// </summary>
	private Tween tween;

	private IslandData mData;
	/// <summary>
	/// Starts true because Awake takes the current position as the shown one, so a first Show does
	/// nothing.
	/// </summary>
	private bool mVisible = true;
	private bool mHideEffectActive;

	public Island()
        : base()
    {
        // Allocated here so the arrays exist before Awake or any coroutine indexes them.
        buildings = new GameObject[BuildingCount];
        damageEffects = new GameObject[BuildingCount];
        buildingCoroutines = new Coroutine[BuildingCount];
    }


	void Awake()
	{
		// Both positions are fixed once, so the island must stand where it should be shown when it
		// wakes; with hideOffset y of 5, a start at y 0 hides at y -5.
		showPosition = transform.position;
		hidePosition = showPosition - hideOffset;

		IslandEffectLimiter.positionY = transform.position.y;

        // Static parent: the first island to wake creates it and the rest reuse it.
        if (islandEffects == null)
        {
            islandEffects = new GameObject("IslandEffects");
            islandEffects.transform.SetParent(Global.mainScene);
        }

		hideEffect = new GameObjectProxy("Island/IslandHideEffect");
		hideEffect.SetParent(islandEffects.transform, false);
		hideEffect.position = transform.position;
		hideEffect.eulerAngles = transform.eulerAngles;
		hideEffect.SetActive(false);

		showEffect = new GameObjectProxy("Island/IslandShowEffect");
		showEffect.SetParent(islandEffects.transform, false);
		showEffect.position = transform.position;
		showEffect.eulerAngles = transform.eulerAngles;
		showEffect.SetActive(false);
	}

	void LateUpdate()
	{
		// Checked only every eighth frame while playing; the effect shows only when
		// hideEffectActive is set and the island is below that height.
		if(Global.gameStatus == GameStatus.Playing && Time.frameCount % 8 == 0)
		{
			hideEffect.SetActive(mHideEffectActive && transform.position.y < -7.53f);
		}
	}

	void OnDestroy()
	{
		hideEffect.Destroy();
		showEffect.Destroy();
	}

    /// <summary>
    /// With animation, waits frame by frame for a running tween to end and gives up if a Hide call
    /// clears mVisible meanwhile, then tweens to showPosition over one second. Without animation,
    /// it kills any tween and snaps into place.
    /// </summary>
    public IEnumerator Show(bool animation)
    {
        if (mVisible)
        {
            yield break;
        }
        mVisible = true;

		if(animation)
		{
			while(tween != null)
			{
				if(!mVisible)
				{
					yield break;
				}
				yield return 0;
			}

			AudioPlayer.Play("IslandShow.mp3");
			// Turning the effect off first makes it restart even if it is still active from an
			// earlier show.
			showEffect.SetActive(false);
			showEffect.SetActive(true);
			tween = transform.DOMove(showPosition, 1f).SetEase(Ease.OutExpo);
			yield return tween.WaitForCompletion();
		}
		else
		{
			if(tween != null)
			{
				tween.Kill();
			}
			transform.position = showPosition;
		}
		// Clearing the tween lets a Hide that is waiting in its loop go ahead.
		tween = null;
    }

    /// <summary>
    /// Mirrors Show, but without sound or effect and with an InQuad ease toward hidePosition.
    /// </summary>
    public IEnumerator Hide(bool animation)
    {
        if (!mVisible)
        {
            yield break;
        }
        mVisible = false;

		if(animation)
		{
			while(tween != null)
			{
				if(mVisible)
				{
					yield break;
				}
				yield return 0;
			}

			tween = transform.DOMove(hidePosition, 1f).SetEase(Ease.InQuad);
			yield return tween.WaitForCompletion();
		}
		else
		{
			if(tween != null)
			{
				tween.Kill();
			}
			transform.position = hidePosition;
		}
		tween = null;
    }

	/// <summary>
	/// 将缩放变换转换成迷你盾形状(在变换之前的形状和位置)
	/// </summary>
	/// <param name="index">变化缩放的建筑物Index</param>
	public void TransformToMiniShieldScale( int index)
	{
		// An empty slot does nothing; index must be 0 to 4. Reading shield creates the shield if
		// it does not exist yet.
		if(null == buildings[index]) return;
		shield.TransformMiniShieldScale(buildings[index], buildings[index].transform.localPosition);
	}

	public bool visible
	{
		get
		{
			return mVisible;
		}
	}

	public bool tweening
	{
		get
		{
			return tween != null;
		}
	}

    /// <summary>
    /// Rebuilds only slots that are empty or whose object name differs from what data now implies,
    /// one slot after another; e.g. slot 0 at level 3 with status 1 expects "1_3_1".
    /// </summary>
    public IEnumerator UpdateBuildings()
    {
        for (int i = 0; i < BuildingCount; i++)
        {
            string name = GetBuildingName(i, data.buildings[i], data.GetBuildingStatus(i));
            if (buildings[i] == null || buildings[i].name != name)
            {
                yield return CreatBuilding(i);
            }
        }
    }

    public GameObject GetBuilding(int index)
    {
        // Out-of-range indices return null instead of throwing.
        if (index < 0 || index >= buildings.Length)
        {
            return null;
        }
        return buildings[index];
    }

    /// <summary>
    /// Skips the call when data is null or the index is out of range. A load already running for
    /// the slot is stopped, so only the newest request writes the slot, and the caller waits for
    /// that load to end.
    /// </summary>
    public IEnumerator CreatBuilding(int index, bool destroyOld = true)
    {
        if (data != null && index >= 0 && index < buildings.Length)
        {
            if (buildingCoroutines[index] != null)
            {
                StopCoroutine(buildingCoroutines[index]);
                buildingCoroutines[index] = null;
            }
            buildingCoroutines[index] = StartCoroutine(CreatBuildingInternal(index, destroyOld));
            yield return buildingCoroutines[index];
        }
    }

	private IEnumerator CreatLand()
	{
		// Stops a pending land load and destroys the old land so that only one land model exists.
		if(landCoroutine != null)
		{
			StopCoroutine(landCoroutine);
		}
		landCoroutine = null;

		if(land != null)
		{
			Destroy(land);
		}
		landCoroutine = StartCoroutine(CreatLandInternal());
		yield return landCoroutine;
	}

	IEnumerator CreatBuildingInternal(int index, bool destroyOld = true)
	{
		if(destroyOld && buildings[index] != null)
		{
			Destroy(buildings[index]);
		}
		if(damageEffects[index] != null)
		{
			Global.assets.BuildingDamagePool.Recycle(damageEffects[index]);
			damageEffects[index] = null;
		}
		// Status 2 is handled even at level 0; any other status at level 0 or below leaves the
		// slot empty.
		if(data.buildings[index] <= 0 && data.GetBuildingStatus(index) != 2)
		{
			buildings[index] = null;
			yield break;
		}
		string buildingName = GetBuildingName(index, mData.buildings[index], mData.GetBuildingStatus(index));
		if(mData.GetBuildingStatus(index) == 2)
		{
			// A null config, from a missing island or a zero scale, means no destroyed model is
			// created.
			SerializableTransform config = GetDestroyConfig(mData.islandId, index);
			if(config != null)
			{
				var destroy = GameObject.Instantiate(Global.assets.BuildingDestoryPrefab);
				destroy.SetActive(true);
				destroy.name = buildingName;
				destroy.transform.SetParent(this.gameObject.transform, false);
				destroy.transform.localPosition = config.position;
				destroy.transform.localEulerAngles = config.eulerAngles;
				destroy.transform.localScale = config.scale;
				buildings[index] = destroy;
			}
		}
		else
		{
		if(string.IsNullOrEmpty(buildingName))
		{
			Debug.LogError("BuildingName is null.");
			yield break;
		}
		AssetBundle ab = IslandLoader.GetLoadedIsland(mData.islandId);
		if(ab == null)
		{
			Debug.LogError("AssetBundle is not loaded (May be unloaded). IslandID:" + mData.islandId);
			yield break;
		}
		var task = ab.LoadAssetAsync<GameObject>(buildingName);
		yield return task;
		GameObject prefab = task.asset as GameObject;
		if(prefab == null)
		{
				Debug.LogError("The AssetBundle has no this GameObject. buildingName:" + buildingName + " IslandID:" + mData.islandId);
				buildingCoroutines[index] = null;
			yield break;
		}

		Vector3 b = GetBuildConfig(mData.islandId, index);
		// The wrapper sits at the build offset and the model is shifted back by the same amount,
		// so the model keeps its prefab placement while the wrapper pivots at the build point;
		// e.g. offset (2,0,1) with model at p gives child position p-(2,0,1).
		GameObject instance = new GameObject(buildingName);
		instance.transform.SetParent(this.transform, false);
		instance.transform.localPosition = b;

		prefab = AssetBundleManager.SimulateLoadAsset<GameObject>(prefab, ab.name, buildingName);
		GameObject go = Instantiate(prefab);
		CheckLayer(go);
			go.transform.SetParent(instance.transform, false);
			go.transform.localPosition -= b;

		if(go != null && data.buildings[index] > 0)
		{
			if( data.GetBuildingStatus(index) == 1)
			{
				// Only status 1 with a level above 0 gets a pooled damage effect placed at the
				// config's damage offset.
				GameObject effect = Global.assets.BuildingDamagePool.Retrive();
				effect.transform.SetParent(transform);
				effect.transform.localPosition = GetDamageConfig(mData.islandId, index);
				damageEffects[index] = effect;
				}
			}
		buildings[index] = instance;
		}
		// Null marks the slot's load as finished for CreatBuilding and DestroyIsland.
		buildingCoroutines[index] = null;
	}

	IEnumerator CreatLandInternal()
	{
		AssetBundle ab = IslandLoader.GetLoadedIsland(mData.islandId);
		if(ab == null)
		{
			Debug.LogError("AssetBundle is not loaded. IslandID:" + mData.islandId);
			yield break;
		}
		// Land is the asset named "Land" in the island's bundle, parented with its local transform
		// kept.
		var task = ab.LoadAssetAsync<GameObject>(LandName);
		yield return task;
		GameObject prefab = task.asset as GameObject;
		if(prefab == null)
		{
			Debug.LogError("The AssetBundle has no this GameObject. buildingName:Land IslandID:" + mData.islandId);
			landCoroutine = null;
			yield break;
		}
		string path = AssetBundleManager.GetIslandAsset(mData.islandId).islandAssetBundle;
		prefab = AssetBundleManager.SimulateLoadAsset<GameObject>(prefab, path, LandName);
		land = Instantiate(prefab);
		land.transform.SetParent(this.transform, false);
		CheckLayer(land);
		landCoroutine = null;
	}

	/// <summary>
	/// Stops any earlier full build before starting a new one, and the caller waits until it ends.
	/// </summary>
	public IEnumerator CreatIsland()
	{
		if(islandCoroutine != null)
		{
			StopCoroutine(islandCoroutine);
		}

		islandCoroutine = StartCoroutine(CreatIslandInternal());
		yield return islandCoroutine;
	}

	IEnumerator CreatIslandInternal()
	{
		if(mData != null)
		{
			// StartCoroutine runs this method up to its first yield before returning, so
			// islandCoroutine still holds the previous run here and this run is not stopped.
			DestroyIsland();
			AssetBundle ab = IslandLoader.GetLoadedIsland(mData.islandId);
			if(ab == null)
			{
				Debug.LogError("AssetBundle is not loaded. IslandID:" + mData.islandId);
				yield break;
			}

			// The config must be cached before the buildings are made, since their offsets are
			// read from it.
			LoadConfig(mData.islandId);
			yield return CreatLand();
			for(int i = 0; i < BuildingCount; i++)
			{
				yield return CreatBuilding(i);
			}
			islandCoroutine = null;
		}
	}

	/// <summary>
	/// Stops every pending load, destroys land and buildings, and returns damage effects to the
	/// pool. The shield is only deactivated so that it can be reused.
	/// </summary>
	public void DestroyIsland()
	{
		if(islandCoroutine != null)
		{
			StopCoroutine(islandCoroutine);
		}
		islandCoroutine = null;

		if(landCoroutine != null)
		{
			StopCoroutine(landCoroutine);
		}
		landCoroutine = null;

		if(land != null)
		{
			Destroy(land);
		}

		for(int i = 0; i < BuildingCount; i++)
		{
			if(buildingCoroutines[i] != null)
			{
				StopCoroutine(buildingCoroutines[i]);
			}
			buildingCoroutines[i] = null;

			if(buildings[i] != null)
			{
				Destroy(buildings[i]);
			}

			if(damageEffects[i] != null)
			{
				Global.assets.BuildingDamagePool.Recycle(damageEffects[i]);
				damageEffects[i] = null;
			}
		}

		if(mShield != null)
		{
            mShield.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Logs only for the object passed in; the fix goes down through the children only below an
	/// object whose layer was wrong.
	/// </summary>
	private void CheckLayer(GameObject go, bool log = true)
	{
		if(!setLayerEnable) return;

		if(islandLayer < 0)
		{
			islandLayer = LayerMask.NameToLayer("Island");
		}
		if(go.layer != islandLayer)
		{
			if(log)
			{
				Debug.LogError("Building's layer is error. Name:" + (data != null? data.islandId : 0) + "_" + go.name + " Layer:" + LayerMask.LayerToName(go.layer));
			}
			go.layer = islandLayer;
			int count = go.transform.childCount;
			for(int i = 0; i < count; i++)
			{
				CheckLayer(go.transform.GetChild(i).gameObject, false);
			}
		}
	}

    public IslandData data
    {
        get
        {
            return mData;
        }
        set
        {
            // Any assignment, even of the same value, clears the current models; CreatIsland must
            // be called to rebuild.
            DestroyIsland();
            mData = value;
        }
    }

    #region  函数
	/// <summary>
	/// 得到盾
	/// </summary>
	public  Shield  shield{
		get{
			// Created from the shared prefab on first access and parented to this island; later
			// reads return the same instance.
			if(mShield == null){
				GameObject  prefab  = GameObject.Instantiate(Global.assets.ShiledPrefab) as GameObject;
				prefab.transform.SetParent(this.transform, false);
				mShield = prefab.GetComponent<Shield>();
			}
			return mShield;
		}
	}
	#endregion
	#region 函数

	public bool hideEffectActive
	{
		get
		{
			return mHideEffectActive;
		}
		set
		{
			mHideEffectActive = value;
		}
	}
	#endregion
	#region 配置

	private static void LoadConfig(int islandId)
	{
		// The first config cached for an island stays; after a failure nothing is stored, so the
		// next build tries again.
		if(configs.ContainsKey(islandId))
		{
			return;
		}

		AssetBundle assetbundle = IslandLoader.GetLoadedIsland(islandId);
		IslandConfig config = assetbundle.LoadAsset<IslandConfig>("Config");
		string name = AssetBundleManager.GetIslandAsset(islandId).islandAssetBundle;
		config = AssetBundleManager.SimulateLoadAsset<IslandConfig>(config, name, "Config");
		if(config == null)
		{
			Debug.LogError("The AssetBundle doesn't contains Config. IslandID:" + islandId);
		}else
		{
			configs[islandId] = config;
		}
	}


	public static SerializableTransform GetDestroyConfig(int islandId, int buildingIndex)
	{
		// A zero scale marks a slot that has no destroyed model.
		SerializableTransform ret = configs.ContainsKey(islandId)? configs[islandId].destory[buildingIndex]:null;
		if(ret != null && ret.scale == Vector3.zero)
		{
			ret = null;
		}
		return ret;
	}

	public static Vector3 GetDamageConfig(int islandId, int buildingIndex)
	{
		// Unknown islands give Vector3.zero, which places the effect at the island origin.
		return configs.ContainsKey(islandId)? configs[islandId].damage[buildingIndex]:Vector3.zero;
	}

	public static Vector3 GetBombConfig(int islandId, int buildingIndex)
	{
		return configs.ContainsKey(islandId)? configs[islandId].bomb[buildingIndex]:Vector3.zero;
	}

	public static Vector3 GetBuildConfig(int islandId, int buildingIndex)
	{
		return configs.ContainsKey(islandId)? configs[islandId].build[buildingIndex]:Vector3.zero;
	}

	public static Vector3 GetTreasureConfig(int islandId)
	{
		return configs.ContainsKey(islandId)? configs[islandId].treasure:Vector3.zero;
	}

	public static Vector3 GetAttackSelectConfig(int islandId, int index)
	{
		return configs.ContainsKey(islandId)? configs[islandId].attackSelect[index]:Vector3.zero;
	}

	public static string GetBuildingName(int buildingIndex, int buildingLevel, int buildingStatus)
	{
		// E.g. index 2, level 4, status 0 gives "3_4_0"; the index is one-based in the name.
		string buildingName = (buildingIndex + 1) + "_" + buildingLevel + "_" + buildingStatus;
		return buildingName;
	}

	#endregion

	public static bool IsNeedDecompress(int islandId)
	{
		string assetbundle = AssetBundleManager.GetIslandAsset(islandId).islandAssetBundle;
		// Decompression is needed only when the bundle is not cached and IslandLoader reports it
		// packed.
		return !AssetBundleManager.IsCached(assetbundle) && IslandLoader.IsPackedAssetBundle(assetbundle);
	}

	public static bool DecompressBeforeReady
	{
		get
		{
			// True on every platform except the iOS player.
			return Application.platform != RuntimePlatform.IPhonePlayer;
		}
	}
}
