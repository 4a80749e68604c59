/*
 * Opens the guest account binding window when its button is clicked; the click handler is added on
 * Awake and removed on OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFriendPanelBindAccountItem : MonoBehaviour {

    [SerializeField]
    private Button _buttonBindAccount;

    private void Awake()
    {
        _buttonBindAccount.onClick.AddListener(OnButtonBindAccountClick);
    }

    private void OnDestroy()
    {
        _buttonBindAccount.onClick.RemoveListener(OnButtonBindAccountClick);
    }

    private void OnButtonBindAccountClick()
    {
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestAccountBinding, null, null));
    }
}
