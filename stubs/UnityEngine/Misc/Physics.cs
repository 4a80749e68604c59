// Stand-in for the Unity engine: colliders, rigidbodies and particle systems; a ray hits only the collider a driving program's tap put under the pointer, a rigidbody moves by its velocity and tells trigger overlaps (a 2D one checks its box every fixed step).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public static bool queriesHitTriggers { get; set; } = true;
        const int DefaultRaycastLayers = ~(1 << 2);
        static Collider pointed;
        // The collider under the pointer (null: none), as a tap on an object leaves it.
        public static void PointAt(Collider collider) { pointed = collider; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        /// <summary>
        /// Unlike Unity, this stub ignores maxDistance, so a hit farther away still counts; the hit
        /// point is the collider's position, not a point on its surface.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            if (pointed == null || !pointed.enabled || !pointed.gameObject.activeInHierarchy || pointed.isTrigger && !queriesHitTriggers || (layerMask & 1 << pointed.gameObject.layer) == 0) return false;
            Vector3 point = pointed.transform.position;
            hitInfo = new RaycastHit { collider = pointed, point = point, normal = -ray.direction, distance = Vector3.Distance(ray.origin, point) };
            return true;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
        // Its world box: centre and half size.
        internal virtual void Box(out Vector3 c, out Vector3 h) { c = transform.position; h = Vector3.zero; }
        internal static bool Overlap(Collider a, Collider b)
        {
            a.Box(out Vector3 ca, out Vector3 ha);
            b.Box(out Vector3 cb, out Vector3 hb);
            return Mathf.Abs(ca.x - cb.x) <= ha.x + hb.x && Mathf.Abs(ca.y - cb.y) <= ha.y + hb.y && Mathf.Abs(ca.z - cb.z) <= ha.z + hb.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override void Box(out Vector3 c, out Vector3 h)
        {
            Vector3 s = transform.lossyScale;
            c = transform.TransformPoint(center);
            // Rotation is ignored: a turned box is tested as an axis-aligned box with its
            // unrotated size, while Unity tests the rotated shape.
            h = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius = 0.5f;
        internal override void Box(out Vector3 c, out Vector3 h)
        {
            Vector3 s = transform.lossyScale;
            c = transform.TransformPoint(center);
            // The sphere is tested as the cube around it, so near that cube's corners this stub
            // reports overlaps that Unity's exact sphere test would not.
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            h = new Vector3(r, r, r);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        // Its world rectangle: centre and half size.
        internal virtual void Box(out Vector3 c, out Vector2 h) { c = transform.position; h = Vector2.zero; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        internal override void Box(out Vector3 c, out Vector2 h)
        {
            Vector3 s = transform.lossyScale;
            c = transform.TransformPoint(offset);
            h = new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) * 0.5f;
        }
    }

    // Each fixed step, when its enabled collider comes to overlap an active collider and one of the two is a trigger, both objects get OnTriggerEnter2D.
    public class Rigidbody2D : MonoBehaviour
    {
        readonly System.Collections.Generic.List<Collider2D> touching = new System.Collections.Generic.List<Collider2D>();

        void FixedUpdate()
        {
            Collider2D own = System.Array.Find(GetComponents<Collider2D>(), c => c.enabled);
            if (own == null) return;
            own.Box(out Vector3 ca, out Vector2 ha);
            foreach (Collider2D other in FindObjectsOfType<Collider2D>())
            {
                other.Box(out Vector3 cb, out Vector2 hb);
                bool overlap = other.gameObject != gameObject && other.enabled && (own.isTrigger || other.isTrigger) && Mathf.Abs(ca.x - cb.x) <= ha.x + hb.x && Mathf.Abs(ca.y - cb.y) <= ha.y + hb.y;
                if (overlap == touching.Contains(other)) continue;
                if (!overlap) { touching.Remove(other); continue; }
                touching.Add(other);
                gameObject.SendMessage("OnTriggerEnter2D", other, SendMessageOptions.DontRequireReceiver);
                other.gameObject.SendMessage("OnTriggerEnter2D", own, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    // Each fixed step it moves by its velocity (forces come only through AddForce); when its enabled collider comes to overlap an active
    // collider and one of the two is a trigger, both objects get OnTriggerEnter.
    public class Rigidbody : MonoBehaviour
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        readonly System.Collections.Generic.List<Collider> touching = new System.Collections.Generic.List<Collider>();
        // A force acts over one fixed step.
        public void AddForce(Vector3 force) { velocity += force * (Time.fixedDeltaTime / mass); }

        void FixedUpdate()
        {
            if (isKinematic || velocity == Vector3.zero) return;
            transform.position += velocity * Time.fixedDeltaTime;
            Collider own = System.Array.Find(GetComponents<Collider>(), c => c.enabled);
            foreach (Collider other in FindObjectsOfType<Collider>())
            {
                bool overlap = own != null && other.gameObject != gameObject && other.enabled && (own.isTrigger || other.isTrigger) && Collider.Overlap(own, other);
                // Unlike Unity, no OnTriggerStay or OnTriggerExit is ever sent; leaving an overlap
                // only drops the collider from touching, so coming back sends Enter again.
                if (overlap == touching.Contains(other)) continue;
                if (!overlap) { touching.Remove(other); continue; }
                touching.Add(other);
                gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
                other.gameObject.SendMessage("OnTriggerEnter", own, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class ParticleSystem : Component
    {
        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Color32 startColor { get; set; }
            public float startSize { get; set; }
            public float startLifetime { get; set; }
        }

        float started;
        bool playing, paused;
        int particleCount;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5;
        public float startLifetime { get; set; } = 5;
        public bool isPlaying => playing && !paused && (loop || Time.time - started < duration);
        public bool isPaused => paused;
        public bool isStopped => !IsAlive();
        public bool IsAlive() => isPlaying || particleCount > 0 && Time.time - started < duration + startLifetime;

        ParticleSystem[] Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (var p in Tree(withChildren)) { if (!p.paused) p.started = Time.time; p.playing = true; p.paused = false; p.particleCount = 1; } }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (var p in Tree(withChildren)) { p.playing = false; p.paused = false; } }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in Tree(withChildren)) p.paused = p.playing; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var p in Tree(withChildren)) p.particleCount = 0; }
        public void Emit(int count) { particleCount += count; started = Time.time; }
        /// <summary>
        /// This stub ignores emitParams and only adds count, while Unity uses those settings for
        /// each emitted particle.
        /// </summary>
        public void Emit(EmitParams emitParams, int count) => Emit(count);
    }
}
