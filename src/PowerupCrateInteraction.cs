/*
 * Runs a crate's health and its reactions to hits, asking the PowerupCrate on the same object to
 * break open once health reaches zero. Shots, explosions, lasers and mech punches reduce health
 * and check it at once. Punches and vehicle impacts instead record on PowerupCrate who broke the
 * crate, without calling BreakOpen here. Awake copies CrateHealth into the working health and
 * caches PowerupCrate.
 */
using UnityEngine;

public class PowerupCrateInteraction : MonoBehaviour, IObjectInteraction
{
    public float CrateHealth = 20.0f;

    [Header("Exploded Multipliers")]
    public float ExplosionPowerMultiplier = 1.0f;
    public float ExplosionHealthLossMultiplier = 1.0f;

    [Header("Shot Multipliers")]
    public float ShotPowerMultiplier = 1.0f;
    public float ShotPopUpMultiplier = 1.0f;
    public float ShotHealthLoss = 5.0f;

    [Header("Punched Multipliers")]
    public float PunchPowerMultiplier = 1.0f;
    public float PunchPopUpMultipler = 1.0f;
    public float PunchHealthLoss = 10.0f;

    public float ImpactHealthLossMultiplier;

    [Header("Visuals")]
    public Texture2D DamagedTexture;
    public Mesh DamagedMesh;

    [Header("Lasered Multiplier")]
    public float LaserKillSpeed = 10f;


    float _currentHealth;
    PowerupCrate _powerupCrate;


    public void Awake()
    {
        _powerupCrate = GetComponent<PowerupCrate>();
        _currentHealth = CrateHealth;
    }


    public void Shot(
        Rigidbody myRigidbody,
        Vector3 hitDirection,
        Vector3 hitPoint,
        float hitForce,
        float popUpPower,
        Player attackingPlayer)
    {
        myRigidbody.AddForceAtPosition(
            ShotPowerMultiplier * hitForce * hitDirection + ShotPopUpMultiplier * popUpPower * Vector3.up,
            hitPoint,
            ForceMode.Impulse);
        _currentHealth -= ShotHealthLoss;
        CheckHealth();
    }


    public void Impacted(
        float impactPower,
        float impactLeverage,
        Rigidbody otherRigidbody,
        Collision collision,
        Player attackingPlayer)
    {
        float velocity = collision.relativeVelocity.magnitude;
        // Loss scales with the closing speed of the two bodies: 12 with multiplier 0.5 removes 6.
        _currentHealth -= velocity * ImpactHealthLossMultiplier;

        // Tell you who's breaking you if smashed
        if (otherRigidbody != null)
        {
            // Only the first vehicle that brings health to zero is recorded, because brokenByCar
            // blocks later overwrites. CheckHealth is called only when there is no other
            // rigidbody.
            if (otherRigidbody.CompareTag("Vehicle") && _currentHealth <= 0f && !_powerupCrate.brokenByCar)
            {
                _powerupCrate.collidedPowerupUser = otherRigidbody.GetComponent<PowerupUser>();
                if (_powerupCrate.collidedPowerupUser == null)
                    _powerupCrate.collidedPowerupUser = otherRigidbody.transform.root.GetComponent<PowerupUser>();
                _powerupCrate.brokenByCar = true;
            }
        }
        else { CheckHealth(); }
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
        explodedRigidbody.AddExplosionForce(power * ExplosionPowerMultiplier, explosionPosition, explosionRadius, upForce, ForceMode.Impulse);

        // distance between 0-1
        float distance = Vector3.Distance(explosionPosition, transform.position) / explosionRadius;
        // distance is a fraction of the radius, so the loss is inverse to it: multiplier 1 at half
        // the radius removes 2, and at the edge it removes 1.
        _currentHealth -= ExplosionHealthLossMultiplier / distance;
        CheckHealth();
    }

    void CheckHealth()
    {
        if (_currentHealth <= 0f && _powerupCrate != null)
        {
            _powerupCrate.BreakOpen();
        }
    }


    public void Punched(Rigidbody punchedRigidbody, Vector3 punchDirection, Vector3 punchPoint,
        float punchPower, float punchUpPower, Player attackingPlayer)
    {
        _currentHealth -= PunchHealthLoss;
        // A punch that empties health only marks the crate as broken by a driver and stores the
        // punch direction.
        if (_currentHealth <= 0f)
        {
            _powerupCrate.brokenByDriver = true;
            _powerupCrate.brokenByDriverDirection = punchDirection;
        }
        // Force is applied 2 units to the crate's right and 4.6 up from its position, not at
        // punchPoint, so it tips the crate as it flies.
        punchedRigidbody.AddForceAtPosition(
            PunchPowerMultiplier * punchPower * punchDirection
                + PunchPopUpMultipler * punchUpPower * Vector3.up,
            transform.right * 2.0f + punchedRigidbody.position + Vector3.up * 4.6f,
            ForceMode.Impulse);

        // Shatter Particles
        ParticleSystem.EmitParams emitParams = new ParticleSystem.EmitParams();
        // The integer Random.Range excludes its maximum and is re-rolled on every loop check, so
        // the shard count varies instead of being one draw between 18 and 23.
        for (int i = 0; i < Random.Range(18, 24); i++)
        {
            emitParams.position = transform.position + transform.up
                + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
            emitParams.velocity = new Vector3(Random.Range(-8f, 8f), Random.Range(0f, 8f), Random.Range(-8f, 8f));
            emitParams.startLifetime = Random.Range(0.4f, 0.7f);
            GenericParticlesSingletonComponent.Instance.CrateShards.Emit(emitParams, 1);
        }

        // Visual Change
        GetComponent<MeshFilter>().mesh = DamagedMesh;
        // Reading .material gives this renderer its own material instance, so only this crate
        // changes texture.
        GetComponent<MeshRenderer>().material.mainTexture = DamagedTexture;
    }


    public void MechPunched(
        Rigidbody punchedRigidbody,
        Vector3 punchDirection,
        Vector3 punchPoint,
        float punchPower,
        float punchUpPower,
        Player attackingPlayer)
    {
        _currentHealth = 0f;
        CheckHealth();
    }


    public void Lasered()
    {
        // At LaserKillSpeed 10, steady lasering drains 10 health per second, so a fresh 20-health
        // crate breaks in about 2 seconds.
        _currentHealth -= Time.deltaTime * LaserKillSpeed;
        CheckHealth();
    }
}
