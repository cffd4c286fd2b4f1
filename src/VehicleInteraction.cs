/*
 * Applies every kind of hit a kart can receive: impulses for shots, pushes, punches and
 * explosions; dents from explosions and mech punches; and a graded response to being rammed. Each
 * hit with a known attacker goes through UpdateLastTouch, which records that player on this kart's
 * Player. Lasered and Burned only build up values. Update decays those values each frame and calls
 * Explode once either passes its resistance, which deregisters the kart as unoccupied and destroys
 * it.
 */
using UnityEngine;

/// <summary>
/// Kart interaction.
/// </summary>
public class VehicleInteraction : MonoBehaviour, IObjectInteraction
{
    // External Audio/Effects
    public GameObject MinorHitEffect;
    public GameObject MediumHitEffect;
    public GameObject MajorHitEffect;

    // Impacted Stats
    public float MinorHitVelocity  = 4f;
    public float MediumHitVelocity = 8f;
    public float MajorHitVelocity  = 16f;

    // Exploded Multipliers
    [Header("Explosion Multipliers")] public float ExplosionPowerMultiplier;
    public                                   float ExplosionUpPowerMultiplier;

    // Punched Multipliers
    public                               float PunchPowerMultiplier          = 3f;
    public                               float PunchUpPowerMultiplier        = 3f;
    [Header("Punch Multipliers")] public EffectsAudio PunchedAudio;

    // Mech Punched Multipliers
    public                               float MechPunchPowerMultiplier      = 3f;
    public                               float MechPunchUpPowerMultiplier    = 3f;
    [Header("Punch Multipliers")] public EffectsAudio MechPunchedAudio;

    // Laserable Stats
    [Header("Laserable Stats")] public float LaserResistanceTime = 1f;
    
    // Burning Stats
    [Header("Burning Stats")] public float BurnResistance = 5f;
    public                          float HeatDissipateSpeed = 1f;
    
    // References
    private PlayerProxy _playerProxy;
    private float       _timeSpentLasered;
    private CarStats _carStats;

    public void Awake()
    {
        _carStats = GetComponent<CarStats>();
    }
    
    // ------------------------------------------------------
    // INTERFACE METHODS
    // ------------------------------------------------------
    
    public void Shot(Rigidbody myRigidbody, Vector3 hitDirection, Vector3 hitPoint, float hitForce, float popUpPower, Player attackingPlayer)
    {
        // The shot force is hitForce times a fixed 10 along hitDirection, and popUpPower is
        // applied unscaled.
        myRigidbody.AddForceAtPosition(hitDirection * hitForce * 10f + Vector3.up * popUpPower, hitPoint, ForceMode.Impulse);
        UpdateLastTouch(attackingPlayer);
    }

