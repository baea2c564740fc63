// Stand-in for Unity's physics: colliders with bounds from their transforms; queries test rays and spheres against those bounds. Nothing is simulated.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    [System.Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public struct Ray
    {
        private Vector3 _direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction
        {
            get => _direction;
            set => _direction = value.normalized;
        }

        public Vector3 GetPoint(float distance) => origin + _direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        [SerializeField] private bool m_IsTrigger;

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }

        // The world box around a box of the given local centre and size, turned and scaled with the transform.
        protected Bounds WorldBox(Vector3 center, Vector3 size)
        {
            var t = transform;
            var scale = Vector3.one;
            for (var p = t; p != null; p = p.parent)
                scale = new Vector3(scale.x * p.localScale.x, scale.y * p.localScale.y, scale.z * p.localScale.z);
            var r = t.rotation;
            var x = r * new Vector3(size.x * scale.x, 0f, 0f);
            var y = r * new Vector3(0f, size.y * scale.y, 0f);
            var z = r * new Vector3(0f, 0f, size.z * scale.z);
            var extent = new Vector3(
                Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x),
                Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y),
                Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
            return new Bounds(t.TransformPoint(center), extent);
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Vector3 min = bounds.min, max = bounds.max;
            return new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }
        public override Bounds bounds => WorldBox(center, size);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        // Upright, as Unity's default capsule.
        public override Bounds bounds => WorldBox(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f));
    }

    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public Vector3 velocity { get; private set; }

        public override Bounds bounds => WorldBox(center, new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f));

        // Moves through everything but the ground: a fall stops on the top of a solid collider below the feet.
        public CollisionFlags Move(Vector3 motion)
        {
            var flags = CollisionFlags.None;
            var half = bounds.extents.y;
            var middle = new Vector3(bounds.center.x + motion.x, bounds.center.y, bounds.center.z + motion.z);
            var ground = motion.y > 0f ? null : (float?)Physics.RaycastAll(new Ray(middle, Vector3.down), half - motion.y)
                .Where(h => h.collider != this && !h.collider.isTrigger).Select(h => h.distance).DefaultIfEmpty(-1f).Min();
            if (ground >= 0f)
            {
                motion.y = half - ground.Value;
                // Below is the only flag this method sets; Sides and Above never come back, unlike
                // Unity, where walls and ceilings stop the motion.
                flags = CollisionFlags.Below;
            }
            transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            return flags;
        }
    }

    /// <summary>
    /// Not a Collider and carries no size or offset, so hit tests in this stub use only its
    /// transform's scale, unlike Unity's BoxCollider2D, whose box has its own size and offset.
    /// </summary>
    public class BoxCollider2D : Behaviour { }

    public class Rigidbody : Component
    {
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        /// <summary>
        /// Does nothing, unlike Unity, where a non-kinematic body is pushed by the force.
        /// </summary>
        public void AddForce(Vector3 force) { }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(origin, direction, out _, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            SphereCast(ray, 0f, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(ray, 0f, maxDistance, layerMask, queryTriggerInteraction).ToArray();

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = Cast(ray, radius, maxDistance, layerMask, queryTriggerInteraction).OrderBy(h => h.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = ~0, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Colliders(layerMask, queryTriggerInteraction).Where(c => (c.ClosestPointOnBounds(position) - position).sqrMagnitude <= radius * radius).ToArray();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            OverlapSphere(position, radius, layerMask, queryTriggerInteraction).Length > 0;

        private static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction query)
        {
            var triggers = query != QueryTriggerInteraction.Ignore;
            return Object.FindObjectsOfType<Collider>()
                .Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger));
        }

        // Slab test of the ray against each collider's bounds, grown by the radius of a swept sphere.
        private static IEnumerable<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            Vector3 o = ray.origin, d = ray.direction;
            var origin = new[] { o.x, o.y, o.z };
            var direction = new[] { d.x, d.y, d.z };
            foreach (var c in Colliders(layerMask, query))
            {
                // Tests the axis-aligned bounds, so a turned box or a capsule is hit at its
                // enclosing box, unlike Unity, which tests the collider's own shape.
                Vector3 bMin = c.bounds.min, bMax = c.bounds.max;
                var lo = new[] { bMin.x - radius, bMin.y - radius, bMin.z - radius };
                // Growing the box by the radius on each side also counts the box corners, which a
                // real swept sphere could pass by, so a sphere cast here can hit where Unity's
                // would miss.
                var hi = new[] { bMax.x + radius, bMax.y + radius, bMax.z + radius };
                float near = 0f, far = maxDistance;
                var axis = -1;
                var hit = true;
                for (var i = 0; i < 3 && hit; i++)
                {
                    if (Mathf.Abs(direction[i]) < 1e-8f)
                    {
                        hit = origin[i] >= lo[i] && origin[i] <= hi[i];
                        continue;
                    }
                    float t1 = (lo[i] - origin[i]) / direction[i], t2 = (hi[i] - origin[i]) / direction[i];
                    if (t1 > t2)
                    {
                        var t = t1;
                        t1 = t2;
                        t2 = t;
                    }
                    if (t1 > near)
                    {
                        near = t1;
                        axis = i;
                    }
                    far = Mathf.Min(far, t2);
                    hit = near <= far;
                }
                // A ray that starts inside a collider does not hit it, as in Unity.
                if (!hit || axis < 0)
                    continue;
                var n = direction[axis] > 0f ? -1f : 1f;
                var normal = new Vector3(axis == 0 ? n : 0f, axis == 1 ? n : 0f, axis == 2 ? n : 0f);
                // For a sphere cast, point is the sphere's centre at impact, not the contact on
                // the collider's surface as in Unity.
                yield return new RaycastHit { collider = c, distance = near, point = ray.GetPoint(near), normal = normal };
            }
        }
    }
}
