// Stand-in for the Unity engine: Camera, colliders (tested by their bounds), Rigidbody, Physics and
// Physics2D ray casts, and trigger messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    // A perspective camera: screen points are pixels from the bottom left, z the distance along the view.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.AllObjects())
                    if (g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float ndcX = l.x / (l.z * TanHalf * aspect);
            float ndcY = l.y / (l.z * TanHalf);
            return new Vector3((ndcX + 1f) * 0.5f * Screen.width, (ndcY + 1f) * 0.5f * Screen.height, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float ndcX = s.x / Screen.width * 2f - 1f;
            float ndcY = s.y / Screen.height * 2f - 1f;
            var l = new Vector3(ndcX * s.z * TanHalf * aspect, ndcY * s.z * TanHalf, s.z);
            return transform.position + transform.rotation * l;
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }

    public struct Bounds
    {
        public Vector3 min, max;
        public Vector3 center => (min + max) * 0.5f;
        public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center = Vector3.zero;

        /// <summary>
        /// Every shape is tested as a box with these half sizes, so a sphere or a capsule is hit,
        /// and overlaps, at its box's corners, where Unity's rounded shapes would miss.
        /// </summary>
        internal abstract Vector3 LocalHalfSize { get; }

        public Bounds bounds
        {
            get
            {
                Vector3 h = LocalHalfSize;
                var b = new Bounds { min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue };
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
                    b.min = new Vector3(Mathf.Min(b.min.x, p.x), Mathf.Min(b.min.y, p.y), Mathf.Min(b.min.z, p.z));
                    b.max = new Vector3(Mathf.Max(b.max.x, p.x), Mathf.Max(b.max.y, p.y), Mathf.Max(b.max.z, p.z));
                }
                return b;
            }
        }

        // Slab test in the collider's own space, where its bounds are an axis-aligned box.
        internal bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformVector(ray.direction);
            Vector3 h = LocalHalfSize;
            float tMin = 0f, tMax = float.MaxValue;
            int axis = -1;
            float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
                if (Mathf.Abs(di) < 1e-8f)
                {
                    if (oi < -hi || oi > hi) return false;
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                float s = -1;
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1; }
                if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            // The ray starts inside: as in Unity, a ray cast does not see a collider around its origin.
            if (axis < 0) return false;
            Vector3 n = axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : axis == 2 ? new Vector3(0, 0, sign) : -ray.direction;
            hit.point = ray.GetPoint(tMin);
            hit.distance = tMin;
            hit.normal = axis < 0 ? n : (transform.rotation * n).normalized;
            hit.collider = this;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 LocalHalfSize => size * 0.5f;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 LocalHalfSize => Vector3.one * radius;
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Vector3 LocalHalfSize
        {
            get
            {
                float a = Mathf.Max(height * 0.5f, radius);
                return new Vector3(direction == 0 ? a : radius, direction == 1 ? a : radius, direction == 2 ? a : radius);
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider?.transform;
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        public bool freezeRotation
        {
            get => (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation;
            set => constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (GameObject g in Engine.AllObjects())
                if (g.activeInHierarchy && !g.m_PendingDestroy)
                    foreach (Component c in g.components)
                        if (c is Collider col && col.enabled) list.Add(col);
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.MaxValue)
        {
            var hits = new RaycastHit[1];
            bool any = RaycastNonAlloc(ray, hits, maxDistance) > 0;
            hitInfo = hits[0];
            return any;
        }

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.MaxValue)
        {
            var all = new List<RaycastHit>();
            foreach (Collider c in Colliders())
                if (c.Raycast(ray, out RaycastHit h) && h.distance <= maxDistance) all.Add(h);
            // Unity leaves the order of RaycastNonAlloc results undefined, but this stub sorts
            // them nearest first, so code that relies on that order passes here and may fail in
            // Unity.
            all.Sort((a, b) => a.distance.CompareTo(b.distance));
            int n = Mathf.Min(all.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = all[i];
            return n;
        }

        // One fixed step: bodies fall and move with their velocity, and stop where their collider
        // would run into a collider without a body; a trigger that starts to overlap another
        // collider sends OnTriggerEnter to both objects.
        internal static void Step(float dt)
        {
            // Mass, drag, angularVelocity and constraints play no part here, and bodies pass
            // through other bodies. A blocked body is put back where the step began and loses all
            // its velocity, rather than being pushed out along the contact as in Unity.
            List<Collider> cols = Colliders();
            foreach (GameObject g in Engine.AllObjects())
            {
                if (!g.activeInHierarchy || !(g.GetComponent<Rigidbody>() is Rigidbody rb) || rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                Vector3 from = g.transform.position;
                g.transform.position += rb.velocity * dt;
                if (g.GetComponent<Collider>() is Collider body && !body.isTrigger && cols.Exists(c => !c.isTrigger && c.GetComponent<Rigidbody>() == null && c.bounds.Intersects(body.bounds)))
                {
                    g.transform.position = from;
                    rb.velocity = Vector3.zero;
                }
            }
            cols = Colliders();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Unity sends trigger messages only when one of the pair has a Rigidbody, and
                    // also sends OnTriggerStay and OnTriggerExit. This stub sends only
                    // OnTriggerEnter, and it does so for any trigger pair whose bounds overlap.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    if (overlaps.Contains((a, b))) continue;
                    a.gameObject.SendMessage("OnTriggerEnter", b);
                    if (b) b.gameObject.SendMessage("OnTriggerEnter", a);
                }
            }
            overlaps.Clear();
            overlaps.UnionWith(now);
        }
    }

    public class Collider2D : Component
    {
        public bool enabled = true;
        public Vector2 offset;
        public Vector2 size = Vector2.one;
    }

    public class BoxCollider2D : Collider2D { }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        // A point on the ray within distance that lies in a box collider's world rectangle is a hit.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.MaxValue)
        {
            Vector2 dir = direction.magnitude > 0 ? direction / direction.magnitude : Vector2.zero;
            foreach (GameObject g in Engine.AllObjects())
            {
                if (!g.activeInHierarchy || !(g.GetComponent<Collider2D>() is Collider2D c) || !c.enabled) continue;
                Vector3 p = g.transform.position, s = g.transform.lossyScale;
                // The box ignores the object's rotation and does not scale offset by lossyScale,
                // while Unity rotates the box and scales its offset with the transform.
                Vector2 min = new Vector2(p.x + c.offset.x - Mathf.Abs(c.size.x * s.x) / 2, p.y + c.offset.y - Mathf.Abs(c.size.y * s.y) / 2);
                Vector2 max = new Vector2(min.x + Mathf.Abs(c.size.x * s.x), min.y + Mathf.Abs(c.size.y * s.y));
                float tMin = 0, tMax = dir == Vector2.zero ? 0 : distance;
                if (!Slab(origin.x, dir.x, min.x, max.x, ref tMin, ref tMax) || !Slab(origin.y, dir.y, min.y, max.y, ref tMin, ref tMax)) continue;
                return new RaycastHit2D { collider = c, point = origin + dir * tMin };
            }
            return default;
        }

        static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax)
        {
            if (Mathf.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
            tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
            return tMin <= tMax;
        }
    }
}
