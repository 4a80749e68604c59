/*
 * Plays the friend-help card sequence. LoadAsset must finish first, with IsInitial becoming true,
 * because every later step uses the instantiated HelpCardAniController. Each step sets
 * CurrentStage and then asks the controller to play. The coroutines add fixed waits, so the
 * expected order is ShowCard, SelectCard, PrepareToIsland, MoveToIsland, PlayPrepareToUseCard or
 * ResetUse, PlayUseSuccEff, then Back. Back hides the island and unloads everything LoadAsset
 * created. prepareUseCoroutine is shared state, so the reset and success paths can cancel a
 * pending use animation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class FriendHelpAction : MonoSingleton<FriendHelpAction>
{
    private GameAssetRequest _assetRequest;
    private GameAssetRequest _effAssetRequest;

    [HideInInspector]
    public bool IsInitial;

    private HelpCardAniController _aniController;
    private AttackIslandMgr _islandMgr;
    private SpriteCache _spCache;

    public FriendHelpActionStage CurrentStage;

    private Coroutine prepareUseCoroutine;

    protected override void OnAwake()
    {
        base.OnAwake();
        _islandMgr = AttackIslandMgr.Instance;
    }

    public IEnumerator LoadAsset()
    {
        // Kept false until both requests finish and the container is instantiated, so callers can
        // poll it while loading.
        IsInitial = false;
        _assetRequest = GameAssets.LoadAsync<GameObject>("WheelHelp/FriendHelpCardContainer");
        yield return _assetRequest;
        // The effect path ends in the selected help type's integer value. It is loaded now so
        // PlayUseSuccEff can instantiate it without waiting.
        _effAssetRequest = GameAssets.LoadAsync<GameObject>("WheelHelp/Eff_" +
                                                            (int) FriendHelpMgr.Instance.SelectType);
        yield return _effAssetRequest;
        // Only the card container is instantiated here. The effect asset is held until the success
        // step.
        var gameObject = Instantiate(_assetRequest.asset as GameObject);
        _aniController = gameObject.GetComponent<HelpCardAniController>();
        _spCache = gameObject.GetComponent<SpriteCache>();
        IsInitial = true;
    }

    public void ShowCard()
    {
        AudioPlayer.Play("FriendHelp_show.mp3");
        CurrentStage = FriendHelpActionStage.show;
        _aniController.PlayAnimator();
    }

    public void SetCountDown(int remainT)
    {
        AudioPlayer.Play("FriendHelp_countdown.mp3");
        _aniController.SetCountDown(remainT);
    }

    public IEnumerator SelectCard()
    {
        CurrentStage = FriendHelpActionStage.rotate;
        _aniController.PlayAnimator();
        yield return Yielders.GetWaitForSeconds(3.5f);
    }

    public IEnumerator PrepareToIsland()
    {
        AudioPlayer.Play("FriendHelp_prepareToFly.mp3");
        CurrentStage = FriendHelpActionStage.prepareToFly;
        _aniController.PlayAnimator();
        yield return Yielders.GetWaitForSeconds(0.57f);
    }

    public IEnumerator MoveToIsland(IslandData islandData)
    {
        _islandMgr.ShowIsland(islandData);
        CurrentStage = FriendHelpActionStage.flyToIsland;
        _aniController.PlayAnimator();
        yield return Global.Camera.Play(CameraStatus.Help);
        // readyToUse is set only after the camera transition to the help view finishes.
        CurrentStage = FriendHelpActionStage.readyToUse;
        _aniController.PlayAnimator();
    }

    public void ResetUse()
    {
        // Stops a pending PrepareToUseCard so it cannot switch to usePause after this reset.
        if (prepareUseCoroutine != null)
        {
            StopCoroutine(prepareUseCoroutine);
        }

        CurrentStage = FriendHelpActionStage.readyToUse;
        _aniController.PlayAnimator();
    }

    public void PlayPrepareToUseCard()
    {
        prepareUseCoroutine = StartCoroutine(PrepareToUseCard());
    }

    /// <summary>
    /// Moves to the use stage, then to usePause after 1 s unless ResetUse or PlayUseSuccEff stops
    /// it first.
    /// </summary>
    private IEnumerator PrepareToUseCard()
    {
        AudioPlayer.Play("FriendHelp_use.mp3");
        CurrentStage = FriendHelpActionStage.use;
        _aniController.PlayAnimator();
        yield return Yielders.GetWaitForSeconds(1f);
        CurrentStage = FriendHelpActionStage.usePause;
        _aniController.PlayAnimator();
    }

    public IEnumerator PlayUseSuccEff(UnityAction callback)
    {
        // Stops the pending use coroutine so a delayed usePause cannot overwrite useUnpause.
        if (prepareUseCoroutine != null)
        {
            StopCoroutine(prepareUseCoroutine);
        }

        CurrentStage = FriendHelpActionStage.useUnpause;
        _aniController.PlayAnimator();
        yield return Yielders.GetWaitForSeconds(0.2f);
        PlayUseSuccAudio();
        Instantiate(_effAssetRequest.asset as GameObject);
        if (FriendHelpMgr.Instance.SelectType == FriendHelpType.Repair)
        {
            // For Repair, the selected building's hp entry is set to 1 before the build effect
            // plays on that building.
            Global.attackIsland.data.buildingHps[FriendHelpMgr.Instance.SelectBuildingIndex] = 1f;
            StartCoroutine(IslandBuildEffect.Instance.ShowBuildEffect(Global.attackIsland,
                FriendHelpMgr.Instance.SelectBuildingIndex, false, false, false));
        }
        // The callback runs about 2.7 s after this coroutine starts: 0.2 s plus 2.5 s.
        yield return Yielders.GetWaitForSeconds(2.5f);
        callback?.Invoke();
    }

    private void PlayUseSuccAudio()
    {
        // Help types not listed here play no sound.
        switch (FriendHelpMgr.Instance.SelectType)
        {
            case FriendHelpType.Money:
                AudioPlayer.Play("WheelGoldExcellent.mp3");
                break;
            case FriendHelpType.Spin:
                AudioPlayer.Play("FriendHelp_toSpin.mp3");
                break;
            case FriendHelpType.Minishield:
                AudioPlayer.Play("FriendHelp_toShield.mp3");
                break;
            case FriendHelpType.Repair:
                AudioPlayer.Play("UpgradeBuildDone5.mp3");
                break;
        }
    }

    public IEnumerator Back()
    {
        yield return Global.Camera.Play(CameraStatus.Play);
        _islandMgr.HideIsland();
        UnloadAsset();
    }

    /// <summary>
    /// Requires a completed LoadAsset, since it unloads both requests and destroys the instantiated
    /// container.
    /// </summary>
    public void UnloadAsset()
    {
        IsInitial = false;
        _spCache = null;
        _assetRequest.Unload();
        _effAssetRequest.Unload();
        Destroy(_aniController.gameObject);
    }

    public Sprite GetSpriteByType(FriendHelpType type)
    {
        // The key is the type's integer as text, so a value of 2 looks up "2". The result is null
        // when no cache is loaded.
        return _spCache != null ? _spCache.Get(((int) type).ToString()) : null;
    }
}
