/*
 * Each frame it places a separate ball collider just below this rigidbody, leading it in its
 * direction of travel, and requests a camera shake on every collision.
 */
using UnityEngine;

public class RollingBallCollider : MonoBehaviour
{
    public Transform BallCollider;

    // References
    private Rigidbody _rigidbody;
    
    // Conditions
    private Vector3 _downVector;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _downVector = new Vector3(0f, -.4f, 0f);
    }

    private void Update()
    {
        var magnitude = _rigidbody.velocity.magnitude;

        // The lead grows with speed up to 1. At speed 0.5 the ball sits 0.4 down and 0.5 ahead; at
        // rest only the downward offset remains.
        BallCollider.position = _rigidbody.position + (_downVector + _rigidbody.velocity.normalized * (Mathf.Clamp01(magnitude)));
    }

    private void OnCollisionEnter()
    {
        Singleton<EventManager>.Instance.Broadcast(new CameraShakeEvent(_rigidbody.velocity.magnitude * 3f));
    }
}
