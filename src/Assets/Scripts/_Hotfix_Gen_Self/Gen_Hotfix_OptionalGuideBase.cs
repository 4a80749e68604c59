/*
 * Base for optional guides. The constructor marks the guide Optional, Init clears IsCompleted, and
 * Update exits the guide while IsPause is true and the guide is not completed. Update checks this
 * only once _isLoadUI is set. IsPause returns false here, so the pause condition comes from
 * overrides such as SuperWheelChangeGuide's. ShowSwipe plays audio and asks UIGuide for a swipe
 * hint. Each member runs its static delegate instead of its body when that delegate is set.
 */
#pragma warning disable 414

using System.Collections;
using System.Collections.Generic;
using XLua;

/// <summary>
/// OptionalGuideBase
/// </summary>
public class OptionalGuideBase : GuideBase
{

    // 构造函数
    private static __Gen_Hotfix_Delegate498 _c__Hitfix0_ctor = null;
    
    // Update
    private static __Gen_Hotfix_Delegate2 __Hitfix0_Update = null;
    
    // Init
    private static __Gen_Hotfix_Delegate2 __Hitfix0_Init = null;
    
    // Start
    private static __Gen_Hotfix_Delegate39 __Hitfix0_Start = null;
    
    // IsPause
    private static __Gen_Hotfix_Delegate20 __Hitfix0_IsPause = null;

    // ShowSwipe
    private static __Gen_Hotfix_Delegate122 __Hitfix0_ShowSwipe = null;

    /// <summary>
    /// 构造函数
    /// </summary>
    public OptionalGuideBase(GuideID type) : base(type)
    {
        // _proType is set before the constructor delegate runs, so a replacement body already sees
        // the Optional type.
        _proType = GuidePropertyType.Optional;
        if (_c__Hitfix0_ctor != null)
        {
             _c__Hitfix0_ctor(this, type);
        } 
    }

    /// <summary>
    /// Update
    /// </summary>
    public override void Update()
    {
        if (__Hitfix0_Update != null)
        {
             __Hitfix0_Update(this);
            return;
        }
        // base.Update always runs first, and the pause check is skipped until _isLoadUI becomes
        // true.
        base.Update();
        if (!_isLoadUI)
            return;
        // A completed guide is never exited here, even if IsPause turns true.
        if (IsPause() && !IsCompleted)
        {
            Exit();
        }
    }

    /// <summary>
    /// Init
    /// </summary>
    protected override void Init()
    {
        if (__Hitfix0_Init != null)
        {
             __Hitfix0_Init(this);
            return;
        }
        base.Init();
        // IsCompleted is cleared after the base initialisation, so the pause check in Update
        // applies again.
        IsCompleted = false;
    }

    /// <summary>
    /// Start
    /// </summary>
    protected override IEnumerator Start()
    {
        if (__Hitfix0_Start != null)
        {
            return __Hitfix0_Start(this) as IEnumerator;
        }
        return _Start();
    }

    private IEnumerator _Start()
    {
        yield return base.Start();
    }

    /// <summary>
    /// IsPause
    /// </summary>
    protected virtual bool IsPause()
    {
        if (__Hitfix0_IsPause != null)
        {
            return __Hitfix0_IsPause(this);
        }
        // Because the default never pauses, Update never exits an optional guide unless IsPause is
        // overridden.
        return false;
    }

    // ShowSwipe
    public void ShowSwipe(bool isLeft, string audioName = "")
    {
        if (__Hitfix0_ShowSwipe != null)
        {
             __Hitfix0_ShowSwipe(this, isLeft, audioName);
            return;
        }
        PlayAudio(audioName);
        // The audio plays either way, with an empty name by default, but the swipe is shown only
        // when a UIGuide instance exists.
        if (UIGuide.Instance != null)
        {
            UIGuide.Instance.ShowSwipe(isLeft, 0f);
        }
    }
}
