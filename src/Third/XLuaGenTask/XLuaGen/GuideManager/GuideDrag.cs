/*
 * Animates a hand hint that fades in, presses, draws a trailing line and slides from a start to an
 * end anchored position, then repeats. Show replays the same swipe with a 3 s pause.
 * ShowSlidingAround negates the end position on every round when isLeft is set. Each loop restarts
 * itself from a tween completion callback, so it runs until Hide kills the tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GuideDrag : MonoBehaviour
{
    public RectTransform container;
    public RectTransform fingerDown;
    public Image hand;
    public Image line;

    private void Awake()
    {
        container.gameObject.SetActive(false);
        fingerDown.gameObject.SetActive(false);
    }

    /// <summary>
    /// delay only postpones the first fade-in. Positions, rotation and sizes are applied at once.
    /// </summary>
    public void Show(Vector2 startAnchorPos, Vector2 endAnchorPos, float delay = 0)
    {
        container.gameObject.SetActive(true);
        container.anchoredPosition = startAnchorPos;
        fingerDown.anchoredPosition = startAnchorPos;
        Vector2 dir = endAnchorPos - startAnchorPos;
        Vector2 lineStartSize = new Vector2(12f, line.rectTransform.sizeDelta.y);
        // The line grows to 60% of the swipe length. A 200-unit swipe stretches it from 12 to 120
        // units wide.
        Vector2 lineEndSize = new Vector2(dir.magnitude * 0.6f, line.rectTransform.sizeDelta.y);
        // The line is turned to point from end back to start (57.29578 converts radians to
        // degrees). A swipe straight to the right, dir (100, 0), gives a half turn.
        line.rectTransform.localEulerAngles = Vector3.forward * Mathf.Atan2(-dir.y, -dir.x) * 57.29578f;
        line.rectTransform.sizeDelta = lineStartSize;
        UIUtils.SetAlpha(hand, 0f);
        UIUtils.SetAlpha(line, 0f);
        // The hand shrinks from 1.6 to 0.8 while it fades in over 0.4 s.
        hand.rectTransform.localScale = Vector3.one * 1.6f;

        hand.DOFade(1f, 0.4f).SetDelay(delay);
        hand.rectTransform.DOScale(0.8f, 0.4f).SetDelay(delay)
            .OnStart(() => fingerDown.gameObject.SetActive(true))
            .OnComplete(delegate
            {
                // Timing after the press: the line fades in at 0.1–0.3 s and grows at 0.5–0.8 s.
                // It then shrinks at 1.0–1.3 s and fades out at 1.1–1.3 s. The container slides at
                // 0.5–1.1 s, and the hand fades out at 1.1–1.4 s.
                line.DOFade(1f, 0.2f).SetDelay(0.1f);
                line.rectTransform.DOSizeDelta(lineEndSize, 0.3f).SetDelay(0.5f)
                    .OnComplete(delegate
                    {
                        line.rectTransform.DOSizeDelta(lineStartSize, 0.3f).SetDelay(0.2f);
                        line.DOFade(0f, 0.2f).SetDelay(0.3f);
                    });
                container.DOAnchorPos(endAnchorPos, 0.6f).SetDelay(0.5f).OnComplete(delegate
                {
                    hand.DOFade(0f, 0.3f).OnComplete(delegate
                    {
                        // Each round resets position, alpha and scale, then waits 3 s before
                        // fading in again.
                        Show(startAnchorPos, endAnchorPos, 3f);
                    });
                    fingerDown.gameObject.SetActive(false);
                });
            });
    }

    public void ShowSlidingAround(Vector2 startAnchorPos, Vector2 endAnchorPos, bool isLeft, float delay = 0, float nextDelay = 0)
    {
        container.gameObject.SetActive(true);
        container.anchoredPosition = startAnchorPos;
        fingerDown.anchoredPosition = startAnchorPos;
        Vector2 dir = endAnchorPos - startAnchorPos;
        Vector2 lineStartSize = new Vector2(12f, line.rectTransform.sizeDelta.y);
        Vector2 lineEndSize = new Vector2(dir.magnitude * 0.6f, line.rectTransform.sizeDelta.y);
        line.rectTransform.localEulerAngles = Vector3.forward * Mathf.Atan2(-dir.y, -dir.x) * 57.29578f;
        line.rectTransform.sizeDelta = lineStartSize;
        UIUtils.SetAlpha(hand, 0f);
        UIUtils.SetAlpha(line, 0f);
        hand.rectTransform.localScale = Vector3.one * 1.6f;

        hand.DOFade(1f, 0.4f).SetDelay(delay);
        hand.rectTransform.DOScale(0.8f, 0.4f).SetDelay(delay)
        .OnStart(() => fingerDown.gameObject.SetActive(true))
            .OnComplete(delegate
            {
                line.DOFade(1f, 0.2f).SetDelay(0.1f);
                line.rectTransform.DOSizeDelta(lineEndSize, 0.3f).SetDelay(0.5f)
                    .OnComplete(delegate
                    {
                        line.rectTransform.DOSizeDelta(lineStartSize, 0.3f).SetDelay(0.2f);
                        line.DOFade(0f, 0.2f).SetDelay(0.3f);
                    });
                container.DOAnchorPos(endAnchorPos, 0.6f).SetDelay(0.5f).OnComplete(delegate
                {
                    hand.DOFade(0f, 0.3f).OnComplete(delegate
                    {
                        // With isLeft, the end alternates between endAnchorPos and −endAnchorPos,
                        // while the start stays fixed. Only the first round uses delay; later
                        // rounds wait nextDelay.
                        ShowSlidingAround(startAnchorPos, !isLeft ? endAnchorPos : -endAnchorPos, isLeft, nextDelay);
                    });
                    fingerDown.gameObject.SetActive(false);
                });
            });
    }

    public void Hide()
    {
        // Killing tweens on every target stops the callback chain. Otherwise a pending completion
        // would call Show again and reactivate the container after it was hidden.
        container.DOKill();
        hand.DOKill();
        hand.rectTransform.DOKill();
        line.DOKill();
        line.rectTransform.DOKill();
        container.DOKill();
        container.gameObject.SetActive(false);
        fingerDown.gameObject.SetActive(false);
    }

    /// <summary>
    /// True while the container is active. Show and ShowSlidingAround set this, and Awake and Hide
    /// clear it.
    /// </summary>
    public bool visible
    {
        get
        {
            return container.gameObject.activeSelf;
        }
    }
}
