using System.Collections.Generic;
using UnityEngine;
using Lean.Common;

namespace Lean.Touch
{
    /// <summary>This class stores data about a specific recorded finger.
    /// NOTE: If you're using the LeanFingerDown/Update/Up component, use that component's events instead of the LeanTouch ones, as they track LeanFingers too.</summary>
    public class LeanFinger
    {
        /// <summary>How many pixels does this finger have to move before it starts swiping?</summary>
        public static int SwipeThreshold
        {
            set
            {
                swipeThreshold        = value;
                swipeThresholdSquared = swipeThreshold * swipeThreshold;
            }

            get
            {
                return swipeThreshold;
            }
        }

        /// <summary>Each finger is assigned an index value based on the order they were pressed, e.g starting at 0, 1, 2, and resetting after all fingers were lifted.
        /// These are not the same as native finger index values.</summary>
        public int Index;

        /// <summary>The native index value, returned by the operating system.</summary>
        public int IndexNative;

        /// <summary>The ScreenPosition value for the corresponding finger the frame before this.</summary>
        public Vector2 LastScreenPosition;

        /// <summary>The screen position of this finger the last time its state changed.</summary>
        public Vector2 StartScreenPosition;

        /// <summary>The screen position of this finger the last frame.</summary>
        public Vector2 LastSnapshotScreenPosition;

        /// <summary>The screen position of this finger the current frame.</summary>
        public Vector2 ScreenPosition;

        /// <summary>The screen position delta since last snapshot.</summary>
        public Vector2 SnapshotScreenDelta;

        /// <summary>Was this finger manually set by you?</summary>
        public bool Set;

        /// <summary>The age in seconds of this finger (i.e. how long it has been pressed).</summary>
        public float Age;

        /// <summary>Has this finger been marked as old and set to be removed?</summary>
        public bool Old;

        /// <summary>Was the Set method used?</summary>
        public bool Updated;

        /// <summary>The automatically assigned tags.</summary>
        public LeanFingerTag Tags;

        /// <summary>The most recently queried generic tag.</summary>
        public string LastGetTag;

        /// <summary>The custom tags set through SetTag.</summary>
        public Dictionary<string, object> GenericTags = new Dictionary<string, object>();

        /// <summary>Is this finger in the process of swiping?</summary>
        public bool Swipe
        {
            get
            {
                return swipe;
            }
            set
            {
                if (swipe != value)
                {
                    swipe = value;

                    // Swiping began?
                    if (swipe == true)
                    {
                        StartScreenPosition  = ScreenPosition;
                        LastScreenPosition   = ScreenPosition;
                        LastSnapshotScreenPosition = ScreenPosition;

                        var delta = ScreenPosition - StartScreenPosition;

                        SetScreenDelta(delta);
                    }
                }
            }
        }

        public bool LastDown;

        /// <summary>Gets the screen position at the specified delta time.</summary>
        public Vector2 GetSnapshotScreenPosition(float deltaTime)
        {
            if (deltaTime > 0.0f && Age > 0.0f)
            {
                var t = Mathf.Clamp01(deltaTime / Age);
                return Vector2.Lerp(LastSnapshotScreenPosition, ScreenPosition, t);
            }

            return ScreenPosition;
        }

        private static int swipeThreshold = 50;

        private static int swipeThresholdSquared = 50 * 50;

        private bool swipe;

        /// <summary>Sets the ScreenDelta value by setting the ScreenPosition value.
        /// NOTE: Delta = Current - Last. So simply add the delta value to the ScreenPosition.</summary>
        public void SetScreenDelta(Vector2 value)
        {
            ScreenPosition = LastScreenPosition + value;
        }

        /// <summary>How much has this finger moved over the past delta time?</summary>
        public Vector2 GetDeltaScreen(float deltaTime)
        {
            if (Age > 0.0f)
            {
                var snapshotPosition = GetSnapshotScreenPosition(Age - deltaTime);
                var delta            = SnapshotScreenDelta;

                delta = ScreenPosition - snapshotPosition;

                return delta;
            }

            return Vector2.zero;
        }

        /// <summary>Is this finger currently over the GUI?</summary>
        public bool IsOverGui
        {
            get
            {
                return LeanTouch.IsOverGui(ScreenPosition);
            }
        }

