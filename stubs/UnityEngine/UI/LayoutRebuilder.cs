// Stand-in for the Unity engine's UI: LayoutRebuilder, running the layout groups under a rect at once instead of at the frame's end.
namespace UnityEngine.UI
{
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            foreach (LayoutGroup group in layoutRoot.GetComponentsInChildren<LayoutGroup>())
            {
                group.SetLayoutHorizontal();
                group.SetLayoutVertical();
            }
        }
    }
}
