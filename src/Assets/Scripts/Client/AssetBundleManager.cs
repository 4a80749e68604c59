using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;
using UnityEngine.Events;
using LitJson;

#if XLUA_GEN
using XLua;

[Hotfix]
#endif
public class AssetBundleManager
{

    /// <summary>
    /// 岛资源
    /// </summary>
    private static List<IslandAsset> islandAssets = new List<IslandAsset>();

    /// <summary>
    /// 场景资源
    /// </summary>
    private static List<SceneAsset> sceneAssets = new List<SceneAsset>();

    /// <summary>
    /// 航拍图资源资源
    /// </summary>
    private static List<MapAerialViewAsset> mapAerialViewCategoryAssets = new List<MapAerialViewAsset>();

    private static AssetBundleLoader mLoader;
    private static JsonData modules;

    /// <summary>
    /// 是否已经初始化过岛屿资源
    /// </summary>
    private static bool mIsInitialized = false;

    #region 配置
    /// <summary>
    /// 获取岛屿配置文件最大岛屿Id
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    static int GetConfigMaxisLandid(JsonData data)
	{
		if(data == null)
		{
			return Global.userData.maxIslandId;
		}

		var islands = JsonUtils.GetJson(data,"island");
		return islands != null ? islands.Count : Global.userData.maxIslandId;
	}

    /// <summary>
    /// 读取配置文件内容(缓存本地优先)
    /// </summary>
    /// <param name="configFileName"></param>
    /// <returns></returns>
    public static IEnumerator ParseIslandAssets(string configFileName)
	{
        if (mIsInitialized)
            yield break;

        // 本地化
        var localConfigFileName = CSharpSingleton<I18NManager>.Instance.QueryGeneralConfigUrl("AssetBundleConfig." + Utils.GetPlatformFolder(), null, null);
        if (!string.IsNullOrEmpty(localConfigFileName))
            configFileName = localConfigFileName;

        string url = Global.AssetBundleBaseUrl + Config.AssetBundlePath + "/" + Utils.GetPlatformFolder() + "/" + configFileName;
		CacheFile cacheFile = new CacheFile();
		yield return cacheFile.Request(Config.AssetBundlesConfig, configFileName, url);
		JsonData data = cacheFile.Data;
		if (data != null)
        {
			Debug.Log("[AssetBundle]: 当前为远程模式,Global.AssetBaseUrl: " + Global.AssetBundleBaseUrl);

			// 新优化的功能，当组装包的时候需要用到
			int maxislandId = GetConfigMaxisLandid(cacheFile.Data);
			if(maxislandId < Global.userData.maxIslandId)
			{
				Global.userData.maxIslandId = maxislandId;
			}
            
            //需要强制更新的bundle
            string updateBundleNames = JsonUtils.GetString(JsonUtils.GetJson(data, "update"), Global.version, string.Empty);
            if (!string.IsNullOrEmpty(updateBundleNames))
            {
                string[] updateBundleNs = updateBundleNames.Split(',');
                if (updateBundleNs != null && updateBundleNs.Length > 0)
                {
                    for (int i = 0; i < updateBundleNs.Length; i++)
                    {
                        updateBundleNs[i] = GetBundleNameByFileName(updateBundleNs[i].Trim());
                    }
                    List<string> packedBundles = new List<string>();
                    string[] tempBundles = Config.PackedAssetBundles;//只拷贝apk和pc_必须拷贝的包
                    foreach (var bd in tempBundles)
                    {
                        if (Array.IndexOf(updateBundleNs, bd) < 0)
                            packedBundles.Add(bd);
                    }
                    Config.PackedAssetBundles = packedBundles.ToArray();
                }
            }

            // 岛屿
            JsonData islands = JsonUtils.GetJson(data, "island");
            int cnt = islands.Count;
            // 新优化的功能，当组装包的时候需要用到
            for (int i = 0; i < cnt || i < Global.userData.maxIslandId; i++)
            {
                JsonData island = islands[i >= cnt ? (cnt - 1) : i];
				IslandAsset islandAsset = new IslandAsset();
                
				islandAsset.Parse(island, SetUrl);
				islandAssets.Add(islandAsset);
			}

			// 场景
			JsonData scenes = JsonUtils.GetJson(data,"scene");
			cnt = scenes.Count;
			for (int i = 0; i < cnt; i++)
			{
				JsonData scene = scenes[i];
				SceneAsset sceneAsset = new SceneAsset();
				sceneAsset.Parse(scene, i + 1, SetUrl);
				sceneAssets.Add(sceneAsset);
			}

            // 手册数据
            var handbook = JsonUtils.GetJson(data, "handbook");
            HandbookMgr.Instance.SetConfig(handbook);

            //航拍图
            var aerialViewCategorys = JsonUtils.GetJson(data, "map_aerial_view_category");
            if (aerialViewCategorys != null)
            {
                cnt = aerialViewCategorys.Count;
                for (var i = 0; i < cnt; i++)
                {
                    var json = aerialViewCategorys[i];
                    var asset = new MapAerialViewAsset();
                    asset.Parse(json, i, SetUrl);
                    mapAerialViewCategoryAssets.Add(asset);
                }
            }
            else
                Debug.LogError("AssetBundleConfig:map_aerial_view_category is null");

            mIsInitialized = true;
        }
	}

