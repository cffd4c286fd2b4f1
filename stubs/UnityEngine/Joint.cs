// Stand-in for UnityEngine's Joint, SpringJoint and HingeJoint: their settings only. Nothing is simulated, so a
// joint neither pulls its body nor breaks on its own; it holds until it is destroyed.
namespace UnityEngine
{
    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public Vector3 anchor;
        public float breakForce = Mathf.Infinity;
    }

    public class SpringJoint : Joint
    {
        public float spring = 10f;
        public float damper = 0.2f;
    }

    public class HingeJoint : Joint
    {
    }
}
