/*
 * Shows the "preview" activity's CDN image in a window that the OK button closes, and closes at
 * once if there is nothing to show. AutoShow, when all features are unlocked and the activity is
 * marked for showing, builds one shared GameTask that opens this window and is given IsAutoShow.
 * Closing the window completes that task and clears it.
 */
using Torbedex.Net;
using Torbedex.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using CustomLitJson;

public class UIPreviewVersion : UIWin
{
    private static GameTask s_task = null;

    [SerializeField]
    private Button _OkBtn;

    [SerializeField]
    private UICdnImage _cdnImage;

    [SerializeField]
    private GameObject _loadingGo;

    protected override void OnAwake()
    {
        base.OnAwake();

        _OkBtn.onClick.AddListener(() =>
        {
            Close();
        });
    }

    protected override void OnStart()
    {
        base.OnStart();

        GameObject loadingGo = Instantiate(Global.assets.loadingPrefab);
        loadingGo.transform.SetParent(_loadingGo.transform, false);
    }

    protected override void OnOpen(object openParams)
    {
        base.OnOpen(openParams);

        ActDataPreviewVersion act = MonoSingleton<ActivityCenterMgr>.Instance.GetActDataByID("preview") as ActDataPreviewVersion;
        // The `as` cast also yields null when the activity data is of another type, so a missing
        // activity, a wrong type or an empty image name all close the window.
        if (act == null || string.IsNullOrEmpty(act.showImg))
        {
            Close();
            return;
        }
        string imgNewName = CSharpSingleton<I18NManager>.Instance.QueryCdnImageUrl(act.showImg);
        _cdnImage.url = "img/changeLog/" + imgNewName;
    }

    public static IEnumerator AutoShow()
    {
        if (MonoSingleton<FucUnlockMgr>.Instance.AllUnlock() && MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("preview"))
        {
            // An existing task is reused, so repeated calls before the window closes create no
            // duplicates.
            s_task = s_task ?? new GameTask(delegate
            {
                CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIPreviewVersion));
            }, 100, IsAutoShow);
            s_task.Invoke();
        }
        yield break;
    }

    //强制显示一次
    private static bool IsAutoShow()
    {
        int showNum = UserPrefs.GetInt("PreviewVersionShow", 0);
        // The stored count defaults to 0, so only the first check saves 1 and returns true.
        if (showNum <= 0)
        {
            UserPrefs.SetInt("PreviewVersionShow", 1);
            return true;
        }
        return false;
    }

    protected override void OnClose()
    {
        base.OnClose();
        if (s_task != null)
        {
            s_task.Complete();
            // Clearing the field lets the next AutoShow build a fresh task.
            s_task = null;
        }
    }
}
