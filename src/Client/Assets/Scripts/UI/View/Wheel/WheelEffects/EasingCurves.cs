/*
 * linear returns Mathf.Lerp from start to end, which clamps value to 0..1.
 */
using UnityEngine;

public static class EasingCurves
{
    public static float linear(float start, float end, float value)
    {
        return Mathf.Lerp(start, end, value);
    }
}
