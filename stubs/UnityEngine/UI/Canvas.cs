// Stand-in for the Unity engine's UI: Canvas, CanvasGroup, CanvasRenderer, CanvasScaler; their settings are kept.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public float planeDistance { get; set; } = 100f;
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public bool pixelPerfect { get; set; }
        public bool isRootCanvas { get { return rootCanvas == this; } }

        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }

        public static void ForceUpdateCanvases() { }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        public bool cull { get; set; }
        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Color.a = alpha; }
        public float GetAlpha() { return m_Color.a; }
        public void Clear() { }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

        [SerializeField] ScaleMode m_UiScaleMode;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] ScreenMatchMode m_ScreenMatchMode;
        [SerializeField] float m_MatchWidthOrHeight;
        public ScaleMode uiScaleMode { get => m_UiScaleMode; set => m_UiScaleMode = value; }
        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
        public ScreenMatchMode screenMatchMode { get => m_ScreenMatchMode; set => m_ScreenMatchMode = value; }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set => m_MatchWidthOrHeight = value; }
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;

        // Each frame the root canvas takes the scale factor of the screen against the reference resolution, and the screen's size over it as its rect.
        protected override void OnEnable() { Handle(); }
        protected virtual void Update() { Handle(); }
        void Handle()
        {
            Canvas c = GetComponent<Canvas>();
            if (c == null || !c.isRootCanvas || c.renderMode == RenderMode.WorldSpace || !(transform is RectTransform rt)) return;
            Vector2 s = new Vector2(Screen.width, Screen.height), r = m_ReferenceResolution;
            float f = scaleFactor;
            // ConstantPhysicalSize takes the ConstantPixelSize path here and keeps scaleFactor,
            // while Unity derives that factor from the screen's DPI.
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize)
                f = m_ScreenMatchMode == ScreenMatchMode.Expand ? Mathf.Min(s.x / r.x, s.y / r.y) : m_ScreenMatchMode == ScreenMatchMode.Shrink ? Mathf.Max(s.x / r.x, s.y / r.y)
                    : Mathf.Pow(2, Mathf.Lerp(System.MathF.Log2(s.x / r.x), System.MathF.Log2(s.y / r.y), m_MatchWidthOrHeight));
            c.scaleFactor = f;
            rt.sizeDelta = new Vector2(s.x / f, s.y / f);
        }
    }
}
