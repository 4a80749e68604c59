// Stand-in for the Unity engine: colliders, rigidbodies and particle systems that keep their values; no physics world, so a ray hits only the collider a driving program's tap put under the pointer.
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
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public float mass { get; set; } = 1;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        // A force acts over one fixed step of 0.02 s.
        public void AddForce(Vector3 force) { velocity += force * (0.02f / mass); }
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
        public void Emit(EmitParams emitParams, int count) => Emit(count);
    }
}
