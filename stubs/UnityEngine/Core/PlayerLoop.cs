// Stand-in for the Unity engine: the player loop that drives the MonoBehaviour lifecycle, coroutines, Invoke and end-of-frame Destroy.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 30f;

        internal sealed class Invocation { public string method; public float at, repeat; }
        sealed class Hooks { public MethodInfo Awake, Start, Update, LateUpdate, FixedUpdate, OnEnable, OnDisable, OnDestroy; }

        static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> liveSet = new HashSet<MonoBehaviour>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<MonoBehaviour> invokers = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly List<AsyncOperation> ops = new List<AsyncOperation>();
        static readonly List<Task> io = new List<Task>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<Type, Hooks> hooks = new Dictionary<Type, Hooks>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        const int Outside = 0, FixedPhase = 1, UpdatePhase = 2, EndPhase = 3;
        static int phase;

        // Runs one frame: time advances by FrameTime, then scene loads, FixedUpdate, Start, Update, coroutines, Invoke, LateUpdate, end of frame, Destroy.
        public static void RunFrame()
        {
            WaitIO();
            Time.Advance(FrameTime);
            while (posted.TryDequeue(out Action a)) Guard(a);
            SceneManagement.SceneManager.Tick();
            foreach (AsyncOperation op in ops.ToArray()) if (op.Poll()) ops.Remove(op);

            phase = FixedPhase;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Each(h => h.FixedUpdate);
                Resume(FixedPhase);
            }
            phase = UpdatePhase;
            // Start runs here, after the FixedUpdate steps, and Each skips behaviours not yet
            // started. So a behaviour enabled since the last frame gets no FixedUpdate in its
            // first frame. In Unity, Start runs before that frame's FixedUpdate.
            for (int i = 0; i < 10 && startQueue.Count > 0; i++)
            {
                MonoBehaviour[] q = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour mb in q)
                {
                    mb.startQueued = false;
                    if (mb.destroyed || !mb.enabledState || mb.started) continue;
                    mb.started = true;
                    MethodInfo m = Get(mb.GetType()).Start;
                    if (m == null) continue;
                    object r = Call(mb, m, null);
                    if (r is IEnumerator e && mb.isActiveAndEnabledForRoutines) Start(mb, e, null);
                }
            }
            Each(h => h.Update);
            RunInvokes();
            Resume(UpdatePhase);
            Animator.Tick();
            Each(h => h.LateUpdate);
            phase = EndPhase;
            Resume(EndPhase);
            foreach (KeyValuePair<Object, float> d in doomed.ToArray())
                if (d.Value <= Time.time) { doomed.Remove(d); if (Object.Alive(d.Key)) d.Key.DestroyNow(); }
            phase = Outside;
        }

        // Sends OnApplicationQuit, then destroys every object as the player does when it closes.
        public static void Shutdown()
        {
            Send("OnApplicationQuit", null);
            foreach (GameObject g in GameObject.sceneObjects.ToArray()) if (Object.Alive(g) && g.transform.parent == null) g.DestroyNow();
            PlayerPrefs.Save();
        }

        // Sends OnApplicationPause(paused) and OnApplicationFocus(!paused) to every live behaviour.
        public static void Pause(bool paused)
        {
            Send("OnApplicationPause", paused);
            Send("OnApplicationFocus", !paused);
        }

        // The app goes to the background for that many seconds of real time (the game reads the wall clock on resume) and comes
        // back: no frame runs meanwhile, and realtimeSinceStartup moves on by them.
        public static void Background(float seconds)
        {
            Pause(true);
            System.Threading.Thread.Sleep((int)(seconds * 1000));
            Time.background += seconds;
            Pause(false);
        }

        static void Send(string name, object arg)
        {
            foreach (MonoBehaviour mb in live.ToArray())
            {
                if (mb.destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), name, arg);
                if (m != null && m.GetParameters().Length == (arg == null ? 0 : 1)) Call(mb, m, arg == null ? null : new[] { arg });
            }
        }

        // A stand-in doing background I/O (HTTP, sockets) registers its task: while one is pending, each frame waits up to FrameTime of
        // real time for it, so game time does not race ahead of the replies.
        public static void TrackIO(Task task) { lock (io) io.Add(task); }
        static void WaitIO()
        {
            Task[] t;
            lock (io) { io.RemoveAll(x => x.IsCompleted); t = io.ToArray(); }
            if (t.Length > 0) Task.WaitAny(t, (int)(FrameTime * 1000));
        }

        internal static void Post(Action a) => posted.Enqueue(a);
        internal static void Track(AsyncOperation op) => ops.Add(op);
        internal static void QueueDestroy(Object o, float at) => doomed.Add(new KeyValuePair<Object, float>(o, at));

        static void Guard(Action a) { try { a(); } catch (Exception e) { Debug.LogException(e); } }

        static void Each(Func<Hooks, MethodInfo> pick)
        {
            foreach (MonoBehaviour mb in live.ToArray())
            {
                if (mb.destroyed || !mb.started || !mb.enabledState) continue;
                MethodInfo m = pick(Get(mb.GetType()));
                if (m != null) Call(mb, m, null);
            }
        }

        static Hooks Get(Type t)
        {
            if (hooks.TryGetValue(t, out Hooks h)) return h;
            h = new Hooks();
            foreach (FieldInfo f in typeof(Hooks).GetFields()) f.SetValue(h, Lifecycle(t, f.Name));
            return hooks[t] = h;
        }

        static MethodInfo Lifecycle(Type t, string name)
        {
            for (Type x = t; x != null && x != typeof(MonoBehaviour) && x != typeof(ScriptableObject); x = x.BaseType)
                foreach (MethodInfo m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition) return m;
            return null;
        }

        // Finds a message receiver as the engine does: declared on the class or a base class, public or not.
        internal static MethodInfo FindMethod(Type t, string name, object arg)
        {
            string key = t.FullName + ":" + name + ":" + (arg?.GetType().FullName ?? "");
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo none = null, one = null;
            for (Type x = t; x != null && x != typeof(Object); x = x.BaseType)
                foreach (MethodInfo m in x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] p = m.GetParameters();
                    if (p.Length == 0) none ??= m;
                    else if (p.Length == 1 && (arg == null ? !p[0].ParameterType.IsValueType : p[0].ParameterType.IsInstanceOfType(arg))) one ??= m;
                }
            return methods[key] = arg != null ? one ?? none : none ?? one;
        }

        internal static void CallIfDeclared(object target, string name)
        {
            MethodInfo m = Lifecycle(target.GetType(), name);
            if (m != null) Call(target, m, null);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        // Brings the behaviours of a tree (or one component) in line with its active state: Awake, OnEnable, OnDisable.
        internal static void Refresh(GameObject g, Component only = null)
        {
            if (g.destroyed || !g.inScene) return;
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            if (only != null) { if (only is MonoBehaviour m) list.Add(m); }
            else foreach (Transform t in g.transform.Walk()) foreach (Component c in t.gameObject.components) if (c is MonoBehaviour m) list.Add(m); else if (c is Animator an) an.Refresh();
            foreach (MonoBehaviour mb in list)
            {
                if (mb.destroyed || mb.go == null || !mb.go.inScene) continue;
                if (liveSet.Add(mb)) live.Add(mb);
                bool active = mb.go.activeInHierarchy;
                if (active && !mb.awoken)
                {
                    mb.awoken = true;
                    MethodInfo a = Get(mb.GetType()).Awake;
                    if (a != null) Call(mb, a, null);
                    if (mb.destroyed) continue;
                    active = mb.go.activeInHierarchy;
                }
                bool on = active && mb.enabledFlag && mb.awoken;
                if (on && !mb.enabledState)
                {
                    mb.enabledState = true;
                    if (!mb.started && !mb.startQueued) { mb.startQueued = true; startQueue.Add(mb); }
                    MethodInfo e = Get(mb.GetType()).OnEnable;
                    if (e != null) Call(mb, e, null);
                }
                else if (!on && mb.enabledState)
                {
                    mb.enabledState = false;
                    MethodInfo d = Get(mb.GetType()).OnDisable;
                    if (d != null) Call(mb, d, null);
                }
                if (!active) foreach (Coroutine c in mb.routines.ToArray()) Stop(c);
            }
        }

        internal static void TeardownTree(GameObject g)
        {
            foreach (Transform t in new List<Transform>(g.transform.Walk()))
                foreach (Component c in t.gameObject.components.ToArray()) Teardown(c);
        }

        internal static void Teardown(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (mb.enabledState)
            {
                mb.enabledState = false;
                MethodInfo d = Get(mb.GetType()).OnDisable;
                if (d != null) Call(mb, d, null);
            }
            foreach (Coroutine co in mb.routines.ToArray()) Stop(co);
            mb.invokes.Clear();
            if (mb.awoken)
            {
                MethodInfo d = Get(mb.GetType()).OnDestroy;
                if (d != null) Call(mb, d, null);
            }
            mb.destroyed = true;
            if (liveSet.Remove(mb)) live.Remove(mb);
        }

        // A coroutine that ends in its first run is no coroutine: StartCoroutine gives null, as the engine does.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            Coroutine c = new Coroutine { owner = owner, root = routine, method = method };
            c.stack.Push(routine);
            owner.routines.Add(c);
            routines.Add(c);
            Step(c);
            return c.done ? null : c;
        }

        internal static void Stop(Coroutine c)
        {
            c.done = true;
            routines.Remove(c);
            c.owner?.routines.Remove(c);
        }

        // A coroutine that ends resumes at once the coroutines waiting on it, as the engine does.
        static void Finish(Coroutine c)
        {
            Stop(c);
            foreach (Coroutine w in routines.ToArray())
                if (!w.done && w.wait == c && Object.Alive(w.owner) && w.owner.isActiveAndEnabledForRoutines) Step(w);
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { Finish(c); return; }
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(c); return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator ie) { c.stack.Push(ie); continue; }
                c.wait = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame && phase != UpdatePhase && phase != FixedPhase) c.frame++;
                return;
            }
        }

        static bool Ready(Coroutine c, int now)
        {
            switch (c.wait)
            {
                case null: return now == UpdatePhase && Time.frameCount > c.frame;
                case WaitForSeconds _: return now == UpdatePhase && Time.frameCount > c.frame && Time.time >= c.until;
                case WaitForEndOfFrame _: return now == EndPhase && Time.frameCount >= c.frame;
                case WaitForFixedUpdate _: return now == FixedPhase && Time.frameCount > c.frame;
                case Coroutine co: return now == UpdatePhase && co.done;
                case AsyncOperation op: return now == UpdatePhase && op.isDone;
                default:
                    if (now != UpdatePhase) return false;
                    PropertyInfo p = c.wait.GetType().GetProperty("keepWaiting");
                    if (p != null && p.PropertyType == typeof(bool)) return !(bool)p.GetValue(c.wait);
                    p = c.wait.GetType().GetProperty("isDone");
                    if (p != null && p.PropertyType == typeof(bool)) return (bool)p.GetValue(c.wait);
                    return Time.frameCount > c.frame;
            }
        }

        static void Resume(int now)
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (c.done) continue;
                if (!Object.Alive(c.owner) || !c.owner.isActiveAndEnabledForRoutines) { Stop(c); continue; }
                bool ready;
                try { ready = Ready(c, now); } catch (Exception e) { Debug.LogException(e); Stop(c); continue; }
                if (ready) Step(c);
            }
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            mb.invokes.Add(new Invocation { method = method, at = Time.time + time, repeat = repeat });
            if (!invokers.Contains(mb)) invokers.Add(mb);
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in invokers.ToArray())
            {
                if (mb.destroyed || mb.invokes.Count == 0) { invokers.Remove(mb); continue; }
                foreach (Invocation i in mb.invokes.ToArray())
                {
                    if (i.at > Time.time || !mb.invokes.Contains(i)) continue;
                    if (i.repeat > 0) i.at += i.repeat; else mb.invokes.Remove(i);
                    MethodInfo m = FindMethod(mb.GetType(), i.method, null);
                    if (m != null && m.GetParameters().Length == 0) Call(mb, m, null);
                    else Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + i.method + " couldn't be called.");
                    if (mb.destroyed) break;
                }
            }
        }
    }
}
