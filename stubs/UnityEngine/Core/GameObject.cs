// Stand-in for the Unity engine: GameObject, a named node holding a Transform and components.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true, inScene, placeholder;
        internal int fillDepth;
        internal string tagName = "Untagged";
        internal Scene sceneRef;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, true) { }
        public GameObject(string name, params Type[] components) : this(name, Array.Exists(components, c => c == typeof(RectTransform)), true)
        {
            foreach (Type t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool live)
        {
            objName = name;
            tr = rect ? new RectTransform() : new Transform();
            Attach(tr);
            if (live) JoinScene(SceneManager.GetActiveScene());
        }

        internal void JoinScene(Scene s)
        {
            if (transform.parent == null) sceneRef = s;
            foreach (Transform t in transform.Walk())
            {
                GameObject g = t.gameObject;
                if (!g.inScene) { g.inScene = true; sceneObjects.Add(g); }
            }
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, whereas Unity throws when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get => tagName; set => tagName = value; }
        public bool CompareTag(string tag) => tagName == tag;
        public Scene scene
        {
            get { Transform r = tr.root; return r.gameObject.sceneRef; }
            internal set { tr.root.gameObject.sceneRef = value; }
        }
        internal bool IsAsset => !inScene;

        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy => activeSelfFlag && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed) return;
            activeSelfFlag = value;
            PlayerLoop.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return null;
            if (type == typeof(RectTransform)) { if (tr is RectTransform) return null; ToRect(); return tr; }
            string ns = type.Namespace ?? "";
            if (!(tr is RectTransform) && (ns.StartsWith("UnityEngine.UI") || ns.StartsWith("UnityEngine.EventSystems") || ns.StartsWith("TMPro") || type == typeof(Canvas) || type == typeof(CanvasGroup))) ToRect();
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (placeholder) Assets.FillPlaceholderFields(c);
            PlayerLoop.Refresh(this, c);
            return c;
        }

        void ToRect()
        {
            RectTransform r = new RectTransform();
            Transform old = tr;
            r.parentRef = old.parentRef;
            r.CopyLocal(old);
            components[components.IndexOf(old)] = r;
            r.go = this;
            r.children.AddRange(old.children);
            foreach (Transform ch in r.children) ch.parentRef = r;
            if (old.parentRef != null) old.parentRef.children[old.parentRef.children.IndexOf(old)] = r;
            tr = r;
            old.destroyed = true;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (Alive(c) && type.IsInstanceOfType(c)) return c;
            // On a placeholder object a missing concrete component is created and returned here,
            // whereas Unity's GetComponent never adds a component and gives null.
            if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return AddComponent(Assets.Concrete(type, name));
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    if (Alive(c) && (t.Name == type || t.FullName == type)) return c;
            return null;
        }
        public T[] GetComponents<T>() { List<T> l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in components) if (Alive(c) && c is T t) results.Add(t);
        }
        public Component[] GetComponents(Type type) => components.FindAll(c => Alive(c) && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (Transform t in tr.Walk())
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components) if (Alive(c) && type.IsInstanceOfType(c)) return c;
            }
            // As in GetComponent, a placeholder object gets the missing component added instead of
            // the null Unity would return.
            if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return AddComponent(Assets.Concrete(type, name));
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { List<T> l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (Transform t in tr.Walk())
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components) if (Alive(c) && c is T x) results.Add(x);
        }
        public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> l = new List<Component>();
            foreach (Component c in GetComponentsInChildren<Component>(includeInactive)) if (type.IsInstanceOfType(c)) l.Add(c);
            return l.ToArray();
        }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = tr; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy || t == tr)
                    foreach (Component c in t.gameObject.components) if (Alive(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public static GameObject Find(string name)
        {
            foreach (GameObject g in sceneObjects.ToArray())
            {
                if (!Alive(g) || !g.activeInHierarchy) continue;
                if (name.Contains('/'))
                {
                    string p = name.TrimStart('/');
                    if (g.transform.parent != null) continue;
                    int i = p.IndexOf('/');
                    if (i < 0 ? g.name == p : g.name == p.Substring(0, i))
                    {
                        Transform t = i < 0 ? g.transform : g.transform.Find(p.Substring(i + 1));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                }
                else if (g.name == name) return g;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined simply gives null in this stub, unlike Unity, which throws for
        /// an undefined tag.
        /// </summary>
        public static GameObject FindWithTag(string tag) => sceneObjects.Find(g => Alive(g) && g.activeInHierarchy && g.tagName == tag);

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (Transform t = tr; t != null; t = t.parent) any |= Deliver(t.gameObject, methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool any = false;
            foreach (Transform t in tr.Walk()) if (t.gameObject.activeInHierarchy) any |= Deliver(t.gameObject, methodName, parameter);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        static bool Deliver(GameObject g, string methodName, object value)
        {
            bool any = false;
            foreach (Component c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour) || !Alive(c)) continue;
                MethodInfo m = PlayerLoop.FindMethod(c.GetType(), methodName, value);
                if (m == null) continue;
                any = true;
                PlayerLoop.Call(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            return any;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            PlayerLoop.TeardownTree(this);
            foreach (Transform t in new List<Transform>(tr.Walk()))
            {
                GameObject g = t.gameObject;
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                if (g.inScene) { sceneObjects.Remove(g); g.inScene = false; }
            }
            tr.Detach();
        }
    }
}
