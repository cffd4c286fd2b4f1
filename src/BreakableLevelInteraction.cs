/*
 * Keeps a level object in place until enough damage builds up, then hands it over to physics.
 * Shots and nearby explosions subtract from Health, and pushes move the rigidbody directly.
 * LateUpdate checks the total once per frame. When Health reaches zero, it makes the rigidbody
 * dynamic with gravity, plays the optional break effect and removes this component, so the release
 * runs once.
 */
using UnityEngine;

public class BreakableLevelInteraction : MonoBehaviour, IObjectInteraction
{
    public float Health = 100.0f; // should be a lot/uncrushable to keep alive until destroy-y zones.

    [Header("Exploded Multipliers")]
    public float ExplosionDamageMultiplier = 1.0f;

    [Header("Shot Multipliers")]
    public float DamageFromShots = 1.0f;

    [Header("Punched Multipliers")]
    public float PunchPowerMultiplier = 1.0f;
    public float PunchPopUpMultipler = 1.0f;

    public float AdditionalHealth;
    public ParticleSystem ParticleSystemOnBreak;


    void Awake()
    {
        // Random.value lies in 0..1, so the starting Health falls between Health and Health +
        // AdditionalHealth; for example, 100 and 50 give anywhere from 100 to 150.
        Health += Random.value * AdditionalHealth;
    }



    // Update is called once per frame
    void LateUpdate()
    {
        if (Health <= 0.0f)
        {
            // This needs a Rigidbody on the same object; turning isKinematic off lets the physics
            // simulation move it so it can fall.
            Rigidbody meRb = GetComponent<Rigidbody>();
            meRb.isKinematic = false;
            meRb.useGravity = true;
            if (ParticleSystemOnBreak != null)
            {
                ParticleSystemOnBreak.Play();
            }

            Destroy(this); // destroy this because we don't need it anymore - only neccessary to get this going.
        }
    }




    public void Shot(Rigidbody myRigidbody, Vector3 hitDirection, Vector3 hitPoint,
        float hitForce, float popUpPower, Player attackingPlayer)
    {
        // Each shot removes a flat DamageFromShots; hitForce plays no part.
        Health -= DamageFromShots;
    }



    public void Impacted(float impactPower, float impactLeverage,
        Rigidbody otherRigidbody, Collision collision, Player attackingPlayer)
    {

    }



    public void Pushed(Rigidbody thisRigidbody, Vector3 pushVector, Vector3 pushAngularVelocity, Player attackingPlayer)
    {
        thisRigidbody.AddForce(pushVector, ForceMode.VelocityChange);
        thisRigidbody.AddTorque(pushAngularVelocity, ForceMode.Impulse);
    }



    public void Burned(float heat) { }



    public void Exploded(Rigidbody explodedRigidbody, float power, Vector3 explosionPosition,
        float explosionRadius, float upForce, Player attackingPlayer)
    {
        float distance = Vector3.Distance(explosionPosition, transform.position);
        if (distance < explosionRadius)
        {
            // Damage falls off in inverse proportion to distance inside the radius: with power 10
            // and multiplier 1, distance 2 removes 5 Health and distance 5 removes 2.
            Health -= (ExplosionDamageMultiplier * power) / distance;
        }
    }




    public void Punched(Rigidbody punchedRigidbody, Vector3 punchDirection, Vector3 punchPoint,
        float punchPower, float punchUpPower, Player attackingPlayer)
    {

    }



    public void MechPunched(
        Rigidbody punchedRigidbody,
        Vector3 punchDirection,
        Vector3 punchPoint,
        float punchPower,
        float punchUpPower,
        Player attackingPlayer)
    {

    }


    public void Lasered()
    {

    }
}
