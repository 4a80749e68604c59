// Stand-in for the Spine runtime (spine-csharp): an AnimationState that plays named animations over game time and fires Complete; no skeleton data ships, so an animation not in the data lasts 1 second.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public float Duration { get; set; }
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
        public void UpdateOffset() { }
    }

    public class Slot { public string Name { get; } public Attachment Attachment { get; set; } public Slot(string name) { Name = name; } }

    public class SkeletonData
    {
        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        public string Name { get; set; }
        public Animation FindAnimation(string name)
        {
            if (name == null) return null;
            if (!animations.TryGetValue(name, out Animation a)) animations[name] = a = new Animation(name, 1f);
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
            if (!slots.TryGetValue(name, out Slot s)) slots[name] = s = new Slot(name);
            return s;
        }
    }

    public class AnimationStateData
    {
        readonly Dictionary<(string, string), float> mixes = new Dictionary<(string, string), float>();
        public SkeletonData SkeletonData { get; }
        public AnimationStateData(SkeletonData data) { SkeletonData = data; }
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

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry e = tracks[i];
                if (e == null) continue;
                float last = e.Time, end = e.EndTime;
                e.Time += delta * e.TimeScale;
                bool done = e.Loop ? end > 0 && (int)(e.Time / end) > (int)(last / end) : last < end && e.Time >= end;
                if (!done) continue;
                e.completions++;
                Complete?.Invoke(this, i, end > 0 ? (int)(e.Time / end) : 1);
            }
        }
    }
}
