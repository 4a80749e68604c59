/*
 * Runs the slingshot activity scene through a lazily created singleton. Entering requests the
 * activity detail from the server while the camera moves to the sky view and the view prefab
 * loads, then parses the reply into the shared data object, starts a once-per-second countdown and
 * opens the view. Visiting a friend loads that friend's scene behind a cloud transition, and
 * leaving either returns to the player's own scene or tears everything down. Server push handlers
 * for friend shots, props and windbell refresh change the data and view only while the scene is
 * entered. Initialize must be called before the enter and logout events reach this instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class AngryBirdContext
{
    /// <summary>
    /// Created on first access to Instance and cleared on logout, so the next access builds a fresh
    /// context with new data.
    /// </summary>
    private static AngryBirdContext s_instance;
    public static AngryBirdContext Instance
    {
        get
        {
            if (s_instance == null) s_instance = new AngryBirdContext();
            return s_instance;
        }
    }

    private AngryBirdData _data;
    public AngryBirdData data
    {
        get
        {
            return _data;
        }
        private set
        {
            _data = value;
        }
    }

    private AngryBirdView _view;
    public AngryBirdView view
    {
        get
        {
            return _view;
        }
        private set
        {
            _view = value;
        }
    }
    /// <summary>
    /// Kept so OnViewDestroy can unload the prefab asset once the view is gone.
    /// </summary>
    private GameAssetRequest _viewAssetRequest;

    private Coroutine _countDownTime;
    /// <summary>
    /// Set at the start of Enter and cleared in Exit; it blocks a second Enter, and push handlers
    /// do nothing while it is false.
    /// </summary>
    private bool _isEntered;

    public AngryBirdContext()
    {
        data = new AngryBirdData();
    }

    public void Initialize()
    {
        EventCenter.AddListener("AngryBirdEnter", new UnityAction<object>(OnEnter));
        EventCenter.AddListener("Logout", new UnityAction<object>(OnLogout));
    }

    private void OnLogout(object args)
    {
        s_instance = null;
        OnViewDestroy();
    }

    public void OnEnter(object args)
    {
        // A null argument means entering the player's own scene; otherwise the boxed argument is
        // the friend uid to visit.
        int friendUid = args != null ? (int)args : 0;
        // Input stays disabled until the whole Enter coroutine has finished.
        GameStateUtils.DisableInputUntil(Enter(friendUid));
    }

    IEnumerator Enter(int friendUid)
    {
        // Entry is refused while the camera is already in the scene status or an earlier entry has
        // set the flag.
        if (Global.Camera.Status == CameraStatus.DisableCamera || _isEntered) yield break;
        _isEntered = true;
        data.isSelfSecne = true;
        GameStateMgr.Instance.UIMainVisible.SetValue(false, GameStateChannel.DisableCamera);
        WWWForm form = new WWWForm();
        form.AddField("id", "slingshot");
        // Submitted before the camera move, so the network wait overlaps the sky animation and the
        // prefab load.
        HTTPOperation operation = HTTP.Submit("action/detail/", form, true);

        yield return Global.Camera.Play(CameraStatus.Sky);

        _viewAssetRequest = GameAssets.LoadAsync<GameObject>("AngryBird/AngryBirdView");
        yield return _viewAssetRequest;
        // An existing view instance is reused; a new one is instantiated only when none exists.
        if (view == null)
        {
            GameObject obj = (GameObject)Object.Instantiate(_viewAssetRequest.asset as GameObject);
            view = obj.GetComponent<AngryBirdView>();
        }

        yield return operation;
        LitJson.JsonData json = operation.GetJsonData();
        // On a nonzero return code, Exit does the full teardown because the flag is already set,
        // and the back entry is then registered before the coroutine stops.
        if (JsonUtils.GetRequestRet(json) != 0)
        {
            yield return Exit();
            AddAndroidBack();
            yield break;
        }
        data.Parse(JsonUtils.GetJson(json, "data"));
        // The countdown starts only after parsing, since it reads the windbell refresh fields.
        _countDownTime = CoroutineProxy.Start(CountDown());

        // The friend visit happens directly only when a uid was given and no guide turns remain.
        // For example, guideLeftTimes 2 keeps the player in their own scene.
        if (friendUid != 0 && data.guideLeftTimes <= 0)
        {
            yield return EnterFriend(friendUid, true);
        }

        // The camera switch runs in parallel while the view plays its enter sequence.
        CoroutineProxy.Start(Global.Camera.Play(CameraStatus.DisableCamera));
        yield return view.OnEnter();

        AddAndroidBack();
    }

    public IEnumerator Exit()
    {
        // Only the first call after an entry tears down; later calls return at once.
        if (_isEntered)
        {
            _isEntered = false;
            RemoveAndroidBack();
            if (_countDownTime != null) CoroutineProxy.Stop(_countDownTime);
            _countDownTime = null;
            // The camera returns to sky before the main UI is shown again, then goes to its
            // BackStatus after the view is destroyed and the prefab unloaded.
            if (Global.Camera.Status == CameraStatus.DisableCamera) yield return Global.Camera.Play(CameraStatus.Sky);
            GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.DisableCamera);
            if (view != null)
                Object.Destroy(view.gameObject);
            OnViewDestroy();
            // Once the camera is back, the activity center's red-dot state for this entry is
            // refreshed from the current data.
            yield return Global.Camera.Play(Global.Camera.BackStatus);

            //meta 获取入口红点
            MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("slingshot",
                                                                     data.IsRedPointEntry(), false, false);
        }
    }

    IEnumerator CountDown()
    {
        // One WaitForSeconds object is reused for every tick.
        WaitForSeconds time = new WaitForSeconds(1);
        while (true)
        {
            // Remaining seconds are the refresh timestamp minus local now, clamped to zero. At now
            // 940 with timestamp 1000 this shows 60; at 1005 it shows 0 and calls
            // OnWindbellRefresh, which clears the flag so later ticks take the else branch.
            long now = NewDays.LocalTimeStamp;
            if (data.showWindbellRefreshTime)
            {
                int remainTime = Mathf.Max((int)(view.data.windbellNextRefreshTimestamp - now), 0);
                if (remainTime <= 0)
                    OnWindbellRefresh();
                if (view != null)
                {
                    view.mainUI.UpdateWindbellTime(remainTime);
                    view.mainUI.angrybirdNameText.gameObject.SetActive(false);
                }
            }
            else
            {
                if (view != null)
                {
                    // With no refresh pending, the name text is shown only in the international
                    // version.
                    view.mainUI.angrybirdNameText.gameObject.SetActive(Global.IsInternationalVersion);
                }
            }
            yield return time;
        }
    }
    /// <summary>
    /// isDirectlyEnter is true when called from Enter, where the view has not opened yet, so
    /// view.OnEnterFriend is skipped.
    /// </summary>
    public IEnumerator EnterFriend(int friendUid, bool isDirectlyEnter = false)
    {
        // Set before the request, so from here on the back key routes to ExitFriend.
        data.isSelfSecne = false;
        WWWForm form = new WWWForm();
        form.AddField("id", "slingshot");
        form.AddField("target", friendUid);
        HTTPOperation operation = HTTP.Submit("action/detail/", form, true);

        // The cloud cover is used only when the camera is not at the sky view, which is not the
        // case during the entry from Enter.
        if (Global.Camera.Status != CameraStatus.Sky)
            yield return Global.Camera.Cloud.Show();

        yield return operation;
        LitJson.JsonData json = operation.GetJsonData();
        if (JsonUtils.GetRequestRet(json) == 0)
        {
            data.OnEnterFriend(JsonUtils.GetJson(json, "data"), friendUid);
            if(!isDirectlyEnter)
                view.OnEnterFriend();
            // Friends of the FBandTencent type also get a quiet platform notification, which is
            // reported as sent.
            FriendData fd = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(friendUid);
            if (fd != null && fd.IsType(FriendType.FBandTencent))
            {
                CSharpSingleton<PlatformShareReportRecord>.Instance.ReportQuietResult("AngryBird", QuietResultStatus.Send);
                CSharpSingleton<QuietMgr>.Instance.SendQuiet("AngryBird", fd.platformId, null, null);
            }
        }
        if (Global.Camera.Status != CameraStatus.Sky)
            Global.Camera.Cloud.Hide();
    }
    
    public IEnumerator ExitFriend()
    {
        WWWForm form = new WWWForm();
        form.AddField("fuid", data.windbellData.userId);
        // The quit request is not awaited; the cloud cover shows at once.
        CoroutineProxy.Start(HTTP.Submit("slingshot/quitFriend/", form, false));
        yield return Global.Camera.Cloud.Show();
        // The own-scene flag is restored while the cloud hides the switch back.
        data.isSelfSecne = true;
        view.OnExitFriend();
        Global.Camera.Cloud.Hide();
    }

    private void AddAndroidBack()
    {
        // Adding and removing both use the view type's name as key, so CloseWindow matches the
        // entry added here.
        BackInfo info = new BackInfo(typeof(AngryBirdView).Name);
        info.close = OnBack;
        EventCenter.Invoke("WindowChange", info);
    }

    private void OnBack()
    {
        // From the player's own scene the back key exits the activity; from a friend's scene it
        // returns to the player's own.
        if (data.isSelfSecne)
            GameStateUtils.DisableInputUntil(Exit());
        else
            GameStateUtils.DisableInputUntil(ExitFriend());
    }

    private void RemoveAndroidBack()
    {
        BackInfo info = new BackInfo(typeof(AngryBirdView).Name);
        info.isCleanList = true;
        EventCenter.Invoke("CloseWindow", info);
    }

    public void OnViewDestroy()
    {
        // Clearing the field after unloading makes any repeated call do nothing.
        if (_viewAssetRequest != null)
        {
            _viewAssetRequest.Unload();
            _viewAssetRequest = null;
        }
    }
    public void OnFriendShot(LitJson.JsonData json)
    {
        if (!_isEntered) return;
        int id = JsonUtils.GetInt(json, "id");
        int fuid = JsonUtils.GetInt(json, "fuid");
        // Shots are handled only when they come from the windbell owner currently loaded.
        if (view != null && fuid == data.windbellData.userId)
        {
            // Id 100 replays a shot for every gift slot still set. Ids 1 to Length play that slot
            // (id 3 uses index 2) and clear it; a positive nextMagicTime then schedules the
            // refresh that many seconds from now.
            if (id == 100)
            {
                for (int i = 0; i < data.windbellData.windbellGifts.Length; i++)
                {
                    if (data.windbellData.windbellGifts[i])
                        view.slingshot.PlayFriendShot(i + 1);
                }
            }
            else
            {
                if (id > 0 && id <= data.windbellData.windbellGifts.Length && data.windbellData.windbellGifts[id - 1])
                {
                    view.slingshot.PlayFriendShot(id);
                    data.windbellData.windbellGifts[id - 1] = false;
                    int nextMagicTime = JsonUtils.GetInt(json, "nextMagicTime");
                    if (nextMagicTime > 0)
                    {
                        data.showWindbellRefreshTime = true;
                        data.windbellNextRefreshTimestamp = nextMagicTime + NewDays.LocalTimeStamp;
                    }
                }
            }
        }
    }

    public void OnReceiveProp(LitJson.JsonData json)
    {
        // A "lock" key carries friend-sent props; a "pic" key carries the player's own props and
        // raises the update event.
        if (json != null && json.Keys.Contains("lock"))
            data.friendSendProps = data.ParseFriendSendProp(json);
        if (json != null && json.Keys.Contains("pic"))
        {
            data.selfProps = data.ParseProps(json);
            EventCenter.Invoke("AngryBirdUpdateProp", null);
        }
    }

    public void OnWindbellRefresh()
    {
        if (!_isEntered) return;
        // Clearing the timestamp and flag stops the countdown from calling this again on each
        // tick.
        data.windbellNextRefreshTimestamp = 0;
        data.showWindbellRefreshTime = false;
        if (view != null)
        {
            view.mainUI.SetRemainTimeActive();
        }
        // When no gifts are left, new ones are requested; the callback applies them only if the
        // scene is still entered.
        if (!data.windbellData.HasGifts)
        {
            WWWForm form = new WWWForm();
            form.AddField("uid", Global.userData.uid);
            HTTP.Submit("slingshot/getBox/", form, OnRefreshGiftsBack, true);
        }
        else
        {
            OnRefreshGifts();
        }
    }

    private void OnRefreshGiftsBack(LitJson.JsonData json, object protoData)
    {
        if (JsonUtils.GetRequestRet(json) == 0 && _isEntered)
        {
            data.windbellData.windbellGifts = data.ParseGifts(json, "targetBox");
            OnRefreshGifts();
        }
    }

    private void OnRefreshGifts()
    {
        // Gifts are redrawn only in the player's own scene.
        if (data.isSelfSecne && view != null)
        {
            view.windbell.UpdateGifts(data.windbellData.windbellGifts, true);
            view.windbell.OnRefresh();
        }
    }

    public void OpenFriendPanel(JumpFormType formType)
    {
        // Both panel openers do nothing while guide turns remain.
        if(data.guideLeftTimes > 0)//新手引导中禁用
        {
            return;
        }
        if (view)
        {
            AngryBirdFriendPanel.Show(JumpFormType.UnionTask);
        }
        else
        {
            Debug.LogError("AngryBirdContext.OpenFriendPanel:view = null");
        }
    }
    public void OpenRewardPanel()
    {
        // Same guide check as OpenFriendPanel; otherwise the click is forwarded to the main UI's
        // message handler.
        if (data.guideLeftTimes > 0)//新手引导中禁用
        {
            return;
        }
        if (view)
        {
            view.mainUI.OnMessageClick();
        }
        else
        {
            Debug.LogError("AngryBirdContext.OpenRewardPanel:view = null");
        }
    }
}
