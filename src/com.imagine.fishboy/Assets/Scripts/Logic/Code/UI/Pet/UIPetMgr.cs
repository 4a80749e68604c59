/*
 * Drives the pet screens: a background panel, a carry screen and a training screen, with both
 * screens placed inside the panel's container. Show checks an unlock and then runs a coroutine
 * that loads pet data, plays the seabed transition, loads each prefab once and opens one of the
 * screens. A pending auto-open id selects the training screen; otherwise the carry screen opens.
 * _switchBit holds one bit per screen while that screen's show or hide animation runs, and back
 * clicks are ignored while any bit is set. MaskAll dims the panels during a carry action, and
 * OnGameObjectDestroy unloads a prefab request when its screen is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPetMgr :  CSharpSingleton<UIPetMgr>
{
    #region 组装
    /// <summary>
    /// Key of the back-stack entry published while masking is on, so a system back action can
    /// remove the mask through OnAndroidBack2HideMask.
    /// </summary>
    private const string CarryMask = "PET_CARRY_MASK";
    // #FISHBOY_PET# 配置目录和UI1st与UI2nd的预制名相同
    private const string UIBGPath = "Pet/UI_PetBG";
    /// <summary>
    /// Initialize switches on these exact constants, so any path passed to it must be one of the
    /// three.
    /// </summary>
    private const string UI1stPath = "Pet/UI_Pet1st";
    private const string UI2ndPath = "Pet/UI_Pet2nd";

    // 主面板，UI1st和UI2nd都隶属于UI
    private UIPet               _uiPet;
    // 上宠界面
    private UIPet1st            _ui1st;
    // 培养界面
    private UIPet2nd            _ui2nd;

    // 三个界面对应的资源加载请求
    private GameAssetRequest    _requestUIPet  = null;
    private GameAssetRequest    _requestUI1st  = null;
    private GameAssetRequest    _requestUI2nd  = null;

    // 处理一个情况：
    // 如果同时关闭UI1st与UI2nd，那么主面板会连续快速切换到UI1st又到UI2nd
    // 而通常主面板下的操返回键按钮不加锁，那么第二个动作还没执行完，就會執行第三个，进而出现：上宠界面返回了一个空白的主面板的情况
    // 此变量用于锁定按钮，让上宠界面和培养界面关闭时，设置好参数后，主面板界面的返回按钮才能再次被点击
    private int _switchBit;

    // 标记宠物上阵信息是否更改
    public bool HasChangedCarryStatus;
    #endregion

    #region 属性

    /// <summary> 宠物主面板是否在显示中 </summary>
    public bool Active { get { return Is1stActive || Is2ndActive || SwitchingLock; } }

    /// <summary> 上阵宠物界面是否在显示中 </summary>
    public bool Is1stActive { get; private set; }

    /// <summary> 培养宠物界面是否在显示中 </summary>
    public bool Is2ndActive { get; private set; }

    /// <summary> 是否仍在切换中，如果返回true则按钮响应被屏蔽，忽略操作 </summary>
    public bool SwitchingLock { get { return _switchBit != 0; } }

    /// <summary> 培养界面当前显示宠物的ID </summary>
    public int UI2ndShowingId { get { return _ui2nd != null && Is2ndActive ? _ui2nd.id : 0; } }

    /// <summary>
    /// Set only by MaskAll, which returns early when asked for the state it already has.
    /// </summary>
    public bool IsCarryMasking { get; private set; }

    // 在宠物面板打开的情况下,返回头顶心心的坐标
    public Vector3 HeartPos { get { return _uiPet == null ? default(Vector3) : _uiPet.heartIcon.position; } }
    #endregion

    #region 方法

    /// <summary> 显示宠物主面板 </summary>
    public void Show()
    {
        // Nothing happens while the "pet" feature is locked.
        if (!MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("pet"))
            return;
        // Input stays disabled until the whole show coroutine below has finished.
        GameStateUtils.DisableInputUntil(ShowInCoroutine());
    }

    /// <summary> 通过协程初始化并显示宠物上阵界面 </summary>
    private IEnumerator ShowInCoroutine()
    {
        // Data is requested only when nothing is loading and no pet IDs are known yet.
        if (!PetMgr.Instance.IsLoading && PetMgr.Instance.GetAllIDs().Count == 0)
            PetMgr.Instance.LoadDatas();
        GameStateMgr.Instance.UIMainVisible.SetValue(false, GameStateChannel.Seabed);
        if (Global.Camera.Status == CameraStatus.Play)
            CoroutineProxy.Start(Global.Camera.Play(CameraStatus.Seabed));
        // The transition is started now and awaited later, so loading below runs while it plays.
        var screenshot = GameStateUtils.DisableInputUntil(EnterSeabedEffect.Instance.Show());
        // Waits out both data loading and any carry request before checking the pet list.
        while (PetMgr.Instance.IsLoading || PetMgr.Instance.IsCarring)
            yield return 0;
        // An empty list after loading is treated as a network failure: finish the transition,
        // report bad network, bring the camera back to Play and restore the main UI.
        if (PetMgr.Instance.GetAllIDs().Count == 0)
        {
            yield return screenshot;
            GameStateUtils.DisableInputUntil(EnterSeabedEffect.Instance.Hide());
            NetUtils.BadNetwork();
            if (Global.Camera.Status == CameraStatus.ToSeabed || Global.Camera.Status == CameraStatus.Seabed)
            {
                yield return Global.Camera.Play(CameraStatus.Play);
            }
            GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.Seabed);
            yield break;
        }
        yield return PetMgr.Instance.LoadModelPrefabs();
        yield return PetCameraController.Instance.InitAll();
        yield return Initialize(UIBGPath);
        yield return Initialize(UI1stPath);
        // Carry screen goes first among the container's children so the training screen, placed
        // last, draws above it.
        _ui1st.transform.SetParent(_uiPet.container, false);
        _ui1st.transform.SetAsFirstSibling();
        // The training screen is loaded up front only when an auto-open id is pending.
        if (_autoOpenId > 0)
        {
            yield return Initialize(UI2ndPath);
            _ui2nd.transform.SetParent(_uiPet.container, false);
            _ui2nd.transform.SetAsLastSibling();
        }
        yield return screenshot;
        GameStateUtils.DisableInputUntil(EnterSeabedEffect.Instance.Hide());

        yield return new WaitForSeconds(0.12f); // UIEnterSeabed的动效不再执行（避免黑场），UIPet的淡入动画时长为.5，所以这里这里做一个妥协，消失得快一点
        if (_autoOpenId <= 0)
            Show1st();
        else
            yield return Show2nd(_autoOpenId);
        yield return _uiPet.Show();
        // The main camera is switched off once the panel has finished showing.
        Global.Camera.CameraEnabled = false;
        if (GuideMgr.Instance.IsGuideingById(GuideID.Pet)) GuideMgr.Instance.InvokeEvent(GuideEvent.UIPetShow);
    }
    // 因为只有培养界面可以直接打开，上阵界面只能从培养界面打开，调用此方法记录打开培养界面的ID
    private int _autoOpenId;

    /// <summary> 通过协程初始化宠物UI，参数对应文件相对路径(无后缀) </summary>
    private IEnumerator Initialize(string path)
    {
        // Each case loads and instantiates only when its cached component is null; any other path
        // yields nothing and ends at once.
        switch (path)
        {
            case UIBGPath:
                if (_uiPet == null)
                {
                    _requestUIPet = GameAssets.LoadAsync<GameObject>(path);
                    yield return _requestUIPet;
                    _uiPet = Object.Instantiate(_requestUIPet.asset as GameObject).GetComponent<UIPet>();
                }
                break;
            case UI1stPath:
                if (_ui1st == null)
                {
                    _requestUI1st = GameAssets.LoadAsync<GameObject>(path);
                    yield return _requestUI1st;
                    _ui1st = Object.Instantiate(_requestUI1st.asset as GameObject).GetComponent<UIPet1st>();
                }
                break;
            case UI2ndPath:
                if (_ui2nd == null)
                {
                    _requestUI2nd = GameAssets.LoadAsync<GameObject>(path);
                    yield return _requestUI2nd;
                    _ui2nd = Object.Instantiate(_requestUI2nd.asset as GameObject).GetComponent<UIPet2nd>();
                }
                break;
        }
    }

    /// <summary> 显示宠物上阵界面 </summary>
    public void Show1st()
    {
        // Returns silently if the panel or the carry screen has not been instantiated yet.
        if (_uiPet == null || _ui1st == null)
            return;
        Is1stActive = true;
        // Bit 1 stays set until the carry screen's show callback runs, which also clears
        // Is2ndActive, so both screen flags can be true during the switch.
        _switchBit |= 1;
        _uiPet.BGObjsActive = true;
        CoroutineProxy.Start(_ui1st.Show(() =>
        {
            _switchBit &= ~1;
            Is2ndActive = false;
        }));
    }

    /// <summary> 显示宠物培养界面，返回用于屏蔽输入的协程 </summary>
    public IEnumerator Show2nd(int petId)
    {
        // Needs the panel, since the training screen is parented into its container.
        if (_uiPet == null)
            yield break;
        // Loads the training screen only on first use.
        yield return Initialize(UI2ndPath);
        _ui2nd.transform.SetParent(_uiPet.container, false);
        _ui2nd.transform.SetAsLastSibling();
        Is2ndActive = true;
        _switchBit |= 2;
        // Background objects are hidden for the training screen and shown again by Show1st.
        _uiPet.BGObjsActive = false;
        _ui2nd.Show(petId, () => { _switchBit &= ~2; Is1stActive = false; });
    }

    /// <summary>
    /// 设置培养宠物界面自动的打开的宠物，0为不使用自动打开
    /// </summary>
    public void SetAutoOpen2nd(int petId)
    {
        // Zero always clears the auto-open id; a nonzero id is stored only when CheckID accepts
        // it, otherwise the previous value stays.
        if (petId == 0 || PetMgr.Instance.CheckID(petId))
            _autoOpenId = petId;
    }

    /// <summary> 隐藏所有的操作按钮 </summary>
    public void MaskAll(bool isShow)
    {
        if (IsCarryMasking == isShow)
            return;
        IsCarryMasking = isShow;
        // While the pet guide runs, only the flag changes and no visuals or back entries are
        // touched.
        if (GuideMgr.Instance.IsGuideingById(GuideID.Pet))
            return;
        _ui1st.tipActive = IsCarryMasking; // 由于UI1st为uiPet的一个子对象，mask uiPet为透明黑，故不受影响
        _uiPet.hide42nd[0].SetActive(!IsCarryMasking);
        MaskObjects(_uiPet.transform);
        MaskObjects(_ui1st.transform);

        // Masking publishes a back entry with a close callback on "WindowChange"; unmasking sends
        // "CloseWindow" with the same key.
        var info = new BackInfo(CarryMask);
        if (IsCarryMasking)
        {
            info.close = OnAndroidBack2HideMask;
            EventCenter.Invoke("WindowChange", info);
        }
        else
            EventCenter.Invoke("CloseWindow", info);

        // The top area stops receiving clicks while masked.
        _uiPet.top.blocksRaycasts = !IsCarryMasking;
        if (!IsCarryMasking)
        {
            foreach (var petCard in _ui1st.GetComponentsInChildren<UIPetCard>())
            {
                petCard.LightRawImg();
            }

            _ui1st.ScaleBackAllSockets();
        }
        else 
        {
            foreach (var petCard in _ui1st.GetComponentsInChildren<UIPetCard>())
            {
                petCard.JumpRawImg();
            }
        }
    }

    /// <summary> 安卓系统返回后不再收到unmask消息，主动调用取消遮盖 </summary>
    private void OnAndroidBack2HideMask()
    {
        MaskAll(false);
    }

    /// <summary> 悬浮的操作按钮遍历遮盖 </summary>
    private void MaskObjects(Transform trans)
    {
        foreach (var graphic in trans.GetComponentsInChildren<Graphic>(true))
        {
            if (graphic.name.EndsWith("_"))
                continue;
            var color = graphic.color;
            // Dimming by 0.2 and restoring by 5 undo each other, so 0.5 becomes 0.1 and then 0.5
            // again; alpha is forced to 1 both ways. Names ending in "_" are skipped.
            color *= IsCarryMasking ? 0.2f : 5;
            color.a = 1;
            graphic.color = color;
        }
        foreach (var shadow in trans.GetComponentsInChildren<Shadow>(true))
        {
            if (shadow.name.EndsWith("_"))
                continue;
            var color = shadow.effectColor;
            color *= IsCarryMasking ? 0.2f : 5;
            color.a = 1;
            shadow.effectColor = color;
        }
    }

    /// <summary>
    /// From the training screen this returns to the carry screen; from the carry screen it closes
    /// the whole panel.
    /// </summary>
    public void OnBtnBackClick()
    {
        // 如果正在锁定中，则忽略操作
        if (SwitchingLock || !Active)
            return;
        if (Is2ndActive)
        {
            // Bit 2 is held by the training screen's hide and bit 1 by Show1st, so the lock lasts
            // until both animations finish.
            _switchBit |= 2;
            CoroutineProxy.Start(_ui2nd.Hide(() => { _switchBit &= ~2; }));
            Show1st();
        }
        else
        {
            _switchBit |= 1;
            Is1stActive = false;
            _ui1st.Hide(0.7f, () =>
            {
                _switchBit &= ~1;
            });
            // Clears the auto-open id so the next Show opens the carry screen.
            SetAutoOpen2nd(0);
            GameStateUtils.DisableInputUntil(_uiPet.Hide());
            // Refreshes the "pet" activity flag from the red-point check, set only when no pet can
            // level up.
            MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("pet", PetMgr.Instance.IsShowActPetRedPoint() && !PetMgr.Instance.PetCanLevelUp());
        }
    }

    // 立刻关闭界面，一般情况下不需要使用，目前用于宠物分享
    public void Quit()
    {
        // Hides immediately without touching _switchBit or waiting for callbacks.
        if (_ui2nd != null && Is2ndActive)
        {
            CoroutineProxy.Start(_ui2nd.Hide());
        }
        if (_ui1st != null && Is1stActive)
        {
            _ui1st.Hide(0.7f);
        }
        Is1stActive = false;
        Is2ndActive = false;
        if (_uiPet != null)
        {
            GameStateUtils.DisableInputUntil(_uiPet.Hide());
        }
    }

    /// <summary> 执行宠物相关战斗，隐藏宠物面板相关的对象 </summary>
    public IEnumerator HideGoofs()
    {
        PetCameraController.Instance.HideDraw();
        EventCenter.Invoke("PetCarryEffect", false);
        // After 0.4 seconds, waits at least one frame and then until no blocking window or effect
        // is active.
        yield return new WaitForSeconds(0.4f);
        do
        {
            yield return null;
        } while (needWait4ShowGoofs);
        // The pet model is redrawn only if the training screen is still open.
        if (Is2ndActive)
        {
            PetCameraController.Instance.DrawPet(UI2ndShowingId);
            EventCenter.Invoke("PetRawImg", Utils.Hash("id", CSharpSingleton<UIPetMgr>.Instance.UI2ndShowingId, "show", true));
        }
        EventCenter.Invoke("PetCarryEffect", true);
    }

    /// <summary> 宠物已使用一次后，再次离开需等待界面的弹出 </summary>
    private bool needWait4ShowGoofs
    {
        get
        {
            // True while any of these purchase, VIP, shop, trade or tip windows or effects is
            // active.
            return QuickBuyProp.Active || MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIAssistant) || UIVIP.Visible || 
                   PayController.IsAutoTrading || UIShop.active || TradeController.IsPlayingTradeEffect || MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UIPetPatchTip);
        }
    }
    #endregion

    /// <summary> 从UIPet1st中查找体积卡 </summary>
    public UIPetCard FindPetCard(int id)
    {
        return _ui1st == null ? null : _ui1st.FindCard(id);
    }

    /// <summary>
    /// 获取指定坐标
    /// </summary>
    public Transform GetTransForPetGuide(PetGuideTrans trans)
    {
        switch (trans)
        {
            // Each case returns null when the screen that owns the transform has not been
            // instantiated.
            case PetGuideTrans.carryArea:    return _ui1st == null ? null : _ui1st.Get1stSocket(); // 小助手pets第17项
            case PetGuideTrans.levelUp:      return _ui2nd == null ? null : _ui2nd.levelUpTransForPetGuide; // 小助手pets第20项
            case PetGuideTrans.energy:       return _ui2nd == null ? null : _ui2nd.energyTransForPetGuide;
            case PetGuideTrans.firstClose:   return _ui2nd == null ? null : _ui2nd.firstCloseTransForPetGuide;
            case PetGuideTrans.secondClose:  return _uiPet == null ? null : _uiPet.secondCloseTransForPetGuide;
            default:        return null;
        }
    }

    public void OnGameObjectDestroy<T>(T gameObject)
    {
        // Tests the generic type argument, not the object's runtime type; the request is unloaded
        // and the cache cleared so the next Initialize loads the prefab again.
        if (typeof(T) == typeof(UIPet))
        {
            _requestUIPet.Unload();
            _uiPet = null;
        }
        if (typeof(T) == typeof(UIPet1st))
        {
            _requestUI1st.Unload();
            _ui1st = null;
        }
        if (typeof(T) == typeof(UIPet2nd))
        {
            _requestUI2nd.Unload();
            _ui2nd = null;
        }
    }
}
