// Stand-in for DOTween: the DO... shortcut extension methods that tween engine and UI component values.
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration)
        {
            var t = new TweenerCore<T>(getter, setter, endValue, duration);
            t.target = target;
            return t;
        }

        internal static Vector3 Snap(Vector3 v, bool snapping) => snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        internal static float Snap(float v, bool snapping) => snapping ? Mathf.Round(v) : v;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => Make(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration);
        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) => Make(target, () => target.position.x, v => { Vector3 p = target.position; p.x = Snap(v, snapping); target.position = p; }, endValue, duration);
        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) => Make(target, () => target.position.y, v => { Vector3 p = target.position; p.y = Snap(v, snapping); target.position = p; }, endValue, duration);
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) => Make(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration);
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) => Make(target, () => target.localPosition.y, v => { Vector3 p = target.localPosition; p.y = Snap(v, snapping); target.localPosition = p; }, endValue, duration);
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) => Make(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform target, float endValue, float duration) => Make(target, () => target.localScale.x, v => { Vector3 s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration);
        public static Tweener DOScaleY(this Transform target, float endValue, float duration) => Make(target, () => target.localScale.y, v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration);

        // Turns the euler angles toward endValue: Fast takes the short way round each axis, FastBeyond360 the full turn given.
        static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            DOGetter<Vector3> get = () => local ? target.localEulerAngles : target.eulerAngles;
            DOSetter<Vector3> set = v => { if (local) target.localEulerAngles = v; else target.eulerAngles = v; };
            var t = new TweenerCore<Vector3>(get, set, endValue, duration) { target = target };
            // WorldAxisAdd and LocalAxisAdd fall through to a plain euler lerp toward endValue
            // here, unlike DOTween, which adds endValue to the current rotation in those modes.
            if (mode == RotateMode.Fast) t.lerp = (a, b, k) => Vector3.LerpUnclamped(a, a + new Vector3(Turn(a.x, b.x), Turn(a.y, b.y), Turn(a.z, b.z)), k);
            return t;
        }

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d <= -180f ? d + 360f : d;
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(target, false, endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(target, true, endValue, duration, mode);

        // Shakes the scale around its start value with a strength that fades to nothing.
        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Vector3 start = target.localScale;
            var rnd = new System.Random();
            // vibrato and randomness are ignored here, and a fresh random offset is drawn on every
            // update, so the shake rate follows the frame rate. DOTween uses vibrato to set how
            // much the shake vibrates and randomness to set how random its directions are.
            var t = DOTween.To(k =>
            {
                float amp = fadeOut ? 1 - k : 1;
                Vector3 r = new Vector3((float)rnd.NextDouble() * 2 - 1, (float)rnd.NextDouble() * 2 - 1, (float)rnd.NextDouble() * 2 - 1);
                target.localScale = k >= 1 ? start : start + Vector3.Scale(strength, r) * amp;
            }, 0f, 1f, duration).SetEase(Ease.Linear).SetTarget(target);
            return t;
        }

        // Moves toward endValue along numJumps arcs of height jumpPower.
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 start = default;
            int jumps = Math.Max(1, numJumps);
            var s = DOTween.Sequence().SetTarget(target);
            s.Append(DOTween.To(k =>
            {
                float seg = k * jumps % 1f;
                if (k >= 1) seg = 0;
                target.localPosition = Snap(Vector3.LerpUnclamped(start, endValue, k) + Vector3.up * jumpPower * 4 * seg * (1 - seg), snapping);
            }, 0f, 1f, duration).SetEase(Ease.Linear).OnStart(() => start = target.localPosition));
            return s;
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration) => Make(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration);

        public static Tweener DOFade(this AudioSource target, float endValue, float duration) => Make(target, () => target.volume, v => target.volume = v, endValue, duration);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
        public static int DOKill(this Material target, bool complete = false) => DOTween.Kill(target, complete);
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) => ShortcutExtensions.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = ShortcutExtensions.Snap(v, snapping), endValue, duration);
        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false) => ShortcutExtensions.Make(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = ShortcutExtensions.Snap(v, snapping), endValue, duration);
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) => ShortcutExtensions.Make(target, () => target.anchoredPosition.x, v => { Vector2 p = target.anchoredPosition; p.x = ShortcutExtensions.Snap(v, snapping); target.anchoredPosition = p; }, endValue, duration);
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) => ShortcutExtensions.Make(target, () => target.anchoredPosition.y, v => { Vector2 p = target.anchoredPosition; p.y = ShortcutExtensions.Snap(v, snapping); target.anchoredPosition = p; }, endValue, duration);
        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) => ShortcutExtensions.Make(target, () => target.sizeDelta, v => target.sizeDelta = ShortcutExtensions.Snap(v, snapping), endValue, duration);
        public static Tweener DOColor(this Graphic target, Color endValue, float duration) => ShortcutExtensions.Make(target, () => target.color, v => target.color = v, endValue, duration);
        public static Tweener DOFade(this Graphic target, float endValue, float duration) => ShortcutExtensions.Make(target, () => target.color.a, v => { Color c = target.color; c.a = v; target.color = c; }, endValue, duration);
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) => ShortcutExtensions.Make(target, () => target.alpha, v => target.alpha = v, endValue, duration);
        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false) => ShortcutExtensions.Make(target, () => target.value, v => target.value = ShortcutExtensions.Snap(v, snapping), endValue, duration);
        public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false) => ShortcutExtensions.Make(target, () => target.horizontalNormalizedPosition, v => target.horizontalNormalizedPosition = ShortcutExtensions.Snap(v, snapping), endValue, duration);
        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false) => ShortcutExtensions.Make(target, () => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = ShortcutExtensions.Snap(v, snapping), endValue, duration);
        public static Tweener DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false) => ShortcutExtensions.Make(target, () => new Vector2(target.preferredWidth, target.preferredHeight), v => { v = ShortcutExtensions.Snap(v, snapping); target.preferredWidth = v.x; target.preferredHeight = v.y; }, endValue, duration);
    }
}
