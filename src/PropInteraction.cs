/*
 * Makes a scene prop respond to the hit calls of IObjectInteraction. Shots, pushes, explosions and
 * punches become impulses scaled by per-prop multipliers, while ramming and burning do nothing.
 * Lasered builds up exposure time that Update decays each frame; once the exposure reaches
 * LaserResistanceTime, the prop's Destroyable, if it has one, destroys it.
 */
using UnityEngine;

/// <summary>
/// Prop interaction.
/// </summary>
public class PropInteraction : MonoBehaviour, IObjectInteraction
{
    // Exploded Multipliers
    [Header("Exploded Multipliers")] public float                ExplosionPowerMultiplier = 1f;

    // Shot Multipliers
    [Header("Shot Multipliers")] public    float                ShotPowerMultiplier      = 1f;
    public                                 float                ShotPopUpMultiplier      = 1f;

    // Punched Multipliers
    [Header("Punched Multipliers")] public float                PunchPowerMultiplier     = 1f;
    public                                 float                PunchPopUpMultipler      = 1f;

    // Mech Punched Multipliers
    [Header("Mech Punched Multipliers")] public float           MechPunchPowerMultiplier = 1f;
    public                                      float           MechPunchPopUpMultipler  = 1f;

    // Lasered Properties
    [Header("Lasered Stats")] public float    LaserResistanceTime = .25f;

    private float _timeSpentLasered;

    // ------------------------------------------------------
    // INTERFACE METHODS
    // ------------------------------------------------------
    
    public void Shot(Rigidbody myRigidbody, Vector3 hitDirection, Vector3 hitPoint, float hitForce, float popUpPower, Player attackingPlayer)
    {
        // The impulse along hitDirection is scaled by ShotPowerMultiplier, and a separate upward
        // impulse is scaled by ShotPopUpMultiplier.
        myRigidbody.AddForceAtPosition(hitDirection * hitForce * ShotPowerMultiplier + Vector3.up * popUpPower * ShotPopUpMultiplier, hitPoint, ForceMode.Impulse);
    }

    public void Impacted(float impactPower, float impactLeverage, Rigidbody otherRigidbody, Collision collision, Player attackingPlayer)
    {
    }

    public void Pushed(Rigidbody thisRigidbody, Vector3 pushVector, Vector3 pushAngularVelocity, Player attackingPlayer)
    {
        // VelocityChange ignores mass, so every prop gets the same speed change from a push, while
        // the impulse torque still depends on the prop's inertia.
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
        // The force is applied at a fixed point instead of at punchPoint: 2 units along the prop's
        // right axis and 4.6 above the rigidbody position. This offset adds spin.
        punchedRigidbody.AddForceAtPosition(punchPower * PunchPowerMultiplier * punchDirection + punchUpPower * PunchPopUpMultipler * Vector3.up, transform.right * 2f + punchedRigidbody.position + Vector3.up * 4.6f, ForceMode.Impulse);
    }

    public void MechPunched(Rigidbody punchedRigidbody, Vector3 punchDirection, Vector3 punchPoint, float punchPower,
        float punchUpPower, Player attackingPlayer)
    {
        punchedRigidbody.AddForceAtPosition(punchPower * MechPunchPowerMultiplier * punchDirection + punchUpPower * MechPunchPopUpMultipler * Vector3.up, transform.right * 2f + punchedRigidbody.position + Vector3.up * 4.6f, ForceMode.Impulse);
    }

    public void Lasered()
    {
        // Lasering adds twice the frame time while Update subtracts one frame time, so continuous
        // lasering nets about one second per second and reaches the default 0.25 after roughly a
        // quarter second.
        _timeSpentLasered += Time.deltaTime * 2f;
    }

    private void Update()
    {
        // Once the threshold is reached there is no more decay, and without a Destroyable the prop
        // stays in place.
        if (_timeSpentLasered >= LaserResistanceTime)
        {
            var destroyable = GetComponent<Destroyable>();
            
            if (destroyable != null)
            {
                destroyable.SpawnEffectAndDestroySelf(true);
            }
        }
        else if (_timeSpentLasered > 0f)
        {
            _timeSpentLasered -= Time.deltaTime;
        }
    }
}
