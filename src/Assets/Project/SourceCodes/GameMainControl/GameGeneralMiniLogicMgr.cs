/*
 * Singleton component that handles several small pieces of game-wide UI logic. While enabled, it
 * listens to the LoadingActive state to show or hide a loading overlay. It also listens to the
 * NewbieGuideFinish event to schedule the platform bonus window. Beyond that, it keeps the
 * community item names read from server JSON, decides which quit window to open, and requests the
 * platform bonus reward from the server.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using LitJson;
using System.Diagnostics;

public class GameGeneralMiniLogicMgr : MonoSingleton<GameGeneralMiniLogicMgr>
{
    private bool _active = false;
    private GameObject _loading = null;
    public List<string> communityItemNameList = new List<string>();
    private GameTask _autoShowPlatformBonus = null;

    void OnEnable()
    {
        GameState loadingActiveState = GameStateMgr.Instance.LoadingActive;
        // Subscriptions are paired with removal in OnDisable, so a disabled or destroyed manager
        // no longer receives callbacks.
        loadingActiveState.OnValueChanged += OnValueChanged;
        EventCenter.AddListener("NewbieGuideFinish", OnNewbieGuideFinish);
    }

    void OnDisable()
    {
        GameState loadingActiveState = GameStateMgr.Instance.LoadingActive;
        loadingActiveState.OnValueChanged -= OnValueChanged;
        EventCenter.RemoveListener("NewbieGuideFinish", OnNewbieGuideFinish);
    }

    void OnValueChanged(bool value)
    {
        // Repeated values are ignored; the overlay is created at most once and afterwards only
        // toggled.
        if (_active == value) return;
        _active = value;
        if (_loading != null)
        {
            _loading.SetActive(_active);
        }
        else
        {
            // The overlay is created only when the state turns active during Playing. If it turns
            // on in another game status, no overlay appears, and because _active is already true a
            // second true is ignored as well.
            if (_active && Global.gameStatus == GameStatus.Playing)
            {
                _loading = Instantiate(Global.assets.loadingPrefab);
                // Passing false for worldPositionStays keeps the prefab's local layout under the
                // Top canvas, and making it the last sibling draws it over the other children.
                _loading.transform.SetParent(Global.canvas.Top.transform, false);
                _loading.transform.SetAsLastSibling();
            }
        }
    }

    void OnNewbieGuideFinish(object args)
    {
        AutoShowPlatformBonus();
    }

    #region Community

    public void InitCommunityData(JsonData json)
    {
        JsonData[] array = JsonUtils.GetArray(json, "Community");
        // The list is replaced rather than appended to, so reloading the same JSON does not
        // duplicate names; each entry is cast to string through LitJson's conversion.
        communityItemNameList.Clear();
        for (int i = 0; i < array.Length; ++i)
        {
            communityItemNameList.Add((string)array[i]);
        }
    }

    public bool IsShowCommunityOnMenu
    {
        get
        {
            return communityItemNameList.Count > 0;
        }
    }
    #endregion

    #region Game Setting
    private bool IsShowQuitPrePanel
    {
        get
        {
            UIIslandUpgrade.CalculateBuildNum(null);
            if (Global.islandData.islandId != 1 || Global.islandData.islandId != 2)
            {
                if (Global.Camera.Status != CameraStatus.Play)
                {
                    return false;
                }
            }

            // Together with the check above, the pre-quit panel is chosen only when the camera is
            // in Play, the island id is 1 or 2, and CanBuildNum is positive after
            // CalculateBuildNum(null) has run.
            return (Global.islandData.islandId == 1 || Global.islandData.islandId == 2)
                && UIIslandUpgrade.CanBuildNum > 0;
        }
    }

    public void ShowQuitPanel(QuitSource qSource = QuitSource.None)
    {
        if (qSource == QuitSource.None)
        {
            return;
        }

        if (IsShowQuitPrePanel)
        {
            // When coming from settings, the settings panel is closed first, and the source is
            // passed on to the pre-quit window.
            if (qSource == QuitSource.Setting)
            {
                MonoSingleton<UIManager>.Instance.CloseWin(WinID.SettingsPanel);
            }
            StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIQuitPreEvent, null, qSource));
        }
        else
        {
            StartCoroutine(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIQuit));
        }
    }
    #endregion

    #region QQBonus

    public void AutoShowPlatformBonus()
    {
        if (!Global.userData.NeedShowPlatformBonus)
        {
            return;
        }

        if (Global.loginType != 1)
        {
            return;
        }

        // A pending task is reused, so repeated calls do not create a second one. After opening
        // the window, the task clears the field so a later call can schedule again. The second
        // delegate returns true only when content is enabled and the guide mission is finished.
        _autoShowPlatformBonus = _autoShowPlatformBonus ?? new GameTask(delegate
        {
            CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIPlatformBonus, null));
            _autoShowPlatformBonus.Complete();
            _autoShowPlatformBonus = null;
        }, 100, delegate
        {
            return GameStateMgr.Instance.ContentEnabled && MonoSingleton<MissionMgr>.Instance.IsFinishGuideMission();
        });

        _autoShowPlatformBonus.Invoke();
    }

    [DebuggerHidden]
    public IEnumerator GetPlatformBonus()
    {

        HTTPOperation httpOper = HTTP.Submit("guide/bindReward", new WWWForm(), true);
        yield return GameStateUtils.ActiveLoadingUntil(httpOper);
        JsonData ret = httpOper.GetJsonData();
        // On a null response or a non-zero result code nothing happens, and the bonus window stays
        // open.
        if (ret != null && JsonUtils.GetRequestRet(ret) == 0)
        {
            MonoSingleton<RewardMgr>.Instance.ShowRewardDirectly(JsonUtils.GetJson(ret, "data"));
            MonoSingleton<UIManager>.Instance.CloseWin(WinID.UIPlatformBonus);
        }
    }
    #endregion
}
