// Stand-in for the Unity engine: materials, shaders, meshes, renderers and render settings that keep their values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();
        public static Shader Find(string name)
        {
            if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out var id)) ids[name] = id = ids.Count + 1;
            return id;
        }
        public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        T Get<T>(string n, T d) => props.TryGetValue(n, out var v) && v is T t ? t : d;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => Get("_MainTex_ST", Vector2.one); set => props["_MainTex_ST"] = value; }
        /// <summary>
        /// Unity answers from the shader's declared properties, but here the answer is true only
        /// once a value or keyword has been set under that exact name.
        /// </summary>
        public bool HasProperty(string n) => props.ContainsKey(n);
        public void SetFloat(string n, float v) { props[n] = v; }
        public float GetFloat(string n) => Get(n, 0f);
        public void SetInt(string n, int v) { props[n] = (float)v; }
        public int GetInt(string n) => (int)Get(n, 0f);
        public void SetColor(string n, Color v) { props[n] = v; }
        public Color GetColor(string n) => Get(n, Color.white);
        public void SetVector(string n, Vector4 v) { props[n] = v; }
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
        public void SetTexture(string n, Texture v) { props[n] = v; }
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public void SetTextureOffset(string n, Vector2 v) { props[n + "_Offset"] = v; }
        public Vector2 GetTextureOffset(string n) => Get(n + "_Offset", Vector2.zero);
        public void EnableKeyword(string k) { props["#" + k] = true; }
        public void DisableKeyword(string k) { props.Remove("#" + k); }
        public bool IsKeywordEnabled(string k) => props.ContainsKey("#" + k);
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
    }

    public class MeshFilter : Component
    {
        Mesh m;
        /// <summary>
        /// Unity's mesh getter gives an instanced copy of the shared mesh; here mesh and sharedMesh
        /// are the same object, and reading mesh first creates an empty Mesh.
        /// </summary>
        public Mesh mesh { get => m ?? (m = new Mesh()); set => m = value; }
        public Mesh sharedMesh { get => m; set => m = value; }
    }

    public class Renderer : Component
    {
        Material[] mats = { new Material(Shader.Find("Standard")) { name = "Default-Material" } };
        bool instanced;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get => SortingLayer.IDToName(sortingLayerID); set => sortingLayerID = SortingLayer.NameToID(value); }
        public Material sharedMaterial { get => mats.Length > 0 ? mats[0] : null; set { mats = new[] { value }; instanced = false; } }
        public Material[] sharedMaterials { get => (Material[])mats.Clone(); set { mats = (Material[])value.Clone(); instanced = false; } }
        public Material material
        {
            get { if (mats.Length == 0) return null; Instance(); return mats[0]; }
            set => sharedMaterial = value;
        }
        public Material[] materials { get { Instance(); return (Material[])mats.Clone(); } set => sharedMaterials = value; }
        /// <summary>
        /// Unity means seen by some camera; here it is true whenever the renderer is enabled and
        /// its object is active, since nothing is drawn.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        void Instance()
        {
            if (instanced) return;
            for (int i = 0; i < mats.Length; i++)
                if (mats[i] != null) mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
            instanced = true;
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public void BakeMesh(Mesh mesh)
        {
            if (sharedMesh == null) return;
            // Unlike Unity, this stub applies no bone deformation; the target mesh gets the shared
            // mesh's own arrays, not copies.
            mesh.vertices = sharedMesh.vertices; mesh.triangles = sharedMesh.triangles; mesh.normals = sharedMesh.normals; mesh.uv = sharedMesh.uv;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get => points.Length; set => System.Array.Resize(ref points, value); }
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) => points[index];
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
    }

    public class TrailRenderer : Renderer { }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> pool = new List<RenderTexture>();
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth) { this.format = format; }
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool generateMips { get; set; }
        public bool IsCreated() => created;
        bool created;
        public bool Create() { created = true; return true; }
        public void Release() { created = false; }
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
        {
            var i = pool.FindIndex(t => t != null && t.width == width && t.height == height && t.depth == depthBuffer);
            if (i < 0) return new RenderTexture(width, height, depthBuffer);
            var rt = pool[i]; pool.RemoveAt(i); return rt;
        }
        public static void ReleaseTemporary(RenderTexture rt) { if (rt != null && !pool.Contains(rt)) pool.Add(rt); }
    }

    public struct SortingLayer
    {
        static readonly List<string> names = new List<string> { "Default" };
        public static int NameToID(string name)
        {
            var i = names.IndexOf(name);
            if (i < 0) { names.Add(name); i = names.Count - 1; }
            return i;
        }
        public static string IDToName(int id) => id >= 0 && id < names.Count ? names[id] : "";
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        static readonly List<string> user = new List<string>();
        int mask;
        public int value { get => mask; set => mask = value; }
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int v) => new LayerMask { mask = v };
        // Layers the project defined in its settings are not here; each new name gets the next user layer (8..31).
        public static int NameToLayer(string name)
        {
            var i = System.Array.IndexOf(names, name);
            if (i >= 0 && name.Length > 0) return i;
            i = user.IndexOf(name);
            // Unity returns -1 for any name missing from the project settings; here -1 comes only
            // for a null or empty name, or once all 24 user layers are taken.
            if (i < 0 && user.Count < 24 && !string.IsNullOrEmpty(name)) { user.Add(name); i = user.Count - 1; }
            return i < 0 ? -1 : i + 8;
        }
        public static string LayerToName(int layer) => layer >= 0 && layer < 8 ? names[layer] : layer >= 8 && layer - 8 < user.Count ? user[layer - 8] : "";
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (var n in layerNames) { var l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }

    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject root) { }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    public static class RenderSettings
    {
        public static bool fog { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text) { }
    }
}
