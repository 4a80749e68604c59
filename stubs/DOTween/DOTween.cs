// Stand-in for DOTween: the DOTween entry class, ease curves, tween settings and controls, and the hidden driver that steps tweens each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    // Steps every playing root tween once a frame, as DOTween's own hidden component does.
    public sealed class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update();
    }
}

namespace DG.Tweening
{
    public class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        static DOTween()
        {
            Ops<float>.Lerp = (a, b, t) => a + (b - a) * t;
            Ops<int>.Lerp = (a, b, t) => (int)Math.Round(a + (b - a) * (double)t);
            Ops<Vector2>.Lerp = Vector2.LerpUnclamped;
            Ops<Vector3>.Lerp = Vector3.LerpUnclamped;
            Ops<Color>.Lerp = (a, b, t) => a + (b - a) * t;
        }

        /// <summary>
        /// Init only creates the driver object here, while DOTween's Init also applies its settings
        /// arguments and returns an IDOTweenInit.
        /// </summary>
        public static void Init() => Drive();

        static void Drive()
        {
            if (driver) return;
            GameObject go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            driver = go.AddComponent<DOTweenComponent>();
        }

        internal static void Add(Tween t)
        {
            Drive();
            tweens.Add(t);
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        internal static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || !t.playing || t.parent != null) continue;
                try { t.Step(); }
                catch (Exception e) { Debug.LogException(e); t.Kill(); }
            }
        }

        internal static YieldInstruction Wait(Func<bool> waiting)
        {
            Drive();
            return driver.StartCoroutine(WaitWhile(waiting));
        }

        static IEnumerator WaitWhile(Func<bool> waiting)
        {
            while (waiting()) yield return null;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => new TweenerCore<float>(getter, setter, endValue, duration);
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) => new TweenerCore<int>(getter, setter, endValue, duration);
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration) => new TweenerCore<Vector2>(getter, setter, endValue, duration);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => new TweenerCore<Vector3>(getter, setter, endValue, duration);
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) => new TweenerCore<Color>(getter, setter, endValue, duration);

        // A virtual tween: calls setter with a value going from startValue to endValue.
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float v = startValue;
            return new TweenerCore<float>(() => v, x => { v = x; setter(x); }, endValue, duration);
        }

        public static Sequence Sequence() => new Sequence();

        // Kills the root tweens of a target, completing them first if asked.
        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (t.parent == null && Equals(t.target, target)) { t.Kill(complete); n++; }
            return n;
        }

        // Eases t (0..1) with the curve named by ease: In, Out (mirrored In) and InOut (In then Out) of each family.
        internal static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Unset) ease = Ease.OutQuad;
            // The Flash family of eases is run as plain linear here, unlike DOTween, which gives
            // those eases their own flash curves.
            if (ease == Ease.Linear || ease >= Ease.Flash) return ease == Ease.INTERNAL_Zero ? 1 : t;
            int f = (ease - Ease.InSine) / 3, kind = (ease - Ease.InSine) % 3;
            if (kind == 0) return In(f, t);
            if (kind == 1) return 1 - In(f, 1 - t);
            return t < 0.5f ? In(f, 2 * t) / 2 : 1 - In(f, 2 - 2 * t) / 2;
        }

        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case 5: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * (t - 1));
                case 6: return 1 - (float)Math.Sqrt(Math.Max(0, 1 - t * t));
                case 7: return t <= 0 || t >= 1 ? t : -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
                case 8: return t * t * (2.70158f * t - 1.70158f);
                case 9: return 1 - OutBounce(1 - t);
                default: return (float)Math.Pow(t, family + 1);
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1 / 2.75f) return 7.5625f * t * t;
            if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (!t.started) t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (!t.started) t.delay = t.delayLeft = delay; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T SetTimeScale<T>(this T t, float timeScale) where T : Tween { t.timeScale = timeScale; return t; }
        public static T From<T>(this T t) where T : Tweener { t.DoFrom(); return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback<object> action, object param) where T : Tween { t.onComplete = () => action(param); return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
    }
}
