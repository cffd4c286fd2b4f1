/*
 * Replaces the owning car with a mech on the first physics step after the powerup is added. The
 * mech spawns 0.93 units below the car along the car's up axis, with the car's rotation, velocity
 * and angular velocity, and the car is then destroyed.
 */
using UnityEngine;

public class RobotPowerup : Powerup
{
    // Internal
    private bool _requestTransformation;
    private bool _transformationStarted;

    public override void UpdateInput(bool state)
    {
        _requestTransformation = state;
    }

    void FixedUpdate()
    {
        // The flag makes the spawn happen exactly once.
        if (_transformationStarted == false)
        {
            _transformationStarted = true;
            var newMech = SpawnUtility.SpawnMech(OwningPlayer);
            newMech.transform.SetPositionAndRotation(
                OwningTransform.position + OwningTransform.up * -.93f,
                OwningTransform.rotation);

            // Give the mech some velocity
            var newMechRigidbody = newMech.GetComponent<Rigidbody>();
            newMechRigidbody.velocity = ParentRigidbody.velocity;
            newMechRigidbody.angularVelocity = ParentRigidbody.angularVelocity;
            OwningTransform.GetComponent<Destroyable>().DestroySelfWithNoEffect(false);
        }
    }
}
