/*
 * Optional guide for changing the super wheel. After the base guide steps, it waits for the super
 * wheel button to register and shows a finger on it outside the mask. That call is not yielded, so
 * MainGuide ends as soon as it returns. Its IsPause override makes the inherited Update exit the
 * guide whenever the camera leaves Play status or game content is disabled.
 */
#pragma warning disable 414

using System.Collections;
using System.Collections.Generic;
using XLua;

/// <summary>
/// SuperWheelChangeGuide
/// </summary>
public class SuperWheelChangeGuide : OptionalGuideBase
{

    // 构造函数
    private static __Gen_Hotfix_Delegate2 _c__Hitfix0_ctor = null;
    
    // MainGuide
    private static __Gen_Hotfix_Delegate39 __Hitfix0_MainGuide = null;
    
    // IsPause
    private static __Gen_Hotfix_Delegate20 __Hitfix0_IsPause = null;
    
    /// <summary>
    /// 构造函数
    /// </summary>
    public SuperWheelChangeGuide() : base(GuideID.ChangeSuperWheel)
    {
        if (_c__Hitfix0_ctor != null)
        {
             _c__Hitfix0_ctor(this);
        } 
    }

    /// <summary>
    /// MainGuide
    /// </summary>
    protected override IEnumerator MainGuide()
    {
        if (__Hitfix0_MainGuide != null)
        {
            return __Hitfix0_MainGuide(this) as IEnumerator;
        }
        return _MainGuide();
    }

    private IEnumerator _MainGuide()
    {
        yield return base.MainGuide();
        yield return WaitForFingerTargetRegister(GuideTargetID.SuperWheelBtn);
        ShowFingerOutMaskSyn(GuideTargetID.SuperWheelBtn, string.Empty);
    }

    /// <summary>
    /// IsPause
    /// </summary>
    protected override bool IsPause()
    {
        if (__Hitfix0_IsPause != null)
        {
            return __Hitfix0_IsPause(this);
        }
        // Example: with the camera in Play and ContentEnabled true, this returns false and the
        // guide keeps running; if either condition fails, it returns true and Update exits an
        // uncompleted guide.
        return (Global.Camera.Status != CameraStatus.Play) || (!(bool)GameStateMgr.Instance.ContentEnabled);
    }
}
