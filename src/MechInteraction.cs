/*
 * Turns hits on a mech into damage and stumble force that build up in the shared MechStats, and
 * Update turns those totals into an explosion. Damage drains at 50 per second, so the mech
 * explodes only when hits push it to 160 faster than it decays. Laser time and burn amount have
 * their own thresholds. Pushes and driver punches move the rigidbody directly instead. Most
 * handlers then record the attacker on the owning Player, and Awake must have cached MechStats
 * first.
 */
using UnityEngine;

public class MechInteraction : MonoBehaviour, IObjectInteraction
{

    public GameObject MinorHitEffect;
    public GameObject MediumHitEffect;
    public GameObject MajorHitEffect;
    public float HitDamageMultiplier;

    [Header("Explosion Multipliers")]
    public float ExplosionPowerMultiplier;

    public float PunchPowerMultiplier = 3.0f;
    public float PunchUpPowerMultiplier = 3.0f;
    [Header("Punch Multipliers")]
    public EffectsAudio PunchedAudio;
    public float MechPunchPowerMultiplier = 3.0f;
    [Header("Mech Punch Multipliers")]
    public EffectsAudio MechPunchedAudio;
    PlayerProxy _playerProxy;
    MechStats _mechStats;

    public float MinorHitVelocity = 4.0f;
    public float MediumHitVelocity = 8.0f;
    public float MajorHitVelocity = 16.0f;
    [Header("Laserable Stats")]
    public float LaserResistanceTime = 1.0f;
    [Header("Burning Stats")]
    public float BurnResistance = 5.0f;
    float _timeSpentLasered;

    void Awake()
    {
        _mechStats = GetComponent<MechStats>();
    }


    public void Shot(Rigidbody myRigidbody, Vector3 hitDirection, Vector3 hitPoint,
     float hitForce, float popUpPower, Player attackingPlayer)
    {
        _mechStats.Damage += 1f;
        _mechStats.StumbleForce += hitForce * 0.1f * hitDirection;
        UpdateLastTouch(attackingPlayer);
    }


    public void Impacted(float impactPower, float impactLeverage,
     Rigidbody otherRigidbody, Collision collision, Player attackingPlayer)
    {
        Vector3 contactNormal = CollisionUtility.AverageContactNormal(collision.contacts);
        // The same head-on factor as for drivers: the dot of the incoming direction with the
        // inward normal, times 4, clamped to 0..1. Velocity then uses the relative speed of the
        // two bodies.
        float dot = Mathf.Clamp01(Vector3.Dot(otherRigidbody.velocity.normalized, -contactNormal) * 4.0f);
        float velocity = collision.relativeVelocity.magnitude * dot;

        Vector3 force = otherRigidbody.velocity * impactPower;
        // The cast truncates before the multiplier, so a product below 1 adds no damage: force
        // magnitude 8 at dot 1 gives (int)0.8, which is 0.
        _mechStats.Damage += (int)(force.magnitude * dot * 0.1f) * HitDamageMultiplier;

        // Only the highest threshold reached applies. Major and medium hits set stumbling, and
        // every tier counts one hit for the attacker.
        if (velocity >= MajorHitVelocity)
        {
            _mechStats.IsStumbling = true;
            Instantiate(MajorHitEffect, collision.contacts[0].point, Quaternion.LookRotation(-collision.relativeVelocity));
            EventManager.Instance.Broadcast(new CameraShakeDirectionalEvent(-collision.relativeVelocity));
            EventManager.Instance.Broadcast(new CameraShakeEvent(velocity * 0.1f));
            if (attackingPlayer != null)
            {
                attackingPlayer.Hits++;
            }
        }
        else if (velocity >= MediumHitVelocity)
        {
            _mechStats.IsStumbling = true;
            Instantiate(MediumHitEffect, collision.contacts[0].point, Quaternion.LookRotation(-collision.relativeVelocity));
            if (attackingPlayer != null)
            {
                attackingPlayer.Hits++;
            }
        }
        else if (velocity >= MinorHitVelocity)
        {
            Instantiate(MinorHitEffect, collision.contacts[0].point, Quaternion.LookRotation(-collision.relativeVelocity));
            if (attackingPlayer != null)
            {
                attackingPlayer.Hits++;
            }
        }

        // Takes away the dot fraction of the other body's velocity, so a fully head-on hit stops
        // it dead.
        otherRigidbody.AddForce(-otherRigidbody.velocity * dot, ForceMode.VelocityChange);

        _mechStats.StumbleForce += HitDamageMultiplier * dot * force;
        UpdateLastTouch(attackingPlayer);

        // impactPower gates only this broadcast, not the damage above.
        if (impactPower > 1.0f)
        {
            EventManager.Instance.Broadcast(new VehicleImpactedEvent(velocity));
        }
    }


