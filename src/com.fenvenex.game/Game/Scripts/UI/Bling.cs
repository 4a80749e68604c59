/*
 * Each time the graphic's mesh is rebuilt, moves the first child RectTransform to the
 * seventh-from-last vertex (index count minus 7), leaving meshes with fewer than 8 vertices
 * untouched.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Bling : BaseMeshEffect
{
    public override void ModifyMesh(VertexHelper vh)
    {
        var vertexCount = vh.currentVertCount;
        if (vertexCount < 8)
        {
            return;
        }
        vertexCount -= 7;


        UIVertex v = new UIVertex();
        vh.PopulateUIVertex(ref v, vertexCount);

        RectTransform target = transform.GetChild(0) as RectTransform;
        target.anchoredPosition = v.position;
    }
}
