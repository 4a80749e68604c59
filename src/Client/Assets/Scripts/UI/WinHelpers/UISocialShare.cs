/*
 * Shows a share prompt whose title, text and Spine animation come from the SocailShareShowInfo
 * passed on open. The close button reports a Cancel share result, then the share data, and closes
 * the window. The share button sends accounts with the default login type to a guest account
 * binding window; for other accounts it just closes the window with true.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;
using System.Collections;
using System.Timers;
using Spine.Unity;


public class UISocialShare : UIWin
{
    [UnityEngine.SerializeField]
    private Text _title;
    [UnityEngine.SerializeField]
    private Text _shareText;
    [UnityEngine.SerializeField]
    private Text _qqwxText;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Button _closeBtn;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Button _shareBtn;
    [UnityEngine.SerializeField]
    private SkeletonGraphic _skeletAnimation;
    private SocailShareShowInfo _shareShowInfo;
    private string showAniName=string.Empty;
    private string loopAniName = string.Empty;

    protected override void OnAwake()
    {
        base.OnAwake();
        _closeBtn.onClick.AddListener(OnCancelBtn);
        _shareBtn.onClick.AddListener(Share);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        // openParams must be a SocailShareShowInfo: any other type throws on this cast, and null
        // fails on the next line.
        _shareShowInfo = (SocailShareShowInfo)openParams;
        _title.text = _shareShowInfo.title;
        SetSkeletonAni();
        _shareText.text = _shareShowInfo.share;
    }

    private void SetSkeletonAni()
    {
        // Picks the intro and loop animation pair by share id, and attackShare and stealShare use
        // the same pair. An id with no case keeps the names from an earlier open, or empty strings
        // on the first.
        switch (_shareShowInfo.id)
        {
            case "attackShare":
            case "stealShare":
                showAniName = "chuxian_1";
                loopAniName = "loop_1";
                break;
            case "dungeonShare":
                showAniName = "chuxian_2";
                loopAniName = "loop_2";
                break;
            case "slingshotShare":
                showAniName = "chuxian_3";
                loopAniName = "loop_3";
                break;
            case "olTimeShare":
                showAniName = "chuxian_4";
                loopAniName = "loop_4";
                break;
            case "picShare":
                showAniName = "chuxian_5";
                loopAniName = "loop_5";
                break;
        }
        StartCoroutine(ShowAni());
    }

    /// <summary>
    /// Plays the intro animation once, waits for it to finish, then switches to its looping
    /// partner.
    /// </summary>
    IEnumerator ShowAni()
    {
        _skeletAnimation.ChangeAnimation(showAniName, false, 1.0f);
        yield return _skeletAnimation.WaitForCompletion();
        _skeletAnimation.ChangeAnimation(loopAniName, true, 1.0f);
    }

    private void OnCancelBtn()
    {
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(ShareResultStatus.Cancel);
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareData();
        Close(false);
    }

    private void Share()
    {
        // Accounts with the default login type are routed to the binding window instead of
        // sharing; that window is opened through CoroutineProxy rather than this window's
        // StartCoroutine.
        if(Global.loginType == (int)ProjectEnum.eLoginType.Default)
        {
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestAccountBinding));
            Close(false);
        }
        else
        {
            Close(true);
        }
    }
}
