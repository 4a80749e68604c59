/*
 * Recolours a UI graphic's vertices with a vertical gradient, from bottomColor at the lowest
 * vertex to topColor at the highest.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextColorGradient : BaseMeshEffect
{
    public Color topColor = Color.white;
    public Color bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive() || vh.currentVertCount == 0)
            return;
        UIVertex v = new UIVertex();
        float top = float.MinValue;
        float bottom = float.MaxValue;
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            // The first pass only finds the lowest and highest vertex y.
            vh.PopulateUIVertex(ref v, i);
            top = Mathf.Max(top, v.position.y);
            bottom = Mathf.Min(bottom, v.position.y);
        }
        float height = top - bottom;
        for (int i = 0; i < vh.currentVertCount; i++)
        {
            vh.PopulateUIVertex(ref v, i);
            // For example, with bottom 0 and top 40, a vertex at y 10 gets t 0.25, a quarter of
            // the way toward topColor. A flat mesh takes topColor throughout, and the vertex's
            // previous colour is replaced.
            v.color = Color.Lerp(bottomColor, topColor, height > 0 ? (v.position.y - bottom) / height : 1f);
            vh.SetUIVertex(v, i);
        }
    }
}
