using UnityEngine;

/// <summary>
/// A snapshot of a rigidbody's position, rotation and velocities that can be written back.
/// </summary>
public class RigidbodyState
{
    private readonly Vector3 _position;
    private readonly Quaternion _rotation;
    private readonly Vector3 _velocity;
    private readonly Vector3 _angularVelocity;

    public RigidbodyState(Rigidbody rigidbody)
    {
        _position = rigidbody.position;
        _rotation = rigidbody.rotation;
        _velocity = rigidbody.velocity;
        _angularVelocity = rigidbody.angularVelocity;
    }

    public void GetValues(Rigidbody rigidbody)
    {
        rigidbody.position = _position;
        rigidbody.rotation = _rotation;
        rigidbody.velocity = _velocity;
        rigidbody.angularVelocity = _angularVelocity;
    }
}
