/*
 * Holds one island's bundle names and settings read from JSON. Parse maps each file name to a
 * bundle name and passes every pair to the caller's setUrl. GetConfig reads single-digit settings
 * from the config string.
 */
using UnityEngine;
using UnityEngine.Events;

using LitJson;

public class IslandAsset
{
    public string islandName { get; set; }
    public string mapAssetBundle { get; set; }
    public string islandAssetBundle { get; set; }
    public string uiIslandAssetBundle { get; set; }
    public string config { get; set; }
    public int wheelColor { get; set; }
    public int sceneIndex { get; set; }

    public int GetConfig(IslandAssetConfig value)
    {
        var index = (int)value;
        var num = 0;
        // The enum value is a character index into config. For config "102", index 2 gives 2. An
        // empty string, an index past the end or a non-digit character gives 0.
        return string.IsNullOrEmpty(config) || config.Length <= index || !int.TryParse(config.Substring(index, 1), out num)
            ? 0
            : num;
    }

    public void Parse(JsonData json, UnityAction<string, string> setUrl)
    {
        var islandAsset = JsonUtils.GetString(json, "island", string.Empty);
        var uiIslandAsset = JsonUtils.GetString(json, "ui_island", string.Empty);
        var mapAsset = JsonUtils.GetString(json, "map", string.Empty);

        // Reads the name stored under the current language key and falls back to the "English" key
        // when that key is missing.
        islandName = JsonUtils.GetString(json, json.Keys.Contains(Language.CurrentLanguage) ? Language.CurrentLanguage : "English", string.Empty);
        islandAssetBundle = AssetBundleManager.GetBundleNameByFileName(islandAsset);
        uiIslandAssetBundle = AssetBundleManager.GetBundleNameByFileName(uiIslandAsset);
        mapAssetBundle = AssetBundleManager.GetBundleNameByFileName(mapAsset);
        wheelColor = JsonUtils.GetInt(json, "wheelColor", 0);
        config = JsonUtils.GetString(json, "config", string.Empty);
        // sceneIndex defaults to 1 and wheelColor to 0 when absent.
        sceneIndex = JsonUtils.GetInt(json, "sceneIndex", 1);

        // Each bundle name is passed together with the file name it came from, for all three
        // bundles.
        setUrl(islandAssetBundle, islandAsset);
        setUrl(uiIslandAssetBundle, uiIslandAsset);
        setUrl(mapAssetBundle, mapAsset);
    }
}
