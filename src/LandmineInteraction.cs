/*
 * Turns every kind of interaction into the same response: each handler, whatever its arguments,
 * asks the Landmine component on this object to start its timed explosion. The component is looked
 * up on each call rather than cached, and nothing happens if the object has no Landmine.
 */
using UnityEngine;

public class LandmineInteraction : MonoBehaviour, IObjectInteraction
{
    [Header("Exploded Multipliers")]
    public float ExplosionPowerMultiplier = 1.0f;

    [Header("Shot Multipliers")]
    public float ShotPowerMultiplier = 1.0f;
    public float ShotPopUpMultiplier = 1.0f;

    [Header("Punched Multipliers")]
    public float PunchPowerMultiplier = 1.0f;
    public float PunchPopUpMultipler = 1.0f;


    [Header("Mech Punched Multipliers")]
    public float MechPunchPowerMultiplier = 1.0f;
    public float MechPunchPopUpMultipler = 1.0f;

    [Header("Lasered Stats")]
    public float LaserResistanceTime = 0.25f;


    public void Shot(
        Rigidbody myRigidbody,
        Vector3 hitDirection,
        Vector3 hitPoint,
        float hitForce,
        float popUpPower,
        Player attackingPlayer)
    {
        // The shot's direction, force and attacker are ignored; only the fact of the hit matters.
        StartTimedExplosion();
    }


    public void Impacted(
        float impactPower,
        float impactLeverage,
        Rigidbody otherRigidbody,
        Collision collision,
        Player attackingPlayer)
    {
        StartTimedExplosion();
    }


    public void Pushed(
        Rigidbody thisRigidbody,
        Vector3 pushVector,
        Vector3 pushAngularVelocity,
        Player attackingPlayer)
    {
        StartTimedExplosion();
    }


    public void Burned(float heat)
    {
        StartTimedExplosion();
    }


    public void Exploded(
        Rigidbody explodedRigidbody,
        float power,
        Vector3 explosionPosition,
        float explosionRadius,
        float upForce,
        Player attackingPlayer)
    {
        StartTimedExplosion();
    }


    public void Punched(
        Rigidbody punchedRigidbody,
        Vector3 punchDirection,
        Vector3 punchPoint,
        float punchPower,
        float punchUpPower,
        Player attackingPlayer)
    {
        StartTimedExplosion();
    }


    public void MechPunched(
        Rigidbody punchedRigidbody,
        Vector3 punchDirection,
        Vector3 punchPoint,
        float punchPower,
        float punchUpPower,
        Player attackingPlayer)
    {
        StartTimedExplosion();
    }


    public void Lasered()
    {
        StartTimedExplosion();
    }


    private void StartTimedExplosion()
    {
        // GetComponent runs on every interaction, so a Landmine added or removed at runtime is
        // seen at once; without one the call does nothing.
        Landmine landmine = GetComponent<Landmine>();
        if (landmine != null)
        {
            // Every repeated trigger is passed on; whether a second call restarts the timer is up
            // to Landmine.
            landmine.StartTimedExplosion();
        }
    }
}
