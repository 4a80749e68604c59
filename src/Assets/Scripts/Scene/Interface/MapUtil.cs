/*
 * Static helpers for the map screens. Coroutine loaders wait on GameAssets.LoadAsync and hand the
 * request, together with the prefab, a new instance or one of its components, to a callback. Clone
 * helpers put copies under the template's parent with a reset local transform. Other methods send
 * Android back-window events through EventCenter, turn island numbers into scene numbers within
 * the user's unlocked range, estimate pending map downloads, and set UI values only on components
 * that exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LitJson;

public class MapUtil
{
	/// <summary>
	/// Yields the request so the caller's coroutine resumes only once loading ends. For an empty
	/// path it yields nothing and never calls onComplete. The prefab passed on is null when the
	/// loaded asset is not a GameObject.
	/// </summary>
	public static IEnumerator LoadGameAssetsPrefab(string assetPath, Action<GameAssetRequest, GameObject> onComplete)
	{
		if (!string.IsNullOrEmpty(assetPath))
		{
            GameAssetRequest assetRequest = GameAssets.LoadAsync<GameObject>(assetPath);
            yield return assetRequest;
            GameObject prefab = assetRequest.asset as GameObject;
            if (onComplete != null)
            {
                onComplete(assetRequest, prefab);
            }
		}
	}

    public static IEnumerator LoadGameAssets(string assetPath, Action<GameAssetRequest, GameObject> onComplete)
    {
        // Builds on LoadGameAssetsPrefab, so an empty path does nothing. onComplete fires only
        // when the prefab is non-null, and it gets a new instance rather than the prefab.
        yield return LoadGameAssetsPrefab(assetPath, delegate(GameAssetRequest request, GameObject prefab)
        {
			if(prefab != null)
			{
	            GameObject go = GameObject.Instantiate(prefab) as GameObject;
	            if (onComplete != null)
	            {
	                onComplete(request, go);
	            }
			}
        });
    }

	public static IEnumerator LoadGameAssetsScript<T>(string assetPath, Action<GameAssetRequest, T> onComplete)
	{
		if (!string.IsNullOrEmpty(assetPath))
		{
			GameAssetRequest assetRequest = GameAssets.LoadAsync<GameObject>(assetPath);
			yield return assetRequest;
			GameObject prefab = assetRequest.asset as GameObject;
			// The instance is made with no parent, and the callback gets the T component found on
			// it.
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			if (onComplete != null)
			{
				onComplete(assetRequest, go.GetComponent<T>());
			}
		}
	}

    //------------------------------ Android 回退界面 ------------------------

    public static void PushAndroidBackInfo(string name, UnityAction backCallback)
    {
        // The window name and close callback go out as a "WindowChange" event. PopAndroidBackInfo
        // sends a BackInfo with only a name as "CloseWindow", so pair the two calls by the same
        // name.
        BackInfo info = new BackInfo(name);
        info.close = backCallback;
        EventCenter.Invoke("WindowChange", info);
	}

    public static void PopAndroidBackInfo(string name)
    {
        BackInfo info = new BackInfo(name);
        EventCenter.Invoke("CloseWindow", info);
    }
    //-----------------------------------------------------------------------

    public static int GetSceneNumFromIslandNum(int islandId)
    {
		// Clamps into 1..user max. For example, with a user max of 30, island 50 becomes 30 and
		// island 0 becomes 1, and then the scene index of that island is returned.
		if (islandId > Global.userData.maxIslandId) {islandId = Global.userData.maxIslandId;}
		if (islandId <= 0) {islandId = 1;}
		return AssetBundleManager.GetIslandAsset(islandId).sceneIndex;
	}

    public static void ResetParentAndTransformToRaw(GameObject obj, GameObject parent)
    {
        Transform objTransform = obj.transform;
        // Passing false keeps the local values rather than the world pose. The next lines reset
        // them so the object sits at the parent's origin with unit scale.
        objTransform.SetParent(parent.transform, false);
        objTransform.localPosition = Vector3.zero;
        objTransform.localScale = Vector3.one;
        objTransform.localEulerAngles = Vector3.zero;
    }

    public static void DuplicateGameObjectToArray(ref GameObject[] objArr, int length, GameObject prefab, string namePrefix, Action<GameObject> onCreateItem = null)
    {
        // Whatever array the caller passed is replaced. Copies are named namePrefix plus index,
        // e.g. "item0", "item1", and are placed under the prefab's parent, so the prefab must have
        // a parent.
        objArr = new GameObject[length];
        for (int i = 0; i < length; i++)
        {
            objArr[i] = GameObject.Instantiate(prefab) as GameObject;
            objArr[i].name = namePrefix + i;
            ResetParentAndTransformToRaw(objArr[i], prefab.transform.parent.gameObject);
            if (onCreateItem != null) {onCreateItem(objArr[i]);}
        }
    }

    public static void DuplicateMonoBehaviourToArray<T>(ref T[] objArr, int length, GameObject prefab, string namePrefix, Action<int, T> onCreateItem = null)
    {
        // Works like DuplicateGameObjectToArray, but stores each copy's T component, and the
        // callback also gets the index.
        objArr = new T[length];
        for (int i = 0; i < length; i++)
        {
            GameObject go = GameObject.Instantiate(prefab) as GameObject;
            go.name = namePrefix + i;
            ResetParentAndTransformToRaw(go, prefab.transform.parent.gameObject);
            objArr[i] = go.GetComponent<T>();
            if (onCreateItem != null) {onCreateItem(i, objArr[i]);}
        }
    }

    public static GameObject InstantiateObjectAndSetToRaw(GameObject prefab, Action<GameObject> onCreateItem = null)
    {
        GameObject go = GameObject.Instantiate(prefab) as GameObject;
        // A single copy goes under the prefab's parent with the same transform reset.
        ResetParentAndTransformToRaw(go, prefab.transform.parent.gameObject);
        if (onCreateItem != null) {onCreateItem(go);}
        return go;
    }

	public static int GetUnlockIslandCountInCurrentScene()
    {
        //当前场景解锁的岛屿数
        int sceneId = GetSceneNumFromIslandNum(Global.islandData.islandId);
		// The scene's last island is capped at the user's highest island, and the current island
		// is then subtracted. For example, scene max 20, user max 15 and current island 12 give 3.
		int maxIslandNumInCurrentScene = AssetBundleManager.GetSceneAsset(sceneId).maxIslandId;
        if (maxIslandNumInCurrentScene > Global.userData.maxIslandId) {maxIslandNumInCurrentScene = Global.userData.maxIslandId;}
        return maxIslandNumInCurrentScene - Global.islandData.islandId;
    }

    //----------------------------- 根据岛屿资源下载存储状态 ------------------
    public static bool NeedShowResDownloadConfirm(int maxIslandId)
    {
        // Returns true only when more than 20 map bundles still need downloading and the device is
        // on a carrier data network.
        return GetNeedLoadResourceCount(maxIslandId) > 20 && IsCarrierDataNetwork();
    }

    public static string GetNeedLoadResourceSize(int maxIslandId)
    {
        //0.5M/一关资源大小
        return (GetNeedLoadResourceCount(maxIslandId)*0.5f).ToString("F1") + "M";
    }

    //当前解锁场景中未下载的资源数
    private static int GetNeedLoadResourceCount(int maxIslandId)
    {
        int count = 0;
        // Checks islands 1 through maxIslandId inclusive, because the index is shifted by one when
        // looking up each island's map bundle.
        for (int i = 0; i < maxIslandId; i++)
        {
            string mapAssetBundle = AssetBundleManager.GetIslandAsset(i+1).mapAssetBundle;
            if (AssetBundleManager.NeedDownload(mapAssetBundle))
            {
                ++count;
            }
        }
        return count;
    }

    private static bool IsCarrierDataNetwork()
    {
        return Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
    }
    //--------------------------------------------------------------------
	public static void SetTextSafe(Text textComponent, string text)
	{
		if (textComponent != null)
		{
			// Adding to string.Empty turns a null text into an empty string.
			textComponent.text = string.Empty + text;
		}
	}

    public static void SetTextSafe(EllipsisOnOverflowText textComponent, string text)
    {
        if (textComponent != null)
        {
            textComponent.text = string.Empty + text;
        }
    }

    public static void SetTextColorSafe(Text textComponent, string colorText)
    {
        if (textComponent != null)
        {
            // The color comes from a hex string via Utils.GetColorByHex.
            textComponent.color = Utils.GetColorByHex(colorText);
        }
    }

	public static void AddButtonClickListenerSafe(Button button, UnityEngine.Events.UnityAction call)
	{
		if (button != null)
		{
            button.onClick.AddListener(call);
		}
	}

    public static void RemoveButtonClickListenerSafe(Button button, UnityEngine.Events.UnityAction call)
    {
        if (button != null)
        {
            button.onClick.RemoveListener(call);
        }
    }

    public static void SetGameObjectActiveStateSafe(bool active, GameObject gameObject)
    {
        if (gameObject != null)
        {
            gameObject.SetActive(active);
        }
    }

    public static void SetGameObjectActiveStateSafe(bool active, MonoBehaviour script)
    {
        // Unity's bool test on the object also treats a destroyed component as absent.
        if (script)
        {
            SetGameObjectActiveStateSafe(active, script.gameObject);
        }
    }

    /// <summary>
    /// Shows one object and hides the other; either may be null without affecting the other.
    /// </summary>
    public static void ToggleMutexUiObjectState(bool valid, GameObject validObject, GameObject invalidObject)
    {
        if (validObject != null)
        {
            validObject.SetActive(valid);
        }
        if(invalidObject != null)
        {
            invalidObject.SetActive(!valid);
        }
    }

    public static void ReactivateGameObject(GameObject gameObject)
    {
        if(gameObject)
        {
            // Turning an active object off and then on again makes its disable and enable
            // callbacks run once more.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
    }

    public static T DuplicateItem<T>(ref List<T> itemList, GameObject templeteGameObject, int index, Action<T> onCreateAction = null) where T : MonoBehaviour
    {
        // The list grows lazily: a copy of the template is made only when index equals Count. Any
        // index above Count makes itemList[index] throw.
        if (index == itemList.Count)
        {
            GameObject frogishInfoItemGameObject = GameObject.Instantiate(templeteGameObject);
            // This call keeps the world transform, so the local position, rotation and scale are
            // reset right after.
            frogishInfoItemGameObject.transform.SetParent(templeteGameObject.transform.parent);
            frogishInfoItemGameObject.SetActive(true);
            frogishInfoItemGameObject.transform.localPosition = Vector3.zero;
            frogishInfoItemGameObject.transform.localRotation = Quaternion.identity;
            frogishInfoItemGameObject.transform.localScale = Vector3.one;
            RectTransform frogishInfoItemTransform = frogishInfoItemGameObject.GetComponent<RectTransform>();
            if (frogishInfoItemTransform != null)
            {
                // Zeroing the anchored position too places UI items at their anchors.
                frogishInfoItemTransform.anchoredPosition3D = Vector3.zero;
            }
            T frogishInfoItemBehavior = frogishInfoItemGameObject.GetComponent<T>();
            if (onCreateAction != null) { onCreateAction(frogishInfoItemBehavior); }
            // The callback runs before the new item is added to the list.
            itemList.Add(frogishInfoItemBehavior);
        }
        T itemBehavior = itemList[index];
        // Reused items are switched back on as well, since earlier hidden ones are kept in the
        // list.
        itemBehavior.gameObject.SetActive(true);
        return itemList[index];
    }
}
