/*
 * Fills a scene's bundle names, island range and localized name from one JSON entry, then passes
 * each bundle name with its source file name to setUrl so the caller can record where to download
 * it.
 */
using UnityEngine;
using LitJson;
using UnityEngine.Serialization;
using UnityEngine.Events;

public class SceneAsset
{
    //资源
    public string mapSceneAssetBundle;
    public string mainSceneAssetBundle;
    public string mapAerailViewAssetBundle;
    //关卡信息
    public int maxIslandId;
    public int minIslandId;
	public string SceneName;
    //获取资源和数据
	public void Parse(JsonData json, int sceneId, UnityAction<string, string> setUrl)
    {
        //资源
        string mapSceneAsset = JsonUtils.GetString(json, "map_scene", string.Empty);
        mapSceneAssetBundle = AssetBundleManager.GetBundleNameByFileName(mapSceneAsset);
        string mainSceneAsset = JsonUtils.GetString(json, "main_scene", string.Empty);
        mainSceneAssetBundle = AssetBundleManager.GetBundleNameByFileName(mainSceneAsset);
        string mapAerialThemeAsset = JsonUtils.GetString(json, "map_aerial_theme", string.Empty);
        mapAerailViewAssetBundle = AssetBundleManager.GetBundleNameByFileName(mapAerialThemeAsset);

	    //关卡信息
    	maxIslandId = AssetBundleManager.GetMaxIslandNumInScene(sceneId);
        minIslandId = AssetBundleManager.GetMinIslandNumInScene(sceneId);
		// Reads the key that matches the current language if the entry has one, otherwise the
		// "English" key; if that value is missing, the name is empty.
		SceneName = JsonUtils.GetString(json, json.Keys.Contains(Language.CurrentLanguage) ? Language.CurrentLanguage : "English", string.Empty);

        //AB包资源下载地址
        setUrl(mapSceneAssetBundle,mapSceneAsset);
        setUrl(mainSceneAssetBundle,mainSceneAsset);
        setUrl(mapAerailViewAssetBundle,mapAerialThemeAsset);
	}
}
