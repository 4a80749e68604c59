/*
 * Stretches this RectTransform's anchors to the screen's safe area once, at Start, so later
 * safe-area changes are not followed.
 */
using UnityEngine;

public class SafeAreaAdaptiver : MonoBehaviour
{
    public static bool HasDangerArea
    {
        get
        {
            Rect safeArea = Screen.safeArea;
            // True when the safe area is smaller than the screen in either width or height.
            return safeArea.height < Screen.height || safeArea.width < Screen.width;
        }
    }

    private void Start()
    {
        RectTransform rect = transform as RectTransform;
        Rect safeArea = Screen.safeArea;
        // Anchors are fractions of the screen: on a 1000-pixel-wide screen, a safe area starting
        // at x 50 gives anchorMin.x 0.05.
        rect.anchorMin = new Vector2(safeArea.xMin / Screen.width, safeArea.yMin / Screen.height);
        rect.anchorMax = new Vector2(safeArea.xMax / Screen.width, safeArea.yMax / Screen.height);
    }
}
