/*
 * Tracks a small health pool. Shots, impacts, explosions, punches and mech punches each reduce it,
 * scaled by their own inspector value, and each reduction is followed by a call to CheckForDeath.
 * Pushes, burns and lasers leave Health unchanged.
 */
using UnityEngine;
// This is an interaction that is basically fully destructive upon any interactions.
public class DestructableInteraction : MonoBehaviour, IObjectInteraction
{
    public float Health = 4.0f;

    [Header("Impact Multipler")]
    public float ImpactDamage = 1.0f;
    [Header("Exploded Multiplier")]
    public float ExplosionDamage = 1.0f;
    [Header("Shot Multiplier")]
    public float ShotDamage = 1.0f;
    [Header("Punched Multiplier")]
    public float PunchDamage = 1.0f;


    public void Shot(Rigidbody myRigidbody, Vector3 hitDirection, Vector3 hitPoint,
     float hitForce, float popUpPower, Player attackingPlayer)
    {
        // A shot removes a flat ShotDamage whatever the hitForce.
        Health -= ShotDamage;
        CheckForDeath();
    }


    public void Impacted(float impactPower, float impactLeverage,
     Rigidbody otherRigidbody, Collision collision, Player attackingPlayer)
    {
        // Impact damage scales with the other body's speed, not with impactPower: a body moving at
        // 6 with ImpactDamage 1 takes 6 off the default 4 Health, leaving -2.
        Health -= otherRigidbody.velocity.magnitude * ImpactDamage;
        CheckForDeath();
    }


    public void Pushed(Rigidbody thisRigidbody, Vector3 pushVector, Vector3 pushAngularVelocity, Player attackingPlayer)
    {
    }



    public void Burned(float heat)
    { } // Cannot burn these levels 


    public void Exploded(Rigidbody explodedRigidbody, float power, Vector3 explosionPosition,
        float explosionRadius, float upForce, Player attackingPlayer)
    {
        Health -= ExplosionDamage;
        CheckForDeath();
    }


    public void Punched(Rigidbody punchedRigidbody, Vector3 punchDirection, Vector3 punchPoint,
        float punchPower, float punchUpPower, Player attackingPlayer)
    {
        Health -= PunchDamage;
        CheckForDeath();
    }


    public void MechPunched(
        Rigidbody punchedRigidbody,
        Vector3 punchDirection,
        Vector3 punchPoint,
        float punchPower,
        float punchUpPower,
        Player attackingPlayer)
    {
        // A mech punch costs the same PunchDamage as an ordinary punch.
        Health -= PunchDamage;
        CheckForDeath();
    }

    void CheckForDeath()
    {
    }

    public void Lasered()
    {

    }
}