	/// <summary>
	/// 获取岛屿资源
	/// </summary>
	/// <param name="islandId">岛屿Id</param>
	public static IslandAsset GetIslandAsset(int islandId)
    {
        if (islandAssets.Count == 0)
        {
            return new IslandAsset();
        }

		islandId = Mathf.Clamp(islandId, 1, islandAssets.Count);
		return islandAssets[islandId - 1];
	}

	/// <summary>
	/// 根据场景ID获取场景资源
	/// </summary>
	/// <param name="sceneId"></param>
	/// <returns></returns>
	public static SceneAsset GetSceneAsset(int sceneId)
    {
        if (sceneAssets.Count == 0)
        {
            return new SceneAsset();
        }
        sceneId = Mathf.Clamp(sceneId, 1, sceneAssets.Count);
		return sceneAssets[sceneId - 1];
	}

    /// <summary>
	/// 根据category ID获取航拍图资源
	/// </summary>
	/// <param name="categoryId"></param>
	/// <returns></returns>
    public static MapAerialViewAsset GetMapAerialViewAsset(int categoryId)
    {
        if (mapAerialViewCategoryAssets.Count == 0)
        {
            return new MapAerialViewAsset();
        }
        categoryId = Mathf.Clamp(categoryId, 0, mapAerialViewCategoryAssets.Count - 1);
        return mapAerialViewCategoryAssets[categoryId];
    }

    public static bool HasSceneId(int sceneId)
    {
        return sceneId >= 1 && sceneId <= sceneAssets.Count;
    }

    public static int GetMaxSceneId()
    {
        return sceneAssets.Count;
    }

    public static int GetMaxIslandNumInScene(int sceneId)
    {
        int maxIslandId = 1;
        for (var i = 0; i < islandAssets.Count; ++i)
        {
            if (islandAssets[i].sceneIndex > sceneId)
                break;
            maxIslandId = i + 1;
        }
        return maxIslandId;
    }

    public static int GetMinIslandNumInScene(int sceneId)
    {
        var minIslandId = 1;
        for (int i = islandAssets.Count - 1; i >= 0; --i)
        {
            if (islandAssets[i].sceneIndex < sceneId)
                break;
            minIslandId = i + 1;
        }
        return minIslandId;
    }
    #endregion

    /// <summary>
    /// 通过文件名把随机文件名字符串更新为真实的
    /// </summary>
    /// <param name="fileName"></param>
    public static string SetUrlByFileName(string fileName)
    {
        string bundleName = AssetBundleManager.GetBundleNameByFileName(fileName);
        // 编辑器模式读本地包.直接拼接地址
        if (Application.isEditor && SimulateAssetBundleInEditor)
        {
            fileName = bundleName;
        }

        SetUrl(bundleName, fileName);
        return bundleName;
    }

    public static bool isInitialized
	{
		get
		{
			return mIsInitialized;
		}
	}

	/// <summary>
	/// AssetBundle加载器
	/// </summary>
	public static AssetBundleLoader loader
	{
		get
		{
			if (mLoader == null)
			{
				GameObject go = new GameObject(typeof(AssetBundleLoader).ToString());
				GameObject.DontDestroyOnLoad(go);
				mLoader = go.AddComponent<AssetBundleLoader>();
			}
			return mLoader;
		}
	}


