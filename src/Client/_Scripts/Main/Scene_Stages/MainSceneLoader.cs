using System.Collections;
using UnityEngine;

/// <summary>
/// 动态加载MainScene的网格.
/// </summary>
public class MainSceneLoader : MonoBehaviour
{
    private GameObject go;

    public IEnumerator Initialize()
    {
        if (go == null) // no need for loading when the main scene is loaded for the first time.
        {
            GameAssetRequest request = GameAssets.LoadAsync<GameObject>("Common/Scene/MainScene");
            yield return request;

            GameObject asset = request.asset as GameObject;
            go = (GameObject)Instantiate(asset);
            go.transform.SetParent(transform);
            StaticBatchingUtility.Combine(go.transform.FindChild("Scene").gameObject);
            enabled = false;
        }
    }
}
