/*
 * Wires a bonus window's two buttons: "get" runs the platform-bonus coroutine on this window, and
 * "close" closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlatformBonus : UIWin
{
    [SerializeField]
    private Button _getBtn;
    [SerializeField]
    private Button _closeBtn;

    protected override void OnAwake()
    {
        base.OnAwake();
        _getBtn.onClick.AddListener(() => StartCoroutine(MonoSingleton<GameGeneralMiniLogicMgr>.Instance.GetPlatformBonus()));
        _closeBtn.onClick.AddListener(() => Close(null));
    }
}
