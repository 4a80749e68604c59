namespace UnityEngine.UI
{
    // A graphic that draws nothing but still takes clicks.
    public class EmptyForRaycast : MaskableGraphic
    {
        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            toFill.Clear();
        }
    }
}
