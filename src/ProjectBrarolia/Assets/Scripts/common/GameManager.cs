/*
 * Keeps one game-wide object that persists across scenes. On the first Awake it registers itself
 * as Instance, attaches the UI and config managers to its own GameObject and creates the ad
 * tracker. Tracking calls go to that tracker, and launch steps are posted to the server in a
 * coroutine. Focus and pause changes are passed on through two public delegates, which logout
 * clears.
 */
using System;
using System.Collections;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public Action<bool> OnGamePauseEvent;

    public Action<bool> OnGameFocusEvent;

    public static GameManager Instance { get; private set; }

    GameAdTrackerInterface _adTracker;

    public bool IsOnFocus { get; private set; }

    GameObject _gameObject;
    void Awake()//游戏内的管理类
    {
        if (null != Instance)
        {
            Debug.LogError("Duplicated GameManager!");
            // Only this component is removed, so the duplicate's GameObject and its other
            // components stay alive.
            Destroy(this);
            return;
        }

        Instance = this;
        _gameObject = this.gameObject;
        IsOnFocus = true;
        DontDestroyOnLoad(_gameObject);
        InitMgr();
    }

    void InitMgr()//初始化
    {
        // These managers are added to the same GameObject, so they share its lifetime across scene
        // loads.
        _gameObject.AddComponent<UIManager>();
        _gameObject.AddComponent<ConfigCenterMgr>();
        InitAdTracker();
    }

    void InitAdTracker()
    {
        _adTracker = new BraroliaAdjustTracker();

        if (_adTracker != null)
            _adTracker.Init(_gameObject);
    }

    public void TrackUserLogin()
    {
        // Like each tracking method below, this does nothing while no tracker is set.
        if (_adTracker != null)
            _adTracker.TrackUserLogin();
    }

    public void TrackIslandUpgrade(int islandid)
    {
        if (_adTracker != null)
            _adTracker.TrackIslandUpgrade(islandid);
    }

    public void TrackRevenue(double amount)
    {
        if (_adTracker != null)
            _adTracker.TrackRevenue(amount);
    }

    public void SetCurrency(string currency)
    {
        if (_adTracker != null)
            _adTracker.SetCurrency(currency);
    }

    public void TrackGuideStart()
    {
        if (_adTracker != null)
            _adTracker.TrackGuideStart();
    }

    public void TrackGuideEnd()
    {
        if (_adTracker != null)
            _adTracker.TrackGuideEnd();
    }

    public void TrackInvite()
    {
        if (_adTracker != null)
            _adTracker.TrackInvite();
    }

    public void TrackSendHeart()
    {
        if (_adTracker != null)
            _adTracker.TrackSendHeart();
    }

    public void TrackJoinGroup()
    {
        if (_adTracker != null)
            _adTracker.TrackJoinGroup();
    }

    public void OnLogOut()
    {
        MonoSingleton<UIManager>.Instance.ClearDataAndStatus();
        // All subscribers are dropped here, so listeners registered before logout must register
        // again to hear focus and pause changes.
        OnGameFocusEvent = null;
        OnGamePauseEvent = null;
    }

    public void UpdateLauchStatus(LoginMgr.LoginStatus status)
    {
        StartCoroutine(ReportLauchProcess(status));
    }

    IEnumerator ReportLauchProcess(LoginMgr.LoginStatus status)
    {
        WWWForm form = new WWWForm();
        form.AddField("type", "login");
        // The step is sent as the enum's numeric value in text, so a status with value 2 goes out
        // as "2".
        form.AddField("step", ((int)status).ToString());
        HTTPOperation op = HTTP.Submit("report/info/", form, false);
        yield return op;
        LitJson.JsonData data = op.GetJsonData();
        int ret = JsonUtils.GetRequestRet(data);
        // A non-zero result is only logged: the report is not retried and the caller is not told.
        if (ret != 0)
        {
            Debug.LogError(string.Format("report login step failed: ret={0}, status={1}", ret, status));
        }
    }

    void OnApplicationFocus(bool isOnFocus)
    {
        // This is set before the event fires, so handlers that read IsOnFocus see the new state.
        IsOnFocus = isOnFocus;

        if (OnGameFocusEvent != null)
            OnGameFocusEvent(isOnFocus);
    }

    void OnApplicationPause(bool isOnPause)
    {
        if (OnGamePauseEvent != null)
            OnGamePauseEvent(isOnPause);
    }

    void OnApplicationQuit()
    {
        EventCenter.ClearOnApplicationQuit();
    }
}
