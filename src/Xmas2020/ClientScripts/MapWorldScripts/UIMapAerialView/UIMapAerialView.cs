/*
 * Drives a full-screen aerial map that shows every island group, clouds over locked areas and the
 * player's head marker on the current island. The static Show coroutine loads the prefab once and
 * fetches map data from the server. It then loads one category bundle and one theme bundle per
 * open scene, and enters either the normal view or the find-new-island sequence. Touch pan and
 * zoom go through a UIMapAerialViewTouch, and Update keeps the head marker, the reveal-circle
 * material and the cloud parallax in step with the map root. GoBackAndDestroy tears the static
 * instance down and clears the static flags so that Show can run again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class UIMapAerialView : MonoBehaviour
{

    #region Constant
    /// <summary>
    /// The map root is sized to this many units wide in Initialize, and the same value is passed to
    /// the touch operator as the pannable extent.
    /// </summary>
    const int MAP_TOTAL_WIDTH = 5000;
    const int MAP_TOTAL_HEIGHT = 5000;

    const int CELL_ROW_COUNT = 18;
    const int CELL_COLUMN_COUNT = 18;

    #endregion
    #region Static
    /// <summary>
    /// Only one view exists at a time. _instance stays null from the start of the prefab load until
    /// its callback runs, so _initialized is what blocks a second load in that window.
    /// </summary>
    static UIMapAerialView _instance = null;
    static bool _initialized = false;
    static GameAssetRequest _request;
    static System.Action _onGoBackCallback = null;

    /// <summary>
    /// With activeWhenInstantiate false, the instance is placed far up its local Y axis so it stays
    /// out of view while bundles load. ShowOnPlayFindNewIsland puts it back at the origin later.
    /// </summary>
    static System.Collections.IEnumerator LoadAssetPrefab( bool activeWhenInstantiate = true)
    {
        if (_instance == null && !_initialized)
        {
            // The flag is set before the yield so that a second caller arriving during the load
            // skips loading. GoBackAndDestroy clears it again.
            _initialized = true;
            yield return MapUtil.LoadGameAssets("Map/UIMapAerialView", (request, resConfirmObj) =>
            {
                _request = request;
                _instance = resConfirmObj.GetComponent<UIMapAerialView>();
                if(!activeWhenInstantiate)
                    _instance.transform.localPosition = new Vector3(0f, 1000000f, 0f);
            });
        }
    } 

    /// <summary>
    /// Runs in a fixed order: sky camera, prefab load, 0.5 s wait, map data request, bundle load.
    /// In the find-new-island mode the instance is handed to onAssetBundleLoadComplete while still
    /// parked, and the caller must then run ShowOnPlayFindNewIsland to display it. In the normal
    /// mode this method starts ShowInner itself.
    /// </summary>
    public static System.Collections.IEnumerator Show( System.Action onGoBack ,bool playingFindNewIslandAnimation = false, System.Action<UIMapAerialView> onAssetBundleLoadComplete = null)
    {

        Input.multiTouchEnabled = true;

        // The callback is stored statically, and GoBackAndDestroy invokes it once and then clears
        // it.
        _onGoBackCallback = onGoBack;

        if (!playingFindNewIslandAnimation)
        {
            yield return Global.Camera.Play(CameraStatus.Sky);
        }
        yield return LoadAssetPrefab(!playingFindNewIslandAnimation);
        yield return Yielders.GetWaitForSeconds(0.5f);

        // Set before bundle loading, because ShowInner, Initialize and GoBackAndDestroy all branch
        // on this flag.
        _instance._playFindNewIslandAnimationWhenEnter = playingFindNewIslandAnimation;

        CSharpSingleton<MapDataManager>.Instance.Initialize();
        yield return CoroutineProxy.Start(CSharpSingleton<MapDataManager>.Instance.RequestServerMapData());

        if (playingFindNewIslandAnimation)
        {
            yield return _instance.LoadSceneAssetBundles();

            if (onAssetBundleLoadComplete != null)
                onAssetBundleLoadComplete(_instance);
        }
        else
        {
            // The loading cloud appears only if loading takes more than 0.5 s. Stopping the
            // coroutine below cancels a pending reveal, and the ShowLoading(false) call hides a
            // reveal that has already happened.
            var coroutine = CoroutineProxy.Start(DelayShowLoading());
            yield return _instance.LoadSceneAssetBundles();



            CoroutineProxy.Stop(coroutine);
            Global.Camera.Cloud.ShowLoading(false);

            // Started on the instance itself, so its Invoke calls and delayed enter animation are
            // bound to this object's lifetime.
            _instance.StartCoroutine(_instance.ShowInner());

            yield return Global.Camera.Play(CameraStatus.DisableCamera);
        }
    }


    /// <summary>
    /// Second half of the find-new-island entry. It undoes the parking offset from LoadAssetPrefab,
    /// turns the camera off and runs ShowInner, which takes the animation branch.
    /// </summary>
    public System.Collections.IEnumerator ShowOnPlayFindNewIsland(  )
    {
        _instance.transform.localPosition = Vector3.zero;

        yield return Global.Camera.Play(CameraStatus.DisableCamera);
        yield return _instance.ShowInner();
    }

    static System.Collections.IEnumerator DelayShowLoading()
    {
        yield return new WaitForSeconds(0.5f);
        Global.Camera.Cloud.ShowLoading(true);
    }

    /// <summary>
    /// Loads the category bundle for the current scene and one theme bundle per scene from max(0,
    /// minThemeId) to maxOpenThemeId. Each load runs as its own coroutine, and this method polls
    /// every 0.5 s until all have called back. If the category asset is missing it logs and returns
    /// at once, so the caller continues with no islands loaded.
    /// </summary>
    public System.Collections.IEnumerator LoadSceneAssetBundles()
    {
        int sceneId = MapUtil.GetSceneNumFromIslandNum(CSharpSingleton<MapDataManager>.Instance.CurrentIslandId);
        int categoryId = GetCategoryId(sceneId);

        // Kept so that the find-new-island sequence can reset the category cloud to the same
        // category later.
        _currentShowingCategoryId = categoryId;

        // _assetBundleLoadTotal starts at float.MaxValue as a field. It is reset here and then
        // counted up by one per bundle request, so the progress division below averages over the
        // requests.
        _assetBundleLoadTotal = 0f;

        MapAerialViewAsset asset = AssetBundleManager.GetMapAerialViewAsset(categoryId);

        if(asset == null)
        {
            Debug.LogError(string.Format("MapAerialViewAsset:{0} dose not exist", categoryId));
            yield break;
        }

        string assetName = AssetBundleManager.GetMapAerialViewAsset(categoryId).categoryAssetBundle;

        bool loopFlag = false;
        // The last argument categoryId comes back to the callback as destCategoryId. The callback
        // moves the background, dynamic characters and static cloud out of the loaded object into
        // this view's shared roots.
        StartCoroutine(_assetsBundleRequestHolder.Load(assetName, "CategoryRes", (GameObject categoryResObj, object destCategoryId) =>
        {
            MapUtil.ResetParentAndTransformToRaw(categoryResObj, gameObject);
            UIMapAerialViewCategoryRes uiMapAerialViewCategoryRes =
                categoryResObj.GetComponent<UIMapAerialViewCategoryRes>();
            uiMapAerialViewCategoryRes.Initialize((int)destCategoryId);

            MapUtil.ResetParentAndTransformToRaw(uiMapAerialViewCategoryRes.BgContent, _objCategoryBgsRoot);
            MapUtil.ResetParentAndTransformToRaw(uiMapAerialViewCategoryRes.DynamicCharacter, _objDynamicCharactersRoot);

            MapUtil.ResetParentAndTransformToRaw(uiMapAerialViewCategoryRes.StaticCloud, _componentCoverCloud.gameObject);
            _componentCoverCloud.AddCategoryCloud((int)destCategoryId, uiMapAerialViewCategoryRes.StaticCloud);

            // Marks the category bundle as done. The wait loop treats this separately from the
            // theme flags.
            loopFlag = true;
        }
        , categoryId));
        _assetBundleLoadTotal++;


        int minThemeId = asset.minThemeId;
        int maxOpenThemeId = asset.maxOpenThemeId;

        Debug.Log(string.Format("UIMapAerialView:Theme from {0} to {1}", minThemeId, maxOpenThemeId));

        List<bool> lstThemeLoadFlags = new List<bool>();
        // Slot 0 is a placeholder, and theme flags start at index 1.
        lstThemeLoadFlags.Add(false);
     
        // The range starts at zero even when minThemeId is negative. If maxOpenThemeId is below
        // the start, no theme loads at all and only the category load is waited for.
        for (int sceneIdIt = Math.Max(0,minThemeId); sceneIdIt <= maxOpenThemeId; ++sceneIdIt)
        {
            // A per-iteration copy of the loop variable, passed as the callback's context value.
            int destSceneId = sceneIdIt;
            lstThemeLoadFlags.Add(false);
            string assetBundleName = AssetBundleManager.GetSceneAsset(destSceneId).mapAerailViewAssetBundle;

            StartCoroutine(_assetsBundleRequestHolder.Load(
                assetBundleName, 
                "ThemeRes", 
                (GameObject themeObj, object destSceneId2) =>
            {
                MapUtil.ResetParentAndTransformToRaw(themeObj, gameObject);
                UIMapAerialViewThemeRes uiMapAerialViewThemeRes = themeObj.GetComponent<UIMapAerialViewThemeRes>();
                // Recorded by scene id so that the find-new-island sequence can reach that scene's
                // CloudDisperseRoot, and so that OnDestroy can destroy each theme object.
                _dicLoadedThemeReses[(int)destSceneId2] = uiMapAerialViewThemeRes;
                uiMapAerialViewThemeRes.Initialize((int)destSceneId2);
                MapUtil.ResetParentAndTransformToRaw(uiMapAerialViewThemeRes.Islands, _objIslandIconsRoot);
                MapUtil.ResetParentAndTransformToRaw(uiMapAerialViewThemeRes.Cloud, _componentCoverCloud.gameObject);

                UIMapAerialViewIslandsGroup islandsGroup =
                    uiMapAerialViewThemeRes.Islands.GetComponentInChildren<UIMapAerialViewIslandsGroup>();

                _componentCoverCloud.AddThemeSceneCloud((int)destSceneId2, uiMapAerialViewThemeRes.Cloud);

                // The group list is filled in load-completion order, not in scene order.
                _islandsGroupList.Add(islandsGroup);

                // Maps the scene id back to its slot. For example, with minThemeId 3 and
                // maxOpenThemeId 5 the list has 4 entries, and scene 5 sets index 5 - 3 + 1 = 3.
                lstThemeLoadFlags[(int)destSceneId2 - Math.Max(0, minThemeId) + 1] = true;
            }
            ,destSceneId));
            _assetBundleLoadTotal++;
        }

        // Exits only when the category callback has fired and every theme flag from index 1 upward
        // is true. Until then it reports progress every 0.5 s.
        while (true)
        {
            bool doLoadComplet = loopFlag;
            if(doLoadComplet)
            {
                for(int i = 1; i < lstThemeLoadFlags.Count; ++i)
                {
                    if(!lstThemeLoadFlags[i])
                    {
                        doLoadComplet = false;
                        break;
                    }
                }
            }


            //all load complete
            if(doLoadComplet)
            {
                _assetBundleLoadCurrent = 1f;
                break;
            }
            else
            {
                // Sums the progress of each operation the holder passes to the callback, divided
                // by the request count. For example, one category plus three themes at 1, 1, 0.5
                // and 0 gives 2.5 / 4 = 0.625.
                float progress = 0f;
                _assetsBundleRequestHolder.LoopItemDo(operation=>
                {
                    progress += operation.progress;
                });

                _assetBundleLoadCurrent = progress / _assetBundleLoadTotal;

                // The shared loading bar is only fed while the loading cloud is showing.
                if (Global.Camera.Cloud.visible)
                {
                    Global.Camera.SetLoadingProgress(_assetBundleLoadCurrent);
                }


                yield return Yielders.GetWaitForSeconds(0.5f);
            }
        }
    }

    public float GetLoadAssetBundleProgress()
    {
        return _assetBundleLoadCurrent;
    }

    /// <summary>
    /// Reads the find-new-island flag before destroying the instance. When the view was entered
    /// through that animation, the camera stays on the sky status instead of returning to
    /// BackStatus.
    /// </summary>
    public static System.Collections.IEnumerator GoBackAndDestroy(System.Action onSkyShowing = null)
    {
        Input.multiTouchEnabled = false;

        // Slides the side and top UI out before the camera switch.
        _instance.SlideShowOrHide(false);

        bool direclyShowSky = _instance._playFindNewIslandAnimationWhenEnter;

        yield return Global.Camera.Play(CameraStatus.Sky);

        if (onSkyShowing != null)
            onSkyShowing();

        // Destroying the instance and clearing both statics lets a later Show load a fresh prefab.
        if (_instance != null)
        {

            UnityEngine.Object.Destroy(_instance.gameObject);
            _instance = null;

            _initialized = false;

            if (_onGoBackCallback != null)
            {
                _onGoBackCallback();
                _onGoBackCallback = null;
            }
        }

        if(_request != null)
        {
            // Releases the prefab asset request only after the instance using it has been
            // destroyed.
            _request.Unload();
            _request = null;
        }

        if (!direclyShowSky)
            yield return Global.Camera.Play(Global.Camera.BackStatus);
    }

    /// <summary>
    /// Initialize must run first, because it builds the touch operator and sets the group states
    /// that both branches rely on.
    /// </summary>
    System.Collections.IEnumerator ShowInner()
    {
        Initialize();

        if (_playFindNewIslandAnimationWhenEnter)
        {
            _buttonTakeSnapshot.gameObject.SetActive(false);
            // Places the side UI off-screen without tweening, before the animation starts.
            _instance.SlideShowOrHide(false, true);
            yield return PlayFindNewIslandInCoroutine();
        }
        else
        {
            // Registers the back-key handler. OnButtonGoBackClick pops this entry again.
            MapUtil.PushAndroidBackInfo("UIMapAerialView", OnAndroidBackButton);
            _buttonTakeSnapshot.gameObject.SetActive(false);
            SlideShowOrHide(false, true);
            // Invoke looks methods up by their string names, so these strings must match the
            // method names exactly as spelled. The snapshot button and side UI appear after 0.5 s,
            // and friend heads after 1 s.
            Invoke("PlayEnterAnimaiton", 0.5f);
            Invoke("InitFriendHead", 1f);
        }
    }

    #endregion


    #region Inspector

    #region Operation Root
    [SerializeField] RectTransform _rtOprRoot;
    #endregion
    #region Button

    [SerializeField] Button _buttonGoBack;

    [SerializeField] Button _buttonTakeSnapshot;
    #endregion

    [SerializeField] GameObject _containerTakeSnapshotRoot;
    #region Component

    /// <summary>
    /// Owns the cloud layers. The bundle callbacks feed it category and theme clouds, and Update
    /// shifts it as the map pans.
    /// </summary>
    [SerializeField] UIMapAerialViewCoverCloud _componentCoverCloud;

    [SerializeField] UIMapAerialViewPathManager _componentPathManager;

    [SerializeField] UIMapAerialViewFriendHeadManager _componentFriendHeadManager;

    [SerializeField] RawImage _rawImageTakeSnapshotAssist;

    [SerializeField] Text _textProgress;

    [SerializeField] Text _textProgressInSnapshot;
    [SerializeField] UIMapAerialViewSnapshotShare _componentSnapshotShare;
    #endregion

    #region Head

    [SerializeField] RectTransform _rtContainerUserHead;
    [SerializeField] HeadImage _headImage;

    [SerializeField] RectTransform _rtLeftRoot;

    [SerializeField] RectTransform _rtTopRoot;
    #endregion

    /// <summary>
    /// Animated line or arrow used in the find-new-island sequence. OnDropDownComplete stretches
    /// and rotates it between the old and new island.
    /// </summary>
    [SerializeField] RectTransform _rtFindNewIsland;
    [SerializeField] RectTransform _rtFindNewIslandAnimation;
    [SerializeField] Animator _aniFindNewIsland;

    /// <summary>
    /// The head container copies this transform's position and scale while the find-new-island
    /// animation plays.
    /// </summary>
    [SerializeField] RectTransform _rtFindNewIslandFollowSource;

    #region Batch Subobject Container
    [SerializeField] GameObject _objCategoryBgsRoot;
    [SerializeField] GameObject _objIslandIconsRoot;
    [SerializeField] GameObject _objDynamicCharactersRoot;
    [SerializeField] GameObject _objCloudRoot;
    [SerializeField] GameObject _newIslandEffectPrefab;
    #endregion
    /// <summary>
    /// Raises the animation events OnReachTarget, OnDropDownComplete and OnWantPlayAudio, which
    /// Awake subscribes to.
    /// </summary>
    [SerializeField] UIMapAerialViewNewIslandAni _newIslandAniEventStub;

    [SerializeField] Material _matFindNewIsland;

    #endregion
    #region Island Group
    /// <summary>
    /// Filled asynchronously by the theme bundle callbacks. It is only read after
    /// LoadSceneAssetBundles has finished waiting.
    /// </summary>
    List<UIMapAerialViewIslandsGroup> _islandsGroupList = new List<UIMapAerialViewIslandsGroup>();
    #endregion

    #region Resource Load
    AssetsBundleRequestHolder _assetsBundleRequestHolder = new AssetsBundleRequestHolder();
    #endregion

    #region Touch Operate
    /// <summary>
    /// Replaced by a new instance in Initialize. Touch input goes through this object in Update
    /// only while _touchEnable is true.
    /// </summary>
    UIMapAerialViewTouch _touchOperator = new UIMapAerialViewTouch();
    #endregion

    #region Snapshot
    /// <summary>
    /// Created once at screen size and reused for later snapshots.
    /// </summary>
    Texture2D _texture2DSnapshotBg;
    #endregion

    #region Private Property
    /// <summary>
    /// 缩放最小值
    /// </summary>
    float _scaleMin;
    /// <summary>
    /// 缩放最大值
    /// </summary>
    float _scaleMax = 1f;   
    /// <summary>
    /// 需要根据当前岛群的布局 ， 而自主调整其值
    /// </summary>
    float _originalScale = 0.58f;

    /// <summary>
    /// Becomes true only when the head drop-in sequence completes. Until then Update does not
    /// override the sequence's position and scale.
    /// </summary>
    bool _headTargetAnimationRunComplete;

    UIMapAerialViewIsland _headFollowTargetIsland;

    /// <summary>
    /// Vertical offset in the head container's parent space that places the head above its island.
    /// It is applied in Update, CheckUserHeadAndMoveToCenter and the find-new-island move.
    /// </summary>
    float _headYOffset = 120f;

    /// <summary>
    /// Guards against starting GoBackAndDestroy twice from repeated back presses.
    /// </summary>
    bool destroyed;


    bool _playFindNewIslandAnimationWhenEnter;
    bool _playingFindNewIslandAnimation;
    bool _headFollowEnabled = true;
    bool _touchEnable = true;

    int _currentShowingCategoryId;


    #endregion

    #region New Island Play Temp

    //FindNewIsland
    Transform _aniImageFollowTarget;
    /// <summary>
    /// Tweened from 0 to 1 after the new island is reached. Update multiplies it by
    /// _aniImageCicleRadius to grow the shader's reveal circle.
    /// </summary>
    float _aniImageCicleRadiusPercent;
    float _aniImageCicleRadius;
    //ThemeScene
    Dictionary<int, UIMapAerialViewThemeRes> _dicLoadedThemeReses = new Dictionary<int, UIMapAerialViewThemeRes>();

    /// <summary>
    /// Set by the OnReachTarget animation event. PlayFindNewIslandInCoroutine polls it every frame.
    /// </summary>
    bool _findNewIslandReachTarget;

    #endregion


    #region Pass Check 

    CanvasGroup _canvasGroupRoot;

    /// <summary>
    /// Cleared while the map is being touched and for a short time afterwards, so a pan does not
    /// also trigger an island click, a back press or a snapshot.
    /// </summary>
    bool _islandClickEventEnable = true;

    Button _btnSelf;

    #endregion
    #region Sky Show

    float _assetBundleLoadCurrent;
    /// <summary>
    /// Incremented per bundle request and used as the divisor for load progress.
    /// </summary>
    float _assetBundleLoadTotal = float.MaxValue;
    #endregion

    #region Head Follow Next
    /// <summary>
    /// Stored when the head starts moving to the new island, so that OnDropDownComplete can orient
    /// the connecting graphic.
    /// </summary>
    Vector3 _findNewIslandHeadStartPoint;
    Vector3 _findNewIslandHeadEndPoint;
    #endregion
    #region Sub Item
    /// <summary>
    /// Adds a friend-head follower to every island whose scene is at or before the current scene,
    /// except the current island itself.
    /// </summary>
    void InitFriendHead()
    {
        int currentIslandId = CSharpSingleton<MapDataManager>.Instance.CurrentIslandId;
        int currentSceneId = MapUtil.GetSceneNumFromIslandNum(CSharpSingleton<MapDataManager>.Instance.CurrentIslandId);

        for (int groupIndex = 0; groupIndex < _islandsGroupList.Count; groupIndex++)
        {
            for (int islandIndex = 0; islandIndex < _islandsGroupList[groupIndex].IslandArr.Length; islandIndex++)
            {
                int islandId = _islandsGroupList[groupIndex].IslandArr[islandIndex].IslandId;
                int sceneId = MapUtil.GetSceneNumFromIslandNum(islandId);
                if (currentSceneId >= sceneId && islandId != currentIslandId)
                    _componentFriendHeadManager.AddIslandFollow(_islandsGroupList[groupIndex].IslandArr[islandIndex], sceneId > currentSceneId, OnFriendHeadIconItemClick);
            }
        }
    }
    /// <summary>
    /// Keeps the clicked island's popup and closes the others.
    /// </summary>
    void OnFriendHeadIconItemClick(int islandId , int index)
    {
        if (_componentFriendHeadManager)
            _componentFriendHeadManager.HideTempPopupUisExcept(islandId);
    }
    void OnAndroidBackButton()
    {
        OnButtonGoBackClick();
    }

    /// <summary>
    /// Called by name through Invoke from ShowInner. It slides the UI in and shows the snapshot
    /// button with its ShakeAppear trigger.
    /// </summary>
    void PlayEnterAnimaiton()
    { 
        SlideShowOrHide(true);

        _buttonTakeSnapshot.gameObject.SetActive(true);
        _buttonTakeSnapshot.GetComponent<Animator>().SetTrigger(CSharpSingleton<StringToIDHelper>.Instance.GetStateID("ShakeAppear"));
    }
    /// <summary>
    /// Hiding moves the left root to x = -150 and the top root to y = 220. Showing moves both back
    /// to 0. With directly set, the positions are assigned without a tween.
    /// </summary>
    public void SlideShowOrHide(bool isShow, bool directly = false)
    {
        float leftX = isShow ? 0 : 150;
        float topY = isShow ? 0 : 220;
        TweenSubUi(_rtLeftRoot, directly, new Vector2(-leftX, 0));
        TweenSubUi(_rtTopRoot, directly, new Vector2(0, topY));
    }
    void TweenSubUi(RectTransform rectTransform, bool directly, Vector2 position, Ease ease = Ease.OutQuad)
    {
        if (rectTransform != null)
        {
            // Kills running tweens on the rect first, so that a quick hide after a show does not
            // leave two tweens fighting over the position.
            rectTransform.DOKill();
            if (directly)
            {
                rectTransform.anchoredPosition = position;
            }
            else
            {
                rectTransform.DOAnchorPos(position, Config.MainUITweenDuration).SetEase(ease);
            }
        }
    }
    #endregion

    /// <summary>
    /// Builds a fresh material from the same shader, so the per-frame SetVector and SetFloat calls
    /// in Update change only this instance, not the serialized asset.
    /// </summary>
    void Awake()
    {
        _matFindNewIsland = new Material(_matFindNewIsland.shader);
        _btnSelf = gameObject.GetComponent<Button>();

        _canvasGroupRoot = gameObject.GetComponent<CanvasGroup>();

        // Overrides the field's default with the prefab's actual root scale. The find-new-island
        // zoom uses this value as the scale to zoom in to.
        _originalScale = _rtOprRoot.localScale.x;

        MapUtil.AddButtonClickListenerSafe(_btnSelf, OnButtonSelfClick);   

        MapUtil.AddButtonClickListenerSafe(_buttonGoBack, OnButtonGoBackClick);

        MapUtil.AddButtonClickListenerSafe(_buttonTakeSnapshot, OnButtonTakeSnapshotClick);

        MapUtil.SetGameObjectActiveStateSafe(false, _componentSnapshotShare.gameObject);

        _headImage.SetHead(Global.userData.head, Global.userData.headUrl, (UnityEngine.Events.UnityAction)null);

        MapUtil.SetGameObjectActiveStateSafe(false, _rtContainerUserHead.gameObject);

        MapUtil.SetGameObjectActiveStateSafe(false, _rtFindNewIsland.gameObject);
        MapUtil.SetGameObjectActiveStateSafe(false, _rtFindNewIslandFollowSource.gameObject);

        _newIslandAniEventStub.OnReachTarget += OnFindNewIslandReachTarget;
        _newIslandAniEventStub.OnDropDownComplete += OnDropDownComplete;
        _newIslandAniEventStub.OnWantPlayAudio += OnWantPlayAudio;

        // Island clicks arrive through the global EventCenter with the island id as the argument,
        // not through direct references.
        EventCenter.AddListener("IslandClick", OnIslandClick);
    }

    /// <summary>
    /// Unsubscribes from the global event and the animation stub, and destroys the theme objects
    /// that the bundle callbacks created.
    /// </summary>
    void OnDestroy()
    {
        EventCenter.RemoveListener("IslandClick", OnIslandClick);

        _touchOperator.Destroy();

        MapUtil.RemoveButtonClickListenerSafe(_buttonGoBack, OnButtonGoBackClick);

        MapUtil.RemoveButtonClickListenerSafe(_buttonTakeSnapshot, OnButtonTakeSnapshotClick);

        if (_assetsBundleRequestHolder != null)
        {
            _assetsBundleRequestHolder.Destroy();
            _assetsBundleRequestHolder = null;
        }
        foreach (var iterator in _dicLoadedThemeReses)
        {
            UnityEngine.Object.Destroy( iterator.Value.gameObject);
        }
        _dicLoadedThemeReses.Clear();

        _newIslandAniEventStub.OnReachTarget -= OnFindNewIslandReachTarget;
        _newIslandAniEventStub.OnDropDownComplete -= OnDropDownComplete;
        _newIslandAniEventStub.OnWantPlayAudio -= OnWantPlayAudio;
    }

    /// <summary>
    /// Runs three per-frame jobs in order: touch input, head positioning, and cloud parallax.
    /// </summary>
    void Update()
    {
        if (_touchOperator != null && _touchEnable)
        {
            _touchOperator.DoOnUpdate();
        }

        if (_headTargetAnimationRunComplete ) 
        {
            if( _headFollowTargetIsland != null && _headFollowEnabled)
            {
                // Converts the island's position into the head container's parent space and lifts
                // it by _headYOffset. The inverse root scale keeps the head the same size on
                // screen, so a root scale of 0.5 gives the head a scale of 2.
                _rtContainerUserHead.anchoredPosition =
                        _rtContainerUserHead.parent.InverseTransformPoint(_headFollowTargetIsland.transform.parent.TransformPoint(_headFollowTargetIsland.transform.localPosition))
                    + new Vector3(0f, _headYOffset, 0f);

                _rtContainerUserHead.localScale = new Vector3( 1f / _rtOprRoot.localScale.x , 1f / _rtOprRoot.localScale.y,1f);
            }
        }
        
        if (_playingFindNewIslandAnimation)
        {
            // The head takes the position and scale of the animated follow source instead of an
            // island.
            _rtContainerUserHead.anchoredPosition = _rtContainerUserHead.parent.InverseTransformPoint(_rtFindNewIslandFollowSource.transform.parent.TransformPoint(_rtFindNewIslandFollowSource.transform.localPosition));

            _rtContainerUserHead.localScale = _rtFindNewIslandFollowSource.localScale;

            if (_aniImageFollowTarget != null)
            {
                // The circle centre is given in this view's local space. The soft edge is 10 units
                // relative to the radius. For example, a 200×100 image gives a radius of 200 / 2 ×
                // 1.1 = 110 and a soft radius of 10 / 110 ≈ 0.09.
                var worldPos = transform.InverseTransformPoint(_aniImageFollowTarget.position);
                _matFindNewIsland.SetVector("_CircleCenter", worldPos);
                _matFindNewIsland.SetFloat("_Radius", _aniImageCicleRadius * _aniImageCicleRadiusPercent);
                _matFindNewIsland.SetFloat("_SoftRadius", 10f / _aniImageCicleRadius);
                _matFindNewIsland.SetFloat("_Strength", 0f);
            }
        }

        if (_componentCoverCloud != null)
        {
            float edgeExtend = 100f;

            // The cloud moves by the root offset times 100 / (fixer + 100). At scale 1 the fixer
            // is 230, giving a factor of about 0.30. At scale 0.5 it is 330, giving about 0.23. So
            // the clouds trail the map more when zoomed out.
            float widthFixer = 130f + edgeExtend / _rtOprRoot.localScale.x;
            float heightFixer = 130f + edgeExtend / _rtOprRoot.localScale.y;

            float x1 = edgeExtend;
            float x2 = edgeExtend;

            {
                Vector3 vecScaleValue =  _rtOprRoot.localPosition;
                _componentCoverCloud.MoveCloudWhenViewportShift(vecScaleValue.x * (1f - widthFixer / (widthFixer + x1)), _rtOprRoot.localPosition.y * (1f - heightFixer / (heightFixer + x2)));
            }
        }
    }
    #region callback
    void OnButtonSelfClick()
    {
        HideTempPopupUis();
    }

    void HideTempPopupUis()
    {
        if (_componentFriendHeadManager)
            _componentFriendHeadManager.HideTempPopupUis();
    }


    /// <summary>
    /// Compares the clicked id with the current island. The current island shows the building tip,
    /// higher ids show the locked tip, and only lower ids open the check-island panel.
    /// </summary>
    void OnIslandClick(object arg0)
    {
        HideTempPopupUis();

        if (_islandClickEventEnable)
        {
            int islandId = (int)arg0;

            if(CSharpSingleton<MapDataManager>.Instance.CurrentIslandId == islandId)
            {
                //building
                TopTip.Show(Language.GetText("MapAerialView.Tips.IslandBuilding"));
            }
            else if(CSharpSingleton<MapDataManager>.Instance.CurrentIslandId < islandId)
            {
                TopTip.Show(Language.GetText("MapAerialView.Tips.IslandLocking"));
            }
            else
            {
                CoroutineProxy.Start(GotoCheckIslandInCoroutine(islandId));

                _islandClickEventEnable = false;

                // Cancels any pending re-enable, for example one queued by the end of a touch, so
                // that clicks stay blocked for the full 3 s.
                CancelInvoke("SetIslandClickEventEnable");
                Invoke("SetIslandClickEventEnable", 3f);
            }
        }
    }

    /// <summary>
    /// Disables touch, shows the cloud cover and opens the check-island panel for the chosen
    /// island, then hides the cloud 0.5 s later.
    /// </summary>
    System.Collections.IEnumerator GotoCheckIslandInCoroutine(int islandId)
    {
        AudioPlayer.Play("IslandButtonShow.mp3");

        _touchEnable = false;
        yield return Global.Camera.Cloud.Show();
        // The avatar string is the head URL when the head number is 0 or below, and "local+"
        // followed by the number otherwise.
        CheckIslandInfo info = new CheckIslandInfo(Global.userData.uid, Utils.ShortenNick(Global.userData.nick, 8), Global.userData.head <= 0 ? Global.userData.headUrl : "local+" + Global.userData.head, Global.userData.Vip.Status == VIPStatus.vip, Global.userData.stars, islandId);
        // SetOpenPanel receives the handler that restores this view, and SetClosePanel receives
        // the handler that hides it.
        info.CheckJumpInfo.SetOpenPanel(OnCheckIslandInfoPanelBack);
        info.CheckJumpInfo.SetClosePanel(OnCheckIslandInfoPanelEnter);

        UICheckIsland.CheckIsland(info, true);

        SlideShowOrHide(false);

        yield return new WaitForSeconds(0.5f);

        Global.Camera.Cloud.Hide();
    }

    void OnCheckIslandInfoPanelBack()
    {
        RestoreGotoExternalEnv();
        SlideShowOrHide(true);
    }
    void OnCheckIslandInfoPanelEnter()
    {
        PrepareGotoExternalEnv();
        SlideShowOrHide(false);
    }

    /// <summary>
    /// Stops touch input, fades the root out over 0.5 s and then deactivates the object.
    /// </summary>
    void PrepareGotoExternalEnv()
    {
        //Cache touch state
        _touchEnable = false;
        _touchOperator.TouchEnable = false;

        _canvasGroupRoot.DOFade(0f, 0.5f).OnComplete( ()=> { gameObject.SetActive(false); });
    }


    void RestoreGotoExternalEnv()
    {
        CoroutineProxy.Start(DoRestoreGotoExternalEnvInCoroutine());
    }

    /// <summary>
    /// Runs on CoroutineProxy rather than on this object, because the object is inactive until
    /// SetActive(true) below.
    /// </summary>
    System.Collections.IEnumerator DoRestoreGotoExternalEnvInCoroutine()
    {
        var cloudShowCoroutine = Global.Camera.Cloud.Show();
        yield return cloudShowCoroutine;

        gameObject.SetActive(true);
        _canvasGroupRoot.alpha = 0f;

        _canvasGroupRoot.DOFade(1f, 0.5f).WaitForCompletion();

        _touchEnable = true;
        _touchOperator.TouchEnable = true;

        Global.Camera.Cloud.Hide();
    }

    /// <summary>
    /// Full info shows only when the smaller scale axis is above 0.5. For example, (0.6, 0.45)
    /// hides the titles and friend heads.
    /// </summary>
    void OnOprRootScaleValueChanged(Vector2 vecScaleValue)
    {
        bool showFullInfo = Mathf.Min(vecScaleValue.x, vecScaleValue.y) > 0.5f;
        ToggleTextVisiblity(showFullInfo);

        if(_componentFriendHeadManager)
            _componentFriendHeadManager.ShowOrHide(showFullInfo);
    }
    
    void OnButtonGoBackClick()
    {
        if (!_islandClickEventEnable)
            return;


        if (!destroyed)
        {
            
            destroyed = true;
            MapUtil.PopAndroidBackInfo("UIMapAerialView");
            CoroutineProxy.Start(GoBackAndDestroy());
        }
    }


    /// <summary>
    /// Touch, the head, friend heads, titles and the snapshot button are all hidden before the
    /// frame is captured, so the snapshot shows only the map.
    /// </summary>
    void OnButtonTakeSnapshotClick()
    {
        if (!_islandClickEventEnable)
            return;

        _touchOperator.TouchEnable = false;
        MapUtil.SetGameObjectActiveStateSafe(false, _rtContainerUserHead.gameObject);
        MapUtil.SetGameObjectActiveStateSafe(false, _componentFriendHeadManager.gameObject);
        ToggleTextVisiblity(false);
        MapUtil.SetGameObjectActiveStateSafe(false, _buttonTakeSnapshot.gameObject);

        CoroutineProxy.Start(TakeAssistSnapshotAndGotoShare());
    }
    #endregion

    /// <summary>
    /// Groups scenes in blocks of ten. Scenes 1–10 map to 0 and scenes 11–20 to 1. Scene 0 gives -1
    /// / 10, which truncates to 0, so the category is never negative.
    /// </summary>
    int GetCategoryId(int sceneId)
    {
        return Math.Max(0, (sceneId - 1) / 10);
    }

    /// <summary>
    /// Sets up per-session state once the bundles are in: group open states, the progress text, map
    /// size, scale limits, cloud states, a new touch operator, paths and the head. The scale range
    /// must be computed before the touch operator is created, because the operator receives
    /// _scaleMin and _scaleMax.
    /// </summary>
    void Initialize()
    {
        int currentSceneId = MapUtil.GetSceneNumFromIslandNum(CSharpSingleton<MapDataManager>.Instance.CurrentIslandId);
        int categoryId = GetCategoryId(currentSceneId);

        for (int i = 0; i < _islandsGroupList.Count; i++)
        {
            // A group opens when its scene is at or before the current scene.
            _islandsGroupList[i].SetGroupOpenState(_islandsGroupList[i].SceneId <= currentSceneId, CSharpSingleton<MapDataManager>.Instance.CurrentIslandId);
        }

        var processStr = string.Format("<color=#FFF115>{0}</color>/{1}", CSharpSingleton<MapDataManager>.Instance.CurrentIslandId, CSharpSingleton<MapDataManager>.Instance.MaxIslandId);
        MapUtil.SetTextSafe(_textProgress, processStr);
        MapUtil.SetTextSafe(_textProgressInSnapshot, processStr);

        //Set _rtOprRoot width and height
        _rtOprRoot.sizeDelta = new Vector2(MAP_TOTAL_WIDTH, MAP_TOTAL_HEIGHT);

        //calculate max / min scale of _rtOprRoot
        CalculateRootScaleRange();

        _componentCoverCloud.SetCategoryCloudOpenState(categoryId);
        _componentCoverCloud.SetCloudGroupOpenState(currentSceneId);


        _touchOperator = new UIMapAerialViewTouch();

        _touchOperator.Initialize(Global.uiCamera, _rtOprRoot, new Vector2(MAP_TOTAL_WIDTH, MAP_TOTAL_HEIGHT), _scaleMin, _scaleMax);

        _touchOperator.OnScaleValueChanged += OnOprRootScaleValueChanged;

        _touchOperator.OnTouchStateChanged += OnTouchStateChanged;

        // Called once by hand so that text and friend-head visibility match the starting scale
        // before any touch.
        OnOprRootScaleValueChanged(_rtOprRoot.localScale);

        GenerateIslandPath();

        // The find-new-island sequence places the head itself, so the intro drop is skipped in
        // that case.
        if (!_playFindNewIslandAnimationWhenEnter)
        {
            CheckUserHeadAndMoveToCenter();
        }
    }

    /// <summary>
    /// Blocks island clicks during a touch. When the touch ends they come back after 0.5 s, unless
    /// an island click has queued its own 3 s delay.
    /// </summary>
    void OnTouchStateChanged(bool isTouching)
    {
        if (isTouching)
        {
            CancelInvoke("SetIslandClickEventEnable"); 
            _islandClickEventEnable = false;
            HideTempPopupUis();
            }
        else
        {
            Invoke("SetIslandClickEventEnable", 0.5f);
        }
    }

    void SetIslandClickEventEnable()
    {
        _islandClickEventEnable = true;
    }
    /// <summary>
    /// Show IslandPath
    /// </summary>
    void GenerateIslandPath()
    {
        // Builds a path for every island, then passes the current island id to the path manager as
        // the maximum.
        if (_componentPathManager)
        {
            for (int groupIndex = 0; groupIndex < _islandsGroupList.Count; groupIndex++)
            {
                _islandsGroupList[groupIndex].IterateIslandDoAction(island => _componentPathManager.GenerateIslandPath(island));
            }
            _componentPathManager.SetMaxIslandId(CSharpSingleton<MapDataManager>.Instance.CurrentIslandId);
        }
    }

    /// <summary>
    /// Centres the map on the current island and drops the head onto it. If the current island is
    /// not found, it falls back to island 1 of the first loaded group.
    /// </summary>
    void CheckUserHeadAndMoveToCenter()
    {
        UIMapAerialViewIsland targetIsland = null;
        for (int groupIndex = 0; groupIndex < _islandsGroupList.Count; groupIndex++)
        {
            targetIsland = _islandsGroupList[groupIndex].GetIslandById(CSharpSingleton<MapDataManager>.Instance.CurrentIslandId);

            if (targetIsland != null)
                break;
        }

        if (targetIsland == null && _islandsGroupList.Count > 0)
            targetIsland = _islandsGroupList[0].GetIslandById(1);


        if (targetIsland != null)
        {

            _headFollowTargetIsland = targetIsland;

            MapUtil.SetGameObjectActiveStateSafe(true, _rtContainerUserHead.gameObject);
            Vector3 targetHeadPos = _rtContainerUserHead.parent.InverseTransformPoint(targetIsland.transform.parent.TransformPoint(targetIsland.gameObject.transform.localPosition)) + new Vector3(0f, _headYOffset, 0f);

            float moveDuration = 0.4f;
            // Move to target island
            Vector2 moveToPos = new Vector2(
    -targetHeadPos.x *
    _rtOprRoot.localScale.x/*this is to calculate the correct position visually in the viewport, it reverses the effect of someone changing scale factor. Don't change to offset value*/,
                -targetHeadPos.y *
    _rtOprRoot.localScale.y/*this is to calculate the correct position visually in the viewport, it reverses the effect of someone changing scale factor. Don't change to offset value*/);
            _touchOperator.MoveToTarget(moveToPos, moveDuration);

            // Head animation
            var shakeUpDuration = 0.15f;
            var zoomInDuration = 0.12f;

            CanvasGroup cg = _rtContainerUserHead.GetComponent<CanvasGroup>();
            cg.alpha = 0.5f;

            Vector3 beforeAnimationHeadScale = new Vector3(1f / _rtOprRoot.localScale.x, 1f / _rtOprRoot.localScale.y, 1f);
            // Init
            Vector3 animationHeadStartPos = targetHeadPos + Vector3.up * 250;
            _rtContainerUserHead.anchoredPosition = animationHeadStartPos;
            _rtContainerUserHead.localScale = beforeAnimationHeadScale;

            // Do animation and decide the end position is already set
            var headSeqContainerUserHead = DOTween.Sequence();
            // The timeline is: fade in over 0 to 0.075 s, drop to the island over 0 to 0.15 s,
            // squash to 0.6× until 0.27 s, then spring back by 0.39 s.
            headSeqContainerUserHead.Insert(0, cg.DOFade(1, shakeUpDuration * 0.5f));
            headSeqContainerUserHead.Insert(0, _rtContainerUserHead.DOAnchorPosY(targetHeadPos.y, shakeUpDuration).SetEase(Ease.InCubic));
            headSeqContainerUserHead.Insert(shakeUpDuration, _rtContainerUserHead.DOScale(0.6f * beforeAnimationHeadScale, zoomInDuration).SetEase(Ease.Linear));
            headSeqContainerUserHead.Insert(shakeUpDuration + zoomInDuration, _rtContainerUserHead.DOScale(1f * beforeAnimationHeadScale, 0.12f).SetEase(Ease.OutBack));
            // Delayed by moveDuration so the drop starts after the map has centred. Completion
            // hands head positioning over to Update.
            headSeqContainerUserHead.SetDelay(moveDuration).OnComplete(() =>
            {
                _headTargetAnimationRunComplete = true;
            }).Play();
        }
    }
    /// <summary>
    /// The min scale keeps the map root covering the whole view
    /// </summary>
    void CalculateRootScaleRange()
    {
        _scaleMax = 1;
        RectTransform rect = (transform as RectTransform);

        // The minimum scale is the larger of the width and height ratios, so the map always covers
        // the view. For example, a 1080×1920 view over 5000 units gives max(0.216, 0.384) = 0.384.
        float minScale1 = rect.rect.width / _rtOprRoot.rect.width;
        float minScale2 = rect.rect.height / _rtOprRoot.rect.height;
        _scaleMin = Mathf.Max(minScale1, minScale2);
    }
    /// <summary>
    /// Hide title and so on
    /// </summary>
    /// <param name="show"></param>
    void ToggleTextVisiblity(bool show)
    {
        for(int t = 0;t < _islandsGroupList.Count; ++t)
            _islandsGroupList[t].ToggleTextVisiblity(show);
    }

    System.Collections.IEnumerator EndSnapshot()
    {
        RestoreViewport();
        MapUtil.SetGameObjectActiveStateSafe(false, _containerTakeSnapshotRoot);
        MapUtil.SetGameObjectActiveStateSafe(false, _rawImageTakeSnapshotAssist.gameObject);
        yield return null;
    }

    void RestoreViewport()
    {
    }

    void StoreViewport()
    {
    }

    /// <summary>
    /// Waits for end of frame so that ReadPixels captures the fully rendered screen. It then shows
    /// the share panel one frame later.
    /// </summary>
    System.Collections.IEnumerator TakeAssistSnapshotAndGotoShare()
    {
        StoreViewport();

        if (_texture2DSnapshotBg == null)
        {
            _texture2DSnapshotBg = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        }

        var waitForEndOfFrame = new WaitForEndOfFrame();

        yield return waitForEndOfFrame;

        _texture2DSnapshotBg.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        _texture2DSnapshotBg.Apply();

        _rawImageTakeSnapshotAssist.texture = _texture2DSnapshotBg;

        yield return null;

        MapUtil.SetGameObjectActiveStateSafe(true, _containerTakeSnapshotRoot);

        _componentSnapshotShare.Show(_rtOprRoot, OnSnapshotPanelGoBack);


    }

    /// <summary>
    /// Undoes what OnButtonTakeSnapshotClick hid. Text visibility is recomputed from the current
    /// scale instead of being forced on.
    /// </summary>
    void OnSnapshotPanelGoBack()
    {
        _touchOperator.TouchEnable = true;
        MapUtil.SetGameObjectActiveStateSafe(true, _rtContainerUserHead.gameObject);
        MapUtil.SetGameObjectActiveStateSafe(true, _componentFriendHeadManager.gameObject);
        OnOprRootScaleValueChanged(_rtOprRoot.localScale);
        MapUtil.SetGameObjectActiveStateSafe(true, _buttonTakeSnapshot.gameObject);

    }

    #region Play Move
    /// <summary>
    /// Returns the first match in group order, or null if no loaded group contains the id.
    /// </summary>
    UIMapAerialViewIsland FindIslandById(int islandId)
    {
        UIMapAerialViewIsland targetIsland = null;

        for (int groupIndex = 0; groupIndex < _islandsGroupList.Count; groupIndex++)
        {
            targetIsland = _islandsGroupList[groupIndex].GetIslandById(islandId);

            if (targetIsland != null)
                break;
        }

        return targetIsland;
    }
    //When player unlock new island , play up drop down actions in correct order
    public System.Collections.IEnumerator PlayFindNewIslandInCoroutine()
    {
        // Re-entry guard, so a second call while the sequence is active does nothing.
        if (_playingFindNewIslandAnimation)
            yield break;

        _playingFindNewIslandAnimation = true;

        _headFollowEnabled = false;
        _touchEnable = false;

        var lastIslandView = FindIslandById(CSharpSingleton<MapDataManager>.Instance.CurrentIslandId);
        var playIslandView = FindIslandById(CSharpSingleton<MapDataManager>.Instance.CurrentIslandId+1);

        int lastSceneId = MapUtil.GetSceneNumFromIslandNum(CSharpSingleton<MapDataManager>.Instance.CurrentIslandId);
        int playSceneId = MapUtil.GetSceneNumFromIslandNum(CSharpSingleton<MapDataManager>.Instance.CurrentIslandId + 1);

        if (lastIslandView != null && playIslandView != null)
        {
            _findNewIslandReachTarget = false;

            //stop animator
            Animator aniStopCtrl = _rtContainerUserHead.GetComponentInChildren<Animator>();

            if(aniStopCtrl != null)
                aniStopCtrl.enabled = false;

            //load clound
            _componentCoverCloud.SetCategoryCloudOpenState(_currentShowingCategoryId);
            _componentCoverCloud.SetCloudGroupOpenState(lastSceneId);

            playIslandView.ToggleOpenState(false);

            var image = playIslandView.GetComponent<Image>();

            _aniImageFollowTarget = image.transform;
            _aniImageCicleRadiusPercent = 0f;

            _aniImageCicleRadius = Math.Max(image.preferredWidth, image.preferredHeight) /2* 1.1f;

            // The shared reveal material is driven from Update while
            // _playingFindNewIslandAnimation is true. It starts at radius 0, so the island starts
            // hidden.
            image.material = _matFindNewIsland;


            _rtOprRoot.localScale = Vector3.one * _scaleMin;

      
            //play move animation
            var beforeMoveStatusOrigin = _rtOprRoot.InverseTransformPoint(Vector3.zero);
            var beforeMoveStatusTarget = _rtOprRoot.InverseTransformPoint( lastIslandView.transform.parent.TransformPoint(lastIslandView.transform.localPosition) );

            // The target is scaled by _originalScale, clamped by the touch operator, and divided
            // back, so finalPosition is in unscaled root-local units.
            Vector3 finalPosition = _touchOperator.ClampPos(beforeMoveStatusTarget * _originalScale , Vector3.one * _originalScale);
            finalPosition /= _originalScale;

            var time1 = 0.2f;
            // Over 1.5 s the value runs from 0 to 1. The scale holds at _scaleMin until 0.2, then
            // eases to _originalScale, while the position interpolates over the whole range. At
            // value 0.6 the scale is halfway, since (0.6 - 0.2) / 0.8 = 0.5.
            yield return DOTween.To(() => 0f, value => {

                float movePer = value < time1 ? 0f : (value - time1) / (1-time1);

            float estimateScale = _scaleMin + (_originalScale - _scaleMin) * movePer;
                _rtOprRoot.localScale = Vector3.one * estimateScale;

                var estimatePos = Vector3.Lerp(beforeMoveStatusOrigin, finalPosition, value);

                _touchOperator.MoveToTargetDirectly(new Vector2(-estimatePos.x * estimateScale, -estimatePos.y * estimateScale));

            }, 1f, 1.5f).WaitForCompletion();

            yield return new WaitForSeconds(0.5f);

            //reset userhead
            Vector3 afterMoveStatusUserHead = _rtContainerUserHead.parent.InverseTransformPoint(playIslandView.transform.parent.TransformPoint(playIslandView.transform.localPosition)) + new Vector3(0f, _headYOffset, 0f);

            //animate user head

            MapUtil.SetGameObjectActiveStateSafe(true, _rtContainerUserHead.gameObject);

            var headMoveFromPos = _rtFindNewIsland.parent.InverseTransformPoint(lastIslandView.transform.position);
            var headMoveEndPos = _rtFindNewIsland.parent.InverseTransformPoint(playIslandView.transform.position);

            _findNewIslandHeadStartPoint = headMoveFromPos;
            _findNewIslandHeadEndPoint = headMoveEndPos;

            _rtFindNewIsland.anchoredPosition = headMoveFromPos;
            if(_aniFindNewIsland != null)
            {
                _aniFindNewIsland.gameObject.SetActive(true);
                _rtFindNewIslandFollowSource.gameObject.SetActive(false);

                // The Enter animation is expected to raise OnDropDownComplete, OnReachTarget and
                // OnWantPlayAudio through the event stub.
                _aniFindNewIsland.SetTrigger("Enter");
            }
           
            yield return new WaitForSeconds(1.5f);

            // Clouds only disperse when the new island opens a different scene whose theme has a
            // CloudDisperseRoot.
            if(lastSceneId != playSceneId)
            {
                if(_dicLoadedThemeReses.ContainsKey(playSceneId))
                {
                    if (_dicLoadedThemeReses[playSceneId].CloudDisperseRoot != null)
                    {
                        var root = _dicLoadedThemeReses[playSceneId].CloudDisperseRoot;

                        for (int i = 0; i < root.transform.childCount; ++i)
                        {
                            var child = root.transform.GetChild(i);

                            float toX = 0f , toY = 0f;
                            float argx = child.localPosition.x > 0f ? 1 : -1;

                            // Each child moves to twice its position plus 20 times the sign of its
                            // x, and that x sign is used for both axes. For example, a child at
                            // (40, 10) goes to (100, 40).
                            toX = child.localPosition.x + 20f * (argx + (child.localPosition.x / 20f));
                            toY = child.localPosition.y + 20f * (argx + (child.localPosition.y / 20f));
                            child.DOLocalMove(new Vector3(toX, toY, child.localPosition.z), 0.5f);


                        }

                        var cg = root.GetComponent<CanvasGroup>();

                        if (cg != null)
                        {
                            cg.DOFade(0f, 0.5f);
                        }

                    }
                }

            }

            // Pans to centre the new island's head position, using the same -p × scale rule as
            // CheckUserHeadAndMoveToCenter.
            _touchOperator.MoveToTarget(new Vector2(-afterMoveStatusUserHead.x * _rtOprRoot.localScale.x, -afterMoveStatusUserHead.y * _rtOprRoot.localScale.y), 1.3f).SetEase(Ease.OutQuad);

            while (true)
            {
                if(_findNewIslandReachTarget)
                {
                    GameObject go = GameObject.Instantiate(_newIslandEffectPrefab);

                    if(go != null)
                    {
                        // Parented under the map root and placed at the island's world position,
                        // so the effect pans and zooms with the map.
                        go.transform.parent = _rtOprRoot;
                        go.transform.position = playIslandView.transform.position;
                        go.transform.localScale  = Vector3.one;
                        go.SetActive(true);
                    }

                    playIslandView.SetTextColorfulState(true);

                    //do scacle animation
                    float animationDuration = 1.5f; 

                    // Grows the reveal circle from 0 to its full radius over 1.5 s, and the
                    // coroutine waits for it plus a further 0.5 s.
                    DOTween.To(() => { return 0f; }, value => {
                        _aniImageCicleRadiusPercent =  value;
                    }, 1f, animationDuration);

                    yield return new WaitForSeconds(animationDuration);

                    yield return new WaitForSeconds(0.5f);

                    break;
                }

                yield return null;
            }

            float estimateScale2 = _rtOprRoot.localScale.x;
            float estimateScaleMin = _scaleMin;
            // The current view centre in root-local units, found from the offset divided by the
            // scale.
            var estimatePos2 = -_rtOprRoot.localPosition / estimateScale2;

            var time2 = 0f;
            // Zooms from the current scale back to _scaleMin while moving the centre to the root
            // origin over 0.9 s. With time2 at 0 the scale follows the value directly. The tween
            // is not yielded, so the coroutine ends while it is still running.
            DOTween.To(() => 0f, value => {

                float movePer = value < time2 ? 0f : (value - time2) / (1-time2);

                float estimateScale = estimateScale2 + (estimateScaleMin - estimateScale2) * movePer;
                _rtOprRoot.localScale = Vector3.one * estimateScale;

                var estimatePos = Vector3.Lerp(estimatePos2, Vector2.zero, value);

                _touchOperator.MoveToTargetDirectly(new Vector2(-estimatePos.x * estimateScale, -estimatePos.y * estimateScale));

            }, 1f, 0.9f );

        }
    }
    
    public void OnFindNewIslandReachTarget()
    {
        _findNewIslandReachTarget = true;
    }

    /// <summary>
    /// Stretches and rotates the connecting graphic from the start to the end point. X scale is
    /// distance / 500. Y scale is ±|x/y| clamped to 1, negative when pointing left. For example, a
    /// delta of (300, 400) gives a distance factor of 1, an angle of 53° and a scale of (1, 0.75).
    /// </summary>
    public void OnDropDownComplete()
    {
        float estimateX = _findNewIslandHeadEndPoint.x - _findNewIslandHeadStartPoint.x;
        float estimateY = _findNewIslandHeadEndPoint.y - _findNewIslandHeadStartPoint.y;

        float distance = Vector3.Distance(_findNewIslandHeadStartPoint, _findNewIslandHeadEndPoint) / 500f;

        int angle = (int)(Math.Atan2(estimateY, estimateX) * Mathf.Rad2Deg);

        // Maps Atan2's range of -180 to 180 onto 0 to 359, so -30 becomes 330, which still counts
        // as pointing right.
        angle = (angle + 360) % 360;

        float dir = angle <= 90 || angle >= 270 ? 1 : -1;
        _rtFindNewIsland.localScale = new Vector3(distance, dir * Math.Abs(Math.Max(-1f,Math.Min(1f, estimateX / estimateY))), 1f);
        _rtFindNewIsland.localEulerAngles = new Vector3(0f ,0f, (float)angle);
    }


    public void OnWantPlayAudio()
    {
        AudioPlayer.Play("MapAerialViewFindNewIsland.mp3");
    }
    #endregion

}
