/*
 * Holds guide step configuration and the runtime records built from it. GuideConfigItem is filled
 * from one JSON row by ParseData. ParseData turns numeric ids into target and dialog config
 * objects through the GuideConfig singleton, so that singleton must already hold its target and
 * dialog tables. GuideStepData is made by static factory methods for forced or optional dialog,
 * finger, swipe and drag steps, which resolve ids the same way. Its IsTrigger methods compare a
 * step with the current target, camera status and window reported by GuideMgr and Global.Camera.
 * GuideStepItem and its subclasses form a hierarchy of step kinds with overridable hooks.
 */
using System;
using UnityEngine;
using LitJson;
using XLua;

public class GuideConfigItem
{
    private int id;
    private GuideID type;
    private GuidePropertyType properType;
    private GuideUIType uiType;
    private string winName;
    private TargetConfigItem targetItem;
    private TargetConfigItem maskTargetItem;
    private CameraStatus camStatus;
    private DialogConfigItem dialogItem;
    /// <summary>
    /// The constructor sets this to true, but ParseData sets it to false when the isMask key is
    /// missing.
    /// </summary>
    private bool needMask;
    private string audioName;
    private bool isLeft;
    private Vector2 startAnchorPos;
    private Vector2 endAnchorPos;
    private string desc;
    /// <summary>
    /// Neither the constructor nor ParseData sets this, so it stays false unless assigned through
    /// FoldoutDetail.
    /// </summary>
    private bool foldoutDetail;
    
    public int Id
    {
        get { return id; }
        set { id = value; }
    }
    
    public GuideID Type
    {
        get { return type; }
        set { type = value; }
    }
    
    public GuidePropertyType ProperType
    {
        get { return properType; }
        set { properType = value; }
    }
    
    public GuideUIType UIType
    {
        get { return uiType; }
        set { uiType = value; }
    }

    public string WinName
    {
        get { return winName; }
        set { winName = value; }
    }
    
    public TargetConfigItem TargetItem
    {
        get { return targetItem; }
        set { targetItem = value; }
    }
    
    public TargetConfigItem MaskTargetItem
    {
        get { return maskTargetItem; }
        set { maskTargetItem = value; }
    }
    
    public CameraStatus CamStatus
    {
        get { return camStatus; }
        set { camStatus = value; }
    }
    
    public DialogConfigItem DialogItem
    {
        get { return dialogItem; }
        set { dialogItem = value; }
    }
    
    public bool NeedMask
    {
        get { return needMask; }
        set { needMask = value; }
    }
    
    public string AudioName
    {
        get { return audioName; }
        set { audioName = value; }
    }
    
    public bool IsLeft
    {
        get { return isLeft; }
        set { isLeft = value; }
    }
    
    public Vector2 StartAnchorPos
    {
        get { return startAnchorPos; }
        set { startAnchorPos = value; }
    }

    public Vector2 EndAnchorPos
    {
        get { return endAnchorPos; }
        set { endAnchorPos = value; }
    }
    
    public string Desc
    {
        get { return desc; }
        set { desc = value; }
    }

    public bool FoldoutDetail
    {
        get { return foldoutDetail; }
        set { foldoutDetail = value; }
    }


    /// <summary>
    /// Sets defaults for a config row that has not been parsed. Desc is left null and FoldoutDetail
    /// false. NeedMask starts as true, so a fresh item masks while a parsed item without isMask
    /// does not.
    /// </summary>
    public GuideConfigItem()
    {
        Id = 0;
        Type = GuideID.None;
        ProperType = GuidePropertyType.None;
        UIType = GuideUIType.None;

        WinName = string.Empty;
        TargetItem = null;
        MaskTargetItem = null;
        CamStatus = CameraStatus.None;
        DialogItem = null;
        NeedMask = true;
        AudioName = string.Empty;
        IsLeft = false;
        StartAnchorPos = Vector2.zero;
        EndAnchorPos = Vector2.zero;
    }

    public void SetGuideID(GuideID guideId)
    {
        this.Type = guideId;
    }

