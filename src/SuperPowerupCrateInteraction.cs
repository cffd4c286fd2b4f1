/*
 * Makes a super powerup crate react to hits. Ramming by a car fast enough, as measured by relative
 * speed against ImpactMagnitudeRequired, records on the PowerupCrate which car's PowerupUser broke
 * it and spawns an impact effect. Shots, pushes, explosions and normal punches move the crate as
 * impulses, a mech punch destroys it outright, and burning and lasering have no effect.
 */
using UnityEngine;

/// <summary>
/// Super powerup crate interaction.
/// </summary>
public class SuperPowerupCrateInteraction : MonoBehaviour, IObjectInteraction
{
    // Exploded Multipliers
    [Header("Exploded Multipliers")] public float ExplosionPowerMultiplier = 1f;

    // Shot Multipliers
    [Header("Shot Multipliers")] public float                ShotPowerMultiplier = 1f;
    public                              float                ShotPopUpMultiplier = 1f;

    // Punched Multipliers
    [Header("Punched Multipliers")] public float                PunchPowerMultiplier     = 1f;
    public                                 float                PunchPopUpMultipler      = 1f;

    // Mech Punched Multipliers
    [Header("Mech Punched Multipliers")] public float                MechPunchPowerMultiplier = 1f;
    public                                 float                MechPunchPopUpMultipler  = 1f;

    // Collision Stats
    public float    ImpactMagnitudeRequired;
    public GameObject ImpactGameObject;

    // References
    private PowerupCrate _powerupCrate;

    public void Awake()
    {
        _powerupCrate = GetComponent<PowerupCrate>();
    }

    // ------------------------------------------------------
    // INTERFACE METHODS
    // ------------------------------------------------------
    
    public void Shot(Rigidbody myRigidbody, Vector3 hitDirection, Vector3 hitPoint, float hitForce, float popUpPower, Player attackingPlayer)
    {
        // Shot, Pushed, Exploded and Punched use the same formulas as PropInteraction, each with
        // this crate's own multipliers.
        myRigidbody.AddForceAtPosition(hitForce * ShotPowerMultiplier * hitDirection + popUpPower * ShotPopUpMultiplier * Vector3.up, hitPoint, ForceMode.Impulse);
    }

    public void Impacted(float impactPower, float impactLeverage, Rigidbody otherRigidbody, Collision collision, Player attackingPlayer)
    {
        var relativeVelocity = collision.relativeVelocity.magnitude;
        var hitPoint = CollisionUtility.AverageContactPoint(collision.contacts);

        // The default threshold of 0 lets any contact through. The null check matters only for
        // callers other than CarCollisions, which passes its own non-null rigidbody.
        if (relativeVelocity < ImpactMagnitudeRequired || otherRigidbody == null)
        {
            return;
        }

        var carStats = otherRigidbody.GetComponent<CarStats>();

        // Only bodies carrying CarStats break the crate; any other body that passes the threshold
        // has no effect.
        if (carStats != null)
        {
            // brokenByCar records only the first car to break the crate; later cars spawn the
            // impact effect but do not replace the recorded PowerupUser.
            if (!_powerupCrate.brokenByCar)
            {
                _powerupCrate.collidedPowerupUser = carStats.GetComponent<PowerupUser>();

                // When the CarStats object has no PowerupUser, the lookup falls back to the root
                // of the car's hierarchy.
                if (_powerupCrate.collidedPowerupUser == null)
                {
                    // The rigidbody can be on the body object and not the root
                    _powerupCrate.collidedPowerupUser = otherRigidbody.transform.root.GetComponent<PowerupUser>();
                }

                _powerupCrate.brokenByCar = true;
            }

            // The effect is turned to face the car's direction of travel.
            Instantiate(ImpactGameObject, hitPoint, Quaternion.LookRotation(otherRigidbody.velocity));
        }
    }

    public void Pushed(Rigidbody thisRigidbody, Vector3 pushVector, Vector3 pushAngularVelocity, Player attackingPlayer)
    {
        thisRigidbody.AddForce(pushVector, ForceMode.VelocityChange);
        thisRigidbody.AddTorque(pushAngularVelocity, ForceMode.Impulse);
    }

    public void Burned(float heat)
    {
    }

    public void Exploded(Rigidbody explodedRigidbody, float power, Vector3 explosionPosition, float explosionRadius,
        float upForce, Player attackingPlayer)
    {
        explodedRigidbody.AddExplosionForce(power * ExplosionPowerMultiplier, explosionPosition, explosionRadius, upForce, ForceMode.Impulse);
    }

    public void Punched(Rigidbody punchedRigidbody, Vector3 punchDirection, Vector3 punchPoint, float punchPower,
        float punchUpPower, Player attackingPlayer)
    {
        // The force is applied at a fixed offset from the crate instead of at punchPoint, as in
        // PropInteraction.
        punchedRigidbody.AddForceAtPosition(punchPower * PunchPowerMultiplier * punchDirection + punchUpPower * PunchPopUpMultipler * Vector3.up, transform.right * 2f + punchedRigidbody.position + Vector3.up * 4.6f, ForceMode.Impulse);
    }

    public void MechPunched(Rigidbody punchedRigidbody, Vector3 punchDirection, Vector3 punchPoint, float punchPower,
        float punchUpPower, Player attackingPlayer)
    {
        // A mech punch removes the crate at once, without setting brokenByCar. This needs a
        // Destroyable on the crate.
        GetComponent<Destroyable>().SpawnEffectAndDestroySelf(true);
    }

    public void Lasered()
    {
    }
}
