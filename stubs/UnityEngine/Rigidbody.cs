// Stand-in for UnityEngine.Rigidbody: the body's state; physics is not simulated.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        /// <summary>Changes the velocity by a force given in the body's own axes, over one fixed step.</summary>
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            Vector3 change = transform.rotation * force;
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) change /= mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) change *= Time.fixedDeltaTime;
            velocity += change;
        }
    }
}
