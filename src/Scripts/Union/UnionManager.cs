/*
 * Runs the client side of the family (union) feature. InitUnion rebuilds the helper objects,
 * subscribes to event-center events, loads the login data and asks the server for the default
 * configuration. Most shared state lives in the UnionData singleton, and its UnionId doubles as
 * the "in a union" flag. Joining sets UnionId and enters the union chat room. Quitting or logging
 * out clears chat, rank and red-dot state and sets UnionId back to zero. Server pushes are routed
 * by their type field, and coroutines move the camera around opening and closing the main panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using System.Text;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// Init replaces every helper field with a new instance, so a reference taken from these fields
/// before a logout still points to the old object.
/// </summary>
public class UnionManager : CSharpSingleton<UnionManager>
{
    public UnionLog UnionLog;
    //聊天室侧边栏红点
    public UnionRedController RedController;
    public UnionSystemMessage SystemMessage;
    public UnionUtils UUtils;
    public UnionLookIsland LookIsland;
    public UnionTask Task;
    public UnionHandleController HandleController;
    public UnionBackReward UnionBack;
    /// <summary>
    /// Stays null until Init runs, either from InitUnion or from a logout.
    /// </summary>
    private UnionModel _unionModel;
    public long RecordTime;

    //申请家族方式
    public UnionApproveType ApplyUnionApproveType = UnionApproveType.NeedApprove;
    /// <summary>
    /// Change this only through SetCanReward, so the TaskReward red dot stays in step with the
    /// flag.
    /// </summary>
    private bool _canReward = false;

    public bool LockOasis
    {
        get { return Global.IsInternationalVersion; }
    }

    public bool IsHaveUnion
    {
        // A UnionId of zero means the player has no union; any nonzero id counts as membership.
        get { return CSharpSingleton<UnionData>.Instance.UnionId != 0; }
    }

    public bool ShowHandleTips
    {
        // True for deputies and elders only; the chief is not included here.
        get { return (CSharpSingleton<UnionData>.Instance.IsMemberType(UnionMemberType.Deputy)
            || CSharpSingleton<UnionData>.Instance.IsMemberType(UnionMemberType.Elder)); }
    }

    public bool IsJoinUnion
    {
        // Needs both membership and the "family" feature to be unlocked.
        get { return IsHaveUnion && IsUnLock(); }
    }

    public bool IsUnionPanel
    {
        get { return MonoSingleton<UIManager>.Instance.IsWinShowing(WinID.UnionMainPanel); }
    }

    private int UnionId
    {
        get { return CSharpSingleton<UnionData>.Instance.UnionId; }
        set { CSharpSingleton<UnionData>.Instance.UnionId = value; }
    }

    public bool CanReward
    {
        get { return _canReward; }
    }

    /// <summary>
    /// Stores the flag and mirrors it onto the TaskReward red dot. When isSend is true it also
    /// broadcasts "UnionCanReward" with the new value; passing false updates the flag quietly.
    /// </summary>
    public void SetCanReward(bool isCan, bool isSend = true)
    {
        _canReward = isCan;
        RedController.AddRed(UnionRedType.TaskReward, _canReward);
        if (isSend)
        {
            EventCenter.Invoke("UnionCanReward", _canReward);
        }
    }

    //功能解锁
    public bool IsUnLock()
    {
        return MonoSingleton<FucUnlockMgr>.Instance.IsActOpen("family", false);
    }

    public string WeekOfYear
    {
        get
        {
            // Counts the days of the first week, taking Sunday as day zero. For example, if
            // January 1 is a Wednesday (3), the first week holds 4 days, so January 10 gives
            // ceil((10-4)/7)+1 = 2, which returns "year/2".
            int sWeekOfYear = 7 - Convert.ToInt32(DateTime.Parse(DateTime.Today.Year + "-1-1").DayOfWeek);
            int day = DateTime.Today.DayOfYear;
            var iWeekOfYear = Convert.ToInt32(Math.Ceiling((day - sWeekOfYear) / 7.0)) + 1;

            return string.Format("{0}/{1}", DateTime.Today.Year, iWeekOfYear);
        }
    }
    /// <summary>
    /// 会长信息返回
    /// </summary>
    /// <param name="obj"></param>
    private void UnionMessageCallBack(object obj)
    {
        // The payload is cast to JsonData and parsed as the first load.
        GetUnionMessage((JsonData)obj, true);
    }

    //处理监听
    #region Handler
    private void AddListener()
    {
        // Each subscription here has a matching removal in RemoveListener, which runs on logout.
        EventCenter.AddListener("Logout", OnLogout);
        EventCenter.AddListener("MyFriendNewMsg", OnNewMsg);
        EventCenter.AddListener("UnionQuit", OnQuitUnion);
        EventCenter.AddListener("UnionJoin", OnJoinUnion);

    }

    private void RemoveListener()
    {
        EventCenter.RemoveListener("Logout", OnLogout);
        EventCenter.RemoveListener("MyFriendNewMsg", OnNewMsg);
        EventCenter.RemoveListener("UnionQuit", OnQuitUnion);
        EventCenter.RemoveListener("UnionJoin", OnJoinUnion);
    }

    /// <summary>
    /// Moves the camera to the sky, opens the main panel with the given index, waits one second,
    /// then turns the camera off.
    /// </summary>
    public IEnumerator EnterUnion(int index = 0)
    {
        yield return Global.Camera.Play(CameraStatus.Sky);
        yield return MonoSingleton<UIManager>.Instance.OpenWin(WinID.UnionMainPanel, null, index);
        yield return new WaitForSeconds(1);
        yield return Global.Camera.Play(CameraStatus.DisableCamera);
        yield break;
    }

    public void Exit()
    {
        CoroutineProxy.Start(ExitUnion());
    }

    public void ExitForLookIsland()
    {
        CoroutineProxy.Start(ExitForLookIslandUnion());
    }

    public IEnumerator ExitForLookIslandUnion()
    {
        // The cloud covers the panel while it closes and is hidden afterwards. Unlike ExitUnion,
        // this path does not restore the camera state.
        yield return Global.Camera.Cloud.Show();
        MonoSingleton<UIManager>.Instance.CloseWin(WinID.UnionMainPanel);
        Global.Camera.Cloud.Hide();
        yield break;
    }

    public IEnumerator ExitFormTask()
    {
        yield return Global.Camera.Play(CameraStatus.Sky);
        yield break;
    }

    public IEnumerator ExitUnion()
    {
        // Returns the camera to the sky, closes the panel, then plays the camera's BackStatus to
        // go back to the previous view.
        yield return Global.Camera.Play(CameraStatus.Sky);
        MonoSingleton<UIManager>.Instance.CloseWin(WinID.UnionMainPanel);
        yield return Global.Camera.Play(Global.Camera.BackStatus);
        yield break;
    }

    public void ExitBackkey()
    {
        CoroutineProxy.Start(ExitBackkeyUnion());
    }

    public IEnumerator ExitBackkeyUnion()
    {
        yield return Global.Camera.Play(CameraStatus.Sky);
        yield break;
    }

    private void OnNewMsg(object obj)
    {
        // Ignores any payload that is not a NewMsgInfo.
        if (obj == null || !(obj is NewMsgInfo))
            return;

        // The chat red dot is raised only when the union room matches the current UnionId, the
        // message is a union message and the union chat is not open.
        if (MyChatMgr.Instance.MatchRoomId(CSharpSingleton<UnionData>.Instance.UnionId.ToString(), MyChatMgr.RoomType.Union)
            && ((NewMsgInfo)obj).type == MyChatMgr.RoomType.Union)
        {
            if (!MyChatMgr.Instance.isUnionChating)
            {
                RedController.AddRed(UnionRedType.UnionChat, true);
            }
        }
    }

    private void OnLogout(object obj)
    {
        // The order matters: unsubscribe first, then recreate the helpers, then ResetData.
        // ResetData clears the new RedController and reads UnionId before setting it to zero.
        RemoveListener();

        Init();

        ResetData();
    }
    #endregion

    private void Init()
    {
        Task = new UnionTask();
        UnionLog = new UnionLog();
        UUtils = new UnionUtils();
        LookIsland = new UnionLookIsland();
        SystemMessage = new UnionSystemMessage();
        RedController = new UnionRedController();
        HandleController = new UnionHandleController();
        UnionBack = new UnionBackReward();
        _unionModel = new UnionModel();
    }
    /// <summary>
    /// 获得家族模型
    /// </summary>
    /// <returns></returns>
    public UnionModel GetUnionModel()
    {
        return _unionModel;
    }

    //加入家族活动
    public void SetUnionOpenData(JsonData json)
    {
        // Only a positive startTime marks the union as closed and starts its countdown; otherwise
        // IsUnionOpen is left as it was.
        JsonData family = JsonUtils.GetJson(json, "family");
        if (family == null)
        {
            return;
        }

        int startTime = JsonUtils.GetInt(family, "startTime", 0);
        if (startTime > 0)
        {
            UnionDefine.IsUnionOpen = false;
            UnionDefine.StartTime = new DataCDTime() { RemainTime = startTime };
        }
    }

    public void SetDiamaond(int diamond)
    {
        Global.userData.Diamond.Value = diamond;
    }
    /// <summary>
    /// 家族消息解析
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public List<UnionMemberData> GetUnionMessage(JsonData json, bool isFirst = false)
    {
        return CSharpSingleton<UnionData>.Instance.GetUnionMessage(json, isFirst);
    }

    private void OnJoinUnion(object obj)
    {
        // The payload must be a boxed int, or the cast throws InvalidCastException.
        UnionId = (int)obj;

        JoinUnionChatRoom();
        GameManager.Instance.TrackJoinGroup();
    }
    /// <summary>
    /// 加入聊天室
    /// </summary>
    public void JoinUnionChatRoom()
    {
        // Only a positive id joins a chat room; zero means no union.
        if (UnionId > 0)
        {
           MyChatMgr.Instance.JoinRoom(MyChatMgr.RoomType.Union, UnionId.ToString());
        }
    }

    //初始化
    #region InitUnion
    public void InitUnion(JsonData json)
    {
        // The helpers are created before the listeners are added, so incoming events find valid
        // objects.
        Init();
        AddListener();
        InitUnionData(json);
        CSharpSingleton<UnionConfig>.Instance.Init();
    }
    /// <summary>
    /// 数据初始化
    /// </summary>
    private void InitUnionData(JsonData family)
    {
        // InitLoginUnionData sets UnionId. The default config is requested before the zero check,
        // so it loads even when the player has no union.
        CSharpSingleton<UnionData>.Instance.InitLoginUnionData(family);
        InitUnionDefaultConfig();

        if (UnionId == 0)
        {
            return;
        }

        // Only members who pass IsCanModify request the union message, and the reply is parsed as
        // a first load.
        if (CSharpSingleton<UnionData>.Instance.SelfData.IsCanModify())//族长
        {
            UnionRequest.UnionMessageRequest(CSharpSingleton<UnionData>.Instance.UnionId, UnionMessageCallBack);
        }

    }
    /// <summary>
    /// 家族配置请求
    /// </summary>
    public void InitUnionDefaultConfig()
    {
        UnionRequest.UnionDefaultConfigRequest(UpdateUnionDefaultConfig);
    }
    /// <summary>
    /// 家族配置获取
    /// </summary>
    /// <param name="json"></param>
    private void UpdateUnionDefaultConfig(JsonData json)
    {
        // Missing keys give 0 for most fields. The fire counts and createCostOld instead keep
        // their current UnionDefine values.
        JsonData data  = JsonUtils.GetJson(json, "data");
        UnionDefine.UnionCreateCost = JsonUtils.GetInt(data, "createCost", 0);
        UnionDefine.UnionMaxMemberNum = JsonUtils.GetInt(data, "maxMembers", 0);
        UnionDefine.UnionDeputiseLimit = JsonUtils.GetInt(data, "deputiseLimit", 0);
        int disExpire = JsonUtils.GetInt(data, "disExpire", 0);
        CSharpSingleton<UnionData>.Instance.UnionCreateDisExpireCD = new DataCDTime() { RemainTime = disExpire };
        int defaultJoin = JsonUtils.GetInt(data, "defaultJoin", 0);
        // A defaultJoin of 0 or a missing value falls back to approve type 2.
        UnionDefine.UnionDefaultApprove = (UnionApproveType)(defaultJoin != 0 ? defaultJoin : 2);
        UnionDefine.UnionDefaultNeedStar = JsonUtils.GetInt(data, "defaultNeedStar", 0);
        UnionDefine.DeptyFireNum = JsonUtils.GetInt(data, "deptyFireNum", UnionDefine.DeptyFireNum);
        UnionDefine.ElderFireNum = JsonUtils.GetInt(data, "elderFireNum", UnionDefine.ElderFireNum);
        UnionDefine.UnionCreateNeedDiamond = JsonUtils.GetInt(data, "createCostOld", UnionDefine.UnionCreateNeedDiamond);
        CSharpSingleton<UnionGroupMgr>.Instance.GroupData.ParseBindGroupReward(data);

        // The star config is replaced only when the array is not empty. Each element goes through
        // ToJson and int.Parse, so [3,5] becomes {3,5}, and a non-integer entry throws
        // FormatException.
        JsonData[] jsonStarConfig = JsonUtils.GetArray(data, "starConfig");
        if (jsonStarConfig != null && jsonStarConfig.Length > 0)
        {
            UnionDefine.UnionStarConfig = new int[jsonStarConfig.Length];
            for (int i = 0; i < jsonStarConfig.Length; i++)
            {
                UnionDefine.UnionStarConfig[i] = int.Parse(jsonStarConfig[i].ToJson());
            }
        }
    }
    #endregion
    /// <summary>
    /// 退出家族
    /// </summary>
    /// <param name="obj"></param>
    private void OnQuitUnion(object obj)
    {
        // ResetData runs before the null check, so every quit clears the state. A payload of true
        // also tells the UI manager to quit.
        ResetData();

        if(obj == null)
            return;

        if ((bool)obj)
        {
            //如果是service请求
            UnionUIManager.GetInstance().QuitUnion(null);
        }
    }
    /// <summary>
    /// 重置数据
    /// </summary>
    private void ResetData()
    {
        MyChatMgr.Instance.ClearRoomChatMessage(MyChatMgr.RoomType.Union);
        MyChatMgr.Instance.ClearRoomChatMessage(MyChatMgr.RoomType.Dragon);
        // The rank list is removed while UnionId still holds the old id; moving this line below
        // the reset would pass zero.
        CSharpSingleton<UnionData>.Instance.RankData.RemoveRankList(UnionId);

        UnionId = 0;
        RedController.ResetData();
        CSharpSingleton<UnionData>.Instance.ResetData();
    }

    //消息处理
    #region WebSocket
    public void WebSocketMessage(JsonData json)
    {
        // A missing type becomes an empty string and falls through to PositionMessage.
        string type = JsonUtils.GetString(json, "type", string.Empty);
        if (type.Equals("BegJoin"))
        {
            // The apply red dot is shown only to the chief, deputies and elders.
            if (CSharpSingleton<UnionData>.Instance.IsMemberType(UnionMemberType.Chief)
             || CSharpSingleton<UnionData>.Instance.IsMemberType(UnionMemberType.Deputy)
             || CSharpSingleton<UnionData>.Instance.IsMemberType(UnionMemberType.Elder))
            {
                RedController.AddRed(UnionRedType.ApplyMessage, true);
            }
        }
        else if (type.Equals("JoinEmpty"))
        {
            if (CSharpSingleton<UnionData>.Instance.IsMemberType(UnionMemberType.Chief)
            || CSharpSingleton<UnionData>.Instance.IsMemberType(UnionMemberType.Deputy)
            || CSharpSingleton<UnionData>.Instance.IsMemberType(UnionMemberType.Elder))
            {
                // JoinEmpty clears the apply red dot, again only for those ranks.
                RedController.AddRed(UnionRedType.ApplyMessage, false);
            }
        }
        else if (type.Equals("Dinner"))
        {
            // Sets the red dot directly, leaving _canReward unchanged and sending no broadcast.
            RedController.AddRed(UnionRedType.TaskReward,true);
        }
        else
        {
            SystemMessage.PositionMessage(json);
        }
    }
    //是否能领取每日奖励
    public void UnionFoodOnMessage(JsonData json)
    {
        // The message is ignored while the union is marked closed.
        if (!UnionDefine.IsUnionOpen)
        {
            return;
        }
        SetCanReward(JsonUtils.GetBool(json, "canReward", false), true);
    }
    /// <summary>
    /// 请求获得家族晚餐数据后调用
    /// </summary>
    public void SetDinnerData()
    {
        // Takes the reward state from the task data and broadcasts it.
        SetCanReward(CSharpSingleton<UnionData>.Instance.TaskData.IsCanReward(), true);
    }
    #endregion
}