    public void Impacted(float impactPower, float impactLeverage, Rigidbody otherRigidbody, Collision collision, Player attackingPlayer)
    {
        var avgContactNormal = CollisionUtility.AverageContactNormal(collision.contacts);
        var avgContactPoint = CollisionUtility.AverageContactPoint(collision.contacts);
        // This measures how squarely the rammer drives into the contact. The dot product is
        // multiplied by 4 and clamped, so a dot of 0.25 or more counts fully, 0.1 gives 0.4, and a
        // glancing or receding hit gives 0.
        var impactDot = Mathf.Clamp01(Vector3.Dot(otherRigidbody.velocity.normalized, -avgContactNormal) * 4);
        var relativeVelocity = collision.relativeVelocity.magnitude * impactDot;
        var hitPoint = collision.contacts[0].point;
        
        // The tiers test relative speed scaled by impactDot. With the defaults, a closing speed of
        // 20 at impactDot 0.5 gives 10, which is a medium hit. Anything under 4 spawns no effect
        // and adds no hit to the attacker.
        if (relativeVelocity >= MajorHitVelocity)
        {
            Instantiate(MajorHitEffect, hitPoint, Quaternion.LookRotation(-collision.relativeVelocity));
            Singleton<EventManager>.Instance.Broadcast(new CameraShakeDirectionalEvent(-collision.relativeVelocity));
            Singleton<EventManager>.Instance.Broadcast(new CameraShakeEvent(relativeVelocity * .1f));

            if (attackingPlayer != null)
            {
                attackingPlayer.Hits += 1;
            }
        }
        else if (relativeVelocity >= MediumHitVelocity)
        {
            Instantiate(MediumHitEffect, hitPoint, Quaternion.LookRotation(-collision.relativeVelocity));
            if (attackingPlayer != null)
            {
                attackingPlayer.Hits += 1;
            }
        }
        else if (relativeVelocity >= MinorHitVelocity)
        {
            Instantiate(MinorHitEffect, hitPoint, Quaternion.LookRotation(-collision.relativeVelocity));

            if (attackingPlayer != null)
            {
                attackingPlayer.Hits += 1;
            }
        }
        
        // VelocityChange ignores mass. This removes the impactDot share of the rammer's velocity,
        // so a fully square hit cancels it.
        otherRigidbody.AddForce(-otherRigidbody.velocity * impactDot, ForceMode.VelocityChange);
        
        // The lever is the offset from the struck body's center of mass to the averaged contact
        // point, times impactLeverage. Applying the force at contact plus lever with a leverage of
        // 1 doubles the arm and the resulting spin.
        var lever = (avgContactPoint - collision.rigidbody.worldCenterOfMass) * impactLeverage;
        // The force is the rammer's velocity times impactPower, scaled next by impactDot; for
        // example, a drifting CarCollisions hit uses 2400.
        var kartForce = otherRigidbody.velocity * impactPower;

        collision.rigidbody.AddForceAtPosition(kartForce * impactDot, avgContactPoint + lever, ForceMode.VelocityChange);

        UpdateLastTouch(attackingPlayer);

        // The event is broadcast only when impactPower is above 1; CarCollisions' default of 1200
        // qualifies.
        if (impactPower > 1f)
        {
            Singleton<EventManager>.Instance.Broadcast(new VehicleImpactedEvent(relativeVelocity));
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
        // Heat builds up per second of exposure, and Update removes HeatDissipateSpeed per second.
        // A heat of 10 with the defaults nets 9 per second and passes BurnResistance 5 after about
        // 0.56 seconds.
        _carStats.BurnedAmount += Time.deltaTime * heat;
    }

    public void Exploded(Rigidbody explodedRigidbody, float power, Vector3 explosionPosition, float explosionRadius, float upForce, Player attackingPlayer)
    {
        var dentable = GetComponent<Dentable>();

        if (dentable != null)
        {
            var difference = (explosionPosition - transform.position).normalized;
            
            // The dent sits one unit from the kart's origin toward the blast and is pressed
            // inward, away from it; without a Dentable only the force applies.
            dentable.SphereImpact(transform.position + difference, -difference, 1f, 0.05f);
            
            Debug.DrawLine(transform.position + difference, transform.position + difference - difference, Color.cyan, 10f);
            Debug.DrawLine(transform.position + difference, transform.position + difference + Vector3.up, Color.yellow, 10f);
        }

        // Neither multiplier has an initializer, so both start at 0 and the inspector values
        // decide whether explosions move the kart at all.
        explodedRigidbody.AddExplosionForce(power * ExplosionPowerMultiplier, explosionPosition, explosionRadius, upForce * ExplosionUpPowerMultiplier, ForceMode.Impulse);

        UpdateLastTouch(attackingPlayer);

        Singleton<EventManager>.Instance.Broadcast(new VehicleExplodedEvent(explodedRigidbody));
    }

    public void Punched(Rigidbody punchedRigidbody, Vector3 punchDirection, Vector3 punchPoint, float punchPower, float punchUpPower, Player attackingPlayer)
    {
        Instantiate(MinorHitEffect, punchPoint, Quaternion.LookRotation(punchDirection));
        punchedRigidbody.AddForceAtPosition(punchPower * PunchPowerMultiplier * punchDirection + punchUpPower * PunchUpPowerMultiplier * Vector3.up, punchPoint, ForceMode.Impulse);
        PunchedAudio.PlayRandomClip();
        UpdateLastTouch(attackingPlayer);
    }

    public void MechPunched(Rigidbody punchedRigidbody, Vector3 punchDirection, Vector3 punchPoint, float punchPower, float punchUpPower, Player attackingPlayer)
    {
        var dentable = GetComponent<Dentable>();

        if (dentable != null)
        {
            dentable.SphereImpact(punchPoint, punchDirection, 2f, 2.5f);
        }

        Instantiate(MediumHitEffect, punchPoint, Quaternion.LookRotation(punchDirection));
        punchedRigidbody.AddForceAtPosition(punchPower * MechPunchPowerMultiplier * punchDirection + punchUpPower * MechPunchUpPowerMultiplier * Vector3.up, punchPoint, ForceMode.Impulse);
        MechPunchedAudio.PlayRandomClip();
        UpdateLastTouch(attackingPlayer);
    }

    private void UpdateLastTouch(Player attackingPlayer)
    {
        // A null attacker returns early and keeps the previous LastPlayerThatTouchedMe. The
        // PlayerProxy is looked up on first use and then cached.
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

        // The flag copies whether the attacker is already dead at the moment of the hit.
        _playerProxy.Player.KilledByACatapult = attackingPlayer.IsDead;
        _playerProxy.Player.LastPlayerThatTouchedMe = attackingPlayer;
    }

    public void Lasered()
    {
        _timeSpentLasered += Time.deltaTime * 2f;
    }

    private void Update()
    {
        // Lasering adds twice the frame time and this branch subtracts one frame time, so
        // continuous lasering nets about one second per second and reaches the default of 1 after
        // roughly a second.
        if (_timeSpentLasered >= LaserResistanceTime)
        {
            Explode();
        }
        else if (_timeSpentLasered > 0f)
        {
            _timeSpentLasered -= Time.deltaTime;
        }

        if (_carStats.BurnedAmount > BurnResistance)
        {
            Explode();
        }
        
        // Dissipation runs every frame, and the clamp keeps BurnedAmount between 0 and 100.
        _carStats.BurnedAmount = Mathf.Clamp(_carStats.BurnedAmount - (Time.deltaTime * HeatDissipateSpeed), 0f, 100f);
    }

    public void Explode()
    {
        var destroyable = GetComponent<Destroyable>();
        
        MonoSingleton<CarStateSingletonComponent>.Instance.DeregisterUnoccupiedCar(transform);
        
        destroyable.SpawnEffectAndDestroySelf(true);
    }
}
