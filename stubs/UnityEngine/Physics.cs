// Stand-in for Unity's physics: box bounds for colliders, raycasts against them, and plain rigidbody motion.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 min, max;

        public bool Intersects(Bounds o) =>
            min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;

        internal static Bounds Around(Transform t, Vector3[] localPoints)
        {
            Vector3[] w = localPoints.Select(t.TransformPoint).ToArray();
            return new Bounds
            {
                min = new Vector3(w.Min(p => p.x), w.Min(p => p.y), w.Min(p => p.z)),
                max = new Vector3(w.Max(p => p.x), w.Max(p => p.y), w.Max(p => p.z)),
            };
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 h = size * 0.5f;
                var corners = new Vector3[8];
                for (int i = 0; i < 8; i++)
                    corners[i] = center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                return Bounds.Around(transform, corners);
            }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        public override Bounds bounds => Bounds.Around(transform, sharedMesh.vertices);
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                // Each collider is tested as its axis-aligned world box rather than its true shape
                // as in Unity, so a rotated box or a mesh is hit anywhere inside that box.
                if (Hit(ray, c.bounds, out float d, out Vector3 normal) && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { distance = d, point = ray.origin + ray.direction * d, normal = normal };
                }
            }
            return found;
        }

        // Slab test: the entry distance and the face it enters through.
        static bool Hit(Ray r, Bounds b, out float dist, out Vector3 normal)
        {
            // A ray that starts inside a box hits it at distance 0 here, while Unity's Raycast
            // does not detect a collider that contains the ray's origin.
            float tMin = 0, tMax = float.MaxValue;
            normal = Vector3.up;
            float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
            float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                dist = 0;
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                float sign = -1;
                if (t1 > t2) { (t1, t2) = (t2, t1); sign = 1; }
                if (t1 > tMin)
                {
                    tMin = t1;
                    normal = new Vector3(i == 0 ? sign : 0, i == 1 ? sign : 0, i == 2 ? sign : 0);
                }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            dist = tMin;
            return true;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>().Where(r => !r.isKinematic))
            {
                if (rb.useGravity) rb.velocity += new Vector3(0, -9.81f, 0) * dt;
                // Bodies move with no collisions and no drag in this stub, whereas Unity resolves
                // contacts and applies angular drag by default.
                rb.transform.position += rb.velocity * dt;
                float speed = rb.angularVelocity.magnitude;
                if (speed > 0) rb.transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, rb.angularVelocity) * rb.transform.rotation;
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;

        // Forces act over one frame, as Unity's default force mode does.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float d = away.magnitude;
            if (d > explosionRadius) return;
            velocity += away.normalized * (explosionForce * (1 - d / explosionRadius) / mass * Engine.FrameTime);
        }

        /// <summary>
        /// Torque is divided by mass here, whereas Unity divides it by the body's inertia tensor.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque) =>
            angularVelocity += transform.rotation * torque * (Engine.FrameTime / mass);
    }
}
