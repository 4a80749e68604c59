// Stand-in for the Unity engine: Animator, Animation, clips and curves; states keep their name and game-time clock and fire their clips' events, nothing is posed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        internal string entry;

        // An outline's clips: { "state": { "length": s, ("default": true: the state it plays when it becomes active,) "events": [{ "time": s, "function": "Name", "string"/"int"/"float": value }],
        // "keys": [{ "time": s, "path": "child", "active": false }] (the clip's keys on a child's active state) } }.
        internal static RuntimeAnimatorController Read(JsonElement states)
        {
            RuntimeAnimatorController r = new RuntimeAnimatorController();
            foreach (JsonProperty st in states.EnumerateObject()) if (st.Value.TryGetProperty("default", out JsonElement d) && d.GetBoolean()) r.entry = st.Name;
            r.animationClips = states.EnumerateObject().Select(st =>
            {
                AnimationClip c = new AnimationClip { name = st.Name, length = st.Value.TryGetProperty("length", out JsonElement l) ? l.GetSingle() : 1 };
                if (st.Value.TryGetProperty("events", out JsonElement evs))
                    foreach (JsonElement e in evs.EnumerateArray())
                        c.AddEvent(new AnimationEvent
                        {
                            time = e.GetProperty("time").GetSingle(),
                            functionName = e.GetProperty("function").GetString(),
                            stringParameter = e.TryGetProperty("string", out JsonElement sp) ? sp.GetString() : null,
                            intParameter = e.TryGetProperty("int", out JsonElement ip) ? ip.GetInt32() : 0,
                            floatParameter = e.TryGetProperty("float", out JsonElement fp) ? fp.GetSingle() : 0
                        });
                if (st.Value.TryGetProperty("keys", out JsonElement keys))
                    foreach (JsonElement k in keys.EnumerateArray()) c.keys.Add((k.GetProperty("time").GetSingle(), k.GetProperty("path").GetString(), k.GetProperty("active").GetBoolean()));
                return c;
            }).ToArray();
            return r;
        }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> evts = new List<AnimationEvent>();
        internal readonly List<(float time, string path, bool active)> keys = new List<(float, string, bool)>();
        public float length { get; set; } = 1;
        public float frameRate { get; set; } = 60;
        public AnimationEvent[] events { get => evts.ToArray(); set { evts.Clear(); evts.AddRange(value); } }
        public void AddEvent(AnimationEvent evt) { evts.Add(evt); }
    }

    public class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public string stringParameter { get; set; }
        public int intParameter { get; set; }
        public float floatParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public int shortNameHash { get; internal set; }
        public int fullPathHash => Animator.StringToHash("Base Layer." + name);
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }
        public bool IsName(string n) => n == name || n == "Base Layer." + name;
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> hashed = new Dictionary<int, string>();
        static readonly List<Animator> playing = new List<Animator>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string state = "";
        float acc, t0 = Time.time, spd = 1, fired;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool applyRootMotion { get; set; }
        public float speed { get => spd; set { acc = StateTime; t0 = Time.time; spd = value; } }
        public bool isInitialized => true;
        float StateTime => acc + (Time.time - t0) * spd;

        // Unity hashes names with CRC-32.
        public static int StringToHash(string name)
        {
            uint c = 0xFFFFFFFF;
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(name))
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? (c >> 1) ^ 0xEDB88320 : c >> 1;
            }
            var h = (int)~c;
            hashed[h] = name;
            return h;
        }

        AnimationClip[] Clips => runtimeAnimatorController != null && runtimeAnimatorController.animationClips != null ? runtimeAnimatorController.animationClips : new AnimationClip[0];
        AnimationClip Clip(string name) => Clips.FirstOrDefault(c => c != null && c.name == name);
        float ClipLength(string name) => Clip(name)?.length ?? 1;

        // Each frame after Update, every playing state fires the events and sets the keys its clock passed, as the engine does.
        internal static void Tick()
        {
            foreach (Animator a in playing.ToArray())
            {
                if (!Alive(a)) { playing.Remove(a); continue; }
                float from = a.fired, now = a.StateTime;
                a.fired = now;
                AnimationClip c = a.Clip(a.state);
                if (c == null || !a.isActiveAndEnabled) continue;
                string s = a.state;
                foreach (AnimationEvent e in c.events.OrderBy(e => e.time))
                    if (e.time > from && e.time <= now && a.state == s && Alive(a)) a.Fire(e);
                foreach (var k in c.keys)
                    if (k.time > from && k.time <= now && a.state == s && Alive(a)) a.transform.Find(k.path).gameObject.SetActive(k.active);
            }
        }

        // Calls the event's function on every behaviour of the object that has it, private ones too, with the parameter its type takes.
        void Fire(AnimationEvent e)
        {
            bool any = false;
            foreach (Component c in gameObject.components.ToArray())
            {
                if (!(c is MonoBehaviour) || !Alive(c)) continue;
                MethodInfo m = null;
                for (Type t = c.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == e.functionName && x.GetParameters().Length <= 1);
                if (m == null) continue;
                any = true;
                ParameterInfo[] p = m.GetParameters();
                Type pt = p.Length == 0 ? null : p[0].ParameterType;
                object arg = pt == null ? null : pt == typeof(string) ? e.stringParameter : pt == typeof(float) ? e.floatParameter : pt == typeof(int) ? e.intParameter
                    : pt.IsEnum ? Enum.ToObject(pt, e.intParameter) : pt == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
                PlayerLoop.Call(c, m, pt == null ? null : new[] { arg });
            }
            if (!any) Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + state + "' has no receiver!");
        }

        // Each time it becomes active it starts from its default state.
        bool on;
        internal void Refresh() { bool now = isActiveAndEnabled; if (now && !on && runtimeAnimatorController?.entry != null) Play(runtimeAnimatorController.entry); on = now; }
        public void Play(string stateName) => Play(stateName, -1, 0);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0);
        /// <summary>
        /// The layer argument is ignored here, while Unity plays the state on the given layer.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            StringToHash(stateName);
            acc = float.IsInfinity(normalizedTime) ? 0 : normalizedTime * ClipLength(stateName);
            t0 = Time.time;
            fired = acc > 0 ? acc : -1;
            if (!playing.Contains(this)) playing.Add(this);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0) => Play(hashed.ContainsKey(stateNameHash) ? N(stateNameHash) : state, layer, normalizedTime);
        /// <summary>
        /// The state switches at once here, while Unity blends from the current state over
        /// transitionDuration.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) => Play(stateName);
        public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime = 0) => Play(stateName, layer, normalizedTime);
        public void CrossFade(int stateHash, float transitionDuration, int layer = -1, float normalizedTime = 0) => Play(stateHash, layer, normalizedTime);
        /// <summary>
        /// Only the state clock moves forward here, so the passed events fire at the next Tick,
        /// while Unity's Update evaluates the animator at once, posing the object and firing
        /// events.
        /// </summary>
        public void Update(float deltaTime) { acc += deltaTime * spd; }
        public void Rebind() { state = ""; acc = 0; t0 = Time.time; bools.Clear(); ints.Clear(); floats.Clear(); }
        public void Stop() { acc = StateTime; spd = 0; t0 = Time.time; }

        /// <summary>
        /// layerIndex is ignored and loop is always false here, while Unity reads both from the
        /// given layer's current state and its clip.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var len = ClipLength(state);
            return new AnimatorStateInfo { name = state, shortNameHash = StringToHash(state), length = len, speed = spd, normalizedTime = StateTime / len };
        }

        // A trigger starts the state of its name; with no clips known, the current state's clock starts again.
        public void SetTrigger(string name)
        {
            // Unity follows the controller's transitions instead and clears the trigger when a
            // transition consumes it, while here it stays set until ResetTrigger.
            bools[name] = true;
            if (Clip(name) != null) Play(name);
            else if (Clips.Length == 0) { acc = 0; t0 = Time.time; }
        }
        public void SetTrigger(int id) => SetTrigger(N(id));
        public void ResetTrigger(string name) { bools.Remove(name); }
        public void ResetTrigger(int id) => ResetTrigger(N(id));
        static string N(int id) => hashed.TryGetValue(id, out var n) ? n : id.ToString();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetBool(int id, bool value) => SetBool(N(id), value);
        public bool GetBool(int id) => GetBool(N(id));
        public void SetInteger(int id, int value) => SetInteger(N(id), value);
        public int GetInteger(int id) => GetInteger(N(id));
        public void SetFloat(int id, float value) => SetFloat(N(id), value);
        public float GetFloat(int id) => GetFloat(N(id));
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        AnimationClip current;
        float start;
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public void AddClip(AnimationClip c, string name) { clips[name] = c; }
        public AnimationClip GetClip(string name) => clips.TryGetValue(name, out var c) ? c : clip != null && clip.name == name ? clip : null;
        public bool Play() => clip != null && Begin(clip);
        public bool Play(string animation) { var c = GetClip(animation); return c != null && Begin(c); }
        bool Begin(AnimationClip c) { current = c; start = Time.time; return true; }
        public void Stop() { current = null; }
        public void Stop(string name) { if (current != null && current.name == name) current = null; }
        /// <summary>
        /// isPlaying ends one clip length after Begin whatever the wrap mode, while Unity keeps a
        /// looping clip playing until it is stopped.
        /// </summary>
        public bool isPlaying => current != null && Time.time - start < current.length;
        public bool IsPlaying(string name) => isPlaying && current.name == name;
    }

    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    public class AnimationCurve
    {
        public Keyframe[] keys { get; set; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public int length => keys.Length;
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1)
        {
            var s = (v1 - v0) / (t1 - t0);
            return new AnimationCurve(new Keyframe(t0, v0, s, s), new Keyframe(t1, v1, s, s));
        }

        // Cubic Hermite between the keys around t, clamped outside them.
        public float Evaluate(float t)
        {
            var k = keys;
            if (k.Length == 0) return 0;
            if (t <= k[0].time) return k[0].value;
            if (t >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 1;
            while (k[i].time < t) i++;
            Keyframe a = k[i - 1], b = k[i];
            float dt = b.time - a.time, s = (t - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
        }
    }
}
