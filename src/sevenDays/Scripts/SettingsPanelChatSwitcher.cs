/*
 * Animated on/off switch for chat tips. MyChatMgr.Instance.canShowChatTip maps to a normalized
 * position, 1 for on and 0 for off, and SetNormalizedPosition lerps the handle and the on bar
 * between end points captured in Awake. A click flips the flag and tweens to the new position over
 * 0.2 seconds with DOTween.
 */
using DG.Tweening;
using UnityEngine;

public class SettingsPanelChatSwitcher : MonoBehaviour
{
    [SerializeField]
    private RectTransform handle;
    [SerializeField]
    private RectTransform rectOn;
    [SerializeField]
    private GameObject onText;
    [SerializeField]
    private GameObject offText;

    private Vector2 handleOpenPoint;
    private Vector2 handleColsePoint;
    private Vector2 rectOnOpenSize;
    private Vector2 rectOnCloseSize;

    private Tween tween;
    private float normalizedPosition;

    private void Awake()
    {
        handleOpenPoint = handle.anchoredPosition;
        // The off position mirrors the on position across x, so on at (40, 0) gives off at (-40,
        // 0). The on bar shrinks to width 55 when off.
        handleColsePoint = new Vector2(-handleOpenPoint.x, handleOpenPoint.y);

        rectOnOpenSize = rectOn.sizeDelta;
        rectOnCloseSize = new Vector2(55, rectOnOpenSize.y);
    }

    private void OnEnable()
    {
        SetNormalizedPosition(MyChatMgr.Instance.canShowChatTip ? 1 : 0);
    }

    public void OnBtnClick()
    {
        MyChatMgr.Instance.canShowChatTip = !MyChatMgr.Instance.canShowChatTip;

        // Killing the running tween and starting from the current normalizedPosition lets a quick
        // second click reverse from mid-way instead of jumping.
        if (tween != null)
            tween.Kill();

        float targetNormalized = MyChatMgr.Instance.canShowChatTip ? 1 : 0;
        tween = DOTween.To(SetNormalizedPosition, normalizedPosition
            , targetNormalized, 0.2f);
    }

    private void SetNormalizedPosition(float value)
    {
        // The labels switch at the 0.5 midpoint of a tween; the activeSelf checks skip redundant
        // SetActive calls.
        bool isTrue = value > 0.5f;
        if (isTrue != onText.gameObject.activeSelf)
        {
            onText.gameObject.SetActive(isTrue);
        }

        if (!isTrue != offText.gameObject.activeSelf)
        {
            offText.gameObject.SetActive(!isTrue);
        }

        normalizedPosition = value;
        handle.anchoredPosition = Vector2.Lerp(handleColsePoint, handleOpenPoint, value);
        rectOn.sizeDelta = Vector2.Lerp(rectOnCloseSize, rectOnOpenSize, value);
    }
}
