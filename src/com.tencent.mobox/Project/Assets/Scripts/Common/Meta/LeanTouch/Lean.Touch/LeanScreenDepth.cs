using UnityEngine;

namespace Lean.Touch
{
    /// <summary>This class stores data about a specific recorded screen depth.</summary>
    public class LeanScreenDepth
    {
        /// <summary>The distance on the raycast hit along the camera axis.</summary>
        public float Distance;

        /// <summary>The GameObject hit by the raycast.</summary>
        public GameObject GameObject;

        /// <summary>The origin of the Physics raycast that resulted in the hit.</summary>
        public Vector3 PhysicsOrigin;

        /// <summary>The direction of the Physics raycast that resulted in the hit.</summary>
        public Vector3 PhysicsDirection;

        /// <summary>The origin of the Physics2D raycast that resulted in the hit.</summary>
        public Vector2 Physics2DOrigin;

        /// <summary>The direction of the Physics2D raycast that resulted in the hit.</summary>
        public Vector2 Physics2DDirection;

        public Vector3 Point;

        public Vector3 Normal;

        public float Fraction;

        public int SfcIdx; 
    }
}
