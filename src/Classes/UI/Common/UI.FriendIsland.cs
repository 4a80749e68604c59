/*
 * Shows another player's island, or the player's own island in a fully built state, on the shared
 * Island component, in response to the "ToFriendIsland", "ToSelfIsland" and "HideFriendIsland"
 * events. A switch moves the camera to the Friend view and stops any pending fetch or show. It
 * then hides the current island and starts a show coroutine. For a friend, that coroutine starts
 * only after an HTTP fetch succeeds; for the player's own island, it starts at once with locally
 * built data. The show waits for the hide to finish, loads the island's asset bundle (retrying on
 * error), then creates and shows the island. Update drives a loading overlay from the coroutine
 * handles and the bundle operation.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class FriendIsland : MonoBehaviour
{
    /// <summary>
    /// Its data field records which island is currently shown, and both switch handlers compare
    /// against it to skip reloading.
    /// </summary>
    private Island island;
    /// <summary>
    /// Stays null until Start finishes loading the overlay; Update does no overlay work while it is
    /// null.
    /// </summary>
    private IslandLoading loading;

    /// <summary>
    /// Non-null while the server fetch for a friend's island is running, which keeps the loading
    /// overlay visible.
    /// </summary>
    private Coroutine coroutine;
    private Coroutine showCoroutine;
    /// <summary>
    /// Non-null while the previous island hides; ShowIsland waits on it, and Update keeps the
    /// overlay off meanwhile.
    /// </summary>
    private Coroutine hideCoroutine;

    /// <summary>
    /// Bundle load for the island being shown; HideIsland unloads it and resets it to null.
    /// </summary>
    private AssetBundleOperation operation;
    /// <summary>
    /// Cached data for the player's own island, reused while the island id stays the same.
    /// </summary>
    private IslandData selfIslandData;


    private void Awake()
    {
        island = Global.friendIsland = GetComponentInParent<Island>(); // 由于Friend在Island下，直接使用GetComponentInParent即可
        StartCoroutine(island.Hide(false));
    }


    private IEnumerator Start()
    {
        // The overlay is loaded asynchronously, so Update may run many frames with loading still
        // null.
        GameAssetRequest request = GameAssets.LoadAsync<GameObject>("Common/IslandLoading");
        yield return request;

        GameObject loadingGo = Instantiate(request.asset as GameObject);
        loading = loadingGo.GetComponent<IslandLoading>();
        loading.gameObject.SetActive(false);
    }


    private void Update()
    {
        if (loading != null)
        {
            if (Global.Camera.Status == CameraStatus.Friend && hideCoroutine == null)
            {
                // The progress bar shows only while a bundle load has started but has produced no
                // bundle yet; a running fetch alone shows the overlay without progress.
                bool needLoad = operation != null && operation.assetBundle == null;
                loading.gameObject.SetActive(coroutine != null || needLoad);
                loading.progressActive = needLoad;
                if (operation != null)
                {
                    loading.progress = operation.progress;
                }
            }
            else
            {
                loading.gameObject.SetActive(false);
            }
        }

        island.hideEffectActive = Global.Camera.Status == CameraStatus.Friend || Global.Camera.Status == CameraStatus.ToFriend;
    }


    private void OnEnable()
    {
        EventCenter.AddListener("ToFriendIsland", ToFriendIsland);
        EventCenter.AddListener("ToSelfIsland", ToSelfIsland);
        EventCenter.AddListener("HideFriendIsland", Hide);
    }


    private void OnDisable()
    {
        EventCenter.RemoveListener("ToFriendIsland", ToFriendIsland);
        EventCenter.RemoveListener("ToSelfIsland", ToSelfIsland);
        EventCenter.RemoveListener("HideFriendIsland", Hide);
    }


    /// <summary>
    /// args must be a boxed int holding the friend's uid, or the cast throws.
    /// </summary>
    private void ToFriendIsland(object args)
    {
        PlayCamera();

        int uid = (int)args;

        if (MonoSingleton<FriendMgr>.Instance.HasFriendExceptUnion(uid))
        {
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("viewFriLand", 1);
        }

        // The same friend is already shown, so the stored data is broadcast again without
        // reloading.
        if (island.data != null && island.data.uid == uid)
        {
            EventCenter.Invoke("FriendIslandDataBack", island.data);
        }
        else
        {
            // Stopping the old fetch and show first keeps a stale coroutine from showing the
            // previous target after this one.
            Deactive();
            // Only one hide runs at a time; if one is already running, the new show simply waits
            // for it.
            if (hideCoroutine == null)
            {
                hideCoroutine = StartCoroutine(HideIsland());
            }
            coroutine = StartCoroutine(GetIslandData(uid));
        }
    }


    private void ToSelfIsland(object args)
    {
        int islandId = (int)args;

        PlayCamera();

        // Reference equality with the cached self data, plus the id check, returns early only when
        // this exact own island is already on screen.
        if (island.data != null && island.data == selfIslandData && island.data.islandId == islandId)
        {
            return;
        }
        else
        {
            Deactive();
            if (hideCoroutine == null)
            {
                hideCoroutine = StartCoroutine(HideIsland());
            }
            showCoroutine = StartCoroutine(ShowIsland(GetSelfIslandData(islandId)));
        }
    }


    private void PlayCamera()
    {
        // Does nothing if the camera is already in or moving to the Friend view; from the Map view
        // it passes through Sky first.
        if (Global.Camera.Status != CameraStatus.Friend && Global.Camera.Status != CameraStatus.ToFriend)
        {
            if (Global.Camera.Status == CameraStatus.Map)
            {
                CoroutineProxy.Start(Global.Camera.PlayInOrder(CameraStatus.Sky, CameraStatus.Friend));
            }
            else
            {
                CoroutineProxy.Start(Global.Camera.Play(CameraStatus.Friend));
            }
        }
    }


    private IEnumerator GetIslandData(int uid)
    {
        WWWForm form = new WWWForm();
        form.AddField("puid", uid);
        HTTPOperation op = HTTP.Submit("userplanet/get/", form, true);
        yield return op;

        JsonData jd = op.GetJsonData();
        // On any non-zero result nothing is shown and no event fires, but the handle is still
        // cleared below.
        if (JsonUtils.GetRequestRet(jd) == 0)
        {
            IslandData islandData = new IslandData();
            islandData.Parse(jd);
            // The uid is set after Parse so that ToFriendIsland's uid comparison matches the
            // requested player.
            islandData.uid = uid;
            showCoroutine = StartCoroutine(ShowIsland(islandData));
            EventCenter.Invoke("FriendIslandDataBack", islandData);
        }

        coroutine = null;
    }


    private IEnumerator ShowIsland(IslandData islandData)
    {
        // Waiting here lets HideIsland unload the old bundle and clear operation before a new load
        // replaces it.
        while (hideCoroutine != null)
        {
            yield return null;
        }

        int islandId = islandData.islandId;
        if (!IslandLoader.IsIslandLoaded(islandId))
        {
            string assetBundle = AssetBundleManager.GetIslandAsset(islandId).islandAssetBundle;
            // Both branches load the same bundle; the decompress case first waits for the camera
            // to reach the Friend view.
            if (Island.IsNeedDecompress(islandId))
            {
                while (Global.Camera.Status != CameraStatus.Friend)
                {
                    yield return null;
                }
                operation = AssetBundleManager.Load(assetBundle);
            }
            else
            {
                operation = AssetBundleManager.Load(assetBundle);
            }
        }

        while (!IslandLoader.IsIslandLoaded(islandId))
        {
            // On a failed load, it waits 3 seconds, unloads the bundle and reloads it by the same
            // name, repeating until the island counts as loaded.
            if (operation.isDone && !string.IsNullOrEmpty(operation.error))
            {
                yield return new WaitForSeconds(3f);
                AssetBundleManager.Unload(operation.assetBundleName);
                operation = AssetBundleManager.Load(operation.assetBundleName);
            }
            yield return null;
        }

        // island.data is set only once loading is done, so it always names the island actually
        // being built.
        island.data = islandData;
        yield return island.CreatIsland();
        yield return island.Show(true);

        showCoroutine = null;
    }


    private IEnumerator HideIsland()
    {
        yield return island.Hide(true);

        // The handle is cleared in the same step as the unload, so a waiting ShowIsland resumes
        // with operation already null.
        hideCoroutine = null;
        if (operation != null)
        {
            AssetBundleManager.Unload(operation.assetBundleName);
            operation = null;
        }
    }


    /// <summary>
    /// Unlike the switch handlers, this hide is not tracked in hideCoroutine, so a later show does
    /// not wait for it.
    /// </summary>
    private void Hide(object args)
    {
        Deactive();
        StartCoroutine(HideInternal());
    }


    private IEnumerator HideInternal()
    {
        yield return island.Hide(true);

        // Clearing data makes the next ToFriendIsland reload even for the same uid.
        island.data = null;
        if (loading != null)
        {
            loading.gameObject.SetActive(false);
        }
    }


    private IslandData GetSelfIslandData(int islandId)
    {
        // Rebuilt only when the id changes; for example, with BuildingNum 3, every building gets
        // HP 1 and BuildingMaxLevel.
        if (selfIslandData == null || selfIslandData.islandId != islandId)
        {
            selfIslandData = new IslandData();
            selfIslandData.config = Global.islandConfigs.GetIslandConfig(islandId);
            selfIslandData.buildingHps = new float[selfIslandData.config.BuildingNum];
            selfIslandData.buildings = new int[selfIslandData.config.BuildingNum];
            for (int i = 0; i < selfIslandData.config.BuildingNum; i++)
            {
                selfIslandData.buildingHps[i] = 1;
                selfIslandData.buildings[i] = selfIslandData.config.BuildingMaxLevel;
            }
        }
        // uid and islandId are refreshed on each call, even when the cached object is reused.
        selfIslandData.uid = Global.islandData.uid;
        selfIslandData.islandId = islandId;

        return selfIslandData;
    }


    /// <summary>
    /// Stops the fetch and show coroutines but leaves any running hide alone.
    /// </summary>
    private void Deactive()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        if (showCoroutine != null)
        {
            StopCoroutine(showCoroutine);
            showCoroutine = null;
        }
    }
}