    /// <summary>
    /// A null json returns early and keeps the constructor defaults. Each key is read through
    /// JsonUtils with a fallback, so a missing key gives 0, 0f or an empty string rather than an
    /// exception.
    /// </summary>
    public void ParseData(JsonData json)
    {
        if (json == null)
            return;

        this.Id = JsonUtils.GetInt(json, "id", 0);
        // Casting an int to an enum does no range check, so a number with no matching member is
        // still stored as that value.
        this.Type = (GuideID)JsonUtils.GetInt(json, "type", 0);
        this.ProperType = (GuidePropertyType)JsonUtils.GetInt(json, "properType", 0);
        this.UIType=(GuideUIType)JsonUtils.GetInt(json, "uiType", 0);
        this.WinName = JsonUtils.GetString(json, "winName", string.Empty);

        // A missing targetId falls back to 0 and is passed on as (GuideTargetID)0. What comes back
        // for that id depends on GuideConfig.GetTargetConfigItem.
        var targetId = JsonUtils.GetInt(json, "targetId", 0);
        this.TargetItem = CSharpSingleton<GuideConfig>.Instance.GetTargetConfigItem((GuideTargetID)targetId);

        var maskTargetId = JsonUtils.GetInt(json, "maskTargetId", 0);
        this.MaskTargetItem = CSharpSingleton<GuideConfig>.Instance.GetTargetConfigItem((GuideTargetID)maskTargetId);
        this.CamStatus = (CameraStatus)JsonUtils.GetInt(json, "cameraStatus", 0);

        var dialogId = JsonUtils.GetInt(json, "dialogId", 0);
        // The dialog id is resolved to the shared DialogConfigItem at parse time, so later edits
        // to GuideConfig's table are not seen by this item.
        this.DialogItem = CSharpSingleton<GuideConfig>.Instance.GetDialogConfigItem(dialogId);
        
        // Only the value 1 counts as true. A value of 0 or 2, or a missing key, gives false.
        this.NeedMask = JsonUtils.GetInt(json, "isMask", 0) == 1;
        this.AudioName = JsonUtils.GetString(json, "audioName", string.Empty);
        this.IsLeft = JsonUtils.GetInt(json, "isLeft", 0) == 1;
        // Each vector is built from separate X and Y float keys. For example, startAnchorPosX 120
        // and startAnchorPosY -40 give (120, -40), and a missing half becomes 0.
        this.StartAnchorPos= new Vector2(JsonUtils.GetFloat(json, "startAnchorPosX", 0f), JsonUtils.GetFloat(json, "startAnchorPosY", 0f));
        this.EndAnchorPos = new Vector2(JsonUtils.GetFloat(json, "endAnchorPosX", 0f), JsonUtils.GetFloat(json, "endAnchorPosY", 0f));
    }
    
    public JsonData ConfigToJson()
    {
        JsonData json = new JsonData();
        return json;
    }
}


/// <summary>
/// Holds the camera status, window name and target id that a GuideStepItemData uses as its trigger
/// condition.
/// </summary>
public class GuideTriggerCondition
{
    public CameraStatus CamStatus; //摄像机状态
    public string WinName; //窗口名称
    public GuideTargetID TargetID; //触发id
}

public class GuideStepItemData
{
    public GuidePropertyType ProperTyType;
    public GuideTriggerCondition conditon; //触发条件
    public TargetConfigItem targetItem;
    public DialogConfigItem dialogItem;
    public bool NeedMask;
}


/// <summary>
/// These XLua attributes mark the class so its methods and delegates can be patched from Lua at
/// runtime.
/// </summary>
[Hotfix]
[HotfixDelegate]
public class GuideStepData
{
    public GuidePropertyType ProperTyType;
    public GuideUIType UIType;
    public string WinName;
    public TargetConfigItem TargetItem; //手指要指向目标
    public GuideTargetID MaskTargetID; //要显示遮罩的目标   为none 则全屏遮罩
    public CameraStatus CamStatus; //摄像机状态
    public DialogConfigItem DialogItem; // 对话信息
    public bool NeedMask; // 是否需要遮罩效果
    public string AudioName; // 需播放的音频名称，为空则不播放
    public bool IsLeft = false; // 滑动方向
    public Vector2 StartAnchorPos = new Vector2();
    public Vector2 EndAnchorPos = new Vector2();

#region 强制引导接口
    // 对话
    public static GuideStepData Force_SetDialog(int dialogId, bool isMask = true, GuideTargetID targetId = GuideTargetID.None, CameraStatus cameraStatus = CameraStatus.None, string winname = "")
    {
        var data = new GuideStepData();
        // The dialog id is looked up in GuideConfig. The result is stored as returned, including
        // when no dialog matches the id.
        DialogConfigItem dialogItem = CSharpSingleton<GuideConfig>.Instance.GetDialogConfigItem(dialogId);
        data.DialogItem = dialogItem;
        data.NeedMask = isMask;
        data.CamStatus = cameraStatus;
        // targetId defaults to None. When the lookup gives null, IsTriggerTarget treats the step
        // as having no target and passes at once.
        TargetConfigItem targetItem = CSharpSingleton<GuideConfig>.Instance.GetTargetConfigItem(targetId);
        data.TargetItem = targetItem;
        data.ProperTyType = GuidePropertyType.Force;
        data.WinName = winname;
        return data;
    }
    