    public void Pushed(Rigidbody thisRigidbody, Vector3 pushVector, Vector3 pushAngularVelocity, Player attackingPlayer)
    {
        thisRigidbody.AddForce(pushVector, ForceMode.VelocityChange);
        thisRigidbody.AddTorque(pushAngularVelocity, ForceMode.Impulse);
        UpdateLastTouch(attackingPlayer);
    }


    public void Burned(float heat)
    {
        // Heat goes into Damage, scaled by the fixed timestep; BurnedAmount, which Update checks,
        // is not changed here.
        _mechStats.Damage += Time.fixedDeltaTime * heat;
    }


    public void Exploded(Rigidbody explodedRigidbody, float power, Vector3 explosionPosition,
        float explosionRadius, float upForce, Player attackingPlayer)
    {
        Vector3 forceDirection = explodedRigidbody.transform.position - explosionPosition;
        // The falloff runs from 1 at the centre to 0 at the radius edge: 3 units away in a radius
        // of 4 gives 0.25, so power 100 yields a force of 25 along the push direction.
        float distance = 1.0f - (forceDirection.magnitude / explosionRadius);
        Vector3 force = power * distance * forceDirection.normalized;
        _mechStats.StumbleForce += force * ExplosionPowerMultiplier;
        // Damage is a tenth of the scaled force: 25 with multiplier 1 adds 2.5.
        _mechStats.Damage += force.magnitude * ExplosionPowerMultiplier * 0.1f;
        UpdateLastTouch(attackingPlayer);
        EventManager.Instance.Broadcast(new VehicleExplodedEvent(explodedRigidbody));
    }


    public void Punched(Rigidbody punchedRigidbody, Vector3 punchDirection, Vector3 punchPoint,
        float punchPower, float punchUpPower, Player attackingPlayer)
    {
        Instantiate(MinorHitEffect, punchPoint, Quaternion.LookRotation(punchDirection));
        punchedRigidbody.AddForceAtPosition(punchPower * PunchPowerMultiplier * punchDirection + punchUpPower * PunchUpPowerMultiplier * Vector3.up,
            punchPoint,
            ForceMode.Impulse);
        PunchedAudio.PlayRandomClip();
        UpdateLastTouch(attackingPlayer);
    }


    public void MechPunched(
        Rigidbody punchedRigidbody,
        Vector3 punchDirection,
        Vector3 punchPoint,
        float punchPower,
        float punchUpPower,
        Player attackingPlayer)
    {
        Instantiate(MinorHitEffect, punchPoint, Quaternion.LookRotation(punchDirection));
        _mechStats.StumbleForce += punchPower * MechPunchPowerMultiplier * punchDirection;
        // A flat 50 of the 160 needed to explode.
        _mechStats.Damage += 50f;
        MechPunchedAudio.PlayRandomClip();
        UpdateLastTouch(attackingPlayer);
    }


    void UpdateLastTouch(Player attackingPlayer)
    {
        if (attackingPlayer == null)
        {
            return;
        }
        if (_playerProxy == null)
        {
            _playerProxy = GetComponent<PlayerProxy>();
        }
        if (_playerProxy.Player == null)
        {
            return;
        }
        _playerProxy.Player.KilledByACatapult = attackingPlayer.IsDead;
        _playerProxy.Player.LastPlayerThatTouchedMe = attackingPlayer;
    }


    public void Lasered()
    {
        // Each call adds twice the frame time while Update removes one frame time. If this is
        // called every frame, lasering nets one second per second and reaches the default
        // LaserResistanceTime of 1 after about a second.
        _timeSpentLasered += Time.deltaTime * 2f;
    }


    void Update()
    {
        if (_timeSpentLasered >= LaserResistanceTime)
        {
            Explode();
        }
        else if (_timeSpentLasered > 0f)
        {
            _timeSpentLasered -= Time.deltaTime;
        }

        if (_mechStats.BurnedAmount > BurnResistance)
        {
            Explode();
        }
        // Burn decays at 0.1 per second and is kept between 0 and 100.
        _mechStats.BurnedAmount = Mathf.Clamp(_mechStats.BurnedAmount - Time.deltaTime * 0.1f, 0f, 100f);

        // Damage decays by 50 per second toward 0 before the 160 check.
        _mechStats.Damage = Mathf.Clamp(_mechStats.Damage - Time.deltaTime * 50f, 0f, float.PositiveInfinity);
        if (_mechStats.Damage >= 160f)
        {
            Explode();
        }
    }


    private void Explode()
    {
        GetComponent<Destroyable>().SpawnEffectAndDestroySelf(true);
    }
}
