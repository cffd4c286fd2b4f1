/*
 * Lets an object react to shots, collisions, pushes, heat, explosions, punches, mech punches and
 * lasers. Most calls pass the physics body involved and the player responsible, while burning
 * takes only a heat amount and lasering takes nothing.
 */
using UnityEngine;
public interface IObjectInteraction
{
    void Shot(Rigidbody myRigidbody, Vector3 hitDirection, Vector3 hitPoint, float hitForce, float popUpPower, Player attackingPlayer);

    /// <summary>
    /// Impact power and leverage arrive with the Unity collision that produced them and the other
    /// body in it.
    /// </summary>
    void Impacted(float impactPower, float impactLeverage, Rigidbody otherRigidbody, Collision collision, Player attackingPlayer);

    void Pushed(Rigidbody thisRigidbody, Vector3 pushVector, Vector3 pushAngularVelocity, Player attackingPlayer);

    void Burned(float heat);

    void Exploded(Rigidbody explodedRigidbody, float power, Vector3 explosionPosition, float explosionRadius, float upForce, Player attackingPlayer);

    void Punched(Rigidbody punchedRigidbody, Vector3 punchDirection, Vector3 punchPoint, float punchPower, float punchUpPower, Player attackingPlayer);

    void MechPunched(Rigidbody punchedRigidbody, Vector3 punchDirection, Vector3 punchPoint, float punchPower, float punchUpPower, Player attackingPlayer);

    void Lasered();
}
