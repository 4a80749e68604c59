/*
 * Provides a shared dimming overlay with a reference count. Awake registers the singleton, resets
 * the count and hides the mask. Active fades it in or out with a tween. ActiveImmediately snaps it
 * with no fade. Both share one counter, so the mask stays up until every activation has been
 * matched by a deactivation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class BlackMask : MonoBehaviour
{
    /// <summary>
    /// About 0.478 opacity.
    /// </summary>
    public const float Alpha = 122f / 255f;

    /// <summary>
    /// Each true adds one and each false removes one. For example, two Active(true) calls then one
    /// Active(false) leaves 1, and the mask stays visible.
    /// </summary>
    private static int s_activeTimes = 0;
    private bool mVisible = false;  //是否是可见的
    private Image blackImg;
    private static BlackMask s_instance;
    private float _alpha = Alpha;

    private void Awake()
    {
        s_instance = this;
        s_activeTimes = 0;
        
        blackImg = GetComponentInChildren<Image>(true);
        UIUtils.SetAlpha(blackImg, 0);
        gameObject.SetActive(false);
    }

    /** 是否开启图片的显示 */
    private void ActiveBlackImg(bool active)
    {
        blackImg.enabled = active;
    }

    /// <summary>
    /// 立即显示，不淡入效果
    /// </summary>
    public static void ActiveImmediately(bool active)
    {
        if (s_instance == null)
        {
            return;
        }

        if (active)
        {
            s_activeTimes++;
        }
        else
        {
            s_activeTimes--;
            // Surplus deactivations cannot drive the count negative: at 0, Active(false) gives -1,
            // which is reset to 0.
            if (s_activeTimes <= 0)
            {
                s_activeTimes = 0;
            }
        }
        s_instance.SetActive(s_activeTimes > 0);
    }

    /// <summary>
    /// 激活黑色遮罩
    /// </summary>
    /// <param name="active">是否激活</param>
    public static void Active(bool active)
    {
        Active(active, Alpha);
    }

    public static void Active(bool active, float alpha)
    {
        if (s_instance == null)
        {
            return;
        }

        // 如果想激活，则假设能激活的次数加1
        if (active)
        {
            s_activeTimes++;
        }
        else       //否则-1
        {
            s_activeTimes--;
            //如果当前激活次数小于等于0，则代表可以关闭
            if (s_activeTimes <= 0)
            {
                s_activeTimes = 0;
            }
        }
        
        // The alpha is stored even on deactivation, so the most recent caller's value is used by
        // the next fade-in.
        s_instance._alpha = alpha;
        s_instance.visible = s_activeTimes > 0;
    }

    private void OnTweenStart()
    {
        // OnStart fires after the tween delay, so the image is enabled only if the mask is still
        // meant to be visible then.
        if (mVisible)
        {
            ActiveBlackImg(true);
        }
    }

    private void OnTweenComplete()
    {
        if (!mVisible)
        {
            ActiveBlackImg(false);
        }
    }

    private void SetActive(bool active)
    {
        if (mVisible == active)
        {
            return;
        }
        mVisible = active;
        // Stopping any running fade keeps an old tween from overwriting the snapped alpha.
        blackImg.DOKill();
        ActiveBlackImg(active);
        UIUtils.SetAlpha(blackImg, active ? _alpha : 0);
        gameObject.SetActive(active);
    }

    private bool visible
    {
        get { return mVisible; }
        set
        {
            if (mVisible == value)
            {
                return;
            }
            mVisible = value;
            // The object must be active for the fade-out to run. After fading out, only the image
            // is disabled and the GameObject stays active.
            gameObject.SetActive(true);
            // Hiding waits 0.4 s before its 0.3 s fade, while showing starts at once.
            float delay = !mVisible ? 0.4f : 0f;
            blackImg.DOKill();
            blackImg.DOFade(!mVisible ? 0f : _alpha, 0.3f).SetDelay(delay).OnStart(OnTweenStart).OnComplete(OnTweenComplete);
        }
    }
}
