// Stand-in for DOTween: tweens and sequences that move their values over game frames, eased, looped, with callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash, INTERNAL_Zero, INTERNAL_Custom
    }

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum UpdateType { Normal, Late, Fixed, Manual }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public abstract class Tween
    {
        public float timeScale = 1f;
        public object target;
        public TweenCallback onComplete, onUpdate, onStart;
        internal float duration, delay, delayLeft, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, playing = true, active = true, started, inited, complete, isFrom;
        internal Sequence parent;

        internal Tween() { DOTween.Add(this); }

        internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;
        internal virtual void Startup() { inited = true; }
        internal abstract void Apply(float t, int loop);

        // Puts the tween at a position of its timeline (delay excluded) and fires the callbacks it passes.
        internal void Goto(float pos)
        {
            if (!inited) Startup();
            if (!started) { started = true; onStart?.Invoke(); }
            position = Math.Max(0, loops < 0 ? pos : Math.Min(pos, Full));
            int loop = duration > 0 ? (int)(position / duration) : Math.Max(loops - 1, 0);
            float local = position - loop * duration;
            if (loops >= 0 && loop >= loops) { loop = loops - 1; local = duration; }
            float t = duration > 0 ? local / duration : 1f;
            Apply(loopType == LoopType.Yoyo && (loop & 1) == 1 ? 1 - t : t, loop);
            onUpdate?.Invoke();
            bool done = loops >= 0 && position >= Full;
            if (done && !complete)
            {
                complete = true;
                onComplete?.Invoke();
            }
            else if (!done) complete = false;
        }

        // One frame of a playing root tween.
        internal void Step()
        {
            if (target is UnityEngine.Object o && !o) { Kill(); return; }
            // Each frame moves the tween by Time.deltaTime times this tween's own timeScale. Every
            // tween here runs on that one clock: unlike DOTween's SetUpdate options, no update
            // type and no unscaled time is taken into account.
            float d = Time.deltaTime * timeScale;
            if (delayLeft > 0)
            {
                delayLeft -= d;
                if (delayLeft > 0) return;
                d = -delayLeft;
                delayLeft = 0;
            }
            Goto(position + d);
            if (active && complete)
            {
                playing = false;
                if (autoKill) Kill();
            }
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            if (!active) return;
            active = playing = false;
            DOTween.Remove(this);
            if (this is Sequence s) foreach (KeyValuePair<float, Tween> i in s.items) i.Value.Kill();
        }

        public void Complete()
        {
            if (!active || loops < 0 || complete) return;
            delayLeft = 0;
            Goto(Full);
            if (parent == null && autoKill) Kill();
        }

        public void PlayForward() => playing = true;
        public bool IsPlaying() => active && playing;

        public YieldInstruction WaitForCompletion() => DOTween.Wait(() => active && !complete);
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { }
        internal abstract void DoFrom();
    }

    // A tweener of one value of type T, read and written through its getter and setter.
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        internal T start, end;
        internal Func<T, T, float, T> lerp = Ops<T>.Lerp;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            end = endValue;
            this.duration = duration;
        }

        internal override void Startup()
        {
            inited = true;
            start = getter();
            if (isFrom) { T e = start; start = end; end = e; }
        }

        internal override void DoFrom()
        {
            isFrom = true;
            Startup();
            setter(start);
        }

        internal override void Apply(float t, int loop)
        {
            float k = DOTween.Evaluate(ease, t);
            if (loopType == LoopType.Incremental) setter(lerp(lerp(start, end, loop), lerp(start, end, loop + 1), k));
            else setter(lerp(start, end, k));
        }
    }

    internal static class Ops<T>
    {
        internal static Func<T, T, float, T> Lerp;
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        float lastJoin, last = -1;

        internal Sequence() { ease = Ease.Linear; }

        Sequence Put(float at, Tween t)
        {
            if (t == null || !t.active || t.parent != null) return this;
            DOTween.Remove(t);
            t.parent = this;
            at += t.delay;
            t.delay = t.delayLeft = 0;
            items.Add(new KeyValuePair<float, Tween>(at, t));
            lastJoin = at;
            duration = Math.Max(duration, at + (t.loops < 0 ? t.duration : t.Full));
            return this;
        }

        public Sequence Append(Tween t) => Put(duration, t);
        public Sequence Join(Tween t) => Put(lastJoin, t);
        public Sequence Insert(float atPosition, Tween t) => Put(atPosition, t);
        public Sequence AppendInterval(float interval) { duration += interval; return this; }

        // Moves each part whose span the sequence's time passed since last frame (all started ones when going back).
        internal override void Apply(float t, int loop)
        {
            float local = DOTween.Evaluate(ease, t) * duration;
            bool back = local < last;
            foreach (KeyValuePair<float, Tween> i in items.ToArray())
            {
                if (!active) return;
                Tween p = i.Value;
                if (back ? p.inited && last >= i.Key : local >= i.Key && last <= i.Key + (p.loops < 0 ? p.duration : p.Full)) p.Goto(local - i.Key);
            }
            last = local;
        }
    }
}