	/// <summary>
	/// 释放岛屿加载内容
	/// </summary>
	public static void UnloadIslandAssets()
    {
		mIsInitialized = false;

        // 岛屿相关
        foreach (var islandAsset in islandAssets)
        {
	        for (int i = loader.GetReferencedCount(islandAsset.islandAssetBundle); i > 0; --i)
	        {
		        loader.Unload(islandAsset.islandAssetBundle);
	        }
	        
	        for (int i = loader.GetReferencedCount(islandAsset.mapAssetBundle); i > 0; --i)
	        {
		        loader.Unload(islandAsset.mapAssetBundle);
	        }
	        
	        for (int i = loader.GetReferencedCount(islandAsset.uiIslandAssetBundle); i > 0; --i)
	        {
		        loader.Unload(islandAsset.uiIslandAssetBundle);
	        }
        }
        islandAssets.Clear();

        // 场景相关
        foreach (var sceneAsset in sceneAssets)
        {
	        for (int i = loader.GetReferencedCount(sceneAsset.mainSceneAssetBundle); i > 0; --i)
	        {
		        loader.Unload(sceneAsset.mainSceneAssetBundle);
	        }
        }
        sceneAssets.Clear();
        mapAerialViewCategoryAssets.Clear();
        modules = null;
	}


	public static bool IsCached(string assetBundleName)
    {
        return loader.IsCached(assetBundleName);
    }

    public static bool NeedDownload(string assetBundleName)
    {
        return Array.IndexOf(Config.PackedAssetBundles, assetBundleName) < 0 && !AssetBundleManager.loader.IsCached(assetBundleName);
    }

    public static string GetBundleNameByFileName(string fileName)
    {
        var index = fileName.LastIndexOf("-");
        if (index >= 0)
        {
            return fileName.Substring(0, index);
        }
        
        return fileName;
    }
    
    private static void SetUrl(string assetBundleName, string fileName)
	{
        if (!IslandLoader.IsPackedAssetBundle(assetBundleName))
        {
            // 编辑器模式下读取streamingassets里面的资源
            if (SimulateAssetBundleInEditor && assetBundleName.StartsWith("assets/"))
            {
                fileName = "assets/" + fileName;
            }
            AssetBundleManager.loader.SetURL(assetBundleName, string.Format("{0}{1}/{2}/{3}", new object[] {Global.AssetBundleBaseUrl,
            Config.AssetBundlePath,Utils.GetPlatformFolder(), fileName}));
        }
    }

	/// <summary>
	/// 使用AssetBundleManager.Load(assetBundleName)后必须使用AssetBundleManager.Unload(assetBundleName).切记
	/// </summary>
	/// <param name="assetBundleName"></param>
	/// <returns></returns>
	public static AssetBundleOperation Load(string assetBundleName)
	{
		return loader.LoadAsync(assetBundleName);
	}

	/// <summary>
	/// 使用AssetBundleManager.Load(assetBundleName)后必须使用AssetBundleManager.Unload(assetBundleName).切记
	/// </summary>
	/// <param name="assetBundleName"></param>
	/// <returns></returns>
	public static AssetBundle LoadSync(string assetBundleName)
	{
		return loader.Load(assetBundleName);
	}
    /// <summary>
    /// 仅返回已经加载的AB
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <returns></returns>
    public static AssetBundle GetLoaded(string assetBundleName)
    {
        return loader.GetLoaded(assetBundleName);
    }
    public static void Unload(string assetBundleName)
	{
		AssetBundleManager.loader.Unload(assetBundleName);
	}

	#region 编辑器模式

	/// <summary>
	/// Editor模式下使用assetbundle开关
	/// </summary>
	public static bool SimulateAssetBundleInEditor
	{
		get
		{
#if UNITY_EDITOR
			return Application.isEditor && AssetBundleLoader.SimulateAssetBundleInEditor;
#else
			return false;
#endif
		}
		set
		{
#if UNITY_EDITOR
			AssetBundleLoader.SimulateAssetBundleInEditor = value;
#endif
		}
	}

	public static T SimulateLoadAsset<T>(T asset, string assetBundleName, string assetName) where T : UnityEngine.Object
	{
		return asset;
	}

    #endregion
}
