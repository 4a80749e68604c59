/*
 * Computes a uniform scale in Awake from how far the screen's aspect differs from the parent
 * CanvasScaler's reference resolution, and applies it to this transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class FullScreenScaler : MonoBehaviour
{
    public float Scale { get; private set; } = 1f;

    private void Awake()
    {
        CanvasScaler scaler = GetComponentInParent<CanvasScaler>();
        Vector2 size = Utils.GetResolution();
        float widthScale = size.x / scaler.referenceResolution.x;
        float heightScale = size.y / scaler.referenceResolution.y;
        // The ratio is never below 1. For example, a 2340x1080 screen against 1280x720 gives 1.828
        // and 1.5, so Scale is about 1.219; a 1920x1080 screen gives 1.5 and 1.5, so Scale is 1.
        Scale = Mathf.Max(widthScale, heightScale) / Mathf.Min(widthScale, heightScale);
        transform.localScale = Vector3.one * Scale;
    }
}
