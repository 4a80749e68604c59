/*
 * Sizes three RectTransforms once, in Start, from the screen size and the CanvasScaler's reference
 * resolution. matchHeight keeps the reference height and stretches the width to the screen aspect.
 * matchWidth copies the canvas size at unit scale. adaptive takes whichever suits the screen
 * shape.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasLayer : MonoBehaviour
{
    public CanvasScaler scaler;

    public RectTransform matchHeight;
    public RectTransform matchWidth;
    public RectTransform adaptive;

    private Vector2 resolution;
    private Vector2 matchHeightSize;
    private Vector3 matchHeightScale;

    private Vector2 matchWidthSize;
    private Vector3 matchWidthScale;

    private RectTransform canvasRect;

    void Awake()
    {
        if (scaler == null)
        {
            scaler = GetComponentInParent<CanvasScaler>();
        }

        // The canvas size used for matchWidth comes from the scaler's own RectTransform.
        canvasRect = scaler.transform as RectTransform;
    }

    void Start()
    {
        Adaptive();
    }

    private void Adaptive()
    {
        var size = GetResolution();

        // For example, with reference 1920x1080 and screen 2400x1080, the width is 1080*2400/1080
        // = 2400, giving size (2400,1080).
        matchHeightSize = new Vector2(scaler.referenceResolution.y * size.x / size.y, scaler.referenceResolution.y);

        // In the same example, the scale is (1080/1080)/(2400/1920) = 0.8.
        matchHeightScale = Vector3.one * (size.y / scaler.referenceResolution.y) /
                           (size.x / scaler.referenceResolution.x);

        matchWidthSize = canvasRect.sizeDelta;
        matchWidthScale = Vector3.one;
        matchHeight.sizeDelta = matchHeightSize;
        matchHeight.localScale = matchHeightScale;

        matchWidth.sizeDelta = matchWidthSize;
        matchWidth.localScale = matchWidthScale;

        // A screen wider than the reference aspect uses the match-height layout; in the example,
        // 0.45 <= 0.5625.
        if (size.y / size.x <= scaler.referenceResolution.y / scaler.referenceResolution.x)
        {
            adaptive.sizeDelta = matchHeightSize;
            adaptive.localScale = matchHeightScale;
        }
        else
        {
            adaptive.sizeDelta = matchWidthSize;
            adaptive.localScale = matchWidthScale;
        }
    }

    private static Vector2 GetResolution()
    {
        Vector2 size = new Vector2(Screen.width, Screen.height);
        return size;
    }
}