    // 箭头
    public static GuideStepData Force_SetFinger(GuideTargetID targetId, GuideTargetID maskTargetId, bool isMask = true, 
        CameraStatus cameraStatus = CameraStatus.None, string audioName = "", int dialogId = 0)
    {
        var data = new GuideStepData();
        // dialogId defaults to 0, so a finger step with no dialog still asks GuideConfig for the
        // entry with id 0.
        DialogConfigItem dialogItem = CSharpSingleton<GuideConfig>.Instance.GetDialogConfigItem(dialogId);
        data.DialogItem = dialogItem;
        // The mask target is stored as a bare id, separate from TargetItem, so the mask can
        // highlight a different object than the finger points at.
        data.MaskTargetID = maskTargetId;
        data.NeedMask = isMask;
        data.CamStatus = cameraStatus;
        TargetConfigItem targetItem = CSharpSingleton<GuideConfig>.Instance.GetTargetConfigItem(targetId);
        data.TargetItem = targetItem;
        data.ProperTyType = GuidePropertyType.Force;
        TargetConfigItem targetItem2 = CSharpSingleton<GuideConfig>.Instance.GetTargetConfigItem(targetId);
        // The window name comes from the target's own config, so IsTriggerWinName waits until the
        // window holding that target is current.
        data.WinName = targetItem2.TargetWin;
        data.AudioName = audioName;
        return data;
    }

    // 滑动
    public static GuideStepData Force_SetSwipe(bool isLeft, bool isMask = false, string audioName = "", int dialogId = 0)
    {
        var data = new GuideStepData();
        DialogConfigItem dialogItem = CSharpSingleton<GuideConfig>.Instance.GetDialogConfigItem(dialogId);
        data.DialogItem = dialogItem;
        // Unlike the dialog and finger steps, swipe steps default to no mask.
        data.NeedMask = isMask;
        // Only a direction is stored. WinName stays null, which IsTriggerWinName compares as an
        // empty string.
        data.IsLeft = isLeft;
        data.ProperTyType = GuidePropertyType.Force;
        data.AudioName = audioName;
        return data;
    }

    // 降落界面滑动
    public static GuideStepData Force_SetDrag(GuideTargetID maskTarget, string audioName, Vector2 startAnchorPos, Vector2 endAnchorPos, int multiple, int dialogId = 0)
    {
        var data = new GuideStepData();
        DialogConfigItem dialogItem = CSharpSingleton<GuideConfig>.Instance.GetDialogConfigItem(dialogId);
        data.DialogItem = dialogItem;
        data.MaskTargetID = maskTarget;
        // Drag steps set the mask to true regardless of the arguments.
        data.NeedMask = true;
        // The start and end anchor positions are the two ends of the drag path.
        data.StartAnchorPos = startAnchorPos;
        data.EndAnchorPos = endAnchorPos;
        data.ProperTyType = GuidePropertyType.Force;
        data.AudioName = audioName;
        return data;
    }
#endregion
    
#region 可选引导接口
    // 对话
    public static GuideStepData Optional_SetDialog(int dialogId, string winname = "")
    {
        var data = new GuideStepData();
        DialogConfigItem dialogItem = CSharpSingleton<GuideConfig>.Instance.GetDialogConfigItem(dialogId);
        data.DialogItem = dialogItem;
        // Optional dialogs never mask, so the player can still act on the screen behind them.
        data.NeedMask = false;
        data.ProperTyType = GuidePropertyType.Optional;
        data.WinName = winname;
        return data;
    }
    
    // 箭头
    public static GuideStepData Optional_SetFinger(GuideTargetID targetId, string audioName = "", int dialogId = 0)
    {
        var data = new GuideStepData();
        DialogConfigItem dialogItem = CSharpSingleton<GuideConfig>.Instance.GetDialogConfigItem(dialogId);
        data.DialogItem = dialogItem;
        TargetConfigItem targetItem = CSharpSingleton<GuideConfig>.Instance.GetTargetConfigItem(targetId);
        data.TargetItem = targetItem;
        // NeedMask is not set here and keeps the field default of false. MaskTargetID keeps its
        // zero default.
        data.ProperTyType = GuidePropertyType.Optional;
        TargetConfigItem targetItem2 = CSharpSingleton<GuideConfig>.Instance.GetTargetConfigItem(targetId);
        // As in Force_SetFinger, the window comes from the target's config.
        data.WinName = targetItem2.TargetWin;
        data.AudioName = audioName;
        return data;
    }
    
