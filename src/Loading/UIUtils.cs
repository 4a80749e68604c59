/*
 * Sets a Graphic's alpha, and returns a RectTransform's bounds as a Rect either in screen pixels
 * through the UI camera or in another transform's local space.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UIUtils
{
    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        Color color = graphic.color;
        // Color is a struct, so it is copied, changed and then assigned back.
        color.a = alpha;
        graphic.color = color;
    }

    public static Rect UISpaceToScreen(RectTransform rectTransform)
    {
        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);
        // Corners 0 and 2 are bottom-left and top-right, so the Rect's size is max minus min.
        Vector2 min = RectTransformUtility.WorldToScreenPoint(Global.uiCamera, corners[0]);
        Vector2 max = RectTransformUtility.WorldToScreenPoint(Global.uiCamera, corners[2]);
        return new Rect(min, max - min);
    }

    public static Rect WorldSpaceToUISpace(RectTransform rectTransform, Transform space)
    {
        Vector3[] corners = new Vector3[4];
        rectTransform.GetWorldCorners(corners);
        // The z value is dropped when the points become Vector2, so the Rect lies in the space's
        // local xy plane.
        Vector2 min = space.InverseTransformPoint(corners[0]);
        Vector2 max = space.InverseTransformPoint(corners[2]);
        return new Rect(min, max - min);
    }
}
