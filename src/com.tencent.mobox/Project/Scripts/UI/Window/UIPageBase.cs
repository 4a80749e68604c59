/*
 * A page is a UIWindow carrying optional page data, a bound Lua table, a name and flags for
 * staying on top and being a root page. InitPage brings the page up by calling InitWindow. It also
 * declares Lua-facing hooks and static helpers for registering and dispatching server
 * notifications, plus one handler per union competition notification type, each taking its
 * protobuf message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using System;
using XLua;
using Sirenix.OdinInspector;
using Map.Service;
using pbc = Google.Protobuf.Collections;
using EventType = Map.Service.EventType;
using pb;

[CSharpCallLua]
public class UIPage : UIWindow
{
    [CSharpCallLua]
    protected void CheckWindowRedpoint(PuzzleData.RedPointData checkInfo)
    {
    }

    /// <param name="getRedpoints">按树节点获取红点状态</param>
    [CSharpCallLua]
    protected void GetAllRedpoints(List<PuzzleData.RedPointData> getRedpoints)
    {
    }

    /// <summary>
    /// Optional; PageUid reads through it.
    /// </summary>
    public IPageData PageData { get; set; }

    /// <summary>
    /// Returns PageData's uid, or 0 when no page data is set, so a uid of 0 also stands for no
    /// data.
    /// </summary>
    public uint PageUid
    {
        get
        {
            if (PageData != null)
            {
                return PageData.GetUid();
            }

            return 0;
        }
    }

    /// <summary>
    /// Set through BindLuaTable; protected so subclasses can reach it.
    /// </summary>
    protected LuaTable luaTable;

    /// <summary>
    /// Public fields are serialized by Unity, so these flags can be set per page in the inspector.
    /// </summary>
    public bool IsStayTop;

    public bool IsRoot;

    /// <summary>
    /// Serialized though protected, so it can be assigned in the inspector.
    /// </summary>
    [LabelText("游戏名称")]
    [SerializeField]
    protected Text gameName;
    /// <summary>
    /// Subscribers receive Map.Service's EventType, aliased above so it does not clash with
    /// UnityEngine's EventType.
    /// </summary>
    public event InEvent UIEvent;
    public delegate void InEvent(EventType eventType);

    /// <summary>
    /// Starts empty rather than null; SetPageName replaces it.
    /// </summary>
    protected string pageName = "";

    /// <summary>
    /// Called by UIManager.ShowPage with the RuntimePages transform; the page comes up through
    /// InitWindow.
    /// </summary>
    public void InitPage(Transform parent)
    {
        InitWindow();
    }

    //用于个别页面提前加载数据
    public virtual void ProcessPageData(IPageData pageData)
    {

    }

    public void BindLuaTable(LuaTable t)
    {
        // Replaces any previously bound table.
        luaTable = t;
    }

    public void SetPageName(string name)
    {
        pageName = name;
    }

    #region 屏蔽通用服务消息

    /// <summary>
    /// These static helpers take the page's Type or its Lua table rather than an instance, so they
    /// can be called without a UIPage object.
    /// </summary>
    public static void AutoRegisterUINotify(Type pageType)
    {
    }

    public static void AutoInvokeDecodeNotify(LuaTable pageTable)
    {
    }

    /// <summary>
    /// Variant that takes a channel id and a 16-bit command id alongside the page table.
    /// </summary>
    public static void AutoInvokeDecodeNotifyByID(LuaTable pageTable, uint channelId, ushort cmdId)
    {
    }

    public static void AutoClearRegister(LuaTable pageTable)
    {

    }

    /// <summary>
    /// Pairs a numeric notify type with a Lua callback.
    /// </summary>
    public void BingUnionCompetitionNotify(uint notifyType, LuaFunction cbFunc)
    {
    }

    /// <summary>
    /// Each handler from here on takes the protobuf notify message of the matching name; these are
    /// protected, so subclasses can call them.
    /// </summary>
    protected void OnGetUnionCompetitionConfigInfoNotify(pb.UnionCompetitionConfigInfoNotify notifyData)
    {
    }

    protected void OnGetRoundScheduleNotify(pb.UnionCompetitionRoundScheduleNotify notifyData)
    {
    }

    protected void OnGetTeamChangeNotify(pb.UnionCompetitionTeamChangeNotify notifyData)
    {
    }

    protected void OnGetJoinTeamCenterResultNotify(pb.UnionCompetitionJoinTeamCenterResultNotify notifyData)
    {
    }

    protected void OnGetQuitTeamCenterResultNotify(pb.UnionCompetitionQuitTeamCenterResultNotify notifyData)
    {
    }

    protected void OnGetInviteMemberNotify(pb.UnionCompetitionInviteMemberNotify notifyData)
    {
    }

    protected void OnGetInviteResultNotify(pb.UnionCompetitionInviteResultNotify notifyData)
    {
    }

    protected void OnGetMemberStatusNotify(pb.UnionCompetitionMemberStatusNotify notifyData)
    {
    }

    protected void OnGetOperateMemberResultNotify(pb.UnionCompetitionOperateMemberResultNotify notifyData)
    {
    }

    protected void OnGetKickedOutNotify(pb.UnionCompetitionKickedOutNotify notifyData)
    {
    }

    protected void OnGetRejectInviteResultNotify(pb.UnionCompetitionRejectInviteResultNotify notifyData)
    {
    }

    protected void OnGetFullLoginNotify(pb.UnionCompetitionFullLoginNotify notifyData)
    {
    }

    protected void OnGetRemoveMemberNotify(pb.UnionCompetitionRemoveMemberNotify notifyData)
    {
    }

    protected void OnGetMapChangeNotify(pb.UnionCompetitionMapChangeNotify notifyData)
    {
    }

    protected void OnGetPointsAddNotify(pb.UnionCompetitionPointsAddNotify notifyData)
    {
    }

    protected void OnGetPropsUseActionNotify(pb.UnionCompetitionPropsUseActionNotify notifyData)
    {
    }

    protected void OnGetPropsEffectActionNotify(pb.UnionCompetitionPropsEffectActionNotify notifyData)
    {
    }

    protected void OnGetPropsOperationNotify(pb.UnionCompetitionPropsOperationNotify notifyData)
    {
    }

    protected void OnGetBucklerDelayActionNotify(pb.UnionCompetitionBucklerDelayActionNotify notifyData)
    {
    }

    protected void OnGetBucklerEffectActionNotify(pb.UnionCompetitionBucklerEffectActionNotify notifyData)
    {
    }

    protected void OnGetImmediateActionNotify(pb.UnionCompetitionImmediateActionNotify notifyData)
    {
    }

    protected void OnGetRandomEventActionNotify(pb.UnionCompetitionRandomEventActionNotify notifyData)
    {
    }

    protected void OnGetRandomEventTriggerNotify(pb.UnionCompetitionRandomEventTriggerNotify notifyData)
    {
    }

    protected void OnGetSettlementNotify(pb.UnionCompetitionSettlementNotify notifyData)
    {
    }

    protected void OnGetFinishRoundTaskNotify(pb.UnionCompetitionFinishRoundTaskNotify notifyData)
    {
    }

    protected void OnGetFSyncActionNotify(pb.UnionCompetitionFSyncActionNotify notifyData)
    {
    }

    /// <summary>
    /// Unlike the handlers above, this one and OnGetTimerEventNotify have no access modifier, so
    /// they are private to UIPage.
    /// </summary>
    void OnGetCaptainCommandNotify(pb.UnionCompetitionCaptainCommandNotify notifyData)
    {
    }

    void OnGetTimerEventNotify(pb.UnionCompetitionTimerEventNotify notifyData)
    {
    }

    #endregion
}
