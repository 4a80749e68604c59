// Stand-in for Lean Touch: the older Lean.LeanTouch component turns UnityEngine.Input touches (or the left mouse button) into fingers and raises the static finger and gesture events; with no input there are no fingers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    public class LeanFinger
    {
        public int Index;
        public float Age;
        public Vector2 StartScreenPosition, LastScreenPosition, ScreenPosition;
        public Vector2 SwipeDelta => ScreenPosition - StartScreenPosition;

        public SwipeDirection Direction
        {
            get
            {
                Vector2 d = SwipeDelta;
                if (d == Vector2.zero) return SwipeDirection.None;
                if (Mathf.Abs(d.x) > Mathf.Abs(d.y)) return d.x < 0 ? SwipeDirection.Left : SwipeDirection.Right;
                return d.y < 0 ? SwipeDirection.Down : SwipeDirection.Up;
            }
        }
    }

    public class LeanTouch : MonoBehaviour
    {
        public static float SwipeThreshold = 50f, SwipeTime = 0.3f;
        public static List<LeanFinger> Fingers = new List<LeanFinger>();
        public static event Action<LeanFinger> OnFingerDown, OnFingerDrag, OnFingerUp, OnFingerSwipe;
        public static event Action<Vector2> OnDrag, OnSoloDrag, OnMultiDrag;
        public static event Action<float> OnPinch;

        public static Vector2 GetCenterOfFingers()
        {
            Vector2 sum = Vector2.zero;
            foreach (LeanFinger f in Fingers) sum += f.ScreenPosition;
            return Fingers.Count > 0 ? sum / Fingers.Count : Vector2.zero;
        }

        // Only the first enabled LeanTouch of the scene reads the input, as Lean Touch does when a scene holds more than one.
        static readonly List<LeanTouch> Instances = new List<LeanTouch>();
        void OnEnable() { Instances.Add(this); }
        void OnDisable() { Instances.Remove(this); }

        void Update()
        {
            if (Instances[0] != this) return;
            var points = new Dictionary<int, Vector2>();
            for (int i = 0; i < Input.touchCount; i++) points[Input.GetTouch(i).fingerId] = Input.GetTouch(i).position;
            if (points.Count == 0 && Input.GetMouseButton(0)) points[-1] = Input.mousePosition;

            for (int i = Fingers.Count - 1; i >= 0; i--)
            {
                LeanFinger f = Fingers[i];
                if (points.ContainsKey(f.Index)) continue;
                Fingers.RemoveAt(i);
                OnFingerUp?.Invoke(f);
                if (f.Age <= SwipeTime && f.SwipeDelta.magnitude >= SwipeThreshold) OnFingerSwipe?.Invoke(f);
            }

            Vector2 lastA = Vector2.zero, lastB = Vector2.zero;
            if (Fingers.Count >= 2) { lastA = Fingers[0].ScreenPosition; lastB = Fingers[1].ScreenPosition; }
            foreach (KeyValuePair<int, Vector2> p in points)
            {
                LeanFinger f = Fingers.Find(x => x.Index == p.Key);
                if (f == null)
                {
                    Fingers.Add(f = new LeanFinger { Index = p.Key, StartScreenPosition = p.Value, LastScreenPosition = p.Value, ScreenPosition = p.Value });
                    OnFingerDown?.Invoke(f);
                    continue;
                }
                f.Age += Time.deltaTime;
                f.LastScreenPosition = f.ScreenPosition;
                f.ScreenPosition = p.Value;
                if (f.ScreenPosition != f.LastScreenPosition) OnFingerDrag?.Invoke(f);
            }

            if (Fingers.Count == 0) return;
            Vector2 delta = Vector2.zero;
            foreach (LeanFinger f in Fingers) delta += f.ScreenPosition - f.LastScreenPosition;
            delta /= Fingers.Count;
            if (delta != Vector2.zero)
            {
                OnDrag?.Invoke(delta);
                if (Fingers.Count == 1) OnSoloDrag?.Invoke(delta); else OnMultiDrag?.Invoke(delta);
            }
            // Pinch scale here comes from the first two fingers only, measured from where they
            // stood before this frame. Lean Touch instead averages every finger's distance to the
            // fingers' center, so three or more fingers pinch differently there.
            float lastDistance = Vector2.Distance(lastA, lastB);
            if (Fingers.Count >= 2 && lastDistance > 0f)
            {
                float scale = Vector2.Distance(Fingers[0].ScreenPosition, Fingers[1].ScreenPosition) / lastDistance;
                if (scale != 1f) OnPinch?.Invoke(scale);
            }
        }
    }
}

namespace Lean.Touch
{
    [Flags]
    public enum LeanFingerTag { None = 0 }

    // The newer Lean Touch component: the first commit's Lean.Touch.LeanFinger asks it for screen-to-world helpers.
    public class LeanTouch : MonoBehaviour
    {
        // Nothing is drawn, so no GUI lies under a screen point.
        public static bool IsOverGui(Vector2 screenPosition) => false;

        public static Vector3 ScreenDepthToWorld(Vector2 screenPosition, Camera camera, float distance)
        {
            camera = camera != null ? camera : FindObjectOfType<Camera>();
            return camera != null ? camera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, distance)) : Vector3.zero;
        }

        public static Ray GetRay(Vector2 screenPosition, Camera camera)
        {
            camera = camera != null ? camera : FindObjectOfType<Camera>();
            return camera != null ? camera.ScreenPointToRay(screenPosition) : default(Ray);
        }
    }
}

namespace Lean.Common { }
