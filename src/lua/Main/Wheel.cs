/*
 * Runs the game's prize wheel: a single component kept in the static Instance handles spins, skin
 * loading, cash-king display and switching between the normal, super and carnival wheels.
 * Behaviour that differs by wheel type lives in a strategy object held in IAct, which SwitchType
 * replaces. A spin starts the rotate animation at once and posts a request through
 * IAct.FormatOperation. IAct.DisposeData then sets rewardIndex, parses the reward through
 * ParseData and tells the rotate script where to stop. When the rotation ends, RotateFinished
 * passes rewardIndex to IAct.OnRotateFinish, which plays the prize effect through _PrizeAni. State
 * is shared through rewardIndex, Global.wheelData and Instance, so Initialize must create the
 * wheel object before any type switch can take effect.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;

/// <summary>
/// Awake stores the component in the static Instance, and every static helper below goes through
/// it. Event handlers are live only while the component is enabled.
/// </summary>
public class Wheel : MonoBehaviour
{
    /// <summary>
    /// Changed only through SetPlaying, which also turns off the Wheel channel of GameStateMgr's
    /// content-enabled state while a spin runs.
    /// </summary>
    public bool IsPlaying { get; private set; }
    public static Wheel Instance { get; private set; }
    /// <summary>
    /// UserPrefs key that SwitchType writes the new wheel type under and LastType reads back.
    /// </summary>
    const string LastWheelTypePrefix = "LastWheelType";

    public WheelRotate wheelRotate;
    public WheelEffect wheelEffect;
    public WheelBetEffect wheelBetEffect;
    public WheelCanvas wheelCanvas;
    public WheelGuideAnimator guideAnimator;

    public Transform buttonContainer;
    public Transform buttonBase;
    public Transform cashKingPanel;
    public Transform rotate;
    public Transform wheelBody;
    public GameObject[] staticDecoration;
    public GameObject rotatebodyCanvas;
    [HideInInspector]
    public int energyDiff;
    [SerializeField]
    RaycastHelper _superwheelRaycastHelper;
    public ObjectCache RscCache;
    GameObject decoration;
    /// <summary>
    /// Static, so the loaded super wheel asset outlives a single instance. It is released either by
    /// OnDestroy or by UnloadSuperWheelAsset, and both null it afterwards so it is never unloaded
    /// twice.
    /// </summary>
    static GameAssetRequest asset_SuperWheel;

    private WheelType _currentType;
    /// <summary>
    /// Child path that GetRotateScript searches for each wheel type. Normal and Carnival share one
    /// container, so they resolve to the same rotate script.
    /// </summary>
    private Dictionary<WheelType, string> _rotateScriptNodeDic = new Dictionary<WheelType, string>
    {
        {WheelType.Normal,"WheelBody/Container/WheelContainer" },
        {WheelType.Super,"WheelBody/Container/SuperWheelContainer" },
        {WheelType.Carnival,"WheelBody/Container/WheelContainer" }
    };

    /// <summary>
    /// Forwards to Global.wheelData, so this component, the nested actions and other code all read
    /// and write one wheel data object.
    /// </summary>
    private WheelData wheelData { get { return Global.wheelData; } set { Global.wheelData = value; } }
    /// <summary>
    /// Strategy for the current wheel type. It is null until the first SwitchType, so anything
    /// calling IAct must run after Initialize.
    /// </summary>
    WheelActionInterface IAct;
    /// <summary>
    /// Three reusable slots created in Awake. Steal rewards overwrite them from the reply's
    /// stealTarget entries 0 to 2, so such a reply must carry at least three targets.
    /// </summary>
    IslandData[] islandDatas = new IslandData[3];

    private JsonData attackData;
    /// <summary>
    /// On success this is a 1-based index into wheelData.items, so item = items[rewardIndex - 1].
    /// It is -1 after errors or when the server returns a rewardId below 1, and -4 for two
    /// super-wheel error codes. Only values above 0 count as a real reward.
    /// </summary>
    int rewardIndex = -1;
    /// <summary>
    /// Set only by "tili" rewards and passed to the prize effect as "energy".
    /// </summary>
    int mEnergy;
    /// <summary>
    /// Set when a cash-king change arrives while the wheel is off camera. It is consumed when the
    /// camera returns to Play, so the change animates when the player can see it.
    /// </summary>
    bool needUpdateCashKing;
    Vector3 buttonShowPosition;
    Vector3 buttonHidePosition;
    /// <summary>
    /// One table reused for every prize. _PrizeAni rewrites every key each call so values from an
    /// earlier prize do not carry over.
    /// </summary>
    Hashtable _prizeHashData = new Hashtable();
    /// <summary>
    /// Flipped on every failed request, so the bad-network notice appears only on every second
    /// failure. Starting false: the 1st failure shows nothing, the 2nd shows it, the 3rd shows
    /// nothing.
    /// </summary>
    bool isShowNoInternet;

    public Transform superWheelBody;

    public WheelRotate GetRotateScript()
    {
        // Searches the current type's container, including inactive children, and falls back to
        // the inspector-assigned wheelRotate when none is found there.
        WheelRotate rotateScript = ((Transform)transform.FindChild(_rotateScriptNodeDic[_currentType])).GetComponentInChildren<WheelRotate>(true);
        if(rotateScript == null)
        {
            return wheelRotate;
        }
        return rotateScript;
    }
    void Awake()
    {
        Instance = this;
        // Fills every slot so steal parsing can call Parse without null checks.
        for (int i = 0; i < islandDatas.Length; i++)
        {
            islandDatas[i] = new IslandData();
        }
        // Both positions start from the container's placed position, and hide sits 5 units lower.
        // For example, a show y of 2 gives a hide y of -3.
        buttonHidePosition = buttonShowPosition = buttonContainer.localPosition;
        buttonHidePosition.y -= 5f;
        _superwheelRaycastHelper.OnClick =new Action(ShowSuperWheel); 
    }

    void OnEnable()
    {
        // Each listener added here is removed with the same handler in OnDisable, so a disabled
        // wheel ignores these events.
        EventCenter.AddListener("PreGameStartLoadingPhase4", OnPreGameStartLoading);
        EventCenter.AddListener("CameraStatus", OnCameraChange);
        EventCenter.AddListener("NewIsland", OnNewIsland);
        EventCenter.AddListener("CashKingChange", OnCashKingChange);

        EventCenter.AddListener("WheelActive", OnWheelActive);
        EventCenter.AddListener("WheelButtonAnimation", OnButtonAnimation);
        EventCenter.AddListener("WheelGuideAnimation", OnWheelGuideAnimation);

        EventCenter.AddListener("ActivityDataReady", OnActivityDataBack);
    }

    void OnDisable()
    {
        EventCenter.RemoveListener("PreGameStartLoadingPhase4", OnPreGameStartLoading);
        EventCenter.RemoveListener("NewIsland", OnNewIsland);
        EventCenter.RemoveListener("CameraStatus", OnCameraChange);
        EventCenter.RemoveListener("CashKingChange", OnCashKingChange);

        EventCenter.RemoveListener("WheelActive", OnWheelActive);
        EventCenter.RemoveListener("WheelButtonAnimation", OnButtonAnimation);
        EventCenter.RemoveListener("WheelGuideAnimation", OnWheelGuideAnimation);
        EventCenter.RemoveListener("ActivityDataReady", OnActivityDataBack);
    }

    void OnActivityDataBack(object args)
    {
        // Arrival of activity data only re-broadcasts the power refresh, so listeners recompute
        // with the new activity state.
        EventCenter.Invoke("RefreshWheelPower");
    }

    void OnCashKingChange(object args)
    {
        // The argument is a boxed bool saying whether the wheel is currently on camera.
        bool isOnCamera = (bool)args;

        needUpdateCashKing = !isOnCamera;

        // While the wheel is off camera, only the flag is kept; OnCameraChange plays the update
        // later.
        if (!isOnCamera) return;
        if (Active)
        {
            wheelCanvas.UpdateCashKing();
        }
        else
        {
            // An on-camera but deactivated wheel gets the animated update with no delay rather
            // than a plain text refresh.
            UpdateCashKing_WithAni(0);
        }
    }

    void OnDestroy()
    {
        if (asset_SuperWheel != null)
        {
            asset_SuperWheel.Unload();
            asset_SuperWheel = null;
        }
    }

    void OnWheelGuideAnimation(object args)
    {
        bool isShow = (bool)args;

        // Show runs the rotate effect and the guide show effect as two parallel coroutines; hide
        // only stops the guide.
        if (guideAnimator == null) return;

        if (isShow)
        {
            StartCoroutine(GetRotateScript().PlayCustomEffect(null, "boomRotate", 1, 1.5f));
            StartCoroutine(guideAnimator.PlayShowEffect(0.8f));
        }
        else
        {
            guideAnimator.Stop();
        }
    }

    void OnCameraChange(object s)
    {
        // The event payload is a boxed int, so it is unboxed to int before being cast to the enum.
        CameraStatus status = (CameraStatus)(int)s;
        switch (status)
        {
            case CameraStatus.Play:
                if (needUpdateCashKing)
                {
                    needUpdateCashKing = false;
                    // Plays the pending cash-king update half a second after returning to Play.
                    // Attack does nothing, and ToPlay reactivates the wheel.
                    UpdateCashKing_WithAni(0.5f);
                }
                break;
            case CameraStatus.Attack:
                break;
            case CameraStatus.ToPlay:
                OnWheelActive(true);
                break;
        }
    }

    /// <summary>
    /// Creates the wheel from the prefab if no instance exists; its Awake assigns Instance, which
    /// SwitchType needs. It picks Super when the super wheel is on, otherwise Normal. It then lets
    /// the strategy load its assets and applies the game-start skin bundle.
    /// </summary>
    public static IEnumerator Initialize()
    {
        if (Instance == null)
        {
            GameObject wheelObj = GameObject.Instantiate<GameObject>(Global.assets.wheelPrefab);
            wheelObj.name = "Wheel";
        }
        object loadArgs = null;
        if (Global.wheelData.superWheelData.IsOn)
        {
            SwitchType(WheelType.Super);
            // false reaches WheelSuperAction.LoadAsset as the animation flag, so a super wheel
            // restored at start appears immediately. The normal action ignores the null it gets
            // instead.
            loadArgs = false;
        }
        else
        {
            SwitchType(WheelType.Normal);
        }
        yield return Instance.IAct.LoadAsset(loadArgs);
        yield return Instance.LoadAssetAndExchange(MonoSingleton<WheelSkinMgr>.Instance.LoadGameStartWheelAsset());
    }

    IEnumerator LoadAssetAndExchange(AssetBundleOperation operation)
    {
        // Waits for the bundle before UpdateWheel reads operation.assetBundle.
        yield return operation;
        yield return UpdateWheel(operation.assetBundle);
    }

    IEnumerator UpdateWheel(AssetBundle bundle)
    {
        // Island data is read before the yields, so the name colour comes from the island current
        // when the swap started.
        int islandId = Global.islandData.islandId;
        IslandAsset islandAsset = AssetBundleManager.GetIslandAsset(islandId);
        // The decoration loads before the texture so SetWheelTexture also covers the newly created
        // decoration's renderers.
        yield return LoadDecoration(bundle);
        yield return LoadWheelTexture(bundle);

        {
            wheelCanvas.UpdateCashKing();
            wheelCanvas.SetCashKingNameColor(islandAsset.GetConfig(IslandAssetConfig.WheelColor));
            ResetAngle();
        }
    }

    IEnumerator LoadDecoration(AssetBundle bundle)
    {
        AssetBundleRequest request = bundle.LoadAssetAsync("Decoration");
        yield return request;
        GameObject decorationPrefab = request.asset as GameObject;
        // The loaded prefab passes through AssetBundleManager.SimulateLoadAsset before use, with
        // the bundle name and asset name.
        decorationPrefab = AssetBundleManager.SimulateLoadAsset<GameObject>(decorationPrefab, bundle.name, "Decoration");

        // Replaces any earlier decoration instance, so only one stays under wheelBody. SetParent
        // with false keeps the prefab's local position, rotation and scale.
        if (decoration != null) GameObject.Destroy(decoration);
        decoration = (GameObject)GameObject.Instantiate(decorationPrefab);
        decoration.name = "Decoration";
        decoration.transform.SetParent(wheelBody, false);
    }

    IEnumerator LoadWheelTexture(AssetBundle bundle)
    {
        AssetBundleRequest request = bundle.LoadAssetAsync<Texture>("Texture");
        yield return request;

        Texture texture = request.asset as Texture;
        texture = AssetBundleManager.SimulateLoadAsset<Texture>(texture, bundle.name, "Texture");
        SetWheelTexture(texture);
    }

    /// <summary>
    /// Only the z angle changes, set to the angle of ChangedItemIndex; x and y are kept.
    /// </summary>
    public void ResetAngle()
    {
        Vector3 angles = GetRotateScript().transform.localEulerAngles;
        GetRotateScript().transform.localEulerAngles = new Vector3(angles.x, angles.y, GetRotateScript().GetAngle(wheelData.ChangedItemIndex));
    }

    /// <summary>
    /// Applies one texture to the cash-king panel, the rotating disc, every static decoration and
    /// every mesh in the loaded decoration, including inactive ones. The material comes from
    /// Utils.GetSharedMaterial for each renderer.
    /// </summary>
    void SetWheelTexture(Texture texture)
    {
        Material wheelMaterial = Utils.GetSharedMaterial(cashKingPanel.GetComponent<MeshRenderer>());
        wheelMaterial.mainTexture = texture;

        wheelMaterial = Utils.GetSharedMaterial(rotate.GetComponent<MeshRenderer>());
        wheelMaterial.mainTexture = texture;

        Utils.IteratorHandle(staticDecoration.Length, (index) =>
        {
            wheelMaterial = Utils.GetSharedMaterial(staticDecoration[index].GetComponent<MeshRenderer>());
            wheelMaterial.mainTexture = texture;
        });

        if (decoration != null)
        {
            MeshRenderer[] meshs = decoration.GetComponentsInChildren<MeshRenderer>(true);
            Utils.IteratorHandle(meshs.Length, (index) =>
            {
                wheelMaterial = Utils.GetSharedMaterial(meshs[index]);
                wheelMaterial.mainTexture = texture;
            });
        }
    }

    void SetButtonTexture(Texture texture)
    {
        Utils.GetSharedMaterial(buttonBase.GetComponent<MeshRenderer>()).mainTexture = texture;
    }

    void OnWheelActive(object args)
    {
        Active = (bool)args;
    }

    void OnButtonAnimation(object args)
    {
        bool isShow = (bool)args;

        // Kills any running tween on the container first so a show and a hide never fight. Show
        // takes 0.6 s and hide 0.3 s.
        DOTween.Kill(buttonContainer);
        if (isShow)
            buttonContainer.DOLocalMove(buttonShowPosition, .6f);
        else
            buttonContainer.DOLocalMove(buttonHidePosition, .3f);
    }

    void OnNewIsland(object arg)
    {
        // Of the three strategies, only the super one reacts: it closes the super wheel.
        IAct.OnNewIsland();
    }

    void OnPreGameStartLoading(object arg)
    {
        wheelCanvas.UpdateCashKing();
        wheelEffect.SetValueText();
        // The super wheel guide request runs on CoroutineProxy rather than this component.
        if (wheelData.superWheelData.NeedGuide)
        {
            CoroutineProxy.Start(CSharpSingleton<SuperWheelGuideData>.Instance.RequestGuide());
        }
        EventCenter.Invoke("RefreshWheelPower");
    }

    /// <summary>
    /// Builds the display data for the cash king. The head is "head/" plus cur_pic when cur_pic is
    /// non-zero, otherwise fbpic. BroadcastMessage sends it to this object and its children, and
    /// DontRequireReceiver avoids errors when none handles "updateData".
    /// </summary>
    public void UpdateCashKing(object obj = null)
    {
        Hashtable hash = new Hashtable();
        hash["name"] = wheelData.cashKing.name;
        hash["money"] = Utils.FormatNum(wheelData.cashKing.money);
        if (wheelData.cashKing.cur_pic != 0)
        {
            hash["head"] = "head/" + wheelData.cashKing.cur_pic;
        }
        else
        {
            hash["head"] = wheelData.cashKing.fbpic;
        }

        BroadcastMessage("updateData", hash, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Two parallel tweens. The canvas crown drops 145 units over 0.6 s after the delay. On
    /// completion it refreshes the text, starts the sparkle effect and rises back over 0.8 s; for
    /// example, y 300 goes to 155 and back to 300. The panel does the same with 0.14 units. Each
    /// return target is the captured start position, restored by adding the same offset back.
    /// </summary>
    void UpdateCashKing_WithAni(float delay)
    {
        Transform crownTCanvas = transform.FindChild("WheelBody/Container/WheelContainer/Canvas/Container/CashKing");
        Vector3 position = crownTCanvas.localPosition;
        position.y -= 145;

        crownTCanvas.DOLocalMove(position, 0.6f).SetDelay(delay).SetEase(Ease.InOutExpo).OnComplete(() =>
        {
            wheelCanvas.UpdateCashKing();
            position.y += 145;

            StartCoroutine(PlayUpdateCashKingAniEffect());
            crownTCanvas.DOLocalMove(position, 0.8f).SetEase(Ease.OutCubic);
        });

        Transform crownT = cashKingPanel;
        Vector3 crownPosition = crownT.localPosition;
        crownPosition.y -= 0.14f;
        crownT.DOLocalMove(crownPosition, .6f).SetDelay(delay).SetEase(Ease.InOutExpo).OnComplete(() =>
        {
            crownPosition.y += 0.14f;
            crownT.DOLocalMove(crownPosition, .8f).SetEase(Ease.OutCubic);
        });
    }
    /// <summary>
    /// Plays the sound and shows the effect object for two seconds.
    /// </summary>
    IEnumerator PlayUpdateCashKingAniEffect()
    {
        AudioPlayer.Play("CashKingBarChange.mp3");
        GameObject effect = transform.FindChild("Effect/CashkingChange").gameObject;
        effect.SetActive(true);
        yield return new WaitForSeconds(2f);
        effect.SetActive(false);
    }
    /// <summary>
    /// The rotation starts before the server replies. The rotate script learns the result later
    /// through HttpRequestBack in DisposeData and calls RotateFinished when it stops.
    /// </summary>
    public void PlayWheel()
    {
        SetPlaying(true);
        GetRotateScript().Play(this.RotateFinished);
        GuideMgr.Instance.InvokeEvent(GuideEvent.WheelRotating, true);
        EventCenter.Invoke("ClickWheelButton");

        StartCoroutine(PlayRequest());

    }

    public void SetPlaying(bool value)
    {
        // Acts only on a change, so repeated calls do not reset the state channel.
        if (IsPlaying != value)
        {
            IsPlaying = value;
            GameStateMgr.Instance.ContentEnabled.SetValue(!value, GameStateChannel.Wheel);
        }
    }

    public void EnergyNotEnough()
    {
        // Uses the default SendMessageOptions, so Unity logs an error if no object in the
        // hierarchy has NotEnoughtEffect.
        BroadcastMessage("NotEnoughtEffect");
    }

    private void RotateFinished()
    {
        GuideMgr.Instance.InvokeEvent(GuideEvent.WheelRotating, false);

        // Playing is cleared here only when there is no reward; for a real reward IsPlaying stays
        // true after this method.
        if (rewardIndex <= 0)
        {
            SetPlaying(false);
        }
        IAct.OnRotateFinish(rewardIndex);
        EventCenter.Invoke("RefreshWheelPower");
    }

    private void _PrizeAni(string type, long value, int typeId)
    {
        // Every key is reset before the type-specific ones are filled, so each effect sees only
        // the data for this prize.
        _prizeHashData["rewardIndex"] = rewardIndex;
        _prizeHashData["stype"] = type;
        _prizeHashData["energy"] = mEnergy;
        _prizeHashData["typeId"] = typeId;
        _prizeHashData["value"] = value;
        _prizeHashData["islandDatas"] = null;
        _prizeHashData["attackData"] = null;
        _prizeHashData["tmpEnergy"] = 0;
        if (type == "steal")
        {
            _prizeHashData["islandDatas"] = islandDatas;
        }
        else if (type == "fire" || type == "boom")
        {
            _prizeHashData["attackData"] = attackData;
        }
        else if (type == "tili")
        {
            // For energy rewards the item value is cast to int and passed as tmpEnergy.
            _prizeHashData["tmpEnergy"] = (int)value;
        }

        // A bet multiple above 1 plays the bet effect; otherwise the normal effect plays. Both
        // receive the same table.
        if (BetData.Multiple > 1)
        {
            if (Debug.enabled) Debug.Log("Bet reward multiple: " + BetData.Multiple);
            wheelBetEffect.PlayEffect(_prizeHashData);
        }
        else
            wheelEffect.PlayEffect(_prizeHashData);
    }

    public static void SwitchToCarnival()
    {
        // Never leaves the super wheel, and does nothing when the carnival manager refuses the
        // switch.
        if (OnSuperWheel ||!MonoSingleton<CarnivalMgr>.Instance.CheckCanSwitchWheel(true) ) return;
        AudioPlayer.Play("Carnival_ChangeWheel.mp3");
        SwitchType(WheelType.Carnival);
    }

    public static void SwitchToNormal()
    {
        SwitchType(WheelType.Normal);
    }

    static void SwitchType(WheelType type)
    {
        // Switching to the current type, or before Instance exists, is a no-op.
        if (Instance == null || type == Instance._currentType) return;

        // The preference is not written while _currentType still equals default(WheelType), as it
        // does before any switch.
        if (Instance._currentType != default(WheelType))
        {
            UserPrefs.SetInt(LastWheelTypePrefix, (int)type);
        }

        // The outgoing strategy's OnSwitch runs before it is replaced, so it can remove listeners
        // or play its exit effect. The new OnInit runs before _currentType changes. For Normal to
        // Super, WheelSuperAction.OnInit therefore sees Normal and records it as the type to
        // return to.
        if (Instance.IAct != null)
        {
            Instance.IAct.OnSwitch(type);
        }

        if (Instance != null)
        {
            switch (type)
            {
                case WheelType.Normal:
                    Instance.IAct = new WheelNormalAction();
                    break;
                case WheelType.Super:
                    Instance.IAct = new WheelSuperAction();
                    break;
                case WheelType.Carnival:
                    Instance.IAct = new WheelCarnivalAction();
                    break;
            }
            Instance.IAct.OnInit();
            Instance._currentType = type;
        }
    }

    IEnumerator PlayRequest()
    {
        // The strategy builds the request and the same strategy consumes the reply.
        HTTPOperation operation = IAct.FormatOperation();
        yield return operation;
        IAct.DisposeData(operation.GetJsonData());
    }

    /// <summary>
    /// Skipped during the novice guide. With a multiple of 3, the energy and play dailies each grow
    /// by 3, the bet missions by 1, and NextRewardNeedEngry drops by 3.
    /// </summary>
    void PlayRequestSuccessCallBack()
    {
        if (!Global.userData.IsOnNoviceGuide)
        {
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("cosumeEnergy", BetData.Multiple);
            MonoSingleton<MissionMgr>.Instance.RecordDailyMission("zhuanPanPlay", BetData.Multiple);
            if (BetData.Multiple > 1)
            {
                MonoSingleton<MissionMgr>.Instance.RecordMainMission("useBetPlay", 1, BetData.Multiple.ToString());
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("useBetPlay", 1);
            }
            MonoSingleton<LuckRewardMgr>.Instance.NextRewardNeedEngry -= BetData.Multiple;
            EventCenter.Invoke("SpinTheWheel");
        }
    }
    /// <summary>
    /// Takes the full reply and reads its "data" object. nextEnergyTime keeps its old value when
    /// "time" is absent. special is set for fire, steal, shield, tili and carnival rewards, and the
    /// strategies pass it to the rotate script with the index.
    /// </summary>
    void ParseData(string type, JsonData json, ref bool special)
    {
        JsonData jsondata = JsonUtils.GetJson(json, "data");

        wheelData.nextEnergyTime = JsonUtils.GetInt(jsondata, "time", wheelData.nextEnergyTime);

        int tili = JsonUtils.GetInt(jsondata, "tili", 0);

        switch (type)
        {
            case "fire":
                {
                    AttackController.Instance.Initialize(jsondata, BetData.Multiple);

                    attackData = jsondata;
                    special = true;
                }
                break;
            case "steal":
                {
                    EventCenter.Invoke("StealInitialize", BetData.Multiple);

                    // Fills exactly three targets from stealTarget.
                    for (int i = 0; i < 3; i++)
                    {
                        islandDatas[i].Parse(jsondata["stealTarget"][i]);
                    }
                    special = true;
                }
                break;
            case "money":
            case "starMutiple":
                {
                    // Both money and starMutiple take the server's new total money.
                    Global.userData.Money.realValue = (long)JsonUtils.GetLong(jsondata, "money", 0L);
                }
                break;
            case "shield":
                {
                    special = true;
                    Global.islandData.preShield = JsonUtils.GetInt(jsondata, "preShield", 0);
                    Global.islandData.shield = JsonUtils.GetInt(jsondata, "shield", 0);
                    Global.islandData.fullShield = JsonUtils.GetInt(jsondata, "fullShield", 0);

                    int newEnergy = JsonUtils.GetInt(jsondata, "tili", 0);
                    // energyDiff is the new energy minus the displayed integer value; for example,
                    // new 20 against shown 18 gives 2. A positive diff suppresses the generic
                    // AddEnergy event below.
                    energyDiff = newEnergy - Global.userData.Energy.ValueInt;
                    Global.userData.Energy.realValue = newEnergy;
                }
                break;
            case "tili":
                {
                    special = true;
                    mEnergy = tili;
                }
                break;
            case "carnival":
                // Only the "boom" carnival type initialises the bomb attack and keeps its attack
                // data; every carnival reward is special.
                if (MonoSingleton<CarnivalMgr>.Instance.CurrentType == "boom")
                {
                    BombAttackController.Initialize(jsondata, BetData.Multiple);
                    attackData = jsondata;
                }
                special = true;
                break;
            case "help":
                MonoSingleton<FriendHelpMgr>.Instance.ReadyForHelp(jsondata, BetData.Multiple);
                break;
            case "destiny":
                MonoSingleton<WheelDestinyMgr>.Instance.Prepare(jsondata);
                break;
        }

        // AddEnergy with the reply's tili is sent for every type except tili itself, destiny
        // rewards of the Tili kind, and shield rewards that raised energy.
        if (type != "tili")
        {
            if (type != "destiny" || MonoSingleton<WheelDestinyMgr>.Instance.GetDestinyType() != WheelDestinyType.Tili)
            {
                if (type != "shield" || energyDiff <= 0)
                    EventCenter.Invoke("AddEnergy", Utils.Hash("energy", tili));
            }
        }

        // realValue is saved first, Energy.Value is set for display and realValue is written back
        // afterwards. With realValue 50, multiple 3 and a Tili reward of 10, Value becomes 50 - 10
        // - 3 + 1 = 38 before ValueOnShow is broadcast.
        if (type == "destiny")
        {
            long energyBackup = Global.userData.Energy.realValue;
            
            if (MonoSingleton<WheelDestinyMgr>.Instance.GetDestinyType() == WheelDestinyType.Tili)
            {
                Global.userData.Energy.Value = Global.userData.Energy.realValue - MonoSingleton<WheelDestinyMgr>.
                    Instance.GetRewardNum() - BetData.Multiple + 1;
            }
            else
            {
                Global.userData.Energy.Value = Global.userData.Energy.realValue - BetData.Multiple + 1;
            }
            EventCenter.Invoke("AddEnergy", Utils.Hash("energy", (int)Global.userData.Energy.ValueOnShow));

            Global.userData.Energy.realValue = energyBackup;
        }

        EnergyCheck(tili);
    }

    /// <summary>
    /// A zero tili in the reply triggers a notice count update.
    /// </summary>
    void EnergyCheck(int tili)
    {
        if (tili == 0) EventCenter.Invoke("UpdateNoticeNum");
    }



    IEnumerator RequestFailed(int energy = 0)
    {
        if (isShowNoInternet)
        {
            NetUtils.BadNetwork();
        }

        isShowNoInternet = !isShowNoInternet;


        // The wait is yielded so RequestFailed ends only after the energy display is restored.
        yield return EnergyRecover(energy);
    }

    /// <summary>
    /// After 0.6 s, a non-zero server energy is sent as is. Otherwise the bet multiple is added
    /// back onto the current value, for example 10 + 2 = 12, and the text animation plays. The
    /// super wheel spin count is broadcast in both cases.
    /// </summary>
    IEnumerator EnergyRecover(int energy = 0)
    {
        yield return new WaitForSeconds(0.6f);
        if (energy != 0)
        {
            EventCenter.Invoke("AddEnergy", Utils.Hash("energy", energy));
        }
        else
        {
            EventCenter.Invoke("AddEnergy", Utils.Hash("energy", Global.userData.Energy.ValueInt + BetData.Multiple));
            yield return wheelEffect.EnergyTextAni(BetData.Multiple);
        }

        EventCenter.Invoke("SuperWheelEnergyChange", Global.wheelData.superWheelData.remainSpinCount);
    }

    public IEnumerator SwitchSkin(int id, Action onHiden = null, int pointIndex = 1)
    {
        AssetBundleOperation operation = MonoSingleton<WheelSkinMgr>.Instance.LoadAssetBundleById(id);

        // On the super wheel the skin swaps without the hide and show effect and the method ends
        // there, so onHiden and the rotate effect are not run.
        if (Wheel.OnSuperWheel)
        {
            yield return StartCoroutine(LoadAssetAndExchange(operation));
            yield break;
        }
        else
        {
            // Input stays disabled while the bundle loads and the guide hide effect plays; onHiden
            // then runs before the rotate effect at pointIndex.
            yield return GameStateUtils.DisableInputUntil(LoadAndExchangeWithEffect(operation));
        }
        
        if (onHiden != null)
        {
            onHiden();
        }
        yield return GetRotateScript().PlayCustomEffect(null, "boomRotate", pointIndex);
    }

    public bool HasPlayed()
    {
        // True only after a successful spin left a 1-based reward index.
        return rewardIndex > 0;
    }

    /// <summary>
    /// Reads the type SwitchType last stored under LastWheelTypePrefix.
    /// </summary>
    public static WheelType LastType { get { return (WheelType)UserPrefs.GetInt(LastWheelTypePrefix); } }

    IEnumerator LoadAndExchangeWithEffect(AssetBundleOperation operation)
    {
        yield return operation;
        // The guide hides only after the bundle has finished loading.
        yield return guideAnimator.PlayHideEffect();
        GameStateUtils.DisableInputUntil(ShowNewWheel(operation.assetBundle));
    }

    IEnumerator ShowNewWheel(AssetBundle assetBundle)
    {
        // The body is scaled to zero while the decoration and texture are swapped, so the
        // half-updated wheel is not seen, and its scale is restored before the guide show effect.
        Vector3 scale = wheelBody.localScale;
        wheelBody.localScale = Vector3.zero;
        yield return UpdateWheel(assetBundle);
        wheelBody.localScale = scale;
        yield return guideAnimator.PlayShowEffect();
    }

    public void SetItems(WheelType type)
    {
        // Items depend on the wheel type and on the handbook level, which is LightenNum + 1; for
        // example, LightenNum 2 selects level 3.
        Global.wheelData.items = Global.wheelConfigs.GetWheelItems(type, HandbookMgr.Instance.LightenNum + 1);
    }


    private bool _active = true;
    private bool Active
    {
        get { return _active; }
        set
        {
            // Only a real change moves the object, so the 200-unit offsets never stack.
            // Deactivating moves it 200 units along +x and scales it to zero; activating moves it
            // back and restores scale one.
            if (_active != value)
            {
                _active = value;
                transform.position += Vector3.right * 200 * (!_active ? 1 : -1);
                transform.localScale = !_active ? Vector3.zero : Vector3.one;
                if (_active)
                {
                    // Turning the canvases off and on again makes Unity re-run their OnDisable and
                    // OnEnable after the wheel returns.
                    rotatebodyCanvas.SetActive(false);
                    rotatebodyCanvas.SetActive(true);
                    wheelCanvas.gameObject.SetActive(false);
                    wheelCanvas.gameObject.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// 嘉年华转盘
    /// </summary>
    public static bool IsCarnivalWheel { get { if (Instance == null) return false; return Instance._currentType == WheelType.Carnival; } }
    /// <summary>
    /// 点击切换，奇怪的逻辑，因为和类型有关，跟实际的开关没啥关系
    /// </summary>

    public void OnClickSwitch()
    {
        // Any type other than Normal, the super wheel included, goes straight back to Normal.
        // Normal goes through SwitchToCarnival's checks.
        if (_currentType == WheelType.Normal)
        {
            SwitchToCarnival();
        }
        else
        {
            SwitchType(WheelType.Normal);
        }
    }
    /// <summary>
    /// 普通转轮
    /// </summary>
    public static bool IsNormalWheel { get { if (Instance == null) return false; return Instance._currentType == WheelType.Normal; } }

    /// <summary>
    /// Callback from the minimum-gold share flow. On failure the ordinary prize effect plays; on
    /// success money is set to the returned total and the minimum-gold prize effect plays with the
    /// returned multiple.
    /// </summary>
    void MinLoweGoldCallBack(bool isSucc, int multiple, long totalMoney)
    {
        if (!isSucc)
        {
            _PrizeAni(wheelData.items[rewardIndex - 1].type, wheelData.items[rewardIndex - 1].value, wheelData.items[rewardIndex - 1].id);
        }
        else
        {
            Global.userData.Money.realValue = totalMoney;
            StartCoroutine(wheelEffect.MinGoldPrize(multiple, wheelData.items[rewardIndex - 1].value));
        }
    }

    public static bool OnSuperWheel { get { if (Instance == null) return false; return Instance._currentType == WheelType.Super; } }

    void ActiveUI(bool active)
    {
        // The main UI is hidden on the SuperWheel channel, and the super-wheel effect flag is true
        // exactly while that UI is hidden.
        GameStateMgr.Instance.UIMainVisible.SetValue(active, GameStateChannel.SuperWheel);
        _isPlayingSuperWheelEff = !active;
    }

    public void ShowSuperWheel()
    {
        if (!EnableGoSuperWheel()) return;

        // On the oasis platform, when the superWheel activity is inactive but energy remains, the
        // click only refreshes the power display.
        if (wheelData.superWheelData.IsPlatformOasis && MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID("superWheel").IsActive==false && wheelData.superWheelData.currentEnergy>0)
        {
            EventCenter.Invoke("RefreshWheelPower");
            return;
        }

        // The trigger request is sent only with full energy, with input disabled until it
        // finishes, and InitSuperWheel is its callback.
        if (Instance.wheelData.superWheelData.FullEnergy)
        {
            GameStateUtils.DisableInputUntil(Instance.wheelData.superWheelData.RequestTrigger(InitSuperWheel));
        }
    }

    bool EnableGoSuperWheel()
    {
        // Allowed when no guide runs, or when the running guide is one of the two super wheel
        // guides.
        return !GuideMgr.Instance.IsGuideing ||
            (GuideMgr.Instance.IsGuideingById(GuideID.SuperWheel) || GuideMgr.Instance.IsGuideingById(GuideID.ChangeSuperWheel));
    }

    public void InitSuperWheel()
    {
        EventCenter.Invoke("RefreshWheelPower");
        AudioPlayer.Play("Superwheel_on_normalwheelRotateFinish.mp3");

        // SwitchType runs before the asset loads so WheelSuperAction.OnInit saves the bet multiple
        // before OnEnterSuperWheel resets it to 1.
        SwitchType(WheelType.Super);
        GameStateUtils.DisableInputUntil(InitializeSuperWheel(true));
    }

    void OnEnterSuperWheel(bool playAni)
    {
        // The previous multiple is restored by WheelSuperAction when the super wheel closes.
        UIBet.ChangeMultiple(1);
        if (playAni)
        {
            // With animation, the normal wheel plays its hide; without it, the normal wheel hides
            // at once and the super wheel goes straight to its loop state.
            EventCenter.Invoke("WheelAniStatusChangeForSuperWheel", WheelAnimator.WheelAniTypeForSuperWheel.Hide);
        }
        else
        {
            EventCenter.Invoke("WheelAniStatusChangeForSuperWheel", WheelAnimator.WheelAniTypeForSuperWheel.HideImmediate);
            EventCenter.Invoke("SuperWheelAniStatusChange", SuperWheelAniStatus.Loop);
        }
    }

    private class WheelNormalAction : WheelActionInterface
    {
        /// <summary>
        /// A zero return code with rewardId of 1 or more parses the reward and records missions. A
        /// rewardId below 1 is logged and becomes -1. HttpRequestBack is called in every case, so
        /// the rotation can stop after errors too.
        /// </summary>
        public void DisposeData(JsonData json)
        {
            bool special = false;
            int rCode = JsonUtils.GetRequestRet(json);
            if (rCode == 0)
            {
                JsonData jsondata = JsonUtils.GetJson(json, "data");

                Instance.rewardIndex = JsonUtils.GetInt(jsondata, "rewardId", 0);
                string type;
                if (Instance.rewardIndex < 1)
                {
                    Debug.LogError("Error rewardIndex:" + Instance.rewardIndex);
                    Instance.rewardIndex = -1;
                    type = string.Empty;
                }
                else
                {
                    type = JsonUtils.GetString(jsondata, "rewardType", string.Empty);
                    Instance.ParseData(type, json, ref special);
                    Instance.PlayRequestSuccessCallBack();

                    MonoSingleton<MissionMgr>.Instance.RecordMainMission("consumeEnergy", BetData.Multiple, "zhuanpan");

                    if (GuideMgr.Instance.IsGuideingById(GuideID.Pet))
                    {
                        PetGuide.wheelSucc = true;
                    }
                }
            }
            else
            {
                switch (rCode)
                {
                    // This code resets the bet multiple to 1 and restores energy from the reply's
                    // top-level tili. Code 130008 shows the earnings tip and restores nothing.
                    case 130009:
                        Instance.StartCoroutine(BetRotateModel.TryLoadNewTexture());
                        TopTip.Show(string.Format(Language.GetText("Bet.notUnlock.multiple"), BetData.Multiple));
                        UIBet.ChangeMultiple(1);
                        Instance.StartCoroutine(Instance.RequestFailed(JsonUtils.GetInt(json, "tili", 0)));
                        break;
                    case 130008:
                        UINoEarningEntrance.ShowTip();
                        break;
                    default:
                        Instance.StartCoroutine(Instance.RequestFailed(JsonUtils.GetInt(json, "tili", 0)));
                        break;
                }
                Instance.rewardIndex = -1;
            }

            Instance.GetRotateScript().HttpRequestBack(Instance.rewardIndex, special);

        }

        public HTTPOperation FormatOperation()
        {
            WWWForm form = new WWWForm();
            // The normal wheel posts type 0 with the current bet multiple.
            form.AddField("type", 0);
            form.AddField("multiple", BetData.Multiple);
            return HTTP.Submit("zhuanpan/play/", form, false);
        }

        public IEnumerator LoadAsset(object args)
        {
            // Nothing to load; yields one frame.
            yield return null;
        }

        public void OnInit()
        {
            Global.wheelData.items = Global.wheelConfigs.GetWheelItems(WheelType.Normal, HandbookMgr.Instance.LightenNum + 1);
        }

        public void OnNewIsland()
        {
        }

        public void OnRotateFinish(int rewardIndex)
        {
            // A real reward adds the bet multiple to super wheel energy, capped at its maximum:
            // current 8, multiple 5 and max 10 give 10. On the oasis platform this needs the
            // superWheel activity active; elsewhere it needs the feature unlocked.
            if (rewardIndex > 0)
            {
                if (Instance.wheelData.superWheelData.IsPlatformOasis)
                {
                    if (MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID("superWheel").IsActive == true)
                    {
                        Instance.wheelData.superWheelData.currentEnergy = Mathf.Min(Instance.wheelData.superWheelData.currentEnergy + BetData.Multiple, Instance.wheelData.superWheelData.maxEnergy);
                    }
                }
                else
                {
                    if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("superWheel", false))
                        Instance.wheelData.superWheelData.currentEnergy = Mathf.Min(Instance.wheelData.superWheelData.currentEnergy + BetData.Multiple, Instance.wheelData.superWheelData.maxEnergy);
                }
                GuideMgr.Instance.GuideCondition.GuideSuperWheelClick();
                WheelItem item = Instance.wheelData.items[rewardIndex - 1];

                switch (item.type)
                {
                    case "fire":
                        ReportWheelResult(item.type);
                        break;
                    case "steal":
                        ReportWheelResult(item.type);
                        break;
                    case "money":
                        // Money is reported only when it equals the largest gold item; fire, steal
                        // and shield are always reported.
                        if (item.value == Instance.wheelData.GetMaxGoldItem().value)
                        {
                            ReportWheelResult(item.type);
                        }
                        break;
                    case "shield":
                        ReportWheelResult(item.type);
                        break;
                    default:
                        break;
                }

                // A prize equal to the smallest gold item goes to the share flow outside the
                // novice guide, and MinLoweGoldCallBack then plays the effect.
                if (item.value == Instance.wheelData.GetMinGoldItem().value && !Global.userData.IsOnNoviceGuide)
                {
                    CSharpSingleton<WheelShare>.Instance.MiniGoldShare(Instance.wheelData.items[Instance.rewardIndex - 1].value, Instance.MinLoweGoldCallBack);
                }
                else
                {
                    Instance._PrizeAni(Instance.wheelData.items[rewardIndex - 1].type, Instance.wheelData.items[rewardIndex - 1].value, Instance.wheelData.items[rewardIndex - 1].id);
                }
            }


        }

        private void ReportWheelResult(string type)
        {
            // The request is sent only when the friends manager asks for this type, and its reply
            // is not awaited.
            if (!MonoSingleton<FriendsEnterMgr>.Instance.NeedReport(type))
            {
                return;
            }

            WWWForm form = new WWWForm();
            form.AddField("spineType", type);
            HTTP.Submit("userfriend/wheel", form, false);
        }

        public void OnSwitch(WheelType type)
        {
        }
    }

    private class WheelCarnivalAction : WheelActionInterface
    {
        /// <summary>
        /// Skin id loaded on entry. _lastId holds the skin in use before entry so the exit can
        /// restore it.
        /// </summary>
        private const int CarnivalWheelId = 201;
        private int _lastId;

        /// <summary>
        /// The carnival energy mission is recorded on any zero code, even if rewardId is invalid.
        /// HttpRequestBack runs before the error handling, so the rotation receives -1 before a
        /// 130021 switches back to Normal. Only the final branch restores energy.
        /// </summary>
        public void DisposeData(JsonData json)
        {
            bool special = false;
            int rCode = JsonUtils.GetRequestRet(json);
            if (rCode == 0)
            {
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("consumeCarnivalEnergy", BetData.Multiple);
                JsonData jsondata = JsonUtils.GetJson(json, "data");
                Instance.rewardIndex = JsonUtils.GetInt(jsondata, "rewardId", 0);
                string type;
                if (Instance.rewardIndex < 1)
                {
                    Debug.LogError("Error rewardIndex:" + Instance.rewardIndex);
                    Instance.rewardIndex = -1;
                    type = string.Empty;
                }
                else
                {
                    type = JsonUtils.GetString(jsondata, "rewardType", string.Empty);
                    Instance.ParseData(type, json, ref special);
                    Instance.PlayRequestSuccessCallBack();
                    MonoSingleton<MissionMgr>.Instance.RecordMainMission("consumeEnergy", BetData.Multiple, "zhuanpan");

                    if (GuideMgr.Instance.IsGuideingById(GuideID.Pet))
                    {
                        PetGuide.wheelSucc = true;
                    }
                }
            }
            else
            {
                Instance.rewardIndex = -1;
            }

            Instance.GetRotateScript().HttpRequestBack(Instance.rewardIndex, special);

            if (rCode != 0)
            {
                if (rCode == 130021)
                {
                    TopTip.Show(Language.GetText("Carnival.Offline"));
                    Wheel.SwitchType(WheelType.Normal);
                    MonoSingleton<CarnivalMgr>.Instance.data.SetActivityOver();
                }
                else if (rCode == 130008)
                {
                    UINoEarningEntrance.ShowTip();
                }
                else if (rCode == 130009)
                {
                    Instance.StartCoroutine(BetRotateModel.TryLoadNewTexture());
                    TopTip.Show(string.Format(Language.GetText("Bet.notUnlock.multiple"), BetData.Multiple));
                    UIBet.ChangeMultiple(1);
                }
                else
                {
                    int energy = JsonUtils.GetInt(json, "tili", 0);
                    Instance.StartCoroutine(Instance.RequestFailed(energy));
                }
            }
        }

        public void OnInit()
        {
            // After the carnival config downloads, the bomb guide is requested first when the type
            // is "boom" and that guide is unfinished, then the enter effect plays with input
            // disabled.
            Action<object> callback = (obj) =>
            {
                if (MonoSingleton<CarnivalMgr>.Instance.CurrentType == "boom")
                {
                    if (!GuideMgr.Instance.IsGuideFinish(GuideID.CarnivalBombAttackGuide))
                        GameStateUtils.ActiveLoadingUntil(CSharpSingleton<CarnivalGuideMgr>.Instance.RequestBombAttackGuide());
                }
                GameStateUtils.DisableInputUntil(PlayEnterEffect());
            };

            // If the config fails to load, the wheel switches back to Normal and shows a tip.
            Action onLoadError = () =>
            {
                SwitchType(WheelType.Normal);
                TopTip.Show(Language.GetText("Common.LoadConfigFail"));
            };

            GameStateUtils.ActiveLoadingUntil(Global.wheelConfigs.DownloadWheelConfig(WheelType.Carnival, callback, onLoadError,true));
        }

        IEnumerator PlayEnterEffect()
        {
            // Remembers the current skin before the carnival skin replaces it.
            _lastId = MonoSingleton<WheelSkinMgr>.Instance.GetCurrentId();
            Global.wheelData.items = Global.wheelConfigs.GetWheelItems(WheelType.Carnival, HandbookMgr.Instance.LightenNum + 1);

            Action onHiden = () =>
            {
                Instance.wheelEffect.dynamicTexts.Init(Global.wheelData.items, BetData.Multiple);
                BombEntrance.PlayEffect();
            };

            // The rotate effect points at the carnival item's id, and the value texts are rebuilt
            // with the new items while the wheel is hidden.
            yield return Instance.SwitchSkin(CarnivalWheelId, onHiden, Global.wheelData.GetItemFromType("carnival").id);
        }

        IEnumerator PlayExitEffect()
        {
            // Avoids returning to the carnival skin itself: a saved 201 becomes 0.
            _lastId = _lastId != CarnivalWheelId ? _lastId : 0;
            yield return Instance.SwitchSkin(_lastId, () =>
            {
                Instance.wheelEffect.dynamicTexts.Init(Global.wheelData.items, BetData.Multiple);
            });
        }

        public void OnNewIsland()
        {
        }

        public void OnRequestFail()
        {
        }

        public void OnSwitch(WheelType type)
        {
            // Switching to Super keeps the carnival skin; any other target restores the previous
            // skin.
            if (type != WheelType.Super)
            {
                Instance.StartCoroutine(PlayExitEffect());
            }
        }

        public void OnRotateFinish(int rewardIndex)
        {
            // Same energy rule as the normal wheel, without friend reporting.
            if (rewardIndex > 0)
            {
                if (Instance.wheelData.superWheelData.IsPlatformOasis)
                {
                    if (MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID("superWheel").IsActive == true)
                    {
                        Instance.wheelData.superWheelData.currentEnergy = Mathf.Min(Instance.wheelData.superWheelData.currentEnergy + BetData.Multiple, Instance.wheelData.superWheelData.maxEnergy);
                    }
                }
                else
                {
                    if (MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("superWheel", false))
                        Instance.wheelData.superWheelData.currentEnergy = Mathf.Min(Instance.wheelData.superWheelData.currentEnergy + BetData.Multiple, Instance.wheelData.superWheelData.maxEnergy);
                }
                GuideMgr.Instance.GuideCondition.GuideSuperWheelClick();
                WheelItem item = Instance.wheelData.items[rewardIndex - 1];

                // Compares with the smallest gold item, the same check the normal wheel uses for
                // the share flow.
                bool isMaxMoney = item.value == Instance.wheelData.GetMinGoldItem().value;
                if (isMaxMoney && !Global.userData.IsOnNoviceGuide)
                {
                    CSharpSingleton<WheelShare>.Instance.MiniGoldShare(Instance.wheelData.items[Instance.rewardIndex - 1].value, Instance.MinLoweGoldCallBack);
                }
                else
                {
                    Instance._PrizeAni(Instance.wheelData.items[rewardIndex - 1].type, Instance.wheelData.items[rewardIndex - 1].value, Instance.wheelData.items[rewardIndex - 1].id);
                }
            }
        }


        public HTTPOperation FormatOperation()
        {
            WWWForm form = new WWWForm();
            // The request type is the carnival data's WheelId instead of a fixed value.
            form.AddField("type", MonoSingleton<CarnivalMgr>.Instance.data.WheelId);
            form.AddField("multiple", BetData.Multiple);
            if (Debug.enabled) Debug.Log("WheelRequest Parms: type = " + MonoSingleton<CarnivalMgr>.Instance.data.WheelId);
            return HTTP.Submit("zhuanpan/play/", form, false);
        }

        public IEnumerator LoadAsset(object args)
        {
            yield return null;
        }
    }

    private class WheelSuperAction : WheelActionInterface
    {
        /// <summary>
        /// Bet multiple and wheel type saved at OnInit, restored when the super wheel closes.
        /// </summary>
        int _lastMultiple;
        WheelType _lastType = WheelType.Normal;
        public WheelSuperAction()
        {

        }
        /// <summary>
        /// Reacts to super wheel animation states. Show activates the body, ShowFinish returns UI
        /// and input, and Hide marks the effect as playing. HideFinish clears the wheel type,
        /// switches back, restores the multiple, shows the normal wheel and unloads the super
        /// wheel. The switch calls this object's OnSwitch, which removes both listeners.
        /// </summary>
        void Visible_NormalWheel(object status)
        {
            SuperWheelAniStatus statusEnum = (SuperWheelAniStatus)(int)status;
            switch (statusEnum)
            {
                case SuperWheelAniStatus.Show:
                    Instance.superWheelBody.gameObject.SetActive(true);
                    break;
                case SuperWheelAniStatus.ShowFinish:
                    Instance.ActiveUI(true);
                    GameStateMgr.Instance.InputEnabled.SetValue(true, GameStateChannel.SuperWheel);
                    break;
                case SuperWheelAniStatus.HideFinish:
                    //玩家关闭超值转盘
                    Global.wheelData.superWheelData.wheelType = string.Empty;
                    // Falls back to Normal when the saved type is the enum default.
                    Wheel.SwitchType(_lastType != default(WheelType) ? _lastType : WheelType.Normal);
                    UIBet.ChangeMultiple(_lastMultiple, string.Empty);
                    EventCenter.Invoke("WheelAniStatusChangeForSuperWheel", WheelAnimator.WheelAniTypeForSuperWheel.Show);
                    Instance.UnloadSuperWheelAsset();
                    Instance.superWheelBody.gameObject.SetActive(false);
                    Instance._isPlayingSuperWheelEff = false;
                    GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.SuperWheel);
                    break;
                case SuperWheelAniStatus.Hide:
                    Instance._isPlayingSuperWheelEff = true;
                    break;
            }
        }
        void OnWheelAni_ForSuperWheel(object status)
        {
            // The payload is a boxed int cast to the animator enum. HideUI hides the main UI, and
            // HideImmediate shows the super wheel body at once.
            WheelAnimator.WheelAniTypeForSuperWheel statusEnum = (WheelAnimator.WheelAniTypeForSuperWheel)(int)status;
            switch (statusEnum)
            {
                case WheelAnimator.WheelAniTypeForSuperWheel.HideUI:
                    Instance.ActiveUI(false);
                    break;
                case WheelAnimator.WheelAniTypeForSuperWheel.Hide:
                    //do nothing
                    break;
                case WheelAnimator.WheelAniTypeForSuperWheel.HideImmediate:
                    Instance.superWheelBody.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// The super wheel data is parsed from "data" before ParseData, and OnRotateFinish takes
        /// its reward type from there. Codes 122001 and 122002 set rewardIndex to -4, which
        /// OnRotateFinish treats as a signal to close. Any non-zero code restores energy.
        /// </summary>
        public void DisposeData(JsonData json)
        {
            bool special = false;
            int rCode = JsonUtils.GetRequestRet(json);
            if (rCode == 0)
            {
                JsonData jsondata = JsonUtils.GetJson(json, "data");
                Instance.rewardIndex = JsonUtils.GetInt(jsondata, "rewardId", 0);
                Instance.wheelData.superWheelData.Parse(jsondata);
                string type = JsonUtils.GetString(jsondata, "rewardType", string.Empty);
                Instance.ParseData(type, json, ref special);
                Instance.PlayRequestSuccessCallBack();
                MonoSingleton<MissionMgr>.Instance.RecordMainMission("consumeEnergy", BetData.Multiple, "zhuanpan");
            }
            else
            {
                Instance.rewardIndex = -1;
                if (rCode == 122001 || rCode == 122002)
                {
                    Instance.rewardIndex = -4;
                }
            }
            Instance.GetRotateScript().HttpRequestBack(Instance.rewardIndex, special);

            if (rCode != 0)
            {
                int energy = JsonUtils.GetInt(json, "tili", 0);
                Instance.StartCoroutine(Instance.RequestFailed(energy));
            }
        }

        public void OnInit()
        {
            _lastMultiple = BetData.Multiple;
            // SwitchType changes _currentType only after OnInit, so this reads the wheel type
            // being left.
            _lastType = Instance._currentType != WheelType.Super ? Instance._currentType : WheelType.Normal;
            EventCenter.AddListener("SuperWheelAniStatusChange", Visible_NormalWheel);
            EventCenter.AddListener("WheelAniStatusChangeForSuperWheel", OnWheelAni_ForSuperWheel);
        }

        public void OnNewIsland()
        {
            // A new island closes the super wheel by sending HideFinish directly.
            EventCenter.Invoke("SuperWheelAniStatusChange", SuperWheelAniStatus.HideFinish);
        }

        public void OnRotateFinish(int rewardIndex)
        {
            if (rewardIndex > 0)
            {
                MonoSingleton<MissionMgr>.Instance.RecordMainMission("playMagicWheel", 1, string.Empty);
                // Value comes from the super wheel config at rewardIndex - 1, with type id 11.
                Instance._PrizeAni(Instance.wheelData.superWheelData.rewardType, Global.superWheelConfigs.GetItemFromIndex(rewardIndex - 1).value, 11);
            }

            //魔力转盘是否需要重置
            if (Instance.wheelData.superWheelData.remainSpinCount <= 0 || Instance.rewardIndex == -4)
            {
                EventCenter.Invoke("SuperWheelAniStatusChange", SuperWheelAniStatus.Hide);
            }
        }

        public void OnSwitch(WheelType type)
        {
            EventCenter.RemoveListener("WheelAniStatusChangeForSuperWheel", OnWheelAni_ForSuperWheel);
            EventCenter.RemoveListener("SuperWheelAniStatusChange", Visible_NormalWheel);
        }

        public HTTPOperation FormatOperation()
        {
            // Posts with no form fields.
            return HTTP.Submit("magicWheel/play/", false);
        }

        public IEnumerator LoadAsset(object args)
        {
            // args must be a boxed bool, because the cast throws on null.
            yield return GameStateUtils.DisableInputUntil(Instance.InitializeSuperWheel((bool)args));
        }
    }

    void UnloadSuperWheelAsset()
    {
        if (Instance.superWheelBody != null)
        {
            // Destroy takes effect at the end of the frame, so childCount stays stable while this
            // loop runs.
            for (int i = 0; i < Instance.superWheelBody.childCount; i++)
            {
                Destroy(Instance.superWheelBody.GetChild(i).gameObject);
            }
        }
        if (asset_SuperWheel != null)
        {
            asset_SuperWheel.Unload();
            asset_SuperWheel = null;
        }
    }

    /// <summary>
    /// True while the super wheel's hide effect runs or while ActiveUI hides the main UI.
    /// </summary>
    bool _isPlayingSuperWheelEff;
    IEnumerator InitializeSuperWheel(bool ani)
    {
        // The asset path is built from the super wheel's wheelType. The wheel is instantiated, and
        // OnEnterSuperWheel run, only when the asset actually loaded.
        asset_SuperWheel = GameAssets.LoadAsync<GameObject>("SuperWheel/Super_" + Global.wheelData.superWheelData.wheelType + "/Wheel");
        yield return asset_SuperWheel;
        if (asset_SuperWheel != null && asset_SuperWheel.asset != null)
        {
            GameObject superWheelGameObject = GameObject.Instantiate(asset_SuperWheel.asset as GameObject);
            superWheelGameObject.transform.SetParent(Instance.superWheelBody, false);
            Instance.OnEnterSuperWheel(ani);
        }
    }

    /// <summary>
    /// False when no wheel exists.
    /// </summary>
    public static bool IsPlayingSuperWheelEff { get { if (Instance == null) return false; return Instance._isPlayingSuperWheelEff; } }
}
