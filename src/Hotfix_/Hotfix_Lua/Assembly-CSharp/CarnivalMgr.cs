/*
 * Runs the client side of the carnival activity. It holds the server's activity data and loads the
 * assets and configs for the current activity type. It also sends HTTP requests for activity
 * details, reward exchange, bomb queries and defusal, and coin-collection rewards. PreProcess must
 * run after data is assigned, because it reads data.Type without a null check. Bomb state lives in
 * two places: the island's bombDataDict, keyed by zero-based building index for the player's own
 * buildings, and _chatBombList for bombs seen through chat. RefreshBombStatus updates both. Server
 * building ids are one-based, so the code adds or subtracts one when converting.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using LitJson;

public class CarnivalMgr : MonoSingleton<CarnivalMgr>
{
    public CarnivalActivityData data;

    /// <summary>
    /// -1 means no defuse window is open. Otherwise it holds the building index whose UIDefuseBomb
    /// window is showing, and PlayBombBubbleEffect waits while the indexes match.
    /// </summary>
    private int _currentCheckBombBuildingIndex = -1;

    /// <summary>
    /// Filled by AddChatBomb and never cleared in this class, so every refresh scans every bomb
    /// added so far.
    /// </summary>
    private List<CarnivalBombData> _chatBombList = new List<CarnivalBombData>();

    /// <summary>
    /// Created only when PreProcess handles the "gainCoin" type. While it is null,
    /// CheckCanSwitchWheel reports the gainCoin wheel as not ready.
    /// </summary>
    public CarnivalCollectCoinsConfig collectCoinsConfig;

    /// <summary>
    /// Copied from data.Type in PreProcess and reset to empty by ClearDataAndStatus. The
    /// wheel-switch check and the bomb guide check read this copy rather than data.
    /// </summary>
    public string CurrentType
    { get; private set; }

    public CarnivalPeriod CurrentPeriod
    {
        get
        {
            if (data == null)
            {
                return CarnivalPeriod.None;
            }
            else
            {
                return data.Period;
            }
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        // Daily counters are reset through OnNewDay, which does nothing until activity data
        // exists.
        EventCenter.AddListener("NewDays", OnNewDay);
    }

    public override void ClearDataAndStatus()
    {
        base.ClearDataAndStatus();
        CurrentType = string.Empty;
    }

    void OnNewDay(object args)
    {
        if (data == null)
        {
            return;
        }
        data.ClearOnNewDay();
    }

    public void PreProcess()
    {
        // Precondition: data must already be set, or this line throws.
        CurrentType = data.Type;

        StartCoroutine(BombEntrance.LoadAsset());
        StartCoroutine(Global.wheelConfigs.DownloadWheelConfig(WheelType.Carnival, OnDownloadWheelConfigSuccess));
        switch (data.Type)
        {
            case "gainCoin":
                {
                    collectCoinsConfig = new CarnivalCollectCoinsConfig();
                    // The completion callbacks are empty. Whether both configs arrived is checked
                    // later through collectCoinsConfig.IsConfigBack in CheckCanSwitchWheel.
                    StartCoroutine(ConfigCenterMgr.Instance.RequestConfig("CarnivalGainCoin.bytes", collectCoinsConfig.SetupEmitterConfig,
                        () => {
                        }));
                    StartCoroutine(ConfigCenterMgr.Instance.RequestConfig("CarnivalGainCoinItem.bytes", collectCoinsConfig.SetupItemConfig,
                        () => {
                        }));
                }
                break;
        }
        // Started last so that the coroutines above can begin loading the configs this one waits
        // for.
        StartCoroutine(AutoChangeWheel());
    }

    void OnDownloadWheelConfigSuccess(object configObject)
    {
        GameTask task = null;
        // task is declared first so the lambda can refer to it. Complete runs before the early
        // return, so the task finishes on every path. The bomb entrance guide is activated only
        // when the activity is online and unlocked, the type is "boom", and the attack guide is
        // unfinished.
        task = new GameTask(()=> {
            task.Complete();
            if(CurrentPeriod != CarnivalPeriod.Online || !data.HasUnlocked)
            {
                return;
            }
            if(CurrentType == "boom" && !GuideMgr.Instance.IsGuideFinish(GuideID.CarnivalBombAttackGuide))
            {
                GuideMgr.Instance.ActiveGuide(GuideID.CarnivalBombAttackEntranceGuide);
            }
        });
        task.Invoke();
    }

    IEnumerator AutoChangeWheel()
    {
        // Runs only if the carnival wheel was the last one used. It polls without showing tips
        // until the configs are ready, then switches only if the wheel is idle, has not played,
        // and no guide is running.
        if(Wheel.LastType == WheelType.Carnival)
        {
            yield return new WaitUntil(() => {
                return CheckCanSwitchWheel(false);
            });
            if(!Wheel.Instance.IsPlaying && !Wheel.Instance.HasPlayed() && !GuideMgr.Instance.IsGuideing)
            {
                Wheel.SwitchToCarnival();
            }
        }
    }

    public IEnumerator RequestActivityDetail(System.Action<bool> callback)
    {
        var form = new WWWForm();
        form.AddField("id", "carnival");
        var operation = HTTP.Submit("action/detail/", form);
        // ActiveLoadingUntil keeps a loading state active until the request finishes.
        yield return GameStateUtils.ActiveLoadingUntil(operation);
        var json = operation.GetJsonData();

        // A return code of 0 counts as success. Details are parsed only when data exists, but the
        // callback still receives the success flag.
        var success = JsonUtils.GetRequestRet(json) == 0;
        if (success && data != null)
        {
            data.ParseDetail(json);
        }
        if (callback != null)
        {
            callback(success);
        }
    }

    public IEnumerator RequestExchangeReward(CarnivalExchangeData exchangeItem)
    {
        var form = new WWWForm();
        form.AddField("id", exchangeItem.Id);
        var operation = HTTP.Submit("carnival/reward", form);
        yield return GameStateUtils.ActiveLoadingUntil(operation);
        var json = operation.GetJsonData();

        // On success the local exchange count and owned amount are updated directly from the item,
        // with no re-fetch. The red point is then recomputed from the new values.
        if (0 == JsonUtils.GetRequestRet(json))
        {
            exchangeItem.hasExchangeCount++;
            data.RefreshOwnNumOnExchange(exchangeItem.PropertyKey, exchangeItem.ExtendNum);
            RefreshActivityRedPoint();
            EventCenter.Invoke("ExchangeSuccess", exchangeItem.PropertyKey);
            var rewardDisplayInfo = RewardMgr.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data"));
            rewardDisplayInfo.Display();
        }
    }

    public bool CheckCanSwitchWheel(bool showTipsOnUnable = true)
    {
        // Every type needs ZhuanPanCarnival.bytes. "gainCoin" also needs both of its own configs
        // and Coefficient.bytes. Any other type passes once the first check succeeds.
        if(!ConfigCenterMgr.Instance.IsConfigLoaded("ZhuanPanCarnival.bytes"))
        {
            if(showTipsOnUnable)
            {
                TopTip.Show(Language.GetText("Common.LoadConfigFail", true));
            }
            return false;
        }
        switch (CurrentType)
        {
            case "gainCoin":
                {
                    if (collectCoinsConfig == null || !collectCoinsConfig.IsConfigBack 
                        || !ConfigCenterMgr.Instance.IsConfigLoaded("Coefficient.bytes"))
                    {
                        if (showTipsOnUnable)
                        {
                            TopTip.Show(Language.GetText("Common.LoadConfigFail", true));
                        }
                        return false;
                    }
                }
                break;
        }
        return true;
    }

    public string GetCarnivalPieceKey()
    {
        // Falls back to "boomPiece" when data is null or the type matches neither case.
        var pieceKey = "boomPiece";
        if (data == null)
        {
            return pieceKey;
        }
        switch (data.Type)
        {
            case "boom":
                pieceKey = "boomPiece";
                break;
            case "gainCoin":
                pieceKey = "CollectCoinsPiece";
                break;
        }

        return pieceKey;
    }

    public void RefreshActivityRedPoint()
    {
        if (data == null)
        {
            return;
        }
        var showRedPoint = false;
        // The red point shows if any exchange item is affordable and below its exchange limit. The
        // loop stops at the first match, and an empty list hides the red point.
        for (int i = 0, imax = data.exchangeDataList.Count; i < imax; i++)
        {
            if (data.exchangeDataList[i].Afford && !data.exchangeDataList[i].IsArriveExchangeMax)
            {
                showRedPoint = true;
                break;
            }
        }
        ActivityCenterMgr.Instance.RefreshActData("carnival", showRedPoint);
    }

    public void AddChatBomb(CarnivalBombData data)
    {
        _chatBombList.Add(data);
    }

    public IEnumerator OnBeBombUp(int buildingId, int leftSecond)
    {
        // Converts the one-based server id to a dictionary key, for example building 3 becomes
        // index 2. The indexer expects an entry at that index. The existing bomb keeps its place
        // until its effect status ends, and then it is replaced.
        var buildingIndex = buildingId - 1;
        var bombData = new CarnivalBombData(buildingIndex, leftSecond);
        while (Global.islandData.bombDataDict[buildingIndex].IsOnBombEffectStatus())
        {
            yield return null;
        }
        Global.islandData.bombDataDict[buildingIndex] = bombData;
    }

    public IEnumerator CheckSelfBombDetail(int buildingIndex)
    {
        var bombDataDict = Global.islandData.bombDataDict;
        if (!bombDataDict.ContainsKey(buildingIndex))
        {
            yield break;
        }
        var data = bombDataDict[buildingIndex];
        if(!data.HasCheck)
        {
            // The server is queried only the first time, with the loading overlay shown.
            yield return CheckBombDetail(data, true);
        }

        // Data deactivated during detail request.
        if(!data.HasCheck)
        {
            yield break;
        }

        // Recording the index holds back the bubble effect for this building until the close
        // handler resets it to -1.
        _currentCheckBombBuildingIndex = buildingIndex;
        var closeHandler = new Action<object>((args)=> {
            _currentCheckBombBuildingIndex = -1;
        });
        StartCoroutine(UIManager.Instance.OpenWin(WinID.UIDefuseBomb, closeHandler, data));
    }

    public IEnumerator CheckBombDetail(CarnivalBombData bombData, bool showLoading)
    {
        var form = new WWWForm();
        form.AddField("uid", Global.userData.uid);
        form.AddField("fuid", bombData.OwnerUid);
        var buildingId = bombData.BuildingIndex + 1;
        form.AddField("buildingId", buildingId);
        // For the player's own bomb, the building id is sent as boomId. For anyone else's bomb,
        // the bomb's own id is sent.
        var boomId = bombData.OwnerUid == Global.userData.uid ? buildingId.ToString() : bombData.BombId.ToString();
        form.AddField("boomId", boomId);
        var operation = HTTP.Submit("carnival/boomQuery", form, showLoading);
        // With showLoading, the wait goes through the loading state. Otherwise the operation is
        // just yielded.
        if (showLoading)
        {
            yield return GameStateUtils.ActiveLoadingUntil(operation);
        }
        else
        {
            yield return operation;
        }
        pb.CarinvalBoomQueryRsp protoData = operation.GetProtoData() as pb.CarinvalBoomQueryRsp;
        if (null == protoData)
        {
            yield break;
        }
        // Return code 0 fills in the details. The three listed codes deactivate the bomb. Any
        // other code leaves bombData unchanged, yet the result event below is still raised, so
        // listeners must read the bomb's state.
        if(protoData.ret == 0)
        {
            bombData.SetupDetailData(protoData);
        }
        else if(protoData.ret == 143102 || protoData.ret == 143100
            || protoData.ret == 143115)
        {
            bombData.DeactivateBomb();
        }
        EventCenter.Invoke("CarnivalBombDefuseResult", bombData);
    }

    public IEnumerator DefuseBomb(CarnivalBombData defuseBomb, int lineNum)
    {
        var form = new WWWForm();
        form.AddField("uid", Global.userData.uid);
        form.AddField("fuid", defuseBomb.OwnerUid);
        form.AddField("buildingId", defuseBomb.BuildingIndex + 1);
        form.AddField("boomId", defuseBomb.BombId.ToString());
        form.AddField("line", lineNum);
        var operation = HTTP.Submit("carnival/boomDown", form);
        yield return GameStateUtils.ActiveLoadingUntil(operation);
        var protoData = operation.GetProtoData() as pb.CarinvalBoomDownRsp;
        if (null == protoData)
        {
            yield break;
        }
        // Rewards and planet data are each optional in the response and are applied only when
        // present.
        if(protoData.data != null)
        {
            RewardMgr.Instance.ShowRewardDirectly(protoData.data);
        }
        if(protoData.planet != null)
        {
            Global.islandData.ParseBuildings(protoData.planet, false);
            Global.userData.stars = protoData.planet.star;
        }
        // Only a boom value of 2 records the disableBoom daily mission.
        if(protoData.boom == 2)
        {
            MissionMgr.Instance.RecordDailyMission("disableBoom", 1);
        }
        // The lambda captures protoData and applies it to the player's own bomb and to every
        // matching chat bomb.
        RefreshBombStatus(defuseBomb.OwnerUid, defuseBomb.BuildingIndex, defuseBomb.BombId, (bombData) => {
            bombData.SetupDefuseResult(protoData);
        });
    }

    public void RefreshBombStatusByBroadcast(JsonData json)
    {
        // The planet block is optional. buildingId arrives one-based, so one is subtracted before
        // the lookup.
        if (json.Keys.Contains("planet"))
        {
            var planetDict = JsonUtils.GetJson(json, "planet");
            Global.islandData.ParseBuildings(planetDict, false);
            Global.userData.stars = JsonUtils.GetInt(planetDict, "star");
        }
        RefreshBombStatus(JsonUtils.GetInt(json, "uid"), JsonUtils.GetInt(json, "buildingId") - 1, (ulong)JsonUtils.GetLong(json, "boomId"), (bombData)=> {
            bombData.RefreshBombStatus(json);
        });
    }

    void RefreshBombStatus(int uid, int buildingIndex, ulong bombId, System.Action<CarnivalBombData> refreshHandler)
    {
        // For the player's own building, the dictionary entry is updated and announced. A bubble
        // effect is queued if that bomb is now in its effect status. The chat list is scanned in
        // every case, so one bomb can be updated in both places.
        if (uid == Global.userData.uid)
        {
            var bombData = Global.islandData.bombDataDict[buildingIndex];
            refreshHandler(bombData);
            EventCenter.Invoke("CarnivalBombDefuseResult", bombData);
            if (bombData.IsOnBombEffectStatus())
            {
                StartCoroutine(PlayBombBubbleEffect(bombData));
            }
        }
        for (int i = 0, imax = _chatBombList.Count; i < imax; i++)
        {
            var bombData = _chatBombList[i];
            // A chat bomb must match on owner, building index and bomb id. Any number of entries
            // can match.
            if (bombData.OwnerUid == uid && bombData.BuildingIndex == buildingIndex && bombData.BombId == bombId)
            {
                refreshHandler(bombData);
                EventCenter.Invoke("CarnivalBombDefuseResult", bombData);
            }
        }
    }

    IEnumerator PlayBombBubbleEffect(CarnivalBombData bombData)
    {
        // The island upgrade UI is hidden first. The effect then waits until the defuse window for
        // this building has closed.
        UIIslandUpgrade.Hide();
        while (IsShowingDefuseWin(bombData.BuildingIndex))
        {
            yield return null;
        }
        EventCenter.Invoke("CarnivalBombShowBubbleEffect", bombData);
    }

    bool IsShowingDefuseWin(int buildingIndex)
    {
        return _currentCheckBombBuildingIndex == buildingIndex;
    }

    public IEnumerator OpenCollectCoinsWin()
    {
        // Auto play stays on while the collect-coins window is open.
        WheelButton.Instance.KeepAutoPlay(true);
        AudioPlayer.Play("CollectCoins_Begin.mp3");
        yield return UIManager.Instance.OpenWin(WinID.UICollectCoins);
    }

    public IEnumerator GetCollectCoinsReward(List<string> collectIdList, int playMillisecond, bool isBoomEnd, Action<RewardDisplayInfo> callback)
    {
        WWWForm form = new WWWForm();
        // Ids are joined with commas, for example ["a","b"] becomes "a,b". The bomb flag is sent
        // as 1 or 0.
        form.AddField("rewardData", string.Join(",", collectIdList.ToArray()));
        form.AddField("spend", playMillisecond);
        form.AddField("isBoom", isBoomEnd ? 1 : 0);
        var operation = HTTP.Submit("carnival/gainCoinReward", form);
        yield return GameStateUtils.ActiveLoadingUntil(operation);
        LitJson.JsonData retJson = operation.GetJsonData();
        if (0 == JsonUtils.GetRequestRet(retJson))
        {
            // Daily missions are recorded only on success. "gainCoinNobomb" is added only when the
            // round did not end on a bomb.
            MissionMgr.Instance.RecordDailyMission("gainCoin", 1);
            if (!isBoomEnd)
            {
                MissionMgr.Instance.RecordDailyMission("gainCoinNobomb", 1);
            }
        }
        // The callback runs even when the request fails, with display info built from whatever the
        // response's "data" field holds.
        if(callback != null)
        {
            callback(RewardMgr.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(retJson, "data")));
        }
    }
}