    // 滑动
    public static GuideStepData Optional_SetSwipe(bool isLeft, string audioName = "", int dialogId = 0)
    {
        var data = new GuideStepData();
        DialogConfigItem dialogItem = CSharpSingleton<GuideConfig>.Instance.GetDialogConfigItem(dialogId);
        data.DialogItem = dialogItem;
        // With no mask set, an optional swipe only records its direction, audio and dialog.
        data.IsLeft = isLeft;
        data.ProperTyType = GuidePropertyType.Optional;
        data.AudioName = audioName;
        return data;
    }
    
    // 降落界面滑动
    public static GuideStepData Optional_SetDrag(Vector2 startAnchorPos, Vector2 endAnchorPos, string audioName, int multiple, int dialogId = 0)
    {
        var data = new GuideStepData();
        DialogConfigItem dialogItem = CSharpSingleton<GuideConfig>.Instance.GetDialogConfigItem(dialogId);
        data.DialogItem = dialogItem;
        // An optional drag still turns the mask on, as the forced drag does.
        data.NeedMask = true;
        data.StartAnchorPos = startAnchorPos;
        data.EndAnchorPos = endAnchorPos;
        data.ProperTyType = GuidePropertyType.Optional;
        data.AudioName = audioName;
        return data;
    }
#endregion
    
    /// <summary>
    /// Passes when no target is configured. Otherwise it passes only once GuideMgr returns a live
    /// object for TargetItem.TargetID, which lets a step wait until its target exists.
    /// </summary>
    public bool IsTriggerTarget()
    {
        if (this.TargetItem == null)
            return true;

        if (GuideMgr.Instance.GetTarget(this.TargetItem.TargetID) != null)
            return true;

        return false;
    }

    /// <summary>
    /// CameraStatus.None acts as a wildcard. Any other value must equal Global.Camera.Status
    /// exactly.
    /// </summary>
    public bool IsTriggerCameraStatus()
    {
        if (this.CamStatus == CameraStatus.None)
            return true;
        else if (this.CamStatus == Global.Camera.Status)
            return true;

        return false;
    }

    public bool IsTriggerWinName()
    {
        // A null WinName becomes an empty string, so a step with no window matches only when
        // CurrentWinName is also empty. string.Equals is ordinal and case-sensitive, and a null
        // CurrentWinName never matches.
        return (this.WinName ?? string.Empty).Equals(GuideMgr.Instance.CurrentWinName);
    }
    
}

public class GuideDefine
{
    /// <summary>
    /// The delay before a guide runs. The unit is set by the code that reads this value.
    /// </summary>
    public static int WaitGuideTirggerMainTime=5; //延时执行引导
}

#region 引导基类

/// <summary>
/// Base of the step hierarchy. stepId and ConfigItem are public fields set by whoever creates the
/// step. The lifecycle hooks are virtual with empty bodies, so a subclass overrides only the ones
/// it needs.
/// </summary>
public class GuideStepItem
{
    public int stepId;
    public GuideConfigItem ConfigItem;

    /// <summary>
    /// This method is not virtual and returns true without looking at ConfigItem.
    /// </summary>
    public bool IsTrigger()
    {
        return true;
    }

    public virtual void ExitStep()
    {

    }

    public virtual void NextStep()
    {

    }

    public virtual void ShowPanel()
    {

    }

    public virtual void HidePanel()
    {

    }

    public virtual void WaitForFinish()
    {

    }
}

/// <summary>
/// ForceGuideStepItem and OptionalGuideStepItem split steps by guide property. The classes below
/// split them by gesture. None of them overrides a hook.
/// </summary>
public class ForceGuideStepItem : GuideStepItem
{

    public ForceGuideStepItem()
    {

    }
}

public class OptionalGuideStepItem : GuideStepItem
{

    public OptionalGuideStepItem() { }

}

public class FingerGuideStep : GuideStepItem
{
    public FingerGuideStep()
    {

    }
}

public class SwipeGuideStep : GuideStepItem
{
    public SwipeGuideStep()
    {

    }
}

public class DragGuideStep : GuideStepItem
{

    public DragGuideStep() { }
}

public class DialogGuideStep : GuideStepItem
{

    public DialogGuideStep() { }
}

public class LongPressGuideStep : GuideStepItem
{

    public LongPressGuideStep() { }

}

public class SlidingAroundGuideStep : GuideStepItem
{
    public SlidingAroundGuideStep() { }
}


#endregion
