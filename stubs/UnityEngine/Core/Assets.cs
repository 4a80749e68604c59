// Stand-in for the Unity engine: assets (Resources, AssetBundle, Sprite, Texture2D, AudioClip, TextAsset); a missing asset loads as a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Assets
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static string BaseName(string path)
        {
            string n = path.Replace('\\', '/');
            n = n.Substring(n.LastIndexOf('/') + 1);
            int dot = n.LastIndexOf('.');
            return dot > 0 ? n.Substring(0, dot) : n;
        }

        // The asset at key, made once as a blank of the asked type (a GameObject for an untyped load).
        internal static Object Load(string key, string name, Type type)
        {
            if (type == null || type == typeof(Object)) type = typeof(GameObject);
            string k = type.FullName + "|" + key;
            if (cache.TryGetValue(k, out Object o) && o) return o;
            return cache[k] = Blank(type, name, key);
        }

        internal static Object Blank(Type type, string name, string key)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name, true, false) { placeholder = true };
                Outline(go, name, key);
                if (type == typeof(GameObject)) return go;
                if (type.IsAbstract) return null;
                return type == typeof(Transform) || type == typeof(RectTransform) ? go.transform : go.GetComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = name;
                // Its outline gives its fields' values, objects of the field's class or arrays of them (an island's Config: where its ruins stand).
                string p = OutlinePath(name, key);
                if (p != null && JsonDocument.Parse(File.ReadAllText(p)).RootElement.TryGetProperty("fields", out JsonElement fields))
                    foreach (JsonProperty f in fields.EnumerateObject())
                        if (type.GetField(f.Name) is FieldInfo fi)
                            fi.SetValue(so, FieldValue(null, fi, f.Value));
                return so;
            }
            if (type == typeof(TextAsset)) return new TextAsset(ReadResource(key)) { name = name };
            if (type == typeof(Sprite) || type == typeof(Texture) || type.IsAbstract) type = type == typeof(Sprite) ? type : typeof(Texture2D);
            Object a = type == typeof(Sprite) ? Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f)) : (Object)Object.Copier.NewInstance(type);
            a.name = name;
            if (a is Material m) m.shader = Shader.Find("Standard");
            return a;
        }

        // A TextAsset reads Resources/<path>.* beside the game (the build copies the project's Resources folders there) when such a file is there.
        static byte[] ReadResource(string key)
        {
            // A key not from Resources, or no file matching Resources/<path>.*, gives an empty
            // TextAsset, where Unity's Resources.Load returns null; with several matches the first
            // file listed is read.
            if (key == null || !key.StartsWith("res:")) return new byte[0];
            string p = Path.Combine(AppContext.BaseDirectory, "Resources", key.Substring(4));
            string dir = Path.GetDirectoryName(p);
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir, Path.GetFileName(p) + ".*")) return File.ReadAllBytes(f);
            return new byte[0];
        }

        // A prefab's outline (src/Prefabs/<name>.prefab.json): its children by name, nested, its components by full type name, and
        // serialized fields of those components that refer to its objects by path (a path, or an array of paths), are true/false, numbers, strings,
        // curves ([time, value(, inTangent, outTangent)] keys) or objects of the field's class (their fields by name), or arrays of them.
        // "clips": its Animator's states (RuntimeAnimatorController.Read).
        // A field named "Type.field" is set on that component only.
        // "position"/"rotation": its local position/euler angles [x, y, z]; "active": false: it starts inactive; "tag": its tag; "onClick": the "Component.Method" its Button calls (a persistent listener), "Component.Method 2" with the int 2; "onValueChanged": the one its Slider calls. "complete": true: the object holds only the children and components listed. A field given as ".." is the parent's component of its type.
        // An outline named after the asset's path (bundle or Resources folder and name, '/' as '.': super_money.Wheel) comes before the one named after the asset.
        internal static void Outline(GameObject go, string name, string key = null)
        {
            string p = OutlinePath(name, key);
            if (p == null) return;
            Build(go, JsonDocument.Parse(File.ReadAllText(p)).RootElement);
            foreach (Action link in parentLinks.ToArray()) link();
            parentLinks.Clear();
        }
        static string OutlinePath(string name, string key)
        {
            string p = Path.Combine(AppContext.BaseDirectory, "Prefabs", (key == null ? name : key.Substring(key.IndexOf(':') + 1).Replace('/', '.')) + ".prefab.json");
            if (!File.Exists(p)) p = Path.Combine(AppContext.BaseDirectory, "Prefabs", name + ".prefab.json");
            return File.Exists(p) ? p : null;
        }
        // Fields that name the parent (".."), set once the whole outline's components are there.
        static readonly List<Action> parentLinks = new List<Action>();
        static void Build(GameObject go, JsonElement e)
        {
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonProperty c in children.EnumerateObject())
                {
                    GameObject child = new GameObject(c.Name, true, false) { placeholder = true, fillDepth = go.fillDepth };
                    child.transform.AttachTo(go.transform);
                    Build(child, c.Value);
                }
            List<Component> added = new List<Component>();
            var linked = new HashSet<(Component, string)>();
            go.placeholder = false;
            if (e.TryGetProperty("components", out JsonElement components))
                foreach (JsonElement c in components.EnumerateArray()) added.Add(go.AddComponent(typeof(Assets).Assembly.GetType(c.GetString(), true)));
            go.placeholder = true;
            if (e.TryGetProperty("position", out JsonElement pos)) go.transform.localPosition = new Vector3(pos[0].GetSingle(), pos[1].GetSingle(), pos[2].GetSingle());
            if (e.TryGetProperty("rotation", out JsonElement rot)) go.transform.localEulerAngles = new Vector3(rot[0].GetSingle(), rot[1].GetSingle(), rot[2].GetSingle());
            if (e.TryGetProperty("onClick", out JsonElement click)) Wire(go.GetComponent<UI.Button>().onClick, go.GetComponent<UI.Button>(), click.GetString());
            if (e.TryGetProperty("onValueChanged", out JsonElement change)) Wire(go.GetComponent<UI.Slider>().onValueChanged, go.GetComponent<UI.Slider>(), change.GetString());
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("active", out JsonElement act) && !act.GetBoolean()) go.SetActive(false);
            if (e.TryGetProperty("clips", out JsonElement clips)) go.GetComponent<Animator>().runtimeAnimatorController = RuntimeAnimatorController.Read(clips);
            if (e.TryGetProperty("fields", out JsonElement fields))
                foreach (JsonProperty f in fields.EnumerateObject())
                    foreach (Component c in added)
                    {
                        int dot = f.Name.IndexOf('.');
                        // Without a dot the value goes to every listed component that has a field
                        // of that name, public or not, on its class or a base class.
                        if (dot > 0 && c.GetType().Name != f.Name.Substring(0, dot)) continue;
                        FieldInfo fi = null;
                        for (Type bt = c.GetType(); fi == null && bt != null; bt = bt.BaseType) fi = bt.GetField(f.Name.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        if (fi == null) continue;
                        if (f.Value.ValueKind == JsonValueKind.True || f.Value.ValueKind == JsonValueKind.False) { fi.SetValue(c, f.Value.GetBoolean()); continue; }
                        if (f.Value.ValueKind == JsonValueKind.String && f.Value.GetString() == "..") { FieldInfo link = fi; Component owner = c; linked.Add((c, fi.Name)); parentLinks.Add(() => link.SetValue(owner, go.transform.parent.GetComponent(link.FieldType))); continue; }
                        fi.SetValue(c, FieldValue(go, fi, f.Value));
                    }
            foreach (Component c in added) FillPlaceholderFields(c, linked);
            if (e.TryGetProperty("complete", out _)) go.placeholder = false;
        }
        // A field's value from its outline: an array or list of values, or one value, of the field's element type.
        static object FieldValue(GameObject go, FieldInfo fi, JsonElement v)
        {
            bool list = fi.FieldType.IsGenericType && fi.FieldType.GetGenericTypeDefinition() == typeof(List<>);
            Type et = fi.FieldType.IsArray ? fi.FieldType.GetElementType() : list ? fi.FieldType.GetGenericArguments()[0] : fi.FieldType;
            JsonElement[] paths = v.ValueKind == JsonValueKind.Array && fi.FieldType != typeof(AnimationCurve) ? v.EnumerateArray().ToArray() : new[] { v };
            Array a = Array.CreateInstance(et, paths.Length);
            for (int k = 0; k < paths.Length; k++) a.SetValue(Value(go, paths[k], et), k);
            return fi.FieldType.IsArray ? a : list ? Activator.CreateInstance(fi.FieldType, a) : a.GetValue(0);
        }
        static void Wire(Events.UnityEventBase ev, Component target, string call)
        {
            string[] m = call.Split('.', ' ');
            ev.m_Target = target; ev.m_Type = m[0]; ev.m_Method = m[1]; ev.m_Args = m.Length > 2 ? new object[] { int.Parse(m[2]) } : null;
        }
        static object Value(GameObject go, JsonElement v, Type t)
        {
            if (t == typeof(AnimationCurve))
                return new AnimationCurve(v.EnumerateArray().Select(k => k.GetArrayLength() > 2 ? new Keyframe(k[0].GetSingle(), k[1].GetSingle(), k[2].GetSingle(), k[3].GetSingle()) : new Keyframe(k[0].GetSingle(), k[1].GetSingle())).ToArray());
            if (t == typeof(string)) return v.GetString();
            // A sprite, texture, material or scriptable asset (a skeleton's data) given by a name (or {}) is a blank asset of that name.
            if (t == typeof(Sprite) || t == typeof(Material) || typeof(Texture).IsAssignableFrom(t) || typeof(ScriptableObject).IsAssignableFrom(t)) return Blank(t, v.ValueKind == JsonValueKind.String ? v.GetString() : t.Name, null);
            // An untyped asset field given as {"Sprite": "bet"} is a blank asset of that type and name.
            if (t == typeof(Object) && v.ValueKind == JsonValueKind.Object) { JsonProperty a = v.EnumerateObject().First(); return Blank(typeof(Object).Assembly.GetType("UnityEngine." + a.Name), a.Value.GetString(), null); }
            if (v.ValueKind == JsonValueKind.Object)
            {
                object o = Activator.CreateInstance(t, true);
                foreach (JsonProperty p in v.EnumerateObject()) { FieldInfo fi = t.GetField(p.Name); fi.SetValue(o, Value(go, p.Value, fi.FieldType)); }
                return o;
            }
            if (v.ValueKind == JsonValueKind.Number) return t.IsEnum ? Enum.ToObject(t, v.GetInt64()) : Convert.ChangeType(v.GetDouble(), t);
            GameObject g = go.transform.Find(v.GetString()).gameObject;
            return t == typeof(GameObject) || t == typeof(Object) ? g : (object)g.GetComponent(t);
        }

        // The component a placeholder's prefab carries when a base type is asked and its outline names none: the subclass named after it (Login -> UILogin).
        static readonly Dictionary<string, Type> concrete = new Dictionary<string, Type>();
        internal static Type Concrete(Type type, string name)
        {
            string k = type.FullName + "|" + name;
            if (concrete.TryGetValue(k, out Type t)) return t;
            string n = Norm(name);
            t = type;
            foreach (Type c in type.Assembly.GetTypes())
                if (!c.IsAbstract && c != type && type.IsAssignableFrom(c) && Norm(c.Name) == n) { t = c; break; }
            // With no matching class the asked type itself is kept; either answer is cached per
            // type and name.
            return concrete[k] = t;
        }
        /// <summary>
        /// For example UI_LoginPanel(Clone) becomes uiloginpanel, then loginpanel, then login,
        /// which matches a class named UILogin or Login_Panel.
        /// </summary>
        static string Norm(string n)
        {
            n = n.Replace("_", "").Replace("(Clone)", "").ToLowerInvariant();
            if (n.StartsWith("ui")) n = n.Substring(2);
            return n.EndsWith("panel") ? n.Substring(0, n.Length - 5) : n;
        }

        // Fills the null serialized fields of a component added to a placeholder: GameObject/Transform/component ones with blank children, sprites/materials blank, arrays/lists empty; not those its outline links to the parent ("..").
        internal static void FillPlaceholderFields(Component c, HashSet<(Component, string)> linked = null)
        {
            GameObject owner = c.gameObject;
            // Each child made below is one level deeper than its owner, and no fields are filled
            // on an object whose fillDepth is 4 or more.
            if (owner.fillDepth >= 4 || Object.Copier.IsEngineType(c.GetType())) return;
            for (Type t = c.GetType(); t != null && !Object.Copier.IsEngineType(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsInitOnly || f.IsNotSerialized || linked != null && linked.Contains((c, f.Name))) continue;
                    if (f.GetValue(c) == null && (ft.IsArray || ft == typeof(string) || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                    {
                        f.SetValue(c, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : ft == typeof(string) ? "" : Activator.CreateInstance(ft));
                        continue;
                    }
                    // A null Sprite or Material field gets a blank asset named after the field,
                    // where Unity leaves it null.
                    if ((ft == typeof(Sprite) || ft == typeof(Material)) && f.GetValue(c) == null) { f.SetValue(c, Blank(ft, f.Name, null)); continue; }
                    // Unity leaves an unassigned object reference null; here it gets a new child
                    // object named after the field, carrying the field's component type.
                    if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft) || ft.IsAbstract || Object.Alive(f.GetValue(c) as Object)) continue;
                    GameObject child = new GameObject(f.Name, true, false) { placeholder = true, fillDepth = owner.fillDepth + 1 };
                    child.transform.AttachTo(owner.transform);
                    Object v = ft == typeof(GameObject) ? child : ft == typeof(Transform) || ft == typeof(RectTransform) ? child.transform : (Object)child.AddComponent(ft);
                    f.SetValue(c, v);
                }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object result;
        public Object asset => result;
    }

    public static class Resources
    {
        /// <summary>
        /// Unlike Unity, which returns null for a path with no asset, every path gives a blank of
        /// the asked type, a GameObject when none is given.
        /// </summary>
        public static Object Load(string path) => Assets.Load("res:" + path, Assets.BaseName(path), null);
        public static Object Load(string path, Type systemTypeInstance) => Assets.Load("res:" + path, Assets.BaseName(path), systemTypeInstance);
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// The asset is loaded before the request is returned, not in the background as in Unity.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { result = Load(path, type) };
        /// <summary>
        /// LoadAll gives an empty array, where Unity returns every asset in the folder.
        /// </summary>
        public static Object[] LoadAll(string path) => new Object[0];
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        /// <summary>
        /// UnloadAsset does nothing.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object result;
        public Object asset => result;
        public Object[] allAssets => result == null ? new Object[0] : new[] { result };
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle bundle;
        public AssetBundle assetBundle => bundle;
    }

    // A bundle's content is not shipped: every asset asked of it is a blank placeholder named after it.
    public class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();

        static AssetBundle Open(string name)
        {
            AssetBundle b = new AssetBundle { name = name };
            loaded.Add(b);
            return b;
        }
        /// <summary>
        /// The file is never read or checked: any path, even a missing one, gives a new bundle
        /// named after its file name, and loading the same file twice gives two bundles, where
        /// Unity returns null in both cases.
        /// </summary>
        public static AssetBundle LoadFromFile(string path) => Open(Path.GetFileName(path));
        public static AssetBundle LoadFromFile(string path, uint crc) => LoadFromFile(path);
        /// <summary>
        /// The crc and offset are ignored.
        /// </summary>
        public static AssetBundle LoadFromFile(string path, uint crc, ulong offset) => LoadFromFile(path);
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest { bundle = LoadFromFile(path) };
        /// <summary>
        /// The bytes are not read; the bundle gets an empty name, so every in-memory bundle shares
        /// the same cache keys for assets of the same name.
        /// </summary>
        public static AssetBundle LoadFromMemory(byte[] binary) => Open("");
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => new AssetBundleCreateRequest { bundle = LoadFromMemory(binary) };

        public bool isStreamedSceneAssetBundle => false;
        public Object mainAsset => LoadAsset(name);
        /// <summary>
        /// Contains always answers true and the name lists are empty, where Unity reports the
        /// bundle's real content.
        /// </summary>
        public bool Contains(string name) => true;
        public string[] GetAllAssetNames() => new string[0];
        public string[] GetAllScenePaths() => new string[0];
        /// <summary>
        /// Unity's untyped LoadAsset returns an asset of any type; here it asks for a GameObject.
        /// </summary>
        public Object LoadAsset(string name) => LoadAsset(name, typeof(GameObject));
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        public Object LoadAsset(string name, Type type) =>
            type == typeof(AssetBundleManifest) ? new AssetBundleManifest { name = name } : Assets.Load("ab:" + this.name + "/" + name, Assets.BaseName(name), type);
        public AssetBundleRequest LoadAssetAsync(string name) => new AssetBundleRequest { result = LoadAsset(name) };
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest { result = LoadAsset(name, typeof(T)) };
        public AssetBundleRequest LoadAssetAsync(string name, Type type) => new AssetBundleRequest { result = LoadAsset(name, type) };
        /// <summary>
        /// No assets are given, and LoadAllAssetsAsync returns a request with a null asset and an
        /// empty allAssets.
        /// </summary>
        public Object[] LoadAllAssets() => new Object[0];
        public T[] LoadAllAssets<T>() where T : Object => new T[0];
        public Object[] LoadAllAssets(Type type) => new Object[0];
        public AssetBundleRequest LoadAllAssetsAsync() => new AssetBundleRequest();
        /// <summary>
        /// unloadAllLoadedObjects is ignored: assets already loaded from the bundle stay in the
        /// shared cache, where Unity destroys them when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { loaded.Remove(this); destroyed = true; }
    }

    public class AssetBundleManifest : Object
    {
        /// <summary>
        /// Both lists are always empty, where Unity's manifest names the built bundles and their
        /// dependencies.
        /// </summary>
        public string[] GetAllAssetBundles() => new string[0];
        public string[] GetAllDependencies(string assetBundleName) => new string[0];
    }

    public static class Caching
    {
        static readonly HashSet<string> cached = new HashSet<string>();
        internal static void Add(string url, int version) => cached.Add(url + "#" + version);
        /// <summary>
        /// Only versions recorded through Add count, so nothing from an earlier run is seen as
        /// cached, unlike Unity's disk cache.
        /// </summary>
        public static bool IsVersionCached(string url, int version) => cached.Contains(url + "#" + version);
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public class AudioClip : Object
    {
        public float length => frequency == 0 ? 0 : (float)samples / frequency;
        public int samples { get; internal set; }
        public int frequency { get; internal set; } = 44100;
        public int channels { get; internal set; } = 1;
        public AudioDataLoadState loadState => AudioDataLoadState.Loaded;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    // Pixels are kept; nothing is drawn, so ReadPixels reads a black screen. EncodeToPNG writes a real PNG.
    public class Texture2D : Texture
    {
        Color[] px;
        byte[] source;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { Size(width, height); format = textureFormat; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }
        internal Texture2D() : this(2, 2) { }

        void Size(int w, int h) { base.width = w; base.height = h; px = new Color[Math.Max(0, w * h)]; }
        public TextureFormat format { get; private set; }
        public Color GetPixel(int x, int y)
        {
            if (px.Length == 0) return new Color(0, 0, 0, 0);
            // Coordinates outside the texture are always clamped to the edge, whatever wrapMode
            // holds; Unity repeats them when wrapMode is Repeat.
            x = Math.Max(0, Math.Min(width - 1, x)); y = Math.Max(0, Math.Min(height - 1, y));
            return px[y * width + x];
        }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) { px[y * width + x] = color; source = null; } }
        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x = (int)Math.Floor(fx), y = (int)Math.Floor(fy);
            float tx = fx - x, ty = fy - y;
            Color a = Lerp(GetPixel(x, y), GetPixel(x + 1, y), tx), b = Lerp(GetPixel(x, y + 1), GetPixel(x + 1, y + 1), tx);
            return Lerp(a, b, ty);
        }
        static Color Lerp(Color a, Color b, float t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        public void SetPixels(Color[] colors) { Array.Copy(colors, px, Math.Min(colors.Length, px.Length)); source = null; }
        public void SetPixels32(Color32[] colors) => SetPixels(Array.ConvertAll(colors, c => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f)));
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
        public bool Resize(int w, int h) { Size(w, h); source = null; return true; }
        public void ReadPixels(Rect source, int destX, int destY) => ReadPixels(source, destX, destY, true);
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, new Color(0, 0, 0, 1));
        }

        // Takes the image's size from a PNG or JPEG header; the bytes are kept and given back by EncodeToPNG while unchanged.
        public bool LoadImage(byte[] data) => LoadImage(data, false);
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w = 0, h = 0;
            if (data != null && data.Length > 24 && data[0] == 0x89 && data[1] == 'P')
            {
                w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            else if (data != null && data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
                for (int i = 2; i + 8 < data.Length && data[i] == 0xFF;)
                {
                    int m = data[i + 1], len = data[i + 2] << 8 | data[i + 3];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { h = data[i + 5] << 8 | data[i + 6]; w = data[i + 7] << 8 | data[i + 8]; break; }
                    i += 2 + len;
                }
            // Unity decodes the pixels and shows an 8x8 question-mark image for data it can't
            // read; here pixels are never decoded and stay transparent black, and unreadable data
            // leaves a blank 8x8 texture.
            if (w <= 0 || h <= 0) { Size(8, 8); return false; }
            Size(w, h);
            source = data;
            return true;
        }

        public byte[] EncodeToPNG()
        {
            // A loaded JPEG is not kept, so its EncodeToPNG gives a transparent image of the same
            // size.
            if (source != null && source[0] == 0x89) return source;
            MemoryStream raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = px[y * width + x];
                    raw.WriteByte(B(c.r)); raw.WriteByte(B(c.g)); raw.WriteByte(B(c.b)); raw.WriteByte(B(c.a));
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            Chunk(png, "IHDR", new byte[] { (byte)(width >> 24), (byte)(width >> 16), (byte)(width >> 8), (byte)width, (byte)(height >> 24), (byte)(height >> 16), (byte)(height >> 8), (byte)height, 8, 6, 0, 0, 0 });
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        // No JPEG coder is at hand: the image is given as PNG, which every reader of image bytes takes.
        public byte[] EncodeToJPG() => EncodeToPNG();
        public byte[] EncodeToJPG(int quality) => EncodeToPNG();
        static byte B(float f) => (byte)Math.Max(0, Math.Min(255, (int)(f * 255 + 0.5f)));
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = Encoding.ASCII.GetBytes(type);
            s.Write(new byte[] { (byte)(data.Length >> 24), (byte)(data.Length >> 16), (byte)(data.Length >> 8), (byte)data.Length });
            s.Write(head); s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte[] part in new[] { head, data })
                foreach (byte b in part)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            crc ^= 0xFFFFFFFF;
            s.Write(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc });
        }
    }

    public class Sprite : Object
    {
        public Sprite() { }
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Vector4 border { get; private set; }
        public Texture2D associatedAlphaSplitTexture => null;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => Create(texture, rect, pivot, pixelsPerUnit, 0, 0, default);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) => Create(texture, rect, pivot, pixelsPerUnit, extrude, 0, default);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, int meshType, Vector4 border) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, border = border, name = texture != null ? texture.name : "" };
    }
}
