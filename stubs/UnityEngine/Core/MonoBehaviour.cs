// Stand-in for the Unity engine: Behaviour, MonoBehaviour (coroutines, Invoke), ScriptableObject and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set { if (enabledFlag == value) return; enabledFlag = value; if (go != null) PlayerLoop.Refresh(go, this); }
        }
        public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy && !destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enabledState, startQueued;
        internal readonly List<Coroutine> routines = new List<Coroutine>();
        internal readonly List<PlayerLoop.Invocation> invokes = new List<PlayerLoop.Invocation>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!isActiveAndEnabledForRoutines)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.Start(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = PlayerLoop.FindMethod(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator e = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            if (!isActiveAndEnabledForRoutines) return null;
            return PlayerLoop.Start(this, e, methodName);
        }
        internal bool isActiveAndEnabledForRoutines => go != null && !destroyed && go.activeInHierarchy && go.inScene;

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in routines.ToArray()) if (c.root == routine) PlayerLoop.Stop(c);
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == this) PlayerLoop.Stop(routine); }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in routines.ToArray()) if (c.method == methodName) PlayerLoop.Stop(c);
        }
        public void StopAllCoroutines() { foreach (Coroutine c in routines.ToArray()) PlayerLoop.Stop(c); }

        public void Invoke(string methodName, float time) => PlayerLoop.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => invokes.Clear();
        public void CancelInvoke(string methodName) => invokes.RemoveAll(i => i.method == methodName);
        public bool IsInvoking() => invokes.Count > 0;
        public bool IsInvoking(string methodName) => invokes.Exists(i => i.method == methodName);
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject o = (ScriptableObject)Activator.CreateInstance(type, true);
            o.objName = "";
            PlayerLoop.CallIfDeclared(o, "Awake");
            PlayerLoop.CallIfDeclared(o, "OnEnable");
            return o;
        }
        public static ScriptableObject CreateInstance(string className)
        {
            foreach (Type t in typeof(ScriptableObject).Assembly.GetTypes())
                if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
            return null;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float end;
        public float waitTime { get; set; }
        /// <summary>
        /// Here the end time is fixed when the object is built, and a later change to waitTime does
        /// not move it. Unity's WaitForSecondsRealtime starts counting on its first keepWaiting
        /// check, using waitTime as it is then, and resets once the wait ends so the same instance
        /// can be yielded again.
        /// </summary>
        public WaitForSecondsRealtime(float time) { waitTime = time; end = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < end;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    // An operation that finishes later; isDone is checked by the player loop, which then fires completed.
    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> check;
        internal float fakeProgress;
        bool finished, fired;
        Action<AsyncOperation> handlers;
        public AsyncOperation() { PlayerLoop.Track(this); }
        public bool isDone { get { if (!finished && (check == null || check())) finished = true; return finished; } }
        public virtual float progress => isDone ? 1f : fakeProgress;
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (fired) value(this); else handlers += value; }
            remove { handlers -= value; }
        }
        internal bool Poll()
        {
            if (!isDone) return false;
            fired = true;
            Action<AsyncOperation> h = handlers;
            handlers = null;
            try { h?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
            return true;
        }
    }
}
