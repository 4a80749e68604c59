/*
 * Quit confirmation window: opening it records the quit source and plays the fish intro, then
 * loops it. The quit button logs out, quits or just closes depending on that source. The build
 * button closes the window and, if builds remain, moves the camera to the island first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Spine.Unity;

public class UIQuitPreEvent : UIWin
{
    [SerializeField] private Button _logoutOrQuitBtn;   //退出登录或者退出游戏
    [SerializeField] private Button _buildBtn;          //解锁
    [SerializeField] private SkeletonGraphic _fishSkeleton;
    QuitSource _quitSource;

    protected override void OnAwake()
    {
        _logoutOrQuitBtn.onClick.AddListener(LogoutOrQuitBtnClick);
        _buildBtn.onClick.AddListener(OnBuild);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);
        if (openParams != null)
            _quitSource = (QuitSource)((int)openParams);
        StartCoroutine(FishAni());
    }

    IEnumerator FishAni()
    {
        _fishSkeleton.ChangeAnimation("chuxian", false, 1);
        yield return _fishSkeleton.WaitForCompletion();
        _fishSkeleton.ChangeAnimation("loop", true, 1);
    }

    private void LogoutOrQuitBtnClick()
    {
        if (_quitSource == QuitSource.Setting)
        {
            EventCenter.Invoke("Logout", null);
            Close(null);
        }
        else if (_quitSource == QuitSource.AndroidBackBtn)
        {
            Utils.QuitGame();
        }
        else
        {
            Close(null);
        }
    }

    private void OnBuild()
    {
        Close(null);
        CoroutineProxy.Start(Build());
    }

    IEnumerator Build()
    {
        if (UIIslandUpgrade.CanBuildNum > 0)
        {
            yield return Global.Camera.Play(CameraStatus.Island);
            // The upgrade window opens only if the camera actually ended in the island status
            // after the move.
            if (Global.Camera.Status == CameraStatus.Island)
            {
                UIIslandUpgrade.Show();
            }
        }
    }
}
