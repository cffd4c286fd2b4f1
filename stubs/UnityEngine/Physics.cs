// Stand-in for UnityEngine's physics types. Physics is not simulated: a collision is delivered by the host or a
// test as the engine would deliver it.
namespace UnityEngine
{
    /// <summary>What a raycast hit.</summary>
    public struct RaycastHit
    {
    }

    /// <summary>A collision as delivered to OnCollisionEnter.</summary>
    public class Collision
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
