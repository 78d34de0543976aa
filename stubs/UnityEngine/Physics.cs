// Stand-in for Unity's physics (Physics, Collider and its kinds, Rigidbody, RaycastHit, LayerMask): there is no physics
// simulation. Ray and sphere casts hit the live, enabled colliders of the masked layers by plain geometry (a terrain
// collider is its flat terrain's rectangle; a capsule counts as its bounding sphere); an overlap sphere finds the live
// colliders whose bounds come within its radius, other overlap queries find nothing;
// colliders and bodies keep the values set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Vector3 barycentricCoordinate { get; set; }
        public int triangleIndex { get; set; }
        /// <summary>
        /// Always zero in this stub, where Unity gives the UV coordinate of the hit point when a
        /// mesh collider is hit.
        /// </summary>
        public Vector2 textureCoord => Vector2.zero;
    }

    public class PhysicMaterial : Object
    {
        public float bounciness { get; set; }
        public float dynamicFriction { get; set; }
        public float staticFriction { get; set; }
    }

    public class Collider : Component
    {
        static readonly List<Collider> s_all = new List<Collider>();
        public Collider() { s_all.Add(this); }
        internal static List<Collider> Live(int layerMask)
            => s_all.FindAll(c => c != null && c.m_gameObject != null && !c.m_gameObject.m_isAsset && c.enabled && c.m_gameObject.activeInHierarchy && ((1 << c.m_gameObject.layer) & layerMask) != 0);
        /// <summary>Distance along the ray (unit direction) at which a sphere of radius r moving along it first touches
        /// this collider; negative when it never does.</summary>
        internal virtual float Cast(Ray ray, float r) => SlabCast(ray, bounds, r);
        internal static float SlabCast(Ray ray, Bounds b, float r)
        {
            Vector3 min = b.min - Vector3.one * r, max = b.max + Vector3.one * r;
            // t0 starts at 0, so a ray that begins inside the box hits it at distance 0. Unity's
            // raycasts do not report a collider that contains the ray's origin.
            float t0 = 0f, t1 = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Math.Abs(d) < 1e-7f) { if (o < min[i] || o > max[i]) return -1f; continue; }
                float a = (min[i] - o) / d, c = (max[i] - o) / d;
                if (a > c) { float x = a; a = c; c = x; }
                t0 = Math.Max(t0, a); t1 = Math.Min(t1, c);
                if (t0 > t1) return -1f;
            }
            return t0;
        }
        internal static float SphereCast(Ray ray, Vector3 center, float radius)
        {
            Vector3 m = ray.origin - center;
            float b = Vector3.Dot(m, ray.direction), c = Vector3.Dot(m, m) - radius * radius;
            // A start inside the sphere counts as a hit at distance 0, which Unity's casts do not
            // report.
            if (c <= 0f) return 0f;
            float disc = b * b - c;
            if (b > 0f || disc < 0f) return -1f;
            return -b - (float)Math.Sqrt(disc);
        }
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; }
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero);
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            float t = Cast(new Ray(ray.origin, ray.direction), 0f);
            // The normal is always straight up in this stub, not the surface normal Unity reports,
            // and the Physics casts do the same.
            hitInfo = t >= 0f && t <= maxDistance ? new RaycastHit { collider = this, distance = t, point = ray.GetPoint(t), normal = Vector3.up } : default(RaycastHit);
            return t >= 0f && t <= maxDistance;
        }
        /// <summary>
        /// Returns the point unchanged, where Unity returns the nearest point on the collider.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position) => position;
        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds => new Bounds(transform != null ? transform.TransformPoint(center) : center, transform != null ? Vector3.Scale(size, transform.lossyScale) : size);
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        static float Scale(Transform t) { Vector3 s = t.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        internal override float Cast(Ray ray, float r) => SphereCast(ray, transform.TransformPoint(center), radius * Scale(transform) + r);
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override float Cast(Ray ray, float r)
        {
            Vector3 s = transform.lossyScale;
            return SphereCast(ray, transform.TransformPoint(center), Math.Max(radius, height * 0.5f) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))) + r);
        }
    }
    /// <summary>The flat rectangle of its terrain data (its own, or the Terrain's on the same object) at the object's height.</summary>
    public class TerrainCollider : Collider
    {
        public TerrainData terrainData { get; set; }
        internal override float Cast(Ray ray, float r)
        {
            TerrainData data = terrainData ?? GetComponent<Terrain>()?.terrainData;
            if (data == null || Math.Abs(ray.direction.y) < 1e-7f) return -1f;
            Vector3 p = transform.position;
            float t = (p.y - ray.origin.y) / ray.direction.y;
            if (t < 0f) return -1f;
            Vector3 hit = ray.GetPoint(t);
            return hit.x >= p.x - r && hit.x <= p.x + data.size.x + r && hit.z >= p.z - r && hit.z <= p.z + data.size.z + r ? t : -1f;
        }
        public override Bounds bounds
        {
            get { TerrainData data = terrainData ?? GetComponent<Terrain>()?.terrainData; Vector3 size = data != null ? data.size : Vector3.zero; return new Bounds(transform.position + size * 0.5f, size); }
        }
    }
    /// <summary>
    /// Bounds and Cast are not overridden, so a mesh collider acts as a zero-size box at its
    /// transform's position. Its mesh is never tested, unlike in Unity.
    /// </summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool detectCollisions { get; set; } = true;
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
        /// <summary>
        /// Forces, torques and sleep calls do nothing here, and velocity never changes by itself.
        /// In Unity the physics step applies them, and MovePosition and MoveRotation take effect in
        /// that step rather than at once.
        /// </summary>
        public void AddForce(Vector3 force) { }
        public void AddForce(Vector3 force, ForceMode mode) { }
        public void AddForce(float x, float y, float z) { }
        public void AddRelativeForce(Vector3 force) { }
        public void AddTorque(Vector3 torque) { }
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
        public void Sleep() { }
        public void WakeUp() { }
        public bool IsSleeping() => false;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4, DefaultRaycastLayers = -5, AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        /// <summary>
        /// No cast in this stub reads it, so triggers are always hit. In Unity, false makes queries
        /// skip triggers.
        /// </summary>
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool autoSimulation { get; set; } = true;
        /// <summary>The hits of a sphere of radius r cast along the ray, nearest first.</summary>
        static RaycastHit[] Cast(Vector3 origin, Vector3 direction, float r, float maxDistance, int layerMask, bool all)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction == Vector3.zero) return hits.ToArray();
            Ray ray = new Ray(origin, direction.normalized);
            foreach (Collider c in Collider.Live(layerMask))
            {
                float t = c.Cast(ray, r);
                if (t >= 0f && t <= maxDistance) hits.Add(new RaycastHit { collider = c, distance = t, point = ray.GetPoint(t), normal = Vector3.up });
            }
            // Hits are sorted nearest first in this stub. Unity does not define the order of
            // RaycastAll and SphereCastAll results.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            if (!all && hits.Count > 1) hits.RemoveRange(1, hits.Count - 1);
            return hits.ToArray();
        }
        static bool First(RaycastHit[] hits, out RaycastHit hitInfo) { hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit); return hits.Length > 0; }
        public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(origin, direction, float.PositiveInfinity);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(origin, direction, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Cast(origin, direction, 0f, maxDistance, layerMask, false).Length > 0;
        /// <summary>
        /// The QueryTriggerInteraction argument is dropped, so Ignore does not skip triggers as it
        /// would in Unity.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction q) => Raycast(origin, direction, maxDistance, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, float.PositiveInfinity);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) => First(Cast(origin, direction, 0f, maxDistance, layerMask, false), out hitInfo);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q) => Raycast(origin, direction, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray) => Raycast(ray.origin, ray.direction);
        public static bool Raycast(Ray ray, float maxDistance) => Raycast(ray.origin, ray.direction, maxDistance);
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, float.PositiveInfinity);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => RaycastAll(ray, maxDistance, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) => Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, true);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) => RaycastAll(new Ray(origin, direction), maxDistance);
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            int n = Math.Min(hits.Length, results.Length);
            Array.Copy(hits, results, n);
            return n;
        }
        // Linecasts keep hitting nothing (no caller needs them).
        public static bool Linecast(Vector3 start, Vector3 end) => false;
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) => false;
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { hitInfo = default(RaycastHit); return false; }
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo) => SphereCast(origin, radius, direction, out hitInfo, float.PositiveInfinity);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => SphereCast(origin, radius, direction, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) => First(Cast(origin, direction, radius, maxDistance, layerMask, false), out hitInfo);
        public static bool SphereCast(Ray ray, float radius) => SphereCast(ray, radius, out RaycastHit hit);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo) => SphereCast(ray.origin, radius, ray.direction, out hitInfo);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance) => SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance);
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask) => SphereCast(ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask);
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction) => SphereCastAll(origin, radius, direction, float.PositiveInfinity);
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance) => SphereCastAll(origin, radius, direction, maxDistance, DefaultRaycastLayers);
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask) => Cast(origin, direction, radius, maxDistance, layerMask, true);
        public static RaycastHit[] SphereCastAll(Ray ray, float radius) => SphereCastAll(ray.origin, radius, ray.direction);
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance) => SphereCastAll(ray.origin, radius, ray.direction, maxDistance);
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance, int layerMask) => SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask);
        public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, AllLayers);
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
            => Collider.Live(layerMask).FindAll(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction q) => OverlapSphere(position, radius, layerMask);
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
        {
            Collider[] found = OverlapSphere(position, radius, layerMask);
            int n = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, n);
            return n;
        }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) => new Collider[0];
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) => new Collider[0];
        public static bool CheckSphere(Vector3 position, float radius) => false;
        public static bool CheckSphere(Vector3 position, float radius, int layerMask) => false;
        public static void IgnoreCollision(Collider a, Collider b) { }
        public static void IgnoreCollision(Collider a, Collider b, bool ignore) { }
        public static void IgnoreLayerCollision(int layer1, int layer2) { }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }
        /// <summary>
        /// Always false, because IgnoreLayerCollision stores nothing here. In Unity it reports a
        /// pair that was set to be ignored.
        /// </summary>
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => false;
    }

    public struct LayerMask
    {
        static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        int m_Mask;
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
        /// <summary>Built-in layers by their index; the project's own layer names (no project settings here) get the
        /// user layers 8..31 in the order they are first asked for.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = s_names.IndexOf(layerName);
            if (i >= 0) return i;
            if (s_names.Count >= 32) return -1;
            s_names.Add(layerName);
            return s_names.Count - 1;
        }
        public static string LayerToName(int layer) => layer >= 0 && layer < s_names.Count ? s_names[layer] : "";
        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            // An unknown name is given a new layer by NameToLayer and so lands in the mask, where
            // Unity leaves it out.
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }
    }
}
