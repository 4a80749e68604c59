/*
 * Wires a quit dialog: one button quits the game and the other closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIQuit : UIWin
{
    [SerializeField]
    private Button _quitBtn;
    [SerializeField]
    private Button _cancelBtn;

    protected override void OnAwake()
    {
        base.OnAwake();
        _quitBtn.onClick.AddListener(Utils.QuitGame);
        _cancelBtn.onClick.AddListener(() => Close(null));
    }
}
