/*
 * Shows or hides three blocker objects according to three flags from GameStateMgr, and sets the
 * plane distance of four of its canvases. Awake registers the component in Global.canvas and hides
 * every blocker. OnEnable subscribes to the flags and OnDisable unsubscribes. Each blocker is
 * active exactly when its flag is false.
 */
using UnityEngine;


public class GameCanvas : MonoBehaviour
{
    private const float PlaneDistance = 5;

    public Canvas World;
    public Canvas Scene;
    public Canvas Content;
    public Canvas Popup;
    public Canvas Top;
    [SerializeField]
    private GameObject _disableContent;
    [SerializeField]
    private GameObject _disableUnderPopup;
    [SerializeField]
    private GameObject _disableAll;
    private bool _interactable = true;

    void Awake()
    {
        Global.canvas = this;
        _disableAll.SetActive(false);
        _disableUnderPopup.SetActive(false);
        _disableContent.SetActive(false);
    }

    void OnEnable()
    {
        GameStateMgr.Instance.ContentEnabled.OnValueChanged += OnContentValueChanged;
        GameStateMgr.Instance.UnderPopupEnabled.OnValueChanged += OnUnderPopupChanged;
        GameStateMgr.Instance.InputEnabled.OnValueChanged += OnInputValueChanged;

        // Replays the current flag values, so the blockers match any state set before this
        // component was enabled; the flag objects are passed where a bool is expected.
        OnContentValueChanged(GameStateMgr.Instance.ContentEnabled);
        OnUnderPopupChanged(GameStateMgr.Instance.UnderPopupEnabled);
        OnInputValueChanged(GameStateMgr.Instance.InputEnabled);
    }

    void OnDisable()
    {
        GameStateMgr.Instance.ContentEnabled.OnValueChanged -= OnContentValueChanged;
        GameStateMgr.Instance.UnderPopupEnabled.OnValueChanged -= OnUnderPopupChanged;
        GameStateMgr.Instance.InputEnabled.OnValueChanged -= OnInputValueChanged;
    }

    void OnContentValueChanged(bool value)
    {
        _disableContent.SetActive(!value);

    }

    void OnUnderPopupChanged(bool value)
    {
        _disableUnderPopup.SetActive(!value);
    }

    void OnInputValueChanged(bool value)
    {
        _disableAll.SetActive(!value);
    }

    /// <summary>
    /// Writes the same _disableAll object as OnInputValueChanged, so whichever runs last decides;
    /// _interactable only tracks calls made here and skips repeated values.
    /// </summary>
    public void SetInteractable(bool value)
    {
        if (_interactable != value)
        {
            _interactable = value;
            _disableAll.SetActive(!value);
        }
    }

    /// <summary>
    /// World is not touched, so its plane distance never changes here.
    /// </summary>
    public void SetPlaneDistance(float distance)
    {
        Scene.planeDistance = distance;
        Content.planeDistance = distance;
        this.Popup.planeDistance = distance;
        Top.planeDistance = distance;
    }

    public void ResetPlaneDistance()
    {
        // Restores the default of 5 on Scene, Content, Popup and Top.
        SetPlaneDistance(PlaneDistance);
    }
}
