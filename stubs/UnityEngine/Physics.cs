// Stand-in for UnityEngine's physics: colliders with their bounds, collisions, raycasts and overlap queries.
// Nothing is simulated: a query answers from the active colliders in the scenes by their axis-aligned bounds,
// and a collision is delivered by the host or a test as the engine would deliver it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>What a raycast hit.</summary>
    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Vector2 textureCoord;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }

        public Rigidbody rigidbody
        {
            get { return collider == null ? null : collider.attachedRigidbody; }
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    /// <summary>A collision as delivered to OnCollisionEnter: the other collider, how fast the two met and where.</summary>
    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts = new ContactPoint[0];

        public Rigidbody rigidbody
        {
            get { return collider.attachedRigidbody; }
        }
    }

    /// <summary>A collider; a trigger reports overlaps instead of colliding. Its bounds are a box around it.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public PhysicMaterial sharedMaterial;

        public PhysicMaterial material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        /// <summary>The rigidbody on this object or the nearest parent holding one.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody body) return body;
                }
                return null;
            }
        }

        /// <summary>The world box around the collider's local box.</summary>
        public Bounds bounds
        {
            get
            {
                LocalBox(out Vector3 center, out Vector3 size);
                var world = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int corner = 0; corner < 8; corner++)
                {
                    var offset = new Vector3((corner & 1) == 0 ? -0.5f : 0.5f, (corner & 2) == 0 ? -0.5f : 0.5f, (corner & 4) == 0 ? -0.5f : 0.5f);
                    world.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size, offset)));
                }
                return world;
            }
        }

        protected virtual void LocalBox(out Vector3 center, out Vector3 size)
        {
            center = Vector3.zero;
            size = Vector3.one;
        }
    }

    /// <summary>How a collider's surface rubs and bounces; kept, not simulated.</summary>
    public class PhysicMaterial : Object
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        protected override void LocalBox(out Vector3 boxCenter, out Vector3 boxSize)
        {
            boxCenter = center;
            boxSize = size;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        protected override void LocalBox(out Vector3 boxCenter, out Vector3 boxSize)
        {
            boxCenter = center;
            boxSize = new Vector3(radius * 2f, radius * 2f, radius * 2f);
            boxSize[direction] = Mathf.Max(height, radius * 2f);
        }
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    /// <summary>A set of layers, one bit each.</summary>
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray, out _, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return SphereCast(ray, 0f, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return SphereCast(new Ray(origin, direction), radius, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = SphereCastAll(ray, radius, maxDistance, layerMask);
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        /// <summary>Every collider a sphere moved along the ray meets, nearest first.</summary>
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider collider in Colliders(layerMask))
            {
                Bounds box = collider.bounds;
                // as in the engine, a cast does not see what its sphere starts in
                if ((box.ClosestPoint(ray.origin) - ray.origin).sqrMagnitude <= radius * radius) continue;
                box.Expand(radius * 2f);
                if (box.IntersectRay(ray, out float distance) && distance <= maxDistance)
                {
                    Vector3 point = ray.GetPoint(distance);
                    hits.Add(new RaycastHit { point = point, normal = Normal(box, point), distance = distance, collider = collider });
                }
            }
            return hits.OrderBy(hit => hit.distance).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            return Colliders(layerMask).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        /// <summary>The colliders meeting the box (taken around its rotation as an axis-aligned box), up to the size of results.</summary>
        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation, int layerMask = -1)
        {
            var box = new Bounds(center, Vector3.zero);
            for (int corner = 0; corner < 8; corner++)
            {
                var offset = new Vector3((corner & 1) == 0 ? -1f : 1f, (corner & 2) == 0 ? -1f : 1f, (corner & 4) == 0 ? -1f : 1f);
                box.Encapsulate(center + orientation * Vector3.Scale(halfExtents, offset));
            }
            int count = 0;
            foreach (Collider collider in Colliders(layerMask))
            {
                if (count == results.Length) break;
                if (collider.bounds.Intersects(box)) results[count++] = collider;
            }
            return count;
        }

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
        }

        // The outward normal of the box face the point lies on
        private static Vector3 Normal(Bounds box, Vector3 point)
        {
            Vector3 local = point - box.center;
            Vector3 extents = box.extents;
            int axis = 0;
            float best = -1f;
            for (int i = 0; i < 3; i++)
            {
                float share = extents[i] > 0f ? Mathf.Abs(local[i]) / extents[i] : 0f;
                if (share > best)
                {
                    best = share;
                    axis = i;
                }
            }
            Vector3 normal = Vector3.zero;
            normal[axis] = Mathf.Sign(local[axis]);
            return normal;
        }
    }
}
