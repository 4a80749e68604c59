/*
 * Runs the popup window shown when an island reaches its maximum. The popup is opened with JSON
 * holding a rank and a count of days left. It shows both values as localized text, keeps one
 * effect instance that it reuses across openings, and shows a share button only on the allowed
 * platform.
 */
using System;
using System.Linq;
using LitJson;
using UITools;
using UnityEngine;
using UnityEngine.UI;

public class UIIslandMax : UIWin
{
    [SerializeField]
    private Text _rank;

    [SerializeField]
    private Text _countDown;

    [SerializeField]
    private GameObject _effectPre;

    [SerializeField]
    private GameObject _btnShare;

    private GameObject _effect;


    protected override void OnAwake()
    {
        base.OnAwake();
        SetMaskAlpha(0.7f);
    }


    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        JsonData jd = (JsonData)openParams;
        // A missing rank or leftDay value is formatted as 0.
        _rank.text = string.Format(Language.GetText("UI.IslandMax.rank", true), JsonUtils.GetInt(jd, "rank", 0));
        _countDown.text = string.Format(Language.GetText("UI.IslandMax.countDown", true), JsonUtils.GetInt(jd, "leftDay", 0));
        // When leftDay is absent, the countdown text is emptied rather than showing 0 days.
        if (jd != null && !jd.Keys.Contains("leftDay"))
        {
            _countDown.text = string.Empty;
        }
        // The effect is instantiated only on the first open; OnClose just deactivates it.
        if (_effect == null)
        {
            _effect = Instantiate(_effectPre);
        }
        _effect.SetActive(true);
        _btnShare.SetActive(!Global.IsHideShareEntry && Global.IsTencentPlatform);

        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportOpenType(TencentShareType.IslandMax , ShareOpenType.Auto);
    }


    public void OnShareClick()
    {
        Close();

        // Login type 10 opens the guest account binding window instead of sharing.
        if (Global.loginType == 10)
        {
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIIOSGuestAccountBinding, null, null));
        }
        else
        {
            CSharpSingleton<ShareMgr>.Instance.Share(TencentShareType.IslandMax, null, null);
        }
    }


    public void OnCloseClickCallBack()
    {
        // A close result and an empty share record are reported before the window shuts.
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareResult(ShareResultStatus.Close);
        CSharpSingleton<PlatformShareReportRecord>.Instance.ReportShareData(null);
        Close(null);
    }


    protected override void OnClose()
    {
        base.OnClose();
        _effect.SetActive(false);
    }
}
