/*
 * Reads one aerial-view category record from JSON, keeping its id and theme id range, and resolves
 * its resource file to a bundle name.
 */
using UnityEngine;
using UnityEngine.Events;
using LitJson;

public class MapAerialViewAsset
{
    public string categoryAssetBundle;
    public int categoryId;
    public int minThemeId;
    public int maxOpenThemeId;

    public void Parse(JsonData json, int id, UnityAction<string, string> setUrl)
    {
        categoryId = id;
        string resource = JsonUtils.GetString(json, "resource", string.Empty);
        minThemeId = JsonUtils.GetInt(json, "minThemeId", 0);
        maxOpenThemeId = JsonUtils.GetInt(json, "maxOpenThemeId", 0);
        categoryAssetBundle = AssetBundleManager.GetBundleNameByFileName(resource);
        // Called after the bundle name is resolved, so the callback receives both the bundle and
        // its source file name.
        setUrl(categoryAssetBundle, resource);
    }
}
