/*
 * Records the first car whose collider enters this trigger, taking the PowerupUser from that car's
 * rigidbody object, and then stops accepting collisions.
 */
using UnityEngine;

public class PowerupProp : MonoBehaviour
{
    public PowerupUser CollidedPowerupUser;
    public bool CanCollide = true;

    private void OnTriggerEnter(Collider other)
    {
        var carStats = other.attachedRigidbody.GetComponent<CarStats>();

        if (carStats != null && CanCollide)
        {
            CollidedPowerupUser = carStats.GetComponent<PowerupUser>();
            CanCollide = false;
        }
    }
}
