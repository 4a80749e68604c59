// Stand-in for the Spine runtime (spine-csharp): an AnimationState that plays named animations over game time and fires their events and Complete; no skeleton data ships,
// so an animation's duration and events come from the outline Prefabs/<skeleton>.prefab.json ({"animations": {name: {"duration", "events": [{"time", "name"}]}}}), else it lasts 1 second.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public float Duration { get; set; }
        internal readonly List<(float time, EventData data)> events = new List<(float, EventData)>();
        public Animation(string name, float duration) { Name = name; Duration = duration; }
    }

    public class EventData { public string Name { get; } public EventData(string name) { Name = name; } }
    public class Event { public EventData Data { get; } public Event(EventData data) { Data = data; } }

    public class Skin { public string Name { get; } public Skin(string name) { Name = name; } }
    public abstract class Attachment { public string Name { get; } protected Attachment(string name) { Name = name; } }
    public class AtlasPage { public object rendererObject; }
    public class AtlasRegion { public AtlasPage page; public string name; }

    public class RegionAttachment : Attachment
    {
        public float ScaleX = 1f, ScaleY = 1f;
        public object RendererObject;
        public RegionAttachment(string name) : base(name) { }
        /// <summary>
        /// UpdateOffset does nothing here, since no vertices are kept.
        /// </summary>
        public void UpdateOffset() { }
    }

    public class Slot { public string Name { get; } public Attachment Attachment { get; set; } public Slot(string name) { Name = name; } }

    public class SkeletonData
    {
        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        public string Name { get; set; }
        public Animation FindAnimation(string name)
        {
            // A null name gives null, where spine-csharp throws ArgumentNullException.
            if (name == null) return null;
            // An unknown name gives a new animation (one second long without an outline) instead
            // of spine-csharp's null, so SetAnimation never fails on a bad name.
            if (!animations.TryGetValue(name, out Animation a)) animations[name] = a = Read(name);
            return a;
        }
        Animation Read(string name)
        {
            Animation a = new Animation(name, 1f);
            string p = Path.Combine(AppContext.BaseDirectory, "Prefabs", Name + ".prefab.json");
            if (Name == null || !File.Exists(p) || !JsonDocument.Parse(File.ReadAllText(p)).RootElement.GetProperty("animations").TryGetProperty(name, out JsonElement e)) return a;
            a.Duration = e.GetProperty("duration").GetSingle();
            if (e.TryGetProperty("events", out JsonElement evs))
                foreach (JsonElement v in evs.EnumerateArray()) a.events.Add((v.GetProperty("time").GetSingle(), new EventData(v.GetProperty("name").GetString())));
            return a;
        }
    }

    public class Skeleton
    {
        readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        public SkeletonData Data { get; }
        public Skeleton(SkeletonData data) { Data = data; }
        public Slot FindSlot(string name)
        {
            // An unknown slot name makes a new empty slot, where spine-csharp returns null.
            if (!slots.TryGetValue(name, out Slot s)) slots[name] = s = new Slot(name);
            return s;
        }
    }

    public class AnimationStateData
    {
        readonly Dictionary<(string, string), float> mixes = new Dictionary<(string, string), float>();
        public SkeletonData SkeletonData { get; }
        public AnimationStateData(SkeletonData data) { SkeletonData = data; }
        /// <summary>
        /// Mix durations are stored but Update never blends, where spine-csharp crossfades over
        /// that duration.
        /// </summary>
        public void SetMix(string from, string to, float duration) => mixes[(from, to)] = duration;
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public float Time { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float EndTime => Animation.Duration;
        internal int completions;
    }

    public class AnimationState
    {
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        public AnimationStateData Data { get; }
        public float TimeScale { get; set; } = 1f;
        public event CompleteDelegate Complete;
        public event EventDelegate Event;

        public AnimationState(AnimationStateData data) { Data = data; }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            return tracks[trackIndex] = new TrackEntry { Animation = Data.SkeletonData.FindAnimation(animationName), Loop = loop };
        }

        public void ClearTracks() => tracks.Clear();

        // How many times the track's clock has reached the event time t (once per loop pass) by the track time x.
        static double Passes(TrackEntry e, float x, float t) => e.Loop && e.EndTime > 0 ? Math.Ceiling((x - t) / e.EndTime) : x > t ? 1 : 0;

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry e = tracks[i];
                if (e == null) continue;
                float last = e.Time, end = e.EndTime;
                e.Time += delta * e.TimeScale;
                foreach ((float t, EventData d) in e.Animation.events)
                    if (Passes(e, last, t) < Passes(e, e.Time, t)) Event?.Invoke(this, i, new Spine.Event(d));
                bool done = e.Loop ? end > 0 && (int)(e.Time / end) > (int)(last / end) : last < end && e.Time >= end;
                if (!done) continue;
                e.completions++;
                Complete?.Invoke(this, i, end > 0 ? (int)(e.Time / end) : 1);
            }
        }
    }
}
