// Stand-in for UnityEngine.WheelCollider: keeps the torques, steering, suspension and friction the game sets.
// Nothing is simulated: the wheel reports the ground as set (grounded by default) and the slip as set.
namespace UnityEngine
{
    public class WheelCollider : Collider
    {
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;
        public float radius = 0.5f;
        public float sprungMass = 300f;
        public float forceAppPointDistance;
        public JointSpring suspensionSpring;
        public WheelFrictionCurve forwardFriction;
        public WheelFrictionCurve sidewaysFriction;

        /// <summary>Whether the wheel touches the ground, as the host or a test sets it.</summary>
        public bool isGrounded = true;

        /// <summary>How the tyre slips on the ground, as the host or a test sets it.</summary>
        public float forwardSlip;
        public float sidewaysSlip;

        /// <summary>The contact with the ground under the wheel, if it is grounded.</summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            if (!isGrounded) return false;
            hit.point = transform.position - transform.up * radius;
            hit.normal = transform.up;
            hit.forwardSlip = forwardSlip;
            hit.sidewaysSlip = sidewaysSlip;
            return true;
        }

        /// <summary>Where the wheel is, turned by its steering.</summary>
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation * Quaternion.Euler(0f, steerAngle, 0f);
        }
    }

    public struct WheelHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float forwardSlip;
        public float sidewaysSlip;
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public struct WheelFrictionCurve
    {
        public float stiffness;
    }
}
