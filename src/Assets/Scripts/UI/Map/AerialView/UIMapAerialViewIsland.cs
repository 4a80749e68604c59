/*
 * Makes one island on the aerial map clickable. Awake attaches a button, records the label's
 * starting colour and fills in the name from the island asset. A click plays a sound, runs a short
 * pulse tween and broadcasts IslandClick with the island id. The name label is shown only while
 * two separate flags are both true, one set on image scale changes and one from the open state,
 * and each setter rechecks the pair.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMapAerialViewIsland : MonoBehaviour
{
    [SerializeField]
    Image _imageIcon;

    [SerializeField]
    RectTransform _rtNameLabelRoot;

    [SerializeField]
    Text _textName;

    [SerializeField]
    int _islandId;

    [SerializeField]
    BezierCurve _bezierCurveForPathGen;

    Button _buttonSelf;

    /// <summary>
    /// Starts true while the scale flag starts false, so the label stays hidden until
    /// ToggleTextVisiblityOnImageScaleChanged(true) is called.
    /// </summary>
    bool _textOpenState = true;

    bool _textVisibleOnImageScaleChanged;

    bool _clickAniEnable = true;

    Color _textOriginalColor = Color.white;

    public int IslandId
    {
        get => _islandId;
    }

    public BezierCurve BezierCurveForPathGen
    {
        get => _bezierCurveForPathGen;
    }

    void Awake()
    {
        _buttonSelf = GameObjectUtils.EnsureComponent<Button>(gameObject);
        _buttonSelf.transition = Selectable.Transition.None;
        MapUtil.AddButtonClickListenerSafe(_buttonSelf, OnButtonSelfClick);
        // Recorded before any greying so that SetTextColorfulState(true) can restore it.
        _textOriginalColor = _textName.color;
        if (AssetBundleManager.GetIslandAsset(IslandId) != null)
        {
            _textName.text = AssetBundleManager.GetIslandAsset(IslandId).islandName;
        }
    }

    void OnDestroy()
    {
        MapUtil.RemoveButtonClickListenerSafe(_buttonSelf, OnButtonSelfClick);
        transform.DOKill();
    }

    void OnButtonSelfClick()
    {
        // While SetClickAniEnableState(false) is in effect, the sound, the tween and the event are
        // all skipped.
        if (_clickAniEnable)
        {
            AudioPlayer.Play("UIClick.mp3");
            // Killing running tweens and resetting to scale 1 keeps rapid clicks from stacking.
            // The node grows to 1.03 over 0.1 s, then returns to 1 over 0.1 s.
            transform.DOKill();
            transform.localScale = Vector3.one;
            transform.DOScale(Vector3.one * 1.03f, 0.1f).SetEase(Ease.OutCirc).OnComplete(() =>
            {
                transform.DOScale(Vector3.one, 0.1f).SetEase(Ease.InCirc);
            });
            EventCenter.Invoke(UIMapAerialViewInnerEvent.IslandClick, IslandId);
        }
    }

    public void ToggleTextVisiblityOnImageScaleChanged(bool show)
    {
        _textVisibleOnImageScaleChanged = show;
        CheckTextVisiblity();
    }

    public void SetTextOpenState(bool open)
    {
        _textOpenState = open;
        CheckTextVisiblity();
    }

    public void SetTextColorfulState(bool colorful)
    {
        if (_textName != null)
        {
            // Closed islands show grey text, and open ones get the colour recorded in Awake.
            _textName.color = !colorful ? Color.grey : _textOriginalColor;
        }
    }

    public void SetClickAniEnableState(bool open)
    {
        _clickAniEnable = open;
    }

    void CheckTextVisiblity()
    {
        MapUtil.SetGameObjectActiveStateSafe(_textVisibleOnImageScaleChanged && _textOpenState, _textName);
    }

    public GameObject GetTextObject()
    {
        return _textName == null ? null : _textName.gameObject;
    }

    public void ToggleOpenState(bool open)
    {
        // Unity's bool check on the component skips the grey pass once the object is destroyed,
        // but the text colour is still set.
        if (this)
        {
            Utils.SetGreyStatusRecursively(gameObject, open);
        }
        SetTextColorfulState(open);
    }
}
