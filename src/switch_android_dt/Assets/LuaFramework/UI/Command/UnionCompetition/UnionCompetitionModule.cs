/*
 * Singleton that runs a union competition session from start to finish. EnterInCoroutine asks the
 * HTTP endpoint for the server address and resolves a host name if needed. It then builds the
 * model, connects, sends the enter request, loads the scene and main UI, and optionally waits for
 * restoring, all behind the camera cloud. A non-null model marks a session in progress, and Enter
 * refuses to start while one exists. Inner events are mapped by global listeners to model requests
 * or window opens. ExitInCoroutine, a failed enter, or logout end in Destroy, which releases UI,
 * scene, model and loaded assets in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using System.Diagnostics;
using MiniJSON;
using ProtoBuf;

public class UnionCompetitionModule : CSharpSingleton<UnionCompetitionModule>
{
    /// <summary>
    /// Keeps the loaded scene and main UI asset requests; Destroy releases them.
    /// </summary>
    private GameAssetsRequestHolder _gameAssetsRequestHolder;
    private UnionCompetitionModel _unionCompetitionModel;
    private UnionCompetitionScene _unionCompetitionScene;
    private UIUnionCompetition _uiUnionCompetition;

    public UnionCompetitionModule()
    {
        _gameAssetsRequestHolder = new GameAssetsRequestHolder();
    }

    public void AddGlobalListeners()
    {
        EventCenter.AddListener(UnionCompetitionInnerEvents.WantExit, OnWantExit);
        EventCenter.AddListener(UnionCompetitionInnerEvents.MemberWantSwitchSide, OnMemberWantSwitchSide);
        EventCenter.AddListener(UnionCompetitionInnerEvents.CaptainCommand, OnCaptainCommand);
        EventCenter.AddListener(UnionCompetitionInnerEvents.MemberOperation, OnMemberOperation);

        EventCenter.AddListener(UnionCompetitionInnerEvents.WantShowSettlement, OnWantShowSettlement);
        EventCenter.AddListener(UnionCompetitionInnerEvents.WantShowRanking, OnWantShowRanking);
        EventCenter.AddListener(UnionCompetitionInnerEvents.WantShowMiniMapPanel, OnWantShowMiniMapPanel);
        EventCenter.AddListener(UnionCompetitionInnerEvents.WantTakeCompetitionReward, OnWantTakeCompetitionReward);
        EventCenter.AddListener(UnionCompetitionInnerEvents.WantShowHelp, OnWantShowHelp);

        EventCenter.AddListener("Logout", OnLogout);
    }

    private void OnLogout(object arg0)
    {
        Destroy();
    }

    /// <summary>
    /// Each part is null-checked and cleared, so later calls skip what is already gone; the asset
    /// holder's Destroy still runs every time.
    /// </summary>
    private void Destroy()
    {
        if (_uiUnionCompetition != null)
        {
            UnityEngine.Object.Destroy(_uiUnionCompetition.gameObject);
            _uiUnionCompetition = null;
        }

        if (_unionCompetitionScene != null)
        {
            UnityEngine.Object.Destroy(_unionCompetitionScene.gameObject);
            _unionCompetitionScene = null;
        }

        if (_unionCompetitionModel != null)
        {
            _unionCompetitionModel.Destroy();
            _unionCompetitionModel = null;
        }

        _gameAssetsRequestHolder.Destroy();
    }

    private void OnMemberWantSwitchSide(object arg0)
    {
        if (_unionCompetitionModel != null)
        {
            _unionCompetitionModel.SendSwitchSideRequest();
        }
    }

    private void OnCaptainCommand(object arg0)
    {
        // The argument must unbox to int; a null or other boxed type throws before the zero check.
        var command = (pb.EnumUnionCompetitionCaptainCommand)(int)arg0;
        if (_unionCompetitionModel != null && command != 0)
        {
            _unionCompetitionModel.SendCaptainCommandReq(command);
        }
    }

    private void OnMemberOperation(object arg0)
    {
        var op = (pb.EnumUnionCompetitionMemberOperation)(int) arg0;
        if (_unionCompetitionModel != null && op != 0)
        {
            _unionCompetitionModel.SendMemberOperationReq(op);
        }
    }

    private void OnWantExit(object arg0)
    {
        Debug.Log(string.Format("UC:UnionCompetitionModule.OnWantExit"));

        Exit(sendExitReq:true);
    }

    private void OnWantTakeCompetitionReward(object arg0)
    {
    }

    private void OnWantShowMiniMapPanel(object arg0)
    {
        // Passes the model as window data; it is null when no session exists.
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionCompetitionMiniMapPanel, null, _unionCompetitionModel));
    }

    private void OnWantShowRanking(object arg0)
    {
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionCompetitionRanking, null, arg0));
    }

    private void OnWantShowSettlement(object arg0)
    {
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionCompetitionSettlement, null, arg0));
    }

    private void OnWantShowHelp(object arg0)
    {
        CoroutineProxy.Start(MonoSingleton<UIManager>.Instance.OpenWin(WinID.UIUnionCompetitionStrategy, null, null));
    }

    public void Enter()
    {
        // Input stays disabled until the whole enter coroutine finishes, on every exit path.
        GameStateUtils.DisableInputUntil(EnterInCoroutine());
    }

    public IEnumerator EnterInCoroutine()
    {
        if (_unionCompetitionModel != null)
        {
            // A second Enter during a live session logs and stops without touching the existing
            // one.
            Debug.LogError(new object[]{"UnionCompetitionModule,", "Enter too much times"});
            yield break;
        }

        // Step 1: query server 
        pb.UnionCompetitionQueryServerRsp queryServerRsp = null;
        var resolveSucceed = false;
        var httpOp = HTTP.SubmitProto("unionComp/queryServer",
            new pb.UnionCompetitionQueryServerReq());
        yield return httpOp;

        queryServerRsp = httpOp.GetProtoData() as pb.UnionCompetitionQueryServerRsp;
        if (queryServerRsp == null)
        {
            TopTip.Show(Language.GetText("UnionCompetition.QueryServerFailed"));
            yield break;
        }
        if (queryServerRsp.ret != 0)
        {
            ErrorCodeHelper.ProcessErrorCodeGenerally(queryServerRsp.ret, null);
            yield break;
        }
        // The returned IP may be a host name. It is resolved with a 5-second limit, and on success
        // the IP is replaced so that later steps use the address.
        if (!IPAddress.TryParse(queryServerRsp.IP, out var parsedAddr))
        {
            yield return DnsResolver.StartResolveHostInCoroutine(queryServerRsp.IP, (resultIpAddr, resolveSucc) =>
            {
                if (resolveSucc)
                {
                    Debug.Log($"UC:DnsReolveSucceed, Using: {queryServerRsp.IP}->{resultIpAddr}");

                    queryServerRsp.IP = resultIpAddr;
                }

                resolveSucceed = resolveSucc;
            }, 5f);
        }
        else
        {
            resolveSucceed = true;
        }

        // A failed resolve ends silently, before listeners, cloud or model are set up, so nothing
        // needs undoing.
        if (!resolveSucceed)
        {
            yield break;
        }

        // Step 2: make model 
        var ucServerIp = queryServerRsp.IP;
        var ucServerTCPPort = queryServerRsp.tcpPort;
        var ucServerUDPIp = queryServerRsp.IP;
        var ucServerUDPPort = queryServerRsp.udpPort;

        // TCP and UDP share the same IP, and a zero port counts as an invalid response.
        if (string.IsNullOrEmpty(ucServerIp) || string.IsNullOrEmpty(ucServerUDPIp) || ucServerTCPPort == 0 ||
            ucServerUDPPort == 0)
        {
            TopTip.Show(Language.GetText("UnionCompetition.QueryServerFailed"));
            yield break;
        }

        // Listeners are added only once the server info is valid; each enter that reaches this
        // point adds them again.
        AddGlobalListeners();

        // Step 3: next, change UI to show enter hints
        Debug.Log("UC:Clound show start@", DateTime.Now);
        // The cloud covers the screen before the model is built, so the switch of scene and UI
        // happens behind it.
        yield return Global.Camera.Cloud.Show();

        Debug.Log("UC:Prebuild Model@", DateTime.Now);
        // From here on the model field is set, so the guard at the top rejects any re-entry.
        _unionCompetitionModel = new UnionCompetitionModel(ucServerIp, ucServerTCPPort, ucServerUDPIp, ucServerUDPPort);

        Global.Camera.Cloud.ShowLoading(true);
        // In-game informs stay suppressed for the session; the failure paths and ExitInCoroutine
        // set this back to true.
        UIInform.CanShow = false;
        MonoSingleton<UIManager>.Instance.CloseWin(WinID.UnionMainPanel, null);

        // Step 4: enter Union with server
        yield return null;
        Global.Camera.Cloud.SetHintText(Language.GetText("UnionCompetition.Hints.Connecting"));
        var connectSucceed = false;
        yield return _unionCompetitionModel.Connect((succeed, reson) =>
        {
            connectSucceed = succeed;
            if (!succeed)
            {
                Debug.LogError(new object[] { "UnionCompetition.EnterInCoroutine:", "Connect Failed because ", reson });
                TopTip.Show(Language.GetText("UnionCompetition.ConnectServerFailed"));
            }
        });

        // A connect failure goes through ExitInCoroutine without an exit request, which destroys
        // the model and reopens the union main panel.
        if (!connectSucceed)
        {
            yield return ExitInCoroutine();
            UIInform.CanShow = true;
            yield break;
        }

        Global.Camera.Cloud.SetHintText(Language.GetText("UnionCompetition.Hints.Entering"));
        // The scene asset is loaded before the enter request, so instantiation after success does
        // not wait on loading.
        yield return _gameAssetsRequestHolder.LoadAsync(UnionCompetitionConstDefine.SceneAssetPath);

        var enterSucceed = false;
        yield return _unionCompetitionModel.SendEnterRequestAndInit((succeed) => { enterSucceed = succeed; });
        Debug.Log("UC:SendEnterRequestAndInit Complete@", DateTime.Now);

        if (enterSucceed)
        {
            // Step 5: init scene
            var go = _gameAssetsRequestHolder.InstantiateAsset(UnionCompetitionConstDefine.SceneAssetPath);
            go.SetActive(true);

            _unionCompetitionScene = go.GetComponent<UnionCompetitionScene>();
            // The scene must be initialized before the UI, because the UI takes the scene's ship
            // manager and render camera.
            yield return _unionCompetitionScene.Initialize(_unionCompetitionModel, (result) => { });
            Debug.Log("UC:unionCompetitionScene.Initialize Complete@", DateTime.Now);

            // Step 6: switch camera
            yield return Global.Camera.Play(CameraStatus.DisableCamera);
            Debug.Log("UC:CameraStatus.DisableCamera Complete@", DateTime.Now);

            yield return _gameAssetsRequestHolder.LoadAsync(UnionCompetitionConstDefine.MainUIAssetPath);
            var uiGo = _gameAssetsRequestHolder.InstantiateAsset(UnionCompetitionConstDefine.MainUIAssetPath);
            _uiUnionCompetition = uiGo.GetComponent<UIUnionCompetition>();
            yield return _uiUnionCompetition.Initialize(_unionCompetitionModel, _unionCompetitionScene.GetShipManager(),
                _unionCompetitionScene.GetRenderCamera(), (result) => { });

            // Hides the main game UI on the UnionCompetition channel; both exit paths set it
            // visible again on the same channel.
            GameStateMgr.Instance.UIMainVisible.SetValue(false, GameStateChannel.UnionCompetition);
            Debug.Log("UC:UI Show Complete@", DateTime.Now);

            // Step 7: if model need restore, block input until
            if (_unionCompetitionModel.NeedRestoreOnInit())
            {
                Debug.Log("UC:Restore Start@", DateTime.Now);
                var percentFormat = Language.GetText("UnionCompetition.Hints.Restoring");
                // Percent is treated as a fraction; for example, 0.456 becomes (int)45.6 = 45 and
                // "45%" is put into the format's first placeholder.
                yield return _unionCompetitionModel.WaitForRestoringComplete((percent) =>
                {
                    if (!string.IsNullOrEmpty(percentFormat))
                    {
                        Global.Camera.Cloud.SetHintText(
                            string.Format(percentFormat, (int) (percent * 100f) + "%"));
                    }
                });
                Debug.Log("UC:Restore Complete@", DateTime.Now);
            }

            // Step 8
            Global.Camera.Cloud.ShowLoading(false);
            Global.Camera.Cloud.SetHintText(string.Empty);

            // The global camera is turned off so the scene's own camera state takes over before
            // the cloud lifts.
            Global.Camera.CameraComponent.enabled = false;
            _unionCompetitionScene.PerformCameraStateOnInit();
            Global.Camera.Cloud.Hide();

            _uiUnionCompetition.SlideShowOrHide(isShow: true);
        }
        else
        {
            Global.Camera.Cloud.ShowLoading(false);
            Global.Camera.Cloud.SetHintText(string.Empty);

            // A refused enter reopens the union panel behind the cloud. Here PrepareToExit fires
            // before Destroy, while the scene and UI still exist; in ExitInCoroutine it fires
            // after Destroy.
            yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionMainPanel, null, 3);
            yield return new WaitForEndOfFrame();

            EventCenter.Invoke(UnionCompetitionInnerEvents.PrepareToExit);
            Destroy();

            yield return Global.Camera.Play(CameraStatus.DisableCamera);
            GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.UnionCompetition);
            UIInform.CanShow = true;
            Global.Camera.Cloud.Hide();
        }
    }

    public void Exit(bool sendExitReq=false)
    {
        // Runs as a fire-and-forget coroutine; only the WantExit event passes sendExitReq as true.
        CoroutineProxy.Start(ExitInCoroutine(sendExitReq));
    }

    public IEnumerator ExitInCoroutine(bool sendExitReq=false)
    {
        Global.Camera.Cloud.ShowLoading(false);
        Global.Camera.Cloud.SetHintText(string.Empty);

        // The camera goes to Sky first, so the teardown below happens out of view.
        yield return Global.Camera.Play(CameraStatus.Sky);

        if (sendExitReq && _unionCompetitionModel != null)
        {
            _unionCompetitionModel.SendExitRequest();
            // The one-second wait comes before Destroy releases the model that sent the exit
            // request.
            yield return new WaitForSeconds(1.0f);
        }

        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionMainPanel, null, 2);
        yield return new WaitForEndOfFrame();

        Destroy();

        EventCenter.Invoke(UnionCompetitionInnerEvents.PrepareToExit);
        yield return Global.Camera.Play(CameraStatus.DisableCamera);

        GameStateMgr.Instance.UIMainVisible.SetValue(true, GameStateChannel.UnionCompetition);
        UIInform.CanShow = true;
    }

    public void HandleNotifyInModel(Action<UnionCompetitionModel> action, object notifyData)
    {
        // Notifications arriving with no session or with null data are dropped without calling the
        // action.
        if (_unionCompetitionModel != null && notifyData != null)
        {
            action(_unionCompetitionModel);
        }
    }
}
