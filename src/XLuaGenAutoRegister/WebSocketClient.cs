/*
 * Keeps one WebSocket connection to the game server and turns its JSON push messages into updates
 * of game state and UI. The `socket` property lazily builds the shared static `WebSocket` and
 * attaches the handlers, and `Connect` opens it. `OnOpen` logs in, and `OnMessage` dispatches each
 * message by its `msgType` to managers, events and popups. The close and error handlers drop the
 * shared reference, so the next access builds a fresh socket. Two coroutines must be started by
 * the caller: `Heartbeat` pings the server and reconnects, and `StartBinaryMsgSenderWorker` drains
 * packets queued by `SendBinaryMsg` while the socket is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BestHTTP.WebSocket;
using LitJson;

public class WebSocketClient
{
    /// <summary>
    /// Static, so every instance shares one connection. `Disconnect`, `OnError`, `OnErrorDesc` and
    /// `OnClosed` set it to null, which makes the `socket` property create a new `WebSocket` with
    /// fresh handlers on its next read instead of reusing a dead one.
    /// </summary>
    private static WebSocket mSocket;

    /// <summary>
    /// FIFO of raw packets waiting to be sent. `SendBinaryMsg` fills it, and
    /// `StartBinaryMsgSenderWorker` removes one packet per frame, and only while the socket is
    /// open.
    /// </summary>
    private Queue<byte[]> BinMsgQueue;

    /// <summary>
    /// Connects right away only when a socket URL is configured. Otherwise it only warns. A later
    /// `Connect` call from `Heartbeat` checks the URL again.
    /// </summary>
    public WebSocketClient()
    {
        BinMsgQueue = new Queue<byte[]>();
        if (!string.IsNullOrEmpty(Global.userData.socketUrl))
        {
            Connect(null);
        }
        else
        {
            Debug.LogWarning("socket url is empty!!");
        }
    }

    /// <summary>
    /// Reading this property has a side effect: when no socket exists, it builds one from the
    /// current URL and subscribes all five handlers. The handlers are attached once per `WebSocket`
    /// object, so each reconnect gets exactly one set. An unparsable URL makes the `Uri`
    /// constructor throw here.
    /// </summary>
    private WebSocket socket
    {
        get
        {
            if (mSocket == null)
            {
                mSocket = new WebSocket(new Uri(Global.userData.socketUrl));
                mSocket.OnClosed += new OnWebSocketClosedDelegate(OnClosed);
                mSocket.OnOpen += new OnWebSocketOpenDelegate(OnOpen);
                mSocket.OnError += new OnWebSocketErrorDelegate(OnError);
                mSocket.OnErrorDesc += new OnWebSocketErrorDescriptionDelegate(OnErrorDesc);
                mSocket.OnMessage += new OnWebSocketMessageDelegate(OnMessage);
            }
            return mSocket;
        }
    }

    /// <summary>
    /// The argument is not read. The URL check keeps the `socket` getter from building a `Uri` out
    /// of an empty string. Each call that passes the check reads `socket`, which may create a new
    /// connection object before opening it.
    /// </summary>
    public void Connect(object o = null)
    {
        if (!string.IsNullOrEmpty(Global.userData.socketUrl))
        {
            socket.Open();
        }
    }

    /// <summary>
    /// Does nothing when there is no socket. Setting the reference to null after `Close` means the
    /// next `Connect` opens a new object rather than reopening the closed one.
    /// </summary>
    public void Disconnect()
    {
        if (mSocket != null)
        {
            mSocket.Close();
            mSocket = null;
        }
    }

    /// <summary>
    /// Sends the login right after the connection opens. In the format string, doubled braces are
    /// literal braces, `uid` goes in unquoted as a number and `mtkey` goes in quoted. For example,
    /// uid 42 and mtkey abc give {"msgType":"login", "uid":42, "mtkey":"abc"}.
    /// </summary>
    private void OnOpen(WebSocket socket)
    {
        socket.Send(string.Format("{{\"msgType\":\"login\", \"uid\":{0}, \"mtkey\":\"{1}\"}}", Global.userData.uid, Global.userData.mtkey));
    }

    /// <summary>
    /// Only drops the reference and logs nothing. Reconnection is left to the `Heartbeat` loop,
    /// which sees `mSocket` as null.
    /// </summary>
    private void OnError(WebSocket socket, Exception ex)
    {
        mSocket = null;
    }

    /// <summary>
    /// Logs the description and then drops the reference, like `OnError`.
    /// </summary>
    private void OnErrorDesc(WebSocket socket, string reson)
    {
        Debug.LogError(reson);
        mSocket = null;
    }

    /// <summary>
    /// Logs only when debug output is enabled. Clearing the reference lets the heartbeat reconnect.
    /// </summary>
    private void OnClosed(WebSocket socket, ushort code, string message)
    {
        if (Debug.enabled)
        {
            Debug.Log("OnClose:" + message);
        }
        mSocket = null;
    }

    /// <summary>
    /// Parses the text into `JsonData` and switches on `msgType`. A missing `msgType` becomes the
    /// empty string, which matches no case, so that message and any unknown type are ignored.
    /// Several cases read a secondary `type` field with an empty-string default, so a missing
    /// `type` falls to the default branch or to no branch.
    /// </summary>
    private void OnMessage(WebSocket socket, string message)
    {
        if (Debug.enabled)
        {
            Debug.Log("OnMessage:" + message);
        }
        JsonData json = JsonMapper.ToObject(message);
        string msgType = JsonUtils.GetString(json, "msgType", string.Empty);
        switch (msgType)
        {
            // Login acknowledgements and heartbeat replies need no action.
            case "LoginSucc":
            case "hb":
                break;
            // Plays the alert sound, applies the attack through `OnSelfBeAttacked`, and then
            // raises `OnlineLoss` for listeners.
            case "UserAttack":
                AudioPlayer.Play("UnderAttack.mp3");
                OnSelfBeAttacked(json);
                EventCenter.Invoke("OnlineLoss", null);
                break;
            case "UserSteal":
                AudioPlayer.Play("UnderStole.mp3");
                // The new balance is the total minus the amount stolen. For example, totalMoney
                // 1000 and stealMoney 300 leave 700. Missing fields default to 0, so a message
                // without totalMoney gives a negative balance equal to minus the stolen amount.
                Global.userData.Money.Value = JsonUtils.GetLong(json, "totalMoney", 0L) - JsonUtils.GetLong(json, "stealMoney", 0L);
                UnityEngine.Handheld.Vibrate();
                CoroutineProxy.Start(UIInform.Show(new InformDataBeStolen(json)));
                EventCenter.Invoke("OnlineLoss", null);
                break;
            case "NewMessage":
            {
                // Exactly one counter update happens per message. Type 800 counts a handleable
                // mail. Type 104 adds a system reward, and resets recall data, only while the
                // `callBack` activity is shown. Every other value, including a missing one (0),
                // adds a system reward.
                int userMsgType = JsonUtils.GetInt(json, "userMsgType", 0);
                if (userMsgType == 800)
                {
                    MonoSingleton<MessageCenterMgr>.Instance.canHandleMailCount++;
                }
                else if (userMsgType == 104)
                {
                    if (MonoSingleton<ActivityCenterMgr>.Instance.IsActDataShow("callBack"))
                    {
                        MonoSingleton<RecallMgr>.Instance.ResetData();
                        MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount += 1;
                    }
                }
                else
                {
                    MonoSingleton<MessageCenterMgr>.Instance.systemRewardCount += 1;
                }
                EventCenter.Invoke("UpdateNoticeNum", null);
                // This `type` switch runs independently of the counter update above. Any message
                // may also trigger a dungeon refresh or the energy gift popup.
                string type = JsonUtils.GetString(json, "type", string.Empty);
                switch (type)
                {
                    case "dungeon_invite":
                        MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("dungeon", true, false, false);
                        break;
                    case "regReward":
                        CoroutineProxy.Start(UIInform.Show(new InformDataEnergyGift()));
                        break;
                }
                break;
            }
            case "ServerMsg":
            {
                // `quit` shows a tip whose OK button quits the game. `confirm` shows a plain tip.
                // `addict` picks its text by `code`, and any other type goes to the horn banner.
                string type = JsonUtils.GetString(json, "type", string.Empty);
                switch (type)
                {
                    case "quit":
                    {
                        TipsPanel.Param param = new TipsPanel.Param(JsonUtils.GetString(json, "message", string.Empty));
                        param.onOkClick = new Action(Utils.QuitGame);
                        TipsPanel.Show(param);
                        break;
                    }
                    case "confirm":
                        TipsPanel.Show(new TipsPanel.Param(JsonUtils.GetString(json, "message", string.Empty)));
                        break;
                    case "addict":
                    {
                        int code = JsonUtils.GetInt(json, "code", 1);
                        // The threshold is 3. For example, code 2 uses `Common.Addict` and code 5
                        // uses `Common.AddictMore`. The code is then substituted into the `{0}` of
                        // the chosen text. A missing code defaults to 1.
                        string text = code >= 3 ? Language.GetText("Common.AddictMore", true) : Language.GetText("Common.Addict", true);
                        TipsPanel.Show(new TipsPanel.Param(string.Format(text, code)));
                        break;
                    }
                    default:
                        Horn.Show(JsonUtils.GetString(json, "message", string.Empty));
                        break;
                }
                break;
            }
            case "AddAsset":
            {
                // The reason toast shows for 2 seconds and only when a reason is present.
                string reason = JsonUtils.GetString(json, "reason", string.Empty);
                if (!string.IsNullOrEmpty(reason))
                {
                    TopTip.Show(reason, 2f, null);
                }
                string type = JsonUtils.GetString(json, "type", string.Empty);
                // Payments go to `PayController`. Every other type, including `carnivalPiece`,
                // shows its rewards from the `data` field. `carnivalPiece` additionally refreshes
                // the carnival red point below.
                if (type.Equals("pay"))
                {
                    CoroutineProxy.Start(PayController.OnPaySuccess(json));
                }
                else
                {
                    RewardDisplayInfo displayInfo = MonoSingleton<RewardMgr>.Instance.GetRewardDisplayInfo(JsonUtils.GetJson(json, "data"));
                    displayInfo.Display(displayInfo.HasRewardToDisplay());
                }
                if (type.Equals("carnivalPiece"))
                {
                    MonoSingleton<CarnivalMgr>.Instance.RefreshActivityRedPoint();
                }
                break;
            }
            case "Cashking":
            {
                JsonData info = JsonUtils.GetJson(json, "info");
                // The cash king changes only when `info.isChanged` is 1, the name is non-empty and
                // the money is positive. Avatar and union fields come from the top-level
                // `stealTarget`, not from `info`. A missing `cur_pic` defaults to 1.
                if (info != null && JsonUtils.GetInt(info, "isChanged", 0) == 1)
                {
                    string name = JsonUtils.GetString(info, "name", string.Empty);
                    long money = JsonUtils.GetLong(info, "money", 0L);
                    int curPic = JsonUtils.GetInt(JsonUtils.GetJson(json, "stealTarget"), "cur_pic", 1);
                    string fbpic = JsonUtils.GetString(JsonUtils.GetJson(json, "stealTarget"), "fbpic", string.Empty);
                    int unionFlag = JsonUtils.GetInt(JsonUtils.GetJson(json, "stealTarget"), "icon", 0);
                    string unionName = JsonUtils.GetString(JsonUtils.GetJson(json, "stealTarget"), "familyName", string.Empty);
                    if (!string.IsNullOrEmpty(name) && money > 0L)
                    {
                        Global.wheelData.cashKing.name = name;
                        Global.wheelData.cashKing.money = money;
                        Global.wheelData.cashKing.cur_pic = curPic;
                        Global.wheelData.cashKing.fbpic = fbpic;
                        Global.wheelData.cashKing.union_flag = unionFlag;
                        Global.wheelData.cashKing.union_name = unionName;
                        EventCenter.Invoke("CashKingChange", true);
                    }
                }
                break;
            }
            case "Architecture":
            {
                // Parses into a throwaway `IslandData` first so it can compare before touching
                // global state. Messages for another island are dropped.
                JsonData buildingsJson = JsonUtils.GetJson(json, "message");
                IslandData island = new IslandData();
                island.ParseBuildings(buildingsJson, false);
                if (island.islandId != Global.islandData.islandId)
                {
                    break;
                }
                List<int> changed = new List<int>();
                // Indexes the global arrays with the length of the parsed array, so it relies on
                // the global arrays being at least that long. An index counts as changed when its
                // building or its HP differs.
                for (int i = 0, len = island.buildings.Length; i < len; i++)
                {
                    if (island.buildings[i] != Global.islandData.buildings[i] || island.buildingHps[i] != Global.islandData.buildingHps[i])
                    {
                        changed.Add(i);
                    }
                }
                if (changed.Count <= 0)
                {
                    break;
                }
                // Global state is reparsed only when at least one index changed. Then
                // `RecoverBuilding` fires once per changed index in ascending order. For example,
                // a building change at 2 and an HP change at 4 fire 2 and then 4.
                Global.islandData.ParseBuildings(buildingsJson, false);
                for (int i = 0, len = changed.Count; i < len; i++)
                {
                    EventCenter.Invoke("RecoverBuilding", changed[i]);
                }
                break;
            }
            case "Feedback":
                FeedbackPanel.FeedbackNoticeVisible = true;
                break;
            case "QuickPay":
                // Applies only on Android. The current value is the default, so a missing `tili`
                // leaves `energyBuyNum` unchanged.
                if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
                {
                    Global.userData.energyBuyNum = JsonUtils.GetInt(json, "tili", Global.userData.energyBuyNum);
                }
                break;
            case "Action":
            {
                string type = JsonUtils.GetString(json, "type", string.Empty);
                // The trade-piece red point is marked for every `pic` action.
                if (type == "pic")
                {
                    UIPuzzle.Data.MarkRedPoint(PuzzleData.RedPointType.tradePiece, true);
                    int picId = JsonUtils.GetInt(json, "picId", 0);
                    // Piece ids are 1-based. Only ids 1 to Count update the counts, adding one to
                    // the entry at index picId-1. The toast still shows for an out-of-range id
                    // such as 0.
                    if (picId > 0 && picId <= UIPuzzle.Data.totalPuzzleList.Count)
                    {
                        UIPuzzle.Data.friendPuzzleChange(picId, 1);
                        UIPuzzle.Data.PuzzleChange(picId, UIPuzzle.Data.totalPuzzleList[picId - 1] + 1);
                    }
                    TopTip.Show(string.Format(Language.GetText("UI.Puzzle.WebSocketTopTip", true), picId), 2f, null);
                }
                break;
            }
            case "AddFriend":
                EventCenter.Invoke("OnPushFriendEvent", json);
                break;
            case "dungeon":
            {
                // The dungeon manager handles every dungeon message first. Only `over` also
                // refreshes the dungeon activity data.
                MonoSingleton<DungeonMgr>.Instance.DealWithWebsocket(json);
                string type = JsonUtils.GetString(json, "type", string.Empty);
                if (type == "over")
                {
                    MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("dungeon", true, false, false);
                }
                break;
            }
            case "infoUpdate":
                break;
            case "infoNotify":
                OnRecvTssData(JsonUtils.GetString(json, "data", string.Empty));
                break;
            case "ReLogin":
            {
                // Falls back to the localized default text when the server sends no message. OK
                // raises `Logout` through `OnReloginConfirm`.
                string text = JsonUtils.GetString(json, "message", string.Empty);
                if (string.IsNullOrEmpty(text))
                {
                    text = Language.GetText("Common.ReLogin", true);
                }
                TipsPanel.Param param = new TipsPanel.Param(text);
                param.tipsType = TipsPanel.TipsPanelType.Relogin;
                param.onOkClick = new Action(OnReloginConfirm);
                TipsPanel.Show(param);
                break;
            }
            case "family":
                CSharpSingleton<UnionManager>.Instance.WebSocketMessage(json);
                break;
            case "fyDinner":
                CSharpSingleton<UnionManager>.Instance.UnionFoodOnMessage(json);
                break;
            case "slingshot":
            {
                // `steal` forwards a friend's shot. `receive` toasts the prop id, stores the prop,
                // bumps red-point counter 2 and refreshes the slingshot entry using the updated
                // red-point state. `canshot` refreshes the windbell. Other types are ignored.
                string type = JsonUtils.GetString(json, "type", string.Empty);
                if (type == "steal")
                {
                    AngryBirdContext.Instance.OnFriendShot(json);
                }
                else if (type == "receive")
                {
                    int propId = JsonUtils.GetInt(json, "id", 0);
                    TopTip.Show(string.Format(Language.GetText("Angrybird.ReceiveSendProp.Toptip", true), propId), 2f, null);
                    AngryBirdContext.Instance.OnReceiveProp(json);
                    AngryBirdContext.Instance.data.redPointMarkDic[2]++;
                    EventCenter.Invoke("RefreshAngryBirdMsgRedPoint", null);
                    MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("slingshot", AngryBirdContext.Instance.data.IsRedPointEntry(), false, false);
                }
                else if (type == "canshot")
                {
                    AngryBirdContext.Instance.OnWindbellRefresh();
                }
                break;
            }
            case "BeenWanted":
                CoroutineProxy.Start(UIInform.Show(new InformDataBeWanted(json)));
                EventCenter.Invoke("OnlineLoss", null);
                break;
            case "Umbrella":
                OnProtectPropMsg(json);
                break;
            case "Police":
                OnPolicePropMsg(json);
                break;
            case "Mercy":
                OnMercyPropMsg(json);
                break;
            case "nobleMoney":
                VIPMgr.AutoClaim(json);
                break;
            case "picChange":
                PuzzleTrade(json);
                break;
            case "slingshotChange":
                AngryBirdTrade(json);
                break;
            case "funcUnLock":
                OnFriendUnlockFunction(json);
                break;
            case "bankrupt":
                BrokeProtect.Init(json);
                break;
            case "wheelCard":
            {
                RewardData reward = new RewardData(JsonUtils.GetJson(JsonUtils.GetJson(json, "data"), "reward"));
                reward.ShowReward(new RewardData.ShowRewardHandler(OnWheelCardReward));
                break;
            }
            case "CarnivalPiece":
            {
                RewardData reward = new RewardData(JsonUtils.GetJson(JsonUtils.GetJson(json, "data"), "reward"));
                reward.ShowReward(new RewardData.ShowRewardHandler(OnCarnivalPieceReward));
                break;
            }
            case "boom":
                OnCarnivalBombMsg(json);
                break;
            case "callback":
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("friendBack", 1);
                break;
            case "frdHelp":
                OnFrdHelpMsg(json);
                break;
            case "online":
            {
                int uid = JsonUtils.GetInt(json, "uid", 0);
                // Only the exact type `login` counts as online. Any other value, including a
                // missing type, marks the friend offline in both managers.
                bool isLogin = JsonUtils.GetString(json, "type", string.Empty).Equals("login");
                MonoSingleton<FriendMgr>.Instance.SetOnlineStatus(uid, isLogin);
                MonoSingleton<FriendsEnterMgr>.Instance.FriendStatusChange(uid, isLogin);
                break;
            }
            case "spine":
                MonoSingleton<FriendsEnterMgr>.Instance.OnSpineMsg(json);
                break;
        }
    }

    /// <summary>
    /// The integer `type` is cast to `TradeType` without a range check. `TradeRecv` adds one to
    /// piece expId, and `TradeCancel` adds one back to piece id. Both are 1-based, hence the index
    /// id-1. The inform popup is shown for every message, including types no case matches, with the
    /// friend name looked up by `fuid`.
    /// </summary>
    private void PuzzleTrade(JsonData json)
    {
        TradeType tradeType = (TradeType)JsonUtils.GetInt(json, "type", 0);
        int id = JsonUtils.GetInt(json, "id", 0);
        int expId = JsonUtils.GetInt(json, "expId", 0);
        switch (tradeType)
        {
            case TradeType.TradeSend:
                UIPuzzle.Data.MarkRedPoint(PuzzleData.RedPointType.tradePiece, true);
                break;
            case TradeType.TradeRecv:
                if (UIPuzzle.Data != null && UIPuzzle.Data.totalPuzzleList.Count >= expId)
                {
                    UIPuzzle.Data.friendPuzzleChange(expId, 1);
                    UIPuzzle.Data.PuzzleChange(expId, UIPuzzle.Data.totalPuzzleList[expId - 1] + 1);
                }
                UIPuzzle.Data.MarkRedPoint(PuzzleData.RedPointType.tradePiece, true);
                break;
            case TradeType.TradeCancel:
                if (UIPuzzle.Data != null && UIPuzzle.Data.totalPuzzleList.Count >= id)
                {
                    UIPuzzle.Data.PuzzleChange(id, UIPuzzle.Data.totalPuzzleList[id - 1] + 1);
                }
                break;
        }
        string friendName = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(JsonUtils.GetInt(json, "fuid", 0)).name;
        CoroutineProxy.Start(UIInform.Show(new InformDataPuzzleTrade(tradeType, id, expId, friendName)));
    }

    /// <summary>
    /// Mirrors `PuzzleTrade` for slingshot props. A sent trade bumps red-point counter 4. A
    /// received trade adds one to prop expId, and a cancel returns one of prop id. Both are 1-based
    /// indexes into `selfProps`. The red-point refresh reads `IsRedPointEntry` after the counters
    /// change, so it reflects this message.
    /// </summary>
    private void AngryBirdTrade(JsonData json)
    {
        TradeType tradeType = (TradeType)JsonUtils.GetInt(json, "type", 0);
        int id = JsonUtils.GetInt(json, "id", 0);
        int expId = JsonUtils.GetInt(json, "expId", 0);
        switch (tradeType)
        {
            case TradeType.TradeSend:
                AngryBirdContext.Instance.data.redPointMarkDic[4]++;
                MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("slingshot", AngryBirdContext.Instance.data.IsRedPointEntry(), false, false);
                EventCenter.Invoke("RefreshAngryBirdMsgRedPoint", null);
                break;
            case TradeType.TradeRecv:
                AngryBirdContext.Instance.data.selfProps[expId - 1]++;
                EventCenter.Invoke("AngryBirdUpdateProp", null);
                MonoSingleton<ActivityCenterMgr>.Instance.RefreshActData("slingshot", AngryBirdContext.Instance.data.IsRedPointEntry(), false, false);
                EventCenter.Invoke("RefreshAngryBirdMsgRedPoint", null);
                break;
            case TradeType.TradeCancel:
                AngryBirdContext.Instance.data.selfProps[id - 1]++;
                EventCenter.Invoke("AngryBirdUpdateProp", null);
                break;
        }
        string friendName = MonoSingleton<FriendMgr>.Instance.GetFriendByUid(JsonUtils.GetInt(json, "fuid", 0)).name;
        CoroutineProxy.Start(UIInform.Show(new InformDataAngryBirdPropTrade(tradeType, id, expId, friendName)));
    }

    private void OnRecvTssData(string base64Data)
    {
        byte[] data = Convert.FromBase64String(base64Data);
    }

    /// <summary>
    /// Every 15 seconds, sends an `hb` message carrying the UTC time when the socket is open.
    /// Otherwise it drops any stale socket, waits 5 seconds and reconnects. While the server stays
    /// unreachable, this gives one attempt about every 20 seconds: 5 seconds of retry delay plus
    /// the next 15-second interval. The two `WaitForSeconds` objects are created once and reused on
    /// every pass.
    /// </summary>
    public IEnumerator Heartbeat()
    {
        UnityEngine.WaitForSeconds interval = new UnityEngine.WaitForSeconds(15f);
        UnityEngine.WaitForSeconds retryDelay = new UnityEngine.WaitForSeconds(5f);
        while (true)
        {
            yield return interval;
            if (mSocket != null && mSocket.IsOpen)
            {
                string msg = string.Format("{{\"msgType\":\"hb\", \"time\":{0}}}", Utils.ConvertUTCDateTimeInt(DateTime.UtcNow));
                socket.Send(msg);
                if (Debug.enabled)
                {
                    Debug.Log("hearbeat sended:" + msg);
                }
            }
            else
            {
                Disconnect();
                yield return retryDelay;
                Connect(null);
            }
        }
    }

    /// <summary>
    /// Only queues the packet. Nothing is sent until `StartBinaryMsgSenderWorker` is running and
    /// the socket is open.
    /// </summary>
    public void SendBinaryMsg(byte[] packet)
    {
        BinMsgQueue.Enqueue(packet);
    }

    /// <summary>
    /// Sends at most one packet per frame, wrapped as base64 in an `infoUpdate` JSON message. While
    /// the queue is empty or the socket is missing or closed, it just waits a frame. A send
    /// exception is logged and ends the coroutine, so packets queued afterwards wait until it is
    /// started again.
    /// </summary>
    public IEnumerator StartBinaryMsgSenderWorker()
    {
        while (true)
        {
            if (BinMsgQueue.Count <= 0 || mSocket == null || !mSocket.IsOpen)
            {
                yield return null;
                continue;
            }
            byte[] packet = BinMsgQueue.Dequeue();
            string msg = string.Format("{{\"msgType\":\"infoUpdate\", \"data\":\"{0}\"}}", Convert.ToBase64String(packet));
            bool failed = false;
            try
            {
                mSocket.Send(msg);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("[StartBinaryMsgSenderWorker]socket send exception:" + e);
                failed = true;
            }
            if (failed)
            {
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Vibrates and then writes `defend` and `defendType` back into `json` before it is handed to
    /// events and the inform popup, so those consumers can read them. When the attacked planet is
    /// the one currently loaded, its buildings and the star count are reparsed and `SelfBeAttacked`
    /// fires. Otherwise only the shield value is updated.
    /// </summary>
    public static void OnSelfBeAttacked(JsonData json)
    {
        UnityEngine.Handheld.Vibrate();
        string result = JsonUtils.GetString(json, "result", string.Empty);
        bool defend = JsonUtils.GetString(json, "result", string.Empty) == "defense";
        int id = JsonUtils.GetInt(json, "id", 0);
        json["defend"] = defend;
        json["defendType"] = JsonUtils.GetInt(json, "dfType", 0);
        JsonData planet = JsonUtils.GetJson(json, "planet");
        if (planet != null)
        {
            int curPlanet = JsonUtils.GetInt(planet, "cur_planet", 0);
            if (curPlanet == Global.islandData.islandId)
            {
                Global.islandData.ParseBuildings(planet, false);
                Global.userData.stars = JsonUtils.GetInt(planet, "star", Global.userData.stars);
                EventCenter.Invoke("SelfBeAttacked", json);
            }
            else
            {
                Global.islandData.shield = JsonUtils.GetInt(json, "shield", Global.islandData.shield);
            }
        }
        // The popup is delayed 0.5 s when a shield blocked the attack or shields were removed, and
        // shown at once otherwise.
        float delay = 0f;
        if (defend)
        {
            EventCenter.Invoke("ShieldAttacked", null);
            delay = 0.5f;
        }
        HandleType handleType = HandleType.Attack;
        // Maps the result to the popup type. `defense` with dfType 3 becomes MiniShield, and any
        // other dfType becomes Shield. `damage` keeps Attack, `destroy` becomes Destroy and
        // `decShield` becomes Manta. An unknown result stays Attack. Every case except `decShield`
        // also fires `MiniShieldBeAttacked` with the id, `defense` only for dfType 3.
        switch (result)
        {
            case "defense":
                if (JsonUtils.GetInt(json, "dfType", 0) == 3)
                {
                    handleType = HandleType.MiniShield;
                    EventCenter.Invoke("MiniShieldBeAttacked", id);
                }
                else
                {
                    handleType = HandleType.Shield;
                }
                break;
            case "damage":
                handleType = HandleType.Attack;
                EventCenter.Invoke("MiniShieldBeAttacked", id);
                break;
            case "destroy":
                handleType = HandleType.Destroy;
                EventCenter.Invoke("MiniShieldBeAttacked", id);
                break;
            case "decShield":
                handleType = HandleType.Manta;
                break;
        }
        // Each pet in the array updates its MP and time. Pets 3 and 5 also count toward their
        // daily skill missions.
        foreach (JsonData pet in JsonUtils.GetArray(json, "pet"))
        {
            int petId = JsonUtils.GetInt(pet, "id", 0);
            if (petId == 3)
            {
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("turtleSkill", 1);
            }
            if (petId == 5)
            {
                MonoSingleton<MissionMgr>.Instance.RecordDailyMission("seaStarSkill", 1);
            }
            PetMgr.Instance.GetData(petId).UpdateMpAndTime(pet);
        }
        CoroutineProxy.Start(PetMgr.Instance.RepairSelfIsland(JsonUtils.GetJson(json, "repair")));
        // Fires `ShieldAttacked` once per removed shield. For example, decShield 2 gives two
        // events, on top of the one already fired when `defend` is true.
        int decShield = JsonUtils.GetInt(json, "decShield", 0);
        if (decShield > 0)
        {
            delay = 0.5f;
            for (int i = 0; i < decShield; i++)
            {
                EventCenter.Invoke("ShieldAttacked", null);
            }
        }
        CoroutineProxy.Start(AttackedTips(new InformDataBeAttacked(handleType, json), delay));
        // Reports the `beAttack` event to the server only when the friends-enter manager asks for
        // it.
        if (MonoSingleton<FriendsEnterMgr>.Instance.NeedReport("beAttack"))
        {
            UnityEngine.WWWForm form = new UnityEngine.WWWForm();
            form.AddField("spineType", "beAttack");
            HTTP.Submit("userfriend/wheel", form, false);
        }
    }

    /// <summary>
    /// Waits the given delay, which is 0 or 0.5 s from `OnSelfBeAttacked`, before showing the popup
    /// in a separate coroutine.
    /// </summary>
    private static IEnumerator AttackedTips(InformDataBeAttacked data, float delay)
    {
        yield return new UnityEngine.WaitForSeconds(delay);
        CoroutineProxy.Start(UIInform.Show(data));
    }

    /// <summary>
    /// `beProtect`: this player is protected until `expire`, and friend `uid` is marked as
    /// protecting them. `invalid` ends a protection from either side and resets the friend to
    /// Normal. `sos` resets the friend and raises `FriendAskProtect`.
    /// </summary>
    private void OnProtectPropMsg(JsonData json)
    {
        string type = JsonUtils.GetString(json, "type", string.Empty);
        int expire = JsonUtils.GetInt(json, "expire", 0);
        int uid = JsonUtils.GetInt(json, "uid", 0);
        FunPropData_Protect protectData = (FunPropData_Protect)MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Protect);
        switch (type)
        {
            case "beProtect":
                protectData.RefreshTypeForStatus(FunPropData_Protect.StatusType.BeProtected, expire);
                MonoSingleton<FunPropMgr>.Instance.RefreshFriendProtectStatus(uid, FriendProtectPropStatus.ProtectingMe, expire);
                break;
            case "invalid":
            {
                string subType = JsonUtils.GetString(json, "subType", string.Empty);
                switch (subType)
                {
                    case "protect":
                        MonoSingleton<FunPropMgr>.Instance.RefreshFriendProtectStatus(uid, FriendProtectPropStatus.Normal, -1);
                        // After protecting a friend ends, a positive `expire` keeps the item in
                        // the protecting-friend state for that time. Zero or missing sets it to
                        // not in use.
                        if (expire > 0)
                        {
                            protectData.RefreshTypeForStatus(FunPropData_Protect.StatusType.ProtectingFriend, expire);
                        }
                        else
                        {
                            protectData.RefreshTypeForStatus(FunPropData_Protect.StatusType.NotInUse, 0);
                        }
                        break;
                    case "beProtect":
                        protectData.RefreshTypeForStatus(FunPropData_Protect.StatusType.NotInUse, 0);
                        MonoSingleton<FunPropMgr>.Instance.RefreshFriendProtectStatus(uid, FriendProtectPropStatus.Normal, -1);
                        break;
                }
                break;
            }
            case "sos":
                MonoSingleton<FunPropMgr>.Instance.RefreshFriendProtectStatus(uid, FriendProtectPropStatus.Normal, -1);
                EventCenter.Invoke("FriendAskProtect", uid);
                break;
        }
    }

    /// <summary>
    /// Buildings must be reparsed from `planet` before `UpdateBuildings` runs, because that
    /// coroutine redraws the island from the parsed data.
    /// </summary>
    private void OnFrdHelpMsg(JsonData json)
    {
        CoroutineProxy.Start(UIInform.Show(new InformDataFriendHelp(json)));
        MonoSingleton<FriendHelpMgr>.Instance.RefreshGift(json);
        Global.selfIsland.data.ParseBuildings(JsonUtils.GetJson(json, "planet"), false);
        CoroutineProxy.Start(Global.selfIsland.UpdateBuildings());
    }

    /// <summary>
    /// Refreshes the police prop state from the message and then shows its popup.
    /// </summary>
    private void OnPolicePropMsg(JsonData json)
    {
        (MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Police) as FunPropData_Police).RefreshData(json);
        CoroutineProxy.Start(UIInform.Show(new InformDataPolice(json)));
    }

    /// <summary>
    /// Refreshes the mercy prop state from the message and then shows its popup.
    /// </summary>
    private void OnMercyPropMsg(JsonData json)
    {
        (MonoSingleton<FunPropMgr>.Instance.GetFunPropData(FunPropType.Mercy) as FunPropData_Mercy).RefreshData(json);
        CoroutineProxy.Start(UIInform.Show(new InformDataMercy(json)));
    }

    private void OnFriendUnlockFunction(JsonData json)
    {
        // Passes the friend's `bit2` value to `SetFunctionUnlockBit`. A missing value gives 0.
        int uid = JsonUtils.GetInt(json, "uid", 0);
        MonoSingleton<FriendMgr>.Instance.GetFriendByUid(uid).SetFunctionUnlockBit(JsonUtils.GetInt(json, "bit2", 0));
    }

    private void OnCarnivalBombMsg(JsonData json)
    {
        // A missing subType defaults to 0. With 0, one of this player's buildings was bombed, so
        // the bomb coroutine starts with building id and expiry, and the popup shows. With 1, the
        // broadcast updates bomb status, and the popup appears only when the `uid` is this
        // player's. Other values are ignored.
        switch (JsonUtils.GetInt(json, "subType", 0))
        {
            case 0:
                CoroutineProxy.Start(MonoSingleton<CarnivalMgr>.Instance.OnBeBombUp(JsonUtils.GetInt(json, "buildingId", 0), JsonUtils.GetInt(json, "expire", 0)));
                CoroutineProxy.Start(UIInform.Show(new InformDataCarnivalBomb(json)));
                break;
            case 1:
                MonoSingleton<CarnivalMgr>.Instance.RefreshBombStatusByBroadcast(json);
                if (JsonUtils.GetInt(json, "uid", 0) == Global.userData.uid)
                {
                    CoroutineProxy.Start(UIInform.Show(new InformDataCarnivalBomb(json)));
                }
                break;
        }
    }

    private static void OnReloginConfirm()
    {
        EventCenter.Invoke("Logout", null);
    }

    /// <summary>
    /// Puzzle pieces are first added to the puzzle data and then pushed with two callbacks: one
    /// marks the get-piece red point when the icon lands, and one shares the piece. Every other
    /// reward is pushed with no callbacks. Both fly to the activity switch.
    /// </summary>
    private static void OnWheelCardReward(int index, RewardDetailData rewardDetail)
    {
        if (rewardDetail.propertyKey == "piece")
        {
            UIPuzzle.Data.ParsePiece(rewardDetail);
            MonoSingleton<RewardMgr>.Instance.ShowPushReward(new PushRewardInfo(rewardDetail, PushRewardInfo.IconFlyDestination.ActivitySwitch, new Action(OnPieceIconFlyEnd), new Action(UIPuzzle.ShareGetPiece)));
            return;
        }
        MonoSingleton<RewardMgr>.Instance.ShowPushReward(new PushRewardInfo(rewardDetail, PushRewardInfo.IconFlyDestination.ActivitySwitch, null, null));
    }

    private static void OnCarnivalPieceReward(int index, RewardDetailData rewardDetail)
    {
        // Carnival piece rewards fly to the activity panel entry, with no callbacks.
        MonoSingleton<RewardMgr>.Instance.ShowPushReward(new PushRewardInfo(rewardDetail, PushRewardInfo.IconFlyDestination.ActivityPanelEntry, null, null));
    }

    /// <summary>
    /// Runs when a puzzle piece's reward icon finishes flying.
    /// </summary>
    private static void OnPieceIconFlyEnd()
    {
        UIPuzzle.Data.MarkRedPoint(PuzzleData.RedPointType.getPiece, true);
    }
}
