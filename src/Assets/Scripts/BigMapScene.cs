/*
 * Builds the big map under a root object named "MapScene". Init creates that root once and gives
 * it a BigMapScene component that listens for "NewIsland". InitScene then instantiates the "Scene"
 * prefab from the asset bundle matching the current island. On each NewIsland event the previous
 * scene instance is destroyed and rebuilt for Global.islandData.
 */
using System.Collections;
using UnityEngine;

public class BigMapScene : MonoBehaviour
{
    private static GameObject container;
    private static GameObject go;
    private static int i;

    // Awake is called when the script instance is being loaded.
    private void Awake()
    {
        EventCenter.AddListener("NewIsland", ChangeScene);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener("NewIsland", ChangeScene);
    }

    // Coroutine to initialize the big map scene.
    public static IEnumerator Init()
    {
        // The null guard makes repeated Init calls do nothing once the root exists.
        if (container == null)
        {
            container = new GameObject();
            container.name = "MapScene";
            container.AddComponent<BigMapScene>();
            container.transform.SetParent(Global.mainScene, true);
            yield return InitScene();
        }
    }

    private void ChangeScene(object obj)
    {
        if (go != null)
        {
            Destroy(go);
        }

        // InitScene is static, so it is started through CoroutineProxy rather than on this
        // component.
        CoroutineProxy.Start(InitScene());
    }

    // Coroutine to initialize the scene.
    private static IEnumerator InitScene()
    {
        var sceneId = MapUtil.GetSceneNumFromIslandNum(Global.islandData.islandId);
        var assetBundleName = AssetBundleManager.GetSceneAsset(sceneId).mainSceneAssetBundle;
        // Only an already-loaded bundle is used; if it is missing, an error is logged and no scene
        // is created.
        var dependence = AssetBundleManager.GetLoaded(assetBundleName);

        if (dependence == null)
        {
            Debug.LogError("Load Error. AssetBundle is Null");
        }
        else
        {
            var request = dependence.LoadAssetAsync<GameObject>("Scene");
            yield return request;
            var asset = request.asset as GameObject;

            asset = AssetBundleManager.SimulateLoadAsset<GameObject>(asset, assetBundleName, "Scene");
            go = Instantiate(asset);
            go.transform.SetParent(container.transform);
            // Static batching runs after parenting, combining the static meshes under the new
            // instance.
            StaticBatchingUtility.Combine(go);
        }
    }
}
