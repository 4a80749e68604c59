/*
 * Keeps this RectTransform laid over a guide target every frame, copying the target's world
 * position and its rect size multiplied by target.scale.
 */
using UnityEngine;

public class GuideMaskNew : MonoBehaviour
{
    public GuideTarget target;
    public bool sliced;

    /// <summary>
    /// LateUpdate runs after every Update, so any move the target made this frame is already
    /// applied when it is copied.
    /// </summary>
    private void LateUpdate()
    {
        if (target == null || target.rectTransform == null)
        {
            return;
        }
        RectTransform rect = transform as RectTransform;
        rect.position = target.rectTransform.position;
        rect.sizeDelta = Vector2.Scale(target.rectTransform.rect.size, target.scale);
    }
}
