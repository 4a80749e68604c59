// Stand-in for the Unity engine's UI: Graphic, Text, Image, RawImage, masks and mesh effects; values kept, text size estimated, nothing drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Font : Object
    {
        public static event Action<Font> textureRebuilt;
        public Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize { get; set; }
        /// <summary>
        /// Always true in this stub. Unity reports whether the font asset is dynamic.
        /// </summary>
        public bool dynamic { get { return true; } }
        internal static void OnTextureRebuilt(Font f) { textureRebuilt?.Invoke(f); }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
        public static UIVertex simpleVert = new UIVertex { position = Vector3.zero, normal = Vector3.back, tangent = new Vector4(1f, 0f, 0f, -1f), color = new Color32(255, 255, 255, 255) };
    }

    public struct UILineInfo
    {
        public int startCharIdx;
        public int height;
        public float topY;
        public float leading;
    }

    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public FontStyle fontStyle;
        public TextAnchor textAnchor;
        public bool alignByGeometry;
        public bool resizeTextForBestFit;
        public int resizeTextMinSize;
        public int resizeTextMaxSize;
        public bool updateBounds;
        public VerticalWrapMode verticalOverflow;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
        public bool generateOutOfBounds;
    }

    // Lays text out with an estimated glyph width: half the font size for Latin characters, the full size for wide (CJK) ones.
    public class TextGenerator
    {
        readonly List<UILineInfo> m_Lines = new List<UILineInfo>();
        public IList<UILineInfo> lines { get { return m_Lines; } }
        public int lineCount { get { return m_Lines.Count; } }
        public int characterCount { get; private set; }
        public Rect rectExtents { get; private set; }
        internal string laidOut = "";

        internal static float Advance(char c, int size) { return c == '\n' ? 0f : (c >= 0x2E80 ? size : size * 0.5f); }

        static string Strip(string s, bool rich)
        {
            if (!rich || s.IndexOf('<') < 0) return s;
            return System.Text.RegularExpressions.Regex.Replace(s, "</?(b|i|size|color|material|quad)(=[^>]*)?>", "");
        }

        /// <summary>
        /// Ignores font, style, alignment, pivot, best fit and vertical overflow, lays the text out
        /// from (0, 0), and always returns true. Unity measures real glyphs and can report a failed
        /// generation.
        /// </summary>
        public bool Populate(string str, TextGenerationSettings settings)
        {
            m_Lines.Clear();
            string s = laidOut = Strip(str ?? "", settings.richText);
            int size = Math.Max(1, settings.fontSize);
            float lh = size * (settings.lineSpacing == 0f ? 1f : settings.lineSpacing);
            float maxW = settings.horizontalOverflow == HorizontalWrapMode.Wrap ? settings.generationExtents.x : 0f;
            float x = 0f, widest = 0f;
            m_Lines.Add(new UILineInfo { startCharIdx = 0, height = size, topY = 0f });
            for (int i = 0; i < s.Length; i++)
            {
                float a = Advance(s[i], size);
                bool wrap = maxW > 0f && x > 0f && x + a > maxW;
                if (s[i] == '\n' || wrap)
                {
                    widest = Math.Max(widest, x);
                    x = 0f;
                    m_Lines.Add(new UILineInfo { startCharIdx = s[i] == '\n' ? i + 1 : i, height = size, topY = -lh * m_Lines.Count });
                }
                x += a;
            }
            widest = Math.Max(widest, x);
            characterCount = s.Length;
            rectExtents = new Rect(0f, 0f, widest, lh * m_Lines.Count);
            return true;
        }

        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            settings.horizontalOverflow = HorizontalWrapMode.Overflow;
            Populate(str, settings);
            return rectExtents.width;
        }

        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            Populate(str, settings);
            return rectExtents.height;
        }
    }
}

namespace UnityEngine.UI
{
    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

    public class VertexHelper : IDisposable
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();

