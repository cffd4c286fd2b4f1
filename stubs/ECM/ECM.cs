// Stand-in for Easy Character Movement (ECM): the character controller base and its movement component, the
// members the game calls. The movement moves the body by the requested velocity; the ground is as set
// (grounded by default), except that a jump leaves it and falls back to the height it left from.
using UnityEngine;

namespace ECM.Components
{
    public class CharacterMovement : MonoBehaviour
    {
        public bool isGrounded = true;
        public bool useGravity = true;

        [System.NonSerialized] private float _groundHeight;

        private Rigidbody Body
        {
            get { return GetComponent<Rigidbody>(); }
        }

        public float gravity
        {
            get { return Physics.gravity.magnitude; }
        }

        public Vector3 velocity
        {
            get { return Body.velocity; }
            set { Body.velocity = value; }
        }

        /// <summary>The speed along the character's facing.</summary>
        public float forwardSpeed
        {
            get { return Vector3.Dot(velocity, transform.forward); }
        }

        /// <summary>Moves along the ground at the desired velocity, up to maxSpeed; the vertical speed is kept.</summary>
        public void Move(Vector3 desiredVelocity, float maxSpeed, float acceleration, float deceleration, float friction, float brakingFriction, bool useSeparateBrakingFriction)
        {
            Vector3 planar = Vector3.ClampMagnitude(new Vector3(desiredVelocity.x, 0f, desiredVelocity.z), maxSpeed);
            velocity = new Vector3(planar.x, velocity.y, planar.z);
        }

        /// <summary>Turns toward the direction, at most angularSpeed degrees a second.</summary>
        public void Rotate(Vector3 direction, float angularSpeed, bool onlyXZ = true)
        {
            if (onlyXZ) direction.y = 0f;
            if (direction.sqrMagnitude < 0.0001f) return;
            Quaternion target = Quaternion.LookRotation(direction, Vector3.up);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, target, angularSpeed * Time.deltaTime);
        }

        public void ApplyVerticalImpulse(float impulse)
        {
            _groundHeight = transform.position.y;
            isGrounded = false;
            velocity = new Vector3(velocity.x, impulse, velocity.z);
        }

        public void ApplyForce(Vector3 force, ForceMode forceMode = ForceMode.Force)
        {
            Body.AddForce(force, forceMode);
        }

        private void FixedUpdate()
        {
            if (isGrounded || !enabled) return;
            if (useGravity) velocity += Vector3.down * (gravity * Time.deltaTime);
            if (transform.position.y <= _groundHeight && velocity.y <= 0f)
            {
                transform.position = new Vector3(transform.position.x, _groundHeight, transform.position.z);
                velocity = new Vector3(velocity.x, 0f, velocity.z);
                isGrounded = true;
            }
        }
    }
}

namespace ECM.Controllers
{
    using ECM.Components;

    /// <summary>A character driven by a move direction and a jump request, through its CharacterMovement.</summary>
    public class BaseCharacterController : MonoBehaviour
    {
        public float speed = 5f;
        public float angularSpeed = 540f;
        public float acceleration = 50f;
        public float deceleration = 20f;
        public float baseJumpHeight = 1.5f;

        [System.NonSerialized] public Vector3 moveDirection;
        [System.NonSerialized] public bool jump;

        protected Animator animator;
        protected CharacterMovement movement;

        public bool isGrounded
        {
            get { return movement.isGrounded; }
        }

        public virtual void Awake()
        {
            movement = GetComponent<CharacterMovement>();
            animator = GetComponentInChildren<Animator>();
        }

        public virtual void FixedUpdate()
        {
            Move();
        }

        public virtual void Update()
        {
            HandleInput();
            RotateTowardsMoveDirection();
            Animate();
        }

        protected virtual void Animate()
        {
        }

        protected virtual void HandleInput()
        {
        }

        public void RotateTowardsMoveDirection(bool onlyXZ = true)
        {
            movement.Rotate(moveDirection, angularSpeed, onlyXZ);
        }

        /// <summary>Moves at speed along the move direction, and jumps when asked while grounded.</summary>
        protected void Move()
        {
            movement.Move(moveDirection * speed, speed, acceleration, deceleration, 0f, 0f, false);
            if (jump && movement.isGrounded)
            {
                movement.ApplyVerticalImpulse(Mathf.Sqrt(2f * baseJumpHeight * movement.gravity));
            }
        }
    }
}

namespace ECM.Helpers
{
    /// <summary>ECM's helper extensions; the game calls none of them.</summary>
    public static class Extensions
    {
    }
}
