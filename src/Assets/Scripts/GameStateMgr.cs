/*
 * Keeps a set of named boolean GameState flags for input, popups, content and UI visibility,
 * created in Awake, and chains them so a change to one flag pushes values into others. Loading
 * turns input off, input drives the under-popup flag and the touch component, the under-popup flag
 * drives content and the wheel and build buttons, and content drives camera swiping. The main UI
 * flag drives the play, island and build-button visibility flags. EventCenter camera-status and
 * game-start events also write flags, and every write is tagged with a GameStateChannel.
 * StateReferenceCounter wraps one GameState so that several callers can hold it away from its
 * default value.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class StateReferenceCounter
{
    /// <summary>
    /// Counts the requests that currently hold the state away from its default value, and never
    /// goes below zero.
    /// </summary>
    int _referencedCount = 0;
    GameState _state;
    GameStateChannel _channel;

    public StateReferenceCounter(GameState state, GameStateChannel channel)
    {
        _state = state;
        _channel = channel;
    }

    public bool Value
    {
        get
        {
            // Reads false when no state was given.
            return _state != null && _state.Value;
        }
    }

    /// <summary>
    /// Example for a state whose default is true: SetValue(false) twice gives a count of 2 and the
    /// state false; one SetValue(true) gives 1, still false; a second gives 0, and only then does
    /// the state return to true. Extra true calls at zero stay clamped at 0.
    /// </summary>
    public void SetValue(bool value)
    {
        if (_state.DefaultValue) {
            _referencedCount = Mathf.Max(0, _referencedCount + (value ? -1 : 1));
            _state.SetValue(_referencedCount <= 0, _channel);
        } else {
            _referencedCount = Mathf.Max(0, _referencedCount + (!value ? -1 : 1));
            _state.SetValue(_referencedCount > 0, _channel);
        }
    }
    public static implicit operator bool (StateReferenceCounter counter)
    {
        // A null counter converts to false.
        return counter != null && counter.Value;
    }
}

public class GameStateDisplayer :MonoBehaviour
{

    public static void DisplayState(GameState state,string stateName)
    {
    }
}

public class GameStateMgr : MonoBehaviour {

    public static GameStateMgr Instance { get; private set; }
    public GameState WheelButonEnabled { get; private set;}
    public GameState BuildButtonEnabled { get; private set;}
    public GameState CameraSwipEnabled { get; private set;}
    public GameState ContentEnabled { get; private set;}
    public GameState UnderPopupEnabled { get; private set;}
    public GameState InputEnabled { get; private set;}
    public GameState LoadingActive { get; private set;}
    public GameState UIMainVisible { get; private set;}
    public GameState UIPlayVisible { get; private set;}
    public GameState UIIslandVisible { get; private set; }
    public GameState UIExtraVisible { get; private set; }
    public GameState BuildButtonVisible { get; private set; }

    void Awake()
    {
        // Whichever manager ran Awake most recently becomes the instance.
        Instance = this;
        WheelButonEnabled = new GameState(true, "WheelButonEnabled");
        BuildButtonEnabled = new GameState(true, "BuildButtonEnabled");
        CameraSwipEnabled = new GameState(true, "CameraSwipEnabled");
        ContentEnabled = new GameState(true, "ContentEnabled");
        UnderPopupEnabled = new GameState(true, "UnderPopupEnabled");
        InputEnabled = new GameState(true, "InputEnabled");
        LoadingActive = new GameState(false, "LoadingActive");
        UIMainVisible = new GameState(true, "UIMainVisible");
        UIPlayVisible = new GameState(true, "UIPlayVisible");
        UIIslandVisible = new GameState(true, "UIIslandVisible");
        UIExtraVisible = new GameState(true, "UIExtraVisible");
        BuildButtonVisible = new GameState(true, "BuildButtonVisible");

        // Adds GameStateUtils to this same GameObject.
        gameObject.AddComponent<GameStateUtils>();
    }

    void Start()
    {
        OnGameInit();
    }

    void OnEnable()
    {
        // The handlers below are what link the flags together, so a flag changed while the manager
        // is disabled does not reach its dependents.
        ContentEnabled.OnValueChanged += OnContentValueChanged;
        UnderPopupEnabled.OnValueChanged += OnUnderPopupValueChanged;
        InputEnabled.OnValueChanged += OnInputValueChanged;
        LoadingActive.OnValueChanged += OnLoadingValueChanged;
        UIMainVisible.OnValueChanged += OnUIMainValueChanged;
        EventCenter.AddListener("CameraStatus", new UnityAction<object>(OnCameraChanged));
        EventCenter.AddListener("GameStart", new UnityAction<object>(OnGameStart));
    }

    void OnDisable()
    {
        ContentEnabled.OnValueChanged -= OnContentValueChanged;
        UnderPopupEnabled.OnValueChanged -= OnUnderPopupValueChanged;
        InputEnabled.OnValueChanged -= OnInputValueChanged;
        LoadingActive.OnValueChanged -= OnLoadingValueChanged;
        UIMainVisible.OnValueChanged -= OnUIMainValueChanged;
        EventCenter.RemoveListener("CameraStatus", new UnityAction<object>(OnCameraChanged));
        EventCenter.RemoveListener("GameStart", new UnityAction<object>(OnGameStart));
    }

    private void OnGameInit()
    {
        // Input and the main UI start off until the "GameStart" event turns them back on. While
        // OnValueChanged fires, this also switches off the popup, content and button flags and the
        // play, island and build visibility flags.
        InputEnabled.SetValue(false, GameStateChannel.Game);
        UIMainVisible.SetValue(false, GameStateChannel.Game);

    }
    private void OnGameStart(object args)
    {
        InputEnabled.SetValue(true,GameStateChannel.Game);
        UIMainVisible.SetValue(true, GameStateChannel.Game);
    }

    private void OnContentValueChanged(bool value)
    {
        CameraSwipEnabled.SetValue(value, GameStateChannel.GameState);
    }

    private void OnUnderPopupValueChanged(bool value)
    {
        ContentEnabled.SetValue(value, GameStateChannel.GameState);
        WheelButonEnabled.SetValue(value, GameStateChannel.GameState);
        BuildButtonEnabled.SetValue(value, GameStateChannel.GameState);
    }

    private void OnInputValueChanged(bool value)
    {
        UnderPopupEnabled.SetValue(value, GameStateChannel.GameState);
        // Global.touch may be absent, so its enabled state is only set when it exists.
        if (Global.touch != null)
        {
            Global.touch.enabled = value;
        }
    }

    private void OnLoadingValueChanged(bool value)
    {
        // Inverted: input is off for as long as loading is active.
        InputEnabled.SetValue(!value, GameStateChannel.GameState);
    }

    private void OnUIMainValueChanged(bool value)
    {
        UIPlayVisible.SetValue(value, GameStateChannel.GameState);
        UIIslandVisible.SetValue(value, GameStateChannel.GameState);
        BuildButtonVisible.SetValue(value, GameStateChannel.GameState);
    }

    private void OnCameraChanged(object args)
    {
        // The payload must be a CameraStatus; any other object makes this cast throw.
        CameraStatus status = (CameraStatus)args;
        // The wheel button is enabled only in Play, and the build button is visible only in
        // Island. Play and island visibility use the camera's "almost" checks rather than the
        // exact status.
        WheelButonEnabled.SetValue(status == CameraStatus.Play, GameStateChannel.CameraStatus);
        BuildButtonVisible.SetValue(status == CameraStatus.Island, GameStateChannel.CameraStatus);
        UIPlayVisible.SetValue(Global.Camera.IsAlmostPlay, GameStateChannel.CameraStatus);
        UIIslandVisible.SetValue(Global.Camera.IsAlmostIsland, GameStateChannel.CameraStatus);
    }

    void OnDestroy()
    {
        // Clears the dictionary held by KeepStateOnEnable when this manager is destroyed.
        KeepStateOnEnable.ClearDict();
    }
}