        /// <summary>Returns the world position of the finger at the specified distance along the camera axis.</summary>
        public Vector3 GetWorldPosition(float distance, Camera camera = null)
        {
            return LeanTouch.ScreenDepthToWorld(ScreenPosition, camera, distance);
        }

        /// <summary>Returns the world position of the finger at the distance of the last world position. This is the same as LastScreenPosition.</summary>
        public Vector3 GetLastWorldPosition(Camera camera = null)
        {
            return LeanTouch.ScreenDepthToWorld(LastScreenPosition, camera, 0.0f);
        }

        /// <summary>Returns the world delta of the finger at the specified distance along the camera axis.</summary>
        public Vector3 GetWorldDelta(float distance, Camera camera = null)
        {
            return GetWorldDelta(distance, distance, camera);
        }

        /// <summary>Returns the world delta of the finger from the two specified distances along the camera axis.</summary>
        public Vector3 GetWorldDelta(float distanceA, float distanceB, Camera camera = null)
        {
            var worldPointA = LeanTouch.ScreenDepthToWorld(LastScreenPosition, camera, distanceA);
            var worldPointB = LeanTouch.ScreenDepthToWorld(ScreenPosition, camera, distanceB);

            return worldPointB - worldPointA;
        }

        /// <summary>Returns the world from and to position of the finger using the supplied distance values as a ray.</summary>
        public void GetWorldFromTo(float distanceA, float distanceB, out Vector3 worldFrom, out Vector3 worldTo, Camera camera = null)
        {
            worldFrom = LeanTouch.ScreenDepthToWorld(LastScreenPosition, camera, distanceA);
            worldTo = LeanTouch.ScreenDepthToWorld(ScreenPosition, camera, distanceB);
        }

        /// <summary>Returns the world from and to position of the finger using the supplied distance value as a ray.</summary>
        public void GetWorldFromTo(float distance, out Vector3 worldFrom, out Vector3 worldTo, Camera camera = null)
        {
            GetWorldFromTo(distance, distance, out worldFrom, out worldTo, camera);
        }

        /// <summary>Returns the world from and to position of the finger using the initial supplied distance, and target world position as a ray.</summary>
        public void GetWorldFromTo(float distanceA, Vector3 worldTo, out Vector3 worldFrom, Camera camera = null)
        {
            worldFrom = LeanTouch.ScreenDepthToWorld(LastScreenPosition, camera, distanceA);
        }

        /// <summary>Returns the world from and to position of the finger using the initial supplied distance, and target world position as a ray.</summary>
        public void GetWorldFromTo(float distanceA, Vector3 worldTo, out Vector3 worldFrom)
        {
            GetWorldFromTo(distanceA, worldTo, out worldFrom, null);
        }

        /// <summary>Returns the ray that starts at the camera and goes through this finger's screen position.</summary>
        public Ray GetRay(Camera camera = null)
        {
            return LeanTouch.GetRay(ScreenPosition, camera);
        }

        /// <summary>Returns the ray that starts at the camera and goes through this finger's screen position.</summary>
        public Ray GetStartRay(Camera camera = null)
        {
            return LeanTouch.GetRay(StartScreenPosition, camera);
        }

        internal void Assume(LeanFinger finger)
        {
            Index = finger.Index;
            IndexNative = finger.IndexNative;
            LastScreenPosition = finger.LastScreenPosition;
            StartScreenPosition = finger.StartScreenPosition;
            LastSnapshotScreenPosition = finger.LastSnapshotScreenPosition;
            ScreenPosition = finger.ScreenPosition;
            SnapshotScreenDelta = finger.SnapshotScreenDelta;
            Set = finger.Set;
            Age = finger.Age;
            Old = finger.Old;
            Updated = finger.Updated;
            Swipe = finger.Swipe;
        }

        /// <summary>NOTE: This method is used internally.</summary>
        public void Update(float deltaTime)
        {
            // Increment age?
            if (LastDown == true)
            {
                Age += deltaTime;
            }

            // Does this need swiping?
            if (Swipe == false && (StartScreenPosition - ScreenPosition).sqrMagnitude >= swipeThresholdSquared)
            {
                Swipe = true; // Begin swiping
            }
        }

        /// <summary>This allows you to set custom tags you want this component to track. Do not call this every frame!</summary>
        public bool SetTag(string name, object value)
        {
            if (value == null)
            {
                return false;
            }

            GenericTags[name] = value;

            LastGetTag = name;

            return true;
        }
    }
}
