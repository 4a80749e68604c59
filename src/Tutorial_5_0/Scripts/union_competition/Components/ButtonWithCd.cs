/*
 * Puts a cooldown on the sibling Button. A click raises OnButtonClickCallback, runs the disabler,
 * clears the flag that IsEnable reads and schedules EnableButton after the cooldown; EnableButton
 * sets the flag again and runs the enabler. The default handlers toggle the Button component and
 * call Utils.SetGreyStatusRecursively, and a null handler is skipped while the flag and timer
 * still work.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonWithCd : MonoBehaviour {
    [SerializeField]
    private float _initClickCd = 2;
    private Button _buttonSelf;
    private float _clickCd;
    private System.Action<float> _enabler;
    private System.Action<float> _disabler;
    private bool _enabled = true;

    public event System.Action OnButtonClickCallback;

    void Awake() {
        _buttonSelf = GetComponent<Button>();
        _buttonSelf.onClick.AddListener(OnButtonClick);
        _clickCd = _initClickCd;
        _enabler = EnableButtonDefault;
        _disabler = DisableButtonDefault;
    }

    void EnableButtonDefault(float cdTime) {
        _buttonSelf.enabled = true;
        Utils.SetGreyStatusRecursively(gameObject, true);
    }

    void DisableButtonDefault(float cdTime) {
        _buttonSelf.enabled = false;
        Utils.SetGreyStatusRecursively(gameObject, false);
    }

    public void SetClickCd(float clickCd) {
        _clickCd = clickCd;
    }

    /// <summary>
    /// Replaces both handlers at once, so setting just one clears the other to null.
    /// </summary>
    public void SetEnablerFunc(System.Action<float> enabler = null, System.Action<float> disabler = null) {
        _enabler = enabler;
        _disabler = disabler;
    }

    void OnButtonClick() {
        if (OnButtonClickCallback != null) {
            OnButtonClickCallback();
        }
        if (_disabler != null) {
            _disabler(_clickCd);
        }
        _enabled = false;
        // Invoke finds EnableButton by name, so renaming it stops re-enabling, and a later
        // SetClickCd does not change a delay already scheduled.
        Invoke("EnableButton", _clickCd);
    }

    public bool IsEnable() {
        return _enabled;
    }

    void EnableButton() {
        _enabled = true;
        if (_enabler != null) {
            _enabler(_clickCd);
        }
    }
}
