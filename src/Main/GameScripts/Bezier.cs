/*
 * Evaluates Bézier curves of degree two to five with de Casteljau's method. Each pass replaces
 * point i with the lerp between points i and i+1, so the working set shrinks by one point per pass
 * until a single point remains.
 */
using UnityEngine;

public static class Bezier
{
    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t)
    {
        return Evaluate(t, p0, p1, p2);
    }

    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        return Evaluate(t, p0, p1, p2, p3);
    }

    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, float t)
    {
        return Evaluate(t, p0, p1, p2, p3, p4);
    }

    public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, Vector3 p5, float t)
    {
        return Evaluate(t, p0, p1, p2, p3, p4, p5);
    }

    private static Vector3 Evaluate(float t, params Vector3[] points)
    {
        // A t outside 0..1 returns the first or last control point.
        t = Mathf.Clamp01(t);
        for (int n = points.Length - 1; n > 0; n--)
        {
            for (int i = 0; i < n; i++)
            {
                // Works in place on the params array. Example: (0,0,0), (1,0,0), (2,0,0) at t=0.5
                // gives (0.5,0,0) and (1.5,0,0), then (1,0,0).
                points[i] = Vector3.Lerp(points[i], points[i + 1], t);
            }
        }
        return points[0];
    }
}
