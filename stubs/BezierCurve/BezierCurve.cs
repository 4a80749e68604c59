// Stand-in for the Bezier Curve Editor asset: a curve whose control points are its child transforms, sampled by GetPointAt and measured by length.
using UnityEngine;

public class BezierCurve : MonoBehaviour
{
    public int resolution = 30;

    public float length
    {
        get
        {
            float total = 0f;
            Vector3 last = GetPointAt(0f);
            for (int i = 1; i <= resolution; i++)
            {
                Vector3 point = GetPointAt((float)i / resolution);
                total += Vector3.Distance(last, point);
                last = point;
            }
            return total;
        }
    }

    public Vector3 GetPointAt(float t)
    {
        int count = transform.childCount;
        if (count == 0)
        {
            return transform.position;
        }
        Vector3[] points = new Vector3[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = transform.GetChild(i).position;
        }
        t = Mathf.Clamp01(t);
        for (int n = count - 1; n > 0; n--)
        {
            for (int i = 0; i < n; i++)
            {
                points[i] = Vector3.Lerp(points[i], points[i + 1], t);
            }
        }
        return points[0];
    }
}
