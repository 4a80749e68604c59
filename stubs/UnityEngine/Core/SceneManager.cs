// Stand-in for the Unity engine: scenes load by name or index and fire the scene events; their content is what the game's code creates.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        internal Scene(int h) { handle = h; }
        SceneManager.Data D => SceneManager.Get(handle);
        public string name => D?.name;
        public int buildIndex => D?.index ?? -1;
        public bool isLoaded => D != null && D.loaded;
        public GameObject[] GetRootGameObjects() { List<GameObject> l = new List<GameObject>(); GetRootGameObjects(l); return l.ToArray(); }
        /// <summary>
        /// Objects are returned even for a scene that is not loaded; Unity throws an
        /// ArgumentException there.
        /// </summary>
        public void GetRootGameObjects(List<GameObject> roots)
        {
            roots.Clear();
            foreach (GameObject g in GameObject.sceneObjects)
                if (g && g.transform.parent == null && g.sceneRef.handle == handle) roots.Add(g);
        }
        public override int GetHashCode() => handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }

    public static class SceneManager
    {
        internal sealed class Data { public string name; public int index; public bool loaded; }
        sealed class Pending { public string name; public int index; public LoadSceneMode mode; public AsyncOperation op; public bool done; }

        // The build's scenes as the game's code names them: the start scene, the login scene, the main scene.
        static readonly string[] buildScenes = { "Start", "Login", "Main" };
        static readonly Dictionary<int, Data> scenes = new Dictionary<int, Data>();
        static readonly List<Pending> pending = new List<Pending>();
        static int nextHandle = 1, active;
        internal static readonly Scene DontDestroyScene = Create("DontDestroyOnLoad", -1);

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        static Scene Create(string name, int index)
        {
            int h = nextHandle++;
            scenes[h] = new Data { name = name, index = index, loaded = true };
            return new Scene(h);
        }
        internal static Data Get(int h) => scenes.TryGetValue(h, out Data d) ? d : null;

        public static Scene GetActiveScene()
        {
            if (active == 0) active = Create(buildScenes[0], 0).handle;
            return new Scene(active);
        }
        public static Scene GetSceneByName(string name) { foreach (Scene s in Loaded()) if (s.name == name) return s; return default; }
        public static Scene GetSceneByBuildIndex(int index) { foreach (Scene s in Loaded()) if (s.buildIndex == index) return s; return default; }
        static List<Scene> Loaded()
        {
            GetActiveScene();
            List<Scene> l = new List<Scene>();
            foreach (KeyValuePair<int, Data> s in scenes) if (s.Key != DontDestroyScene.handle && s.Value.loaded) l.Add(new Scene(s.Key));
            return l;
        }

        static int IndexOf(string name) => System.Array.IndexOf(buildScenes, name);
        /// <summary>
        /// A build index outside the three build scenes still loads, as an empty scene named
        /// "Scene" plus the index. Unity logs an error instead and loads nothing.
        /// </summary>
        static string NameOf(int index) => index >= 0 && index < buildScenes.Length ? buildScenes[index] : "Scene" + index;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        /// <summary>
        /// A name that is not a build scene still loads here, with build index -1. Unity logs an
        /// error for a scene missing from the build settings and loads nothing.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add(new Pending { name = sceneName, index = IndexOf(sceneName), mode = mode });
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => pending.Add(new Pending { name = NameOf(sceneBuildIndex), index = sceneBuildIndex, mode = mode });
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Async(NameOf(sceneBuildIndex), sceneBuildIndex, mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Async(sceneName, IndexOf(sceneName), mode);
        static AsyncOperation Async(string name, int index, LoadSceneMode mode)
        {
            Pending p = new Pending { name = name, index = index, mode = mode };
            p.op = new AsyncOperation { check = () => p.done, fakeProgress = 0.9f };
            pending.Add(p);
            return p.op;
        }

        /// <summary>
        /// The scene's objects are destroyed and sceneUnloaded fires during this call, with no
        /// frame in between. The returned operation is always a fresh one, even for a scene that is
        /// not loaded. Unity unloads over later frames and returns null for a scene it cannot
        /// unload.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            Unload(scene);
            return new AsyncOperation();
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));

        static void Unload(Scene s)
        {
            if (!s.isLoaded) return;
            foreach (GameObject g in s.GetRootGameObjects()) g.DestroyNow();
            scenes[s.handle].loaded = false;
            Fire(() => sceneUnloaded?.Invoke(s));
        }

        static void Fire(System.Action a) { try { a(); } catch (System.Exception e) { Debug.LogException(e); } }

        // A scene's objects: the children of its outline (<name>.unity.prefab.json) become its root objects.
        static void Content(Scene n)
        {
            GameObject holder = new GameObject(n.name, true, false) { placeholder = true };
            Assets.Outline(holder, n.name + ".unity");
            foreach (Transform t in holder.transform.children.ToArray())
            {
                t.Detach();
                t.gameObject.JoinScene(n);
                PlayerLoop.Refresh(t.gameObject);
            }
        }

        // Called by the player loop at the start of each frame: the loads asked for in the frame before happen now.
        internal static void Tick()
        {
            foreach (Pending p in pending.ToArray())
            {
                if (p.op != null && !p.op.allowSceneActivation) continue;
                pending.Remove(p);
                Scene old = GetActiveScene();
                if (p.mode == LoadSceneMode.Single)
                    foreach (Scene s in Loaded()) Unload(s);
                Scene n = Create(p.name, p.index);
                Time.levelLoadTime = Time.time;
                if (p.mode == LoadSceneMode.Single) { active = n.handle; Fire(() => activeSceneChanged?.Invoke(old, n)); }
                Fire(() => Content(n));
                Fire(() => sceneLoaded?.Invoke(n, p.mode));
                p.done = true;
            }
        }
    }
}
