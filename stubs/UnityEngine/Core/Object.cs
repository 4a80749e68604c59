// Stand-in for the Unity engine: Object with the engine's null rules, Instantiate (deep copy), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int nextId;
        internal int id = --nextId;
        internal bool destroyed;
        internal string objName;

        public virtual string name { get => objName; set => objName = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !Alive(this);
        public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

        internal static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null), bn = ReferenceEquals(b, null);
            if (an || bn) return an && bn || (an ? b.destroyed : a.destroyed);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        // Destroy waits for the end of the frame (or t seconds of game time), DestroyImmediate acts now.
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            PlayerLoop.QueueDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored here, so any live object is destroyed at once. Unity
        /// refuses to destroy an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (Alive(obj)) obj.DestroyNow();
        }
        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // For a child GameObject, or a component on one, this stub moves the whole root tree
            // to the DontDestroyOnLoad scene. Unity applies DontDestroyOnLoad only to root
            // GameObjects and components on them, and for a child it logs a warning instead.
            if (go) go.transform.root.gameObject.scene = SceneManagement.SceneManager.DontDestroyScene;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FindAll(type, false)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> l = new List<T>();
            foreach (Object o in FindAll(typeof(T), false)) l.Add((T)o);
            return l.ToArray();
        }
        public static Object[] FindObjectsOfType(Type type) => new List<Object>(FindAll(type, false)).ToArray();
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object { foreach (Object o in FindAll(typeof(T), includeInactive)) return (T)o; return null; }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => new List<Object>(FindAll(typeof(T), includeInactive)).ConvertAll(o => (T)o).ToArray();
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (GameObject go in GameObject.sceneObjects.ToArray())
            {
                if (!Alive(go) || !includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.components.ToArray())
                    if (Alive(c) && type.IsInstanceOfType(c)) yield return c;
            }
        }

        public static Object Instantiate(Object original) => Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)Copier.NewInstance(original.GetType());
                new Copier().CopyFields(original, copy);
                copy.id = --nextId;
                copy.objName = original.objName + "(Clone)";
                return copy;
            }
            Copier cp = new Copier();
            GameObject clone = cp.CloneTree(srcGo);
            cp.CopyAll();
            clone.objName = srcGo.objName + "(Clone)";
            Transform t = clone.transform;
            if (parent != null)
            {
                if (pos == null && worldStays)
                {
                    Vector3 p = srcGo.transform.position; Quaternion r = srcGo.transform.rotation;
                    t.AttachTo(parent);
                    t.position = p; t.rotation = r;
                }
                else t.AttachTo(parent);
            }
            if (pos != null) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (parent == null) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
            if (parent == null) clone.JoinScene(SceneManagement.SceneManager.GetActiveScene());
            PlayerLoop.Refresh(clone);
            return original is GameObject ? clone : (Object)cp.map[original];
        }

        // Copies GameObject trees and serialized fields, remapping references inside the copied tree.
        internal sealed class Copier
        {
            internal readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            readonly List<Component> pairs = new List<Component>();

            internal static object NewInstance(Type t)
            {
                try { return Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
            }

            public GameObject CloneTree(GameObject src)
            {
                GameObject go = new GameObject(src.objName, src.transform is RectTransform, false);
                go.activeSelfFlag = src.activeSelfFlag;
                go.tagName = src.tagName; go.layer = src.layer; go.hideFlags = src.hideFlags; go.placeholder = src.placeholder;
                map[src] = go; map[src.transform] = go.transform;
                go.transform.CopyLocal(src.transform);
                foreach (Component c in src.components)
                {
                    if (c is Transform || !Alive(c)) continue;
                    Component n = (Component)NewInstance(c.GetType());
                    n.objName = c.objName;
                    if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
                    go.Attach(n);
                    map[c] = n; pairs.Add(c);
                }
                foreach (Transform ch in src.transform.children)
                    if (Alive(ch)) CloneTree(ch.gameObject).transform.AttachTo(go.transform);
                return go;
            }

            public void CopyAll()
            {
                foreach (Component c in pairs) CopyFields(c, map[c]);
            }

            static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
            static FieldInfo[] Fields(Type t)
            {
                if (fieldCache.TryGetValue(t, out FieldInfo[] f)) return f;
                List<FieldInfo> l = new List<FieldInfo>();
                for (Type x = t; x != null && x != typeof(Object) && x != typeof(Component) && x != typeof(Behaviour) && x != typeof(MonoBehaviour) && x != typeof(object); x = x.BaseType)
                {
                    bool engine = IsEngineType(x);
                    foreach (FieldInfo fi in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (fi.IsInitOnly || fi.IsNotSerialized || typeof(Delegate).IsAssignableFrom(fi.FieldType)) continue;
                        if (engine || fi.IsPublic || fi.IsDefined(typeof(SerializeField), true)) l.Add(fi);
                    }
                }
                return fieldCache[t] = l.ToArray();
            }

            internal static bool IsEngineType(Type t)
            {
                string ns = t.Namespace ?? "";
                return ns.StartsWith("UnityEngine") || ns.StartsWith("TMPro") || ns.StartsWith("Spine");
            }

            public void CopyFields(object src, object dst)
            {
                foreach (FieldInfo fi in Fields(src.GetType()))
                {
                    object v = fi.GetValue(src);
                    if (Convert(v, fi.FieldType, 0, out object nv)) fi.SetValue(dst, nv);
                }
            }

            bool Convert(object v, Type declared, int depth, out object result)
            {
                result = v;
                if (v == null) return true;
                Type t = v.GetType();
                if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return true;
                if (v is Object o) { if (map.TryGetValue(o, out object m)) result = m; return true; }
                if (v is Delegate || depth > 7) return false;
                if (t.IsArray)
                {
                    Type et = t.GetElementType();
                    if (typeof(Delegate).IsAssignableFrom(et)) return false;
                    Array a = (Array)v, na = Array.CreateInstance(et, a.Length);
                    for (int i = 0; i < a.Length; i++) if (Convert(a.GetValue(i), et, depth + 1, out object e)) na.SetValue(e, i);
                    result = na; return true;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Type et = t.GetGenericArguments()[0];
                    if (typeof(Delegate).IsAssignableFrom(et)) return false;
                    IList nl = (IList)Activator.CreateInstance(t);
                    foreach (object e in (IList)v) if (Convert(e, et, depth + 1, out object ne)) nl.Add(ne);
                    result = nl; return true;
                }
                if (t.IsValueType && (IsEngineType(t) || t.IsSerializable || t.Namespace == "System")) return true;
                if (!IsEngineType(t) && !t.IsSerializable || t.Namespace?.StartsWith("System") == true || t.IsGenericType) return false;
                // A plain serializable object reached twice maps to one copy here, so shared
                // references stay shared in the clone. Unity's serializer copies such objects by
                // value, one copy per field, unless the field is marked SerializeReference.
                if (map.TryGetValue(v, out object seen)) { result = seen; return true; }
                object copy = NewInstance(t);
                map[v] = copy;
                foreach (FieldInfo fi in Fields(t))
                    if (Convert(fi.GetValue(v), fi.FieldType, depth + 1, out object fv)) fi.SetValue(copy, fv);
                result = copy;
                return true;
            }
        }
    }

    public class MissingReferenceException : SystemException
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Component : Object
    {
        internal GameObject go;
        // A destroyed component's gameObject and transform throw, as the engine's do (its C# fields stay readable).
        public GameObject gameObject => destroyed ? throw Missing() : go;
        public Transform transform => destroyed ? throw Missing() : go?.transform;
        Exception Missing() => new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.CompareTag(tag);

        public Component GetComponent(Type type) => go.GetComponent(type);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(string type) => go.GetComponent(type);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type t) => go.GetComponentInChildren(t);
        public Component GetComponentInChildren(Type t, bool includeInactive) => go.GetComponentInChildren(t, includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public Component GetComponentInParent(Type t) => go.GetComponentInParent(t);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public Component[] GetComponents(Type t) => go.GetComponents(t);
        public void GetComponents<T>(List<T> results) => go.GetComponents(results);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public void GetComponentsInChildren<T>(List<T> results) => go.GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) => go.GetComponentsInChildren(includeInactive, results);
        public Component[] GetComponentsInChildren(Type t) => go.GetComponentsInChildren(t);
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) => go.GetComponentsInChildren(t, includeInactive);

        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessageUpwards(string methodName) => go.SendMessageUpwards(methodName);
        public void SendMessageUpwards(string methodName, object value) => go.SendMessageUpwards(methodName, value);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) => go.SendMessageUpwards(methodName, value, options);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => go.SendMessageUpwards(methodName, options);
        public void BroadcastMessage(string methodName) => go.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, object parameter) => go.BroadcastMessage(methodName, parameter);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => go.BroadcastMessage(methodName, parameter, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (this is Transform) { Debug.LogError("Can't destroy Transform component of '" + name + "'."); return; }
            PlayerLoop.Teardown(this);
            destroyed = true;
            go?.components.Remove(this);
        }
    }
}
