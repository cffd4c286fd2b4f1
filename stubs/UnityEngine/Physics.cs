// Stand-in for UnityEngine's physics types. Physics is not simulated: a collision is delivered by the host or a
// test as the engine would deliver it.
namespace UnityEngine
{
    /// <summary>What a raycast hit.</summary>
    public struct RaycastHit
    {
    }

    /// <summary>A collision as delivered to OnCollisionEnter: the other collider and how fast the two met.</summary>
    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }
    }

    /// <summary>A collider; a trigger reports overlaps instead of colliding.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }
}
