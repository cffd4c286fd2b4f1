// Stand-in for UnityEngine.Rigidbody: the body's state. Physics is not simulated: forces added during a step
// change the velocity at the end of it, as their ForceMode says, and each fixed step then moves a body that is
// not kinematic by its velocities.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool isKinematic;
        /// <summary>
        /// Step never applies gravity, whatever this flag says, unlike Unity, where such a body
        /// falls.
        /// </summary>
        public bool useGravity = true;
        public bool freezeRotation;
        public bool detectCollisions = true;
        public Vector3 centerOfMass;
        [System.NonSerialized] private Vector3 _velocityChange;
        [System.NonSerialized] private Vector3 _angularVelocityChange;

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

        /// <summary>
        /// Turns the body at once, unlike Unity, which applies the rotation in the next physics
        /// step.
        /// </summary>
        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            _velocityChange += Change(force, mode);
        }

        /// <summary>Changes the velocity by a force given in the body's own axes.</summary>
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.rotation * force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!freezeRotation) _angularVelocityChange += Change(torque, mode);
        }

        /// <summary>A force off the centre of mass also turns the body.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 forcePosition, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(forcePosition - worldCenterOfMass, force), mode);
        }

        /// <summary>Pushes the body away from the explosion, less the further it is, up to nothing at the radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 away = worldCenterOfMass - (explosionPosition - Vector3.up * upwardsModifier);
            float falloff = explosionRadius > 0f ? Mathf.Clamp01(1f - away.magnitude / explosionRadius) : 1f;
            AddForce(away.normalized * (explosionForce * falloff), mode);
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
        }

        public Vector3 worldCenterOfMass
        {
            get { return transform.TransformPoint(centerOfMass); }
        }

        private Vector3 Change(Vector3 amount, ForceMode mode)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) amount /= mass;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) amount *= Time.fixedDeltaTime;
            return amount;
        }

        /// <summary>One fixed step of motion: the forces change the velocities, and the body moves and turns by them.</summary>
        internal void Step(float deltaTime)
        {
            Vector3 velocityChange = _velocityChange;
            Vector3 angularVelocityChange = _angularVelocityChange;
            _velocityChange = Vector3.zero;
            _angularVelocityChange = Vector3.zero;
            if (isKinematic) return;
            velocity += velocityChange;
            angularVelocity += angularVelocityChange;
            transform.position += velocity * deltaTime;
            float degrees = angularVelocity.magnitude * Mathf.Rad2Deg * deltaTime;
            if (degrees > 0f) transform.rotation = Quaternion.AngleAxis(degrees, angularVelocity.normalized) * transform.rotation;
        }
    }
}
