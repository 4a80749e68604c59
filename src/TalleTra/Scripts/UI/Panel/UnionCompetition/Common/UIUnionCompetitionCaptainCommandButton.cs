/*
 * Drives one captain command button: Awake takes the ButtonWithCd and Button components from the
 * same GameObject and routes ButtonWithCd clicks into OnBtnSelfClick, which raises OnButtonClick
 * only while the cooldown wrapper reports itself enabled. The owning panel then calls either
 * ProcessButtonClick, which broadcasts the stored command through EventCenter and plays the click
 * animation, or PlayClickAnimation alone. The Spine animation object is shown for one play and
 * hidden again by its Complete callback. Selection and clickability are kept as flags and pushed
 * to the selected image and the Button component.
 */
using System;
using pb;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 舰长行动按钮类
/// </summary>
public class UIUnionCompetitionCaptainCommandButton : MonoBehaviour
{
    #region Ser

    /// <summary>
    /// 点击动效
    /// </summary>
    [SerializeField]
    private SkeletonGraphic _clickAnimation;

    /// <summary>
    /// 选中标示
    /// </summary>
    [SerializeField]
    private Image _imageSelected;

    #endregion

    #region Component
    /// <summary>
    /// Found in Awake on this GameObject; if it is absent, Awake fails at the first call made on
    /// it.
    /// </summary>
    private ButtonWithCd _buttonCd;

    #endregion

    #region Data and State
    /// <summary>
    /// 本按钮对应指令
    /// </summary>
    private EnumUnionCompetitionCaptainCommand _captainCommand;

    /// <summary>
    /// 选中指示是否可见
    /// </summary>
    private bool _selectIndicatorVisible = true;

    /// <summary>
    /// 按钮可点击状态
    /// </summary>
    private bool _buttonClickable = true;

    /// <summary>
    /// 按钮
    /// </summary>
    private Button _button;
    #endregion

    #region Delegate

    /// <summary>
    /// 按钮点击
    /// </summary>
    public event Action<UIUnionCompetitionCaptainCommandButton> OnButtonClick;

    #endregion
    /// <summary>
    /// 初始化
    /// </summary>
    private void Awake()
    {
        _buttonCd = GetComponent<ButtonWithCd>();
        _button = GetComponent<Button>();

        _buttonCd.SetEnablerFunc(null, null);
        _buttonCd.OnButtonClickCallback += OnBtnSelfClick;

        // Pushes the default flag (true) to the Button so the component matches the field from the
        // start; _button must already be fetched above.
        SetButtonClickable(_buttonClickable);
        // The animation stays hidden until a click plays it.
        _clickAnimation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Subscribed in PlayClickAnimation; hides the animation once its single non-looping play ends.
    /// </summary>
    private void OnAnimationPlayComplete(Spine.AnimationState state, int trackindex, int loopcount)
    {
        _clickAnimation.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        // Detaches the handler added in Awake so the wrapper no longer calls into this destroyed
        // button.
        _buttonCd.OnButtonClickCallback -= OnBtnSelfClick;
    }

    /// <summary>
    /// 设置行动
    /// </summary>
    /// <param name="captainCommand"></param>
    public void SetCaptainCommand(EnumUnionCompetitionCaptainCommand captainCommand)
    {
        _captainCommand = captainCommand;
    }

    public EnumUnionCompetitionCaptainCommand GetCaptainCommand()
    {
        return _captainCommand;
    }

    /// <summary>
    /// 按钮点击
    /// </summary>
    private void OnBtnSelfClick()
    {
        // A click is forwarded only when ButtonWithCd reports enabled; otherwise it is dropped
        // without feedback.
        if (_buttonCd.IsEnable())
        {
            if (null != OnButtonClick)
            {
                OnButtonClick(this);
            }
        }
    }

    /// <summary>
    /// 点击处理
    /// </summary>
    public void ProcessButtonClick()
    {
        // Sends whatever command SetCaptainCommand stored, or the enum's default value if it was
        // never called.
        EventCenter.Invoke(UnionCompetitionInnerEvents.CaptainCommand, _captainCommand);

        //处理点击动画
        PlayClickAnimation();
    }

    /// <summary>
    /// 播放点击动画
    /// </summary>
    public void PlayClickAnimation()
    {
        _clickAnimation.gameObject.SetActive(true);
        _clickAnimation.ChangeAnimation("animation", false, 1.0f);
        // Removing before adding keeps exactly one Complete handler however many times the
        // animation is replayed.
        _clickAnimation.AnimationState.Complete -= OnAnimationPlayComplete;
        _clickAnimation.AnimationState.Complete += OnAnimationPlayComplete;
    }

    /// <summary>
    /// 设置选中状态
    /// </summary>
    /// <param name="visible"></param>
    public void SetSelected(bool visible)
    {
        _selectIndicatorVisible = visible;
        MapUtil.SetGameObjectActiveStateSafe(_selectIndicatorVisible, _imageSelected);
    }

    /// <summary>
    /// 设置按钮的点击状态
    /// </summary>
    /// <param name="clickable"></param>
    public void SetButtonClickable(bool clickable)
    {
        _buttonClickable = clickable;
        // Only the Button component is toggled, so the button stays visible when it cannot be
        // clicked.
        _button.enabled = _buttonClickable;
    }
}