        public int currentVertCount { get { return m_Verts.Count; } }
        public int currentIndexCount { get { return m_Indices.Count; } }
        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void Dispose() { Clear(); }
        public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Verts[i]; }
        public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }
        public void AddVert(UIVertex v) { m_Verts.Add(v); }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            UIVertex v = UIVertex.simpleVert;
            v.position = position; v.color = color; v.uv0 = uv0;
            m_Verts.Add(v);
        }
        public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = m_Verts.Count;
            m_Verts.AddRange(verts);
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_Indices) stream.Add(m_Verts[i]);
        }
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            for (int i = 0; i < verts.Count; i++) { m_Verts.Add(verts[i]); m_Indices.Add(m_Verts.Count - 1); }
        }
    }

    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;
        public static Material defaultGraphicMaterial { get { return s_DefaultUI ?? (s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" }); } }

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        CanvasRenderer m_CanvasRenderer;

        public virtual Color color { get { return m_Color; } set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public virtual bool raycastTarget { get; set; } = true;
        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { m_Material = value; SetMaterialDirty(); } }
        public virtual Material materialForRendering { get { return material; } }
        public virtual Texture mainTexture { get { return null; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null) m_CanvasRenderer = GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();
                return m_CanvasRenderer;
            }
        }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetLayoutDirty() { }
        /// <summary>
        /// The three dirty setters do nothing in this stub, so a changed color, text or material is
        /// not queued for a rebuild as in Unity. A mesh is only built when Rebuild is called.
        /// </summary>
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }

        /// <summary>
        /// The mesh is built and passed through enabled mesh modifiers, then dropped when the
        /// VertexHelper is disposed. Unity hands the result to the CanvasRenderer.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender) return;
            using (var vh = new VertexHelper())
            {
                OnPopulateMesh(vh);
                foreach (Component m in GetComponents<Component>())
                    if (m is IMeshModifier mm && (!(m is Behaviour b) || b.enabled)) mm.ModifyMesh(vh);
            }
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform != null ? rectTransform.rect : new Rect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>
        /// The color is set at once, and duration and ignoreTimeScale are ignored. Unity tweens the
        /// CanvasRenderer color over the duration.
        /// </summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            if (!useAlpha) targetColor.a = canvasRenderer.GetColor().a;
            canvasRenderer.SetColor(targetColor);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        TextGenerator m_Cached, m_CachedLayout;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; SetVerticesDirty(); } }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool alignByGeometry { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        public float lineSpacing { get; set; } = 1f;
        /// <summary>
        /// Fixed at 1 here. Unity derives it from the canvas scale factor and the font, so
        /// preferred sizes here are not scaled.
        /// </summary>
        public float pixelsPerUnit { get { return 1f; } }
        public TextGenerator cachedTextGenerator { get { return m_Cached ?? (m_Cached = new TextGenerator()); } }
        public TextGenerator cachedTextGeneratorForLayout { get { return m_CachedLayout ?? (m_CachedLayout = new TextGenerator()); } }
        /// <summary>
        /// Null here. Unity returns the font material's texture when there is one.
        /// </summary>
        public override Texture mainTexture { get { return null; } }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                font = font, color = color, fontSize = fontSize, lineSpacing = lineSpacing, richText = supportRichText, scaleFactor = 1f,
                fontStyle = fontStyle, textAnchor = alignment, alignByGeometry = alignByGeometry, resizeTextForBestFit = resizeTextForBestFit,
                resizeTextMinSize = resizeTextMinSize, resizeTextMaxSize = resizeTextMaxSize, updateBounds = false,
                verticalOverflow = verticalOverflow, horizontalOverflow = horizontalOverflow, generationExtents = extents,
                pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f)
            };
        }

        Vector2 Extents() { return rectTransform != null ? rectTransform.rect.size : Vector2.zero; }

        public virtual float preferredWidth { get { return cachedTextGeneratorForLayout.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero)) / pixelsPerUnit; } }
        public virtual float preferredHeight { get { return cachedTextGeneratorForLayout.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(Extents().x, 0f))) / pixelsPerUnit; } }

        public void FontTextureChanged() { SetAllDirty(); }

        public override void Rebuild(CanvasUpdate update)
        {
            if (update == CanvasUpdate.PreRender) cachedTextGenerator.Populate(m_Text, GetGenerationSettings(Extents()));
            base.Rebuild(update);
        }

        /// <summary>
        /// Draws one fontSize-high box per non-newline character, left-aligned, even when font is
        /// null. Unity builds glyph quads from the font and draws nothing without one.
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            TextGenerator g = cachedTextGenerator;
            g.Populate(m_Text, GetGenerationSettings(Extents()));
            Color32 c = color;
            for (int l = 0; l < g.lines.Count; l++)
            {
                int end = l + 1 < g.lines.Count ? g.lines[l + 1].startCharIdx : g.characterCount;
                float x = 0f, y = g.lines[l].topY;
                for (int i = g.lines[l].startCharIdx; i < end; i++)
                {
                    float w = TextGenerator.Advance(g.laidOut[i], fontSize);
                    if (w == 0f) continue;
                    int n = vh.currentVertCount;
                    vh.AddVert(new Vector3(x, y - fontSize), c, Vector2.zero);
                    vh.AddVert(new Vector3(x, y), c, Vector2.up);
                    vh.AddVert(new Vector3(x + w, y), c, Vector2.one);
                    vh.AddVert(new Vector3(x + w, y - fontSize), c, Vector2.right);
                    vh.AddTriangle(n, n + 1, n + 2);
                    vh.AddTriangle(n + 2, n + 3, n);
                    x += w;
                }
            }
        }
    }

    /// <summary>
    /// Image draws only the plain Graphic quad here: its type, fill settings and sprite UVs leave
    /// the mesh unchanged, unlike Unity.
    /// </summary>
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        [SerializeField] Sprite m_Sprite;
        Sprite m_OverrideSprite;
        float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; SetAllDirty(); } }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
        public int fillOrigin { get; set; }
        public bool fillClockwise { get; set; } = true;
        public bool fillCenter { get; set; } = true;
        public bool preserveAspect { get; set; }
        /// <summary>
        /// With no sprite this gives null. Unity falls back to the material's texture or a white
        /// texture.
        /// </summary>
        public override Texture mainTexture { get { return overrideSprite != null ? overrideSprite.texture : null; } }
        /// <summary>
        /// Divides by the sprite's pixels per unit over a fixed 100, where Unity uses the canvas's
        /// reference pixels per unit. For example, a 200-pixel-wide sprite at 200 pixels per unit
        /// gives 100. Sliced and tiled types are not treated apart.
        /// </summary>
        public virtual float preferredWidth { get { return overrideSprite != null ? overrideSprite.rect.width / (overrideSprite.pixelsPerUnit / 100f) : 0f; } }
        public virtual float preferredHeight { get { return overrideSprite != null ? overrideSprite.rect.height / (overrideSprite.pixelsPerUnit / 100f) : 0f; } }

        public override void SetNativeSize()
        {
            if (overrideSprite == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { m_Texture = value; SetAllDirty(); } }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public override Texture mainTexture { get { return m_Texture; } }

        public override void SetNativeSize()
        {
            if (m_Texture == null || rectTransform == null) return;
            rectTransform.anchorMax = rectTransform.anchorMin;
            // Not rounded here, whereas Unity rounds both sizes to whole numbers.
            rectTransform.sizeDelta = new Vector2(m_Texture.width * uvRect.width, m_Texture.height * uvRect.height);
        }
    }

    /// <summary>
    /// Nothing is clipped in this stub: Mask and RectMask2D only hold their settings.
    /// </summary>
    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
    }

    public class RectMask2D : UIBehaviour
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        /// <summary>
        /// Not clamped here, whereas Unity limits each component to ±600.
        /// </summary>
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
        public bool useGraphicAlpha { get; set; } = true;

        protected void AddCopies(List<UIVertex> verts, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex v = verts[i];
                Color32 c = effectColor;
                if (useGraphicAlpha) c.a = (byte)(c.a * verts[i].color.a / 255);
                v.position = new Vector3(v.position.x + x, v.position.y + y, v.position.z);
                v.color = c;
                verts.Add(v);
            }
        }

        protected virtual void Offsets(List<UIVertex> verts, int n) { AddCopies(verts, 0, n, effectDistance.x, effectDistance.y); }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            var verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            int n = verts.Count;
            Offsets(verts, n);
            var all = verts.GetRange(n, verts.Count - n);
            all.AddRange(verts.GetRange(0, n));
            vh.Clear();
            vh.AddUIVertexTriangleStream(all);
        }
    }

    public class Outline : Shadow
    {
        protected override void Offsets(List<UIVertex> verts, int n)
        {
            Vector2 d = effectDistance;
            AddCopies(verts, 0, n, d.x, d.y);
            AddCopies(verts, 0, n, d.x, -d.y);
            AddCopies(verts, 0, n, -d.x, d.y);
            AddCopies(verts, 0, n, -d.x, -d.y);
        }
    }

    public class PositionAsUV1 : BaseMeshEffect
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            UIVertex v = new UIVertex();
            for (int i = 0; i < vh.currentVertCount; i++)
            {
                vh.PopulateUIVertex(ref v, i);
                v.uv1 = new Vector2(v.position.x, v.position.y);
                vh.SetUIVertex(v, i);
            }
        }
    }
}
