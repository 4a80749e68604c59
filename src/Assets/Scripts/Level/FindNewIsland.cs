/*
 * Moves the player from the current island to the next one. A "FindNewIsland" event runs a
 * reusable GameTask, which starts the server request unless reply data came with the event. Once
 * the camera shows the island, it loads the confirm UI and an effect, and preloads the next
 * island's assets in the background. Confirming waits for the server reply and those assets. It
 * then plays a sky, cloud and seagull transition through the aerial map, applies the reply to
 * player data, rebuilds the island and shows rewards, or returns to the current island on failure.
 * OnComplete restores the global state and destroys and unloads everything this object loaded.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using LitJson;

public class FindNewIsland : MonoBehaviour
{
    #region Resource

    /// <summary>
    /// Each GameAssetRequest is added here once it finishes, so DestroyAndUnload can unload them
    /// all together and then empty the list.
    /// </summary>
    private List<GameAssetRequest> _requestList = new List<GameAssetRequest>();

    /// <summary>
    /// A request submitted in FindAction so the server can answer while the animation plays;
    /// RequestData finishes it and then sets this field to null.
    /// </summary>
    private HTTPOperation _preOperation;

    #endregion

    #region UI

    private UIFindNewIsland _ui;

    #endregion

    #region Prefabs

    private Animator _seagull;
    private Animator _skyCloud;
    private Animator _cloudOpen;
    private GameObject _newIslandEffect;

    #endregion

    private GameTask _task;

    #region Network

    /// <summary>
    /// The server reply for the next island, or null if it has not been fetched. Confirm replaces
    /// it with its "data" child before the transition starts.
    /// </summary>
    private JsonData _requestResult;

    #endregion

    /// <summary>
    /// -1 before LoadResource first runs, then 0 to 1 while the next island's assets load, and
    /// exactly 1 once they are done; EnsureDataAndResource waits for exactly 1.
    /// </summary>
    private float resourceProgress = -1f;
    #region Data

    private IslandData IslandData => Global.islandData;

    #endregion

    /// <summary>
    /// First holds the coroutine that shows the aerial map, then the ShowOnPlayFindNewIsland
    /// coroutine; ToNewIsland waits on each.
    /// </summary>
    private Coroutine _mapAerialViewCoroutine;
    private UIMapAerialView _mapAerailView;
    /// <summary>
    /// Set by OnAssetBundleLoadComplete; ToNewIsland polls it before using _mapAerailView.
    /// </summary>
    private bool _mapAerialViewLoadComplete;

    private void OnEnable()
    {
        EventCenter.AddListener("FindNewIsland", OnFindNewIsland);
        EventCenter.AddListener("DirectFindNewIsland", OnDirectFindNewIsland);
    }

    private void OnDisable()
    {
        EventCenter.RemoveListener("FindNewIsland", OnFindNewIsland);
        EventCenter.RemoveListener("DirectFindNewIsland", OnDirectFindNewIsland);
    }

    private void OnFindNewIsland(object args)
    {
        // The as cast gives null for any argument that is not JsonData, so the reply is then
        // fetched from the server.
        _requestResult = args != null ? args as JsonData : null;
        // Under-popups stay disabled on this channel until FindAction runs and sets the flag back
        // to true.
        GameStateMgr.Instance.UnderPopupEnabled.SetValue(false, GameStateChannel.FindNewIsland);
        // One task is created and reused for every find; OnComplete marks it complete.
        _task = _task ?? new GameTask(FindAction, -1);
        _task.Invoke();
    }

    private void FindAction()
    {
        if (_requestResult == null)
        {
            _preOperation = HTTP.Submit("userplanet/next/", false);
        }
        GameStateMgr.Instance.UnderPopupEnabled.SetValue(true, GameStateChannel.FindNewIsland);
        // Input stays disabled until the Find coroutine ends, which covers the camera move and
        // prefab setup.
        GameStateUtils.DisableInputUntil(Find());
    }

    private bool FindPredicate()
    {
        return Global.Camera.Status == CameraStatus.Island && !Global.Camera.IsFocusing;
    }

    private void OnDestroy()
    {
        // Releases any instances and asset requests that are still held if this object is
        // destroyed partway through.
        DestroyAndUnload();
    }

    private IEnumerator Find()
    {
        while (Global.Camera.Status != CameraStatus.Island)
            yield return null;

        OnStart();
        // Runs alongside the rest of Find and only updates resourceProgress, which Confirm reads
        // later.
        StartCoroutine(LoadResource());

        var uiNewIslandRequest = GameAssets.LoadAsync<GameObject>("NewIsland/UINewIsland");
        yield return uiNewIslandRequest;
        _requestList.Add(uiNewIslandRequest);

        var newIslandEffectRequest = GameAssets.LoadAsync<GameObject>("NewIsland/NewIslandEffect");
        yield return newIslandEffectRequest;
        _requestList.Add(newIslandEffectRequest);

        // Instantiation waits until the camera stops focusing and no popup is showing.
        while (Global.Camera.IsFocusing || PopupMgr.Instance.PopupActive)
            yield return null;

        var uiNewIsland = Instantiate(uiNewIslandRequest.asset as GameObject);
        // A UI left over from an earlier find is destroyed before the new one replaces it.
        if (_ui != null) Destroy(_ui.gameObject);
        _ui = uiNewIsland.GetComponent<UIFindNewIsland>();
        _ui.onConfirm = OnConfirm;
        _ui.gameObject.SetActive(false);

        // Both instances are created inactive and then turned on together one frame later.
        yield return null;
        _newIslandEffect = Instantiate(newIslandEffectRequest.asset as GameObject);
        _newIslandEffect.transform.SetParent(transform);
        _newIslandEffect.SetActive(false);

        yield return null;
        _ui.gameObject.SetActive(true);
        _newIslandEffect.SetActive(true);

        yield return Global.Camera.Play(CameraStatus.NewIsland);
        yield return new WaitForSeconds(0.1f);

        _ui.ShowBtnToggle();

        _mapAerialViewLoadComplete = false;
        // Starts loading the aerial map now so it is likely ready when the player confirms; the
        // callback stores the view and sets the completion flag.
        _mapAerialViewCoroutine = this.StartCoroutine(UIMapAerialView.Show(null, true, OnAssetBundleLoadComplete));

        // The mission argument is the next island's number as text; for example, island 4 records
        // "5".
        MonoSingleton<MissionMgr>.Instance.RecordMainMission("goNext", 1, (Global.islandData.islandId + 1).ToString());
    }

    private void OnAssetBundleLoadComplete(UIMapAerialView mapAerailView)
    {
        _mapAerailView = mapAerailView;
        _mapAerialViewLoadComplete = true;
    }

    private void OnStart()
    {
        Global.Camera.FindNewIsland(true);
        Global.isFindingNewIsland = true;

        GameStateMgr.Instance.UIMainVisible.SetValue(false, GameStateChannel.FindNewIsland);
        EventCenter.Invoke("WheelActive", false);
    }

    private void OnComplete()
    {
        Global.Camera.FindNewIsland(false);
        Global.isFindingNewIsland = false;

        GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.FindNewIsland);
        EventCenter.Invoke("WheelActive", true);
        // Called here so the task ends only after the global flags and the main UI have been
        // restored.
        _task.Complete();

        // Cleared so the next find fetches a fresh reply instead of reusing this one.
        _requestResult = null;
        DestroyAndUnload();
    }

    private void DestroyAndUnload()
    {
        // Each field is checked for null because the animators are only created in LoadAssets,
        // which runs only after the player confirms.
        if (_ui != null) Destroy(_ui.gameObject);
        if (_seagull != null) Destroy(_seagull.gameObject);
        if (_skyCloud != null) Destroy(_skyCloud.gameObject);
        if (_cloudOpen != null) Destroy(_cloudOpen.gameObject);
        if (_newIslandEffect != null) Destroy(_newIslandEffect);
        foreach (var request in _requestList)
        {
            request.Unload();
        }
        _requestList.Clear();
    }

    private void OnConfirm()
    {
        // The UI callback returns void, so the confirm sequence runs as a separate coroutine.
        StartCoroutine(Confirm());
    }

    private IEnumerator Confirm()
    {
        // Check data and resource
        yield return GameStateUtils.DisableInputUntil(EnsureDataAndResource());

        // EnsureDataAndResource sets the reply to null on any failure, so the transition only runs
        // after a successful reply.
        if (_requestResult != null)
        {
            // Show share reward
            _requestResult = JsonUtils.GetJson(_requestResult, "data");
            yield return _ui.GetShareReward();

            // Start transition animation
            yield return GameStateUtils.DisableInputUntil(ToNewIsland(_requestResult));
        }
    }

    /// <summary>
    /// Takes the "data" part of the reply. It plays the transition, applies the reply to player and
    /// island data, rebuilds the island and then finishes the whole sequence.
    /// </summary>
    private IEnumerator ToNewIsland(JsonData json)
    {
        _ui.Hide();
        _newIslandEffect.SetActive(false);

        // Loading asset bundle
        yield return LoadAssets();

        // Camera move
        _seagull.gameObject.SetActive(true);
        // The animator trigger is looked up by state ID from the name "ToSky".
        _seagull.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("ToSky"));
        _skyCloud.gameObject.SetActive(true);
        _skyCloud.SetBool("Active", true);
        AudioPlayer.Play("NewIslandSky.mp3");
        yield return Global.Camera.Play(CameraStatus.Sky);
        // Waits for the aerial map's load callback, then for the coroutine that started it to end.
        while (!_mapAerialViewLoadComplete)
        {
            yield return null;
        }
        yield return _mapAerialViewCoroutine;

        yield return new WaitForSeconds(1f);
        // Started separately so the cloud and seagull changes below can play during the 0.25 s and
        // 0.5 s waits; it is awaited before returning.
        _mapAerialViewCoroutine = CoroutineProxy.Start(_mapAerailView.ShowOnPlayFindNewIsland());
        yield return new WaitForSeconds(0.25f);

        _seagull.gameObject.SetActive(false);
        _skyCloud.SetBool("Active", false);
        _cloudOpen.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        _skyCloud.gameObject.SetActive(false);

        yield return _mapAerialViewCoroutine;

        // The callback sets goBack, and the loop polls it each frame until the aerial map has gone
        // back and been destroyed.
        var goBack = false;
        StartCoroutine((UIMapAerialView.GoBackAndDestroy(() =>
        {
            goBack = true;
        })));

        while (!goBack)
        {
            yield return null;
        }

        #region Parse to player data

        // Player and island data are updated only after the aerial map is gone and before the
        // island is rebuilt from them.
        Global.islandData.SetShareReward(JsonUtils.GetJson(json, "shareReward"));
        Global.userData.ParseFromNewIsland(json);
        Global.userData.ParsePayHabbit(json);

        Global.userData.wantedGuideData.ParseData(json);

        #endregion

        yield return Global.selfIsland.CreatIsland();
        yield return Global.selfIsland.Hide(false);

        EventCenter.Invoke("NewIsland", null);

        yield return new WaitForSeconds(.2f);
        _cloudOpen.gameObject.SetActive(false);

        #region Fly
        _seagull.gameObject.SetActive(true);
        _seagull.SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("ToIsland"));
        yield return new WaitForSeconds(.2f);
        #endregion

        // Showing the island and moving the camera back to it run at the same time; after 0.8 s
        // the camera moves on to the Play view.
        StartCoroutine(Global.selfIsland.Show(true));
        StartCoroutine(Global.Camera.Play(CameraStatus.Island));

        yield return new WaitForSeconds(.8f);

        yield return Global.Camera.Play(CameraStatus.Play);

        ShowReward(json);

        // OnComplete destroys the seagull and clouds, so it runs only after the last animation
        // that uses them.
        OnComplete();

        // Unload last island
        UnloadIslandAsset(IslandData.islandId - 1);

        // Show rate panel
        if (JsonUtils.GetBool(json, "isMark", false))
        {
            CSharpSingleton<RatingController>.Instance.ShowRatePanel();
        }
    }

    private IEnumerator EnsureDataAndResource()
    {
        if (_requestResult == null)
        {
            yield return RequestData();
        }

        // Any nonzero ret counts as failure. A reply with a "ret" key sends the player back to the
        // current island; otherwise only general error handling runs.
        if (JsonUtils.GetRequestRet(_requestResult) != 0)
        {
            if (_requestResult != null && _requestResult.Keys.Contains("ret"))
            {
                yield return Back2Island(_requestResult);
            }
            else
            {
                ErrorCodeHelper.ProcessErrorCodeGenerally(JsonUtils.GetRequestRet(_requestResult));
            }
            _requestResult = null;
            yield break;
        }
        else
        {
            PaymentData.Init(); 
        }
        // The loading bar appears only when the preload has not finished yet; its progress is
        // updated every frame until it reaches 1.
        if (resourceProgress != 1f)
        {
            _ui.loadingActive = true;
        }
        while (resourceProgress != 1f)
        {
            _ui.progress = resourceProgress;
            yield return 0;
        }
        _ui.loadingActive = false;
        yield return new WaitForSeconds(.1f);
    }

    private void ShowReward(JsonData json)
    {
        // If the reply has no "reward" key, nothing is shown.
        if (json == null || !json.Keys.Contains("reward"))
        {
            return;
        }

        var islandName = AssetBundleManager.GetIslandAsset(Global.islandData.islandId).islandName;
        // The localized title gets the island name in its placeholder, using the island ID after
        // the reply has been parsed.
        var title = string.Format(Language.GetText("FindNewIsland.title", true), islandName);
        MonoSingleton<RewardMgr>.Instance.
            GetRewardDisplayInfo(json).
            MultipleWithBox(title, "box3").
            Display();
    }

    /// <summary>
    /// 如果数据为空，异步获取
    /// </summary>
    private IEnumerator RequestData()
    {
        //获取岛信息
        _requestResult = null;
        if (_preOperation != null)
        {
            // Advances the early request once; if it is still not done, the loading indicator
            // stays up until it finishes.
            _preOperation.MoveNext();
            if (!_preOperation.isDone)
                yield return GameStateUtils.ActiveLoadingUntil(_preOperation);
            _requestResult = _preOperation.GetJsonData();
            _preOperation = null;
        }

        // If the early reply is missing or failed, the request is submitted once more, and
        // whatever that returns is kept.
        if (JsonUtils.GetRequestRet(_requestResult) != 0)
        {
            var requestOperation = HTTP.Submit("userplanet/next/", null, false);
            yield return GameStateUtils.ActiveLoadingUntil(requestOperation);
            _requestResult = requestOperation.GetJsonData();
        }
    }

    /// <summary>
    /// Loads the seagull, sky cloud and cloud-open prefabs one after another. Each instance starts
    /// inactive, and only the seagull is parented to this object.
    /// </summary>
    private IEnumerator LoadAssets()
    {
        // SeaGull
        var seagullRequest = GameAssets.LoadAsync<GameObject>("NewIsland/Seagull");
        yield return seagullRequest;
        _requestList.Add(seagullRequest);
        var seagullPrefab = Instantiate(seagullRequest.asset as GameObject);
        _seagull = seagullPrefab.GetComponent<Animator>();
        _seagull.transform.SetParent(transform);
        _seagull.gameObject.SetActive(false);

        yield return 0;
        // Sky cloud
        var skyCloudRequest = GameAssets.LoadAsync<GameObject>("Common/Cloud/SkyCloud");
        yield return skyCloudRequest;
        _requestList.Add(skyCloudRequest);
        var skyCloudPrefab = Instantiate(skyCloudRequest.asset as GameObject);
        _skyCloud = skyCloudPrefab.GetComponent<Animator>();
        _skyCloud.gameObject.SetActive(false);

        // Cloud open
        yield return 0;
        var cloudOpenRequest = GameAssets.LoadAsync<GameObject>("Common/Cloud/CloudOpen");
        yield return cloudOpenRequest;
        _requestList.Add(cloudOpenRequest);
        var cloudOpenPrefab = Instantiate(cloudOpenRequest.asset as GameObject);
        _cloudOpen = cloudOpenPrefab.GetComponent<Animator>();
        _cloudOpen.gameObject.SetActive(false);
    }

    private void UnloadIslandAsset(int islandId)
    {
        //Unload islandasset
        var islandAsset = AssetBundleManager.GetIslandAsset(islandId);
        // The scene bundle is found through the scene number that MapUtil gives for this island.
        var sceneAsset = AssetBundleManager.GetSceneAsset(MapUtil.GetSceneNumFromIslandNum(islandId));
        AssetBundleManager.Unload(islandAsset.islandAssetBundle);
        AssetBundleManager.Unload(islandAsset.uiIslandAssetBundle);
        AssetBundleManager.Unload(sceneAsset.mainSceneAssetBundle);
    }

    private IEnumerator Back2Island(JsonData json = null)
    {
        // Since the move is abandoned, the bundles preloaded for the next island are unloaded.
        UnloadIslandAsset(IslandData.islandId + 1);
        if (json != null)
        {
            // The failed reply's data.planet buildings are parsed, and the current island is
            // rebuilt from them.
            json = JsonUtils.GetJson(json, "data");
            IslandData.ParseBuildings(JsonUtils.GetJson(json, "planet"), false);
            yield return Global.selfIsland.CreatIsland();
        }

        if (_ui != null)
            _ui.Hide();

        if (_newIslandEffect != null)
            _newIslandEffect.SetActive(false);

        yield return new WaitForSeconds(.5f);

        yield return Global.Camera.Play(CameraStatus.Island);

        yield return new WaitForSeconds(1f);

        OnComplete();
    }

    #region Debug

    void OnDirectFindNewIsland( object args)
    {
        // Only runs in the editor; elsewhere this event does nothing.
        if( Application.isEditor){
            StartCoroutine(DirectFindNewIsland());
        }
    }
    IEnumerator DirectFindNewIsland()
    {

        yield return LoadResource();
       
        // Moves past the last unlocked island back to 1; for example, with a max of 5, island 5
        // becomes 6 and then 1.
        IslandData.islandId += 1;
        if (IslandData.islandId > Global.userData.maxIslandId)
        {
            IslandData.islandId = 1;
        }

        EventCenter.Invoke("NewIsland", null);
        yield return Global.selfIsland.CreatIsland();
    }

    #endregion

    private IEnumerator LoadResource()
    {
        resourceProgress = 0;
        var currentIsland = IslandData.islandId;
        // Capped at the highest unlocked island; for example, with a current island of 5 and a max
        // of 5, island 5 is loaded.
        var nextIsland = Mathf.Min(currentIsland + 1, Global.userData.maxIslandId);
        var request = new IslandAssetsLoader(nextIsland, null);
        StartCoroutine(request);
        while (true)
        {
            yield return 0;
            // On error it waits 3 s, starts a new loader for the same island, and then unloads
            // that island's bundles.
            if (!string.IsNullOrEmpty(request.Error))
            {
                //尝试重新下载数据
                yield return new WaitForSeconds(3f);
                request = new IslandAssetsLoader(nextIsland, null);
                StartCoroutine(request);
                UnloadIslandAsset(nextIsland);
            }

            resourceProgress = request.Progress;
            if (request.IsDone)
            {
                // Set to exactly 1 because EnsureDataAndResource compares the progress with 1 for
                // equality.
                resourceProgress = 1;
                break;
            }
        }
    }
}
