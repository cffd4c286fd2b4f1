/*
 * Decides how a driver reacts to each kind of hit. Shots, mech punches and lasers kill outright;
 * impacts and close explosions kill or knock down depending on speed and distance; punches knock
 * the driver down and launch the body. Burn builds up in the shared DriverStats, and Update turns
 * it into fire particles, an animator layer weight and finally a burn death. Most handlers end by
 * recording the attacker on the driver's Player through PlayerProxy, and handlers that use cached
 * components rely on Start having run first.
 */
using UnityEngine;

public class DriverInteraction : MonoBehaviour, IObjectInteraction
{
    public float PunchPowerMultiplier;

    public GameObject DamageParticles;
    public GameObject DeathParticles;
    public GameObject Skeleton;
    public EffectsAudio PunchedAudio;

    [Header("Impact Stats")]
    [Tooltip("An impact faster than this will knock the driver down.")]
    public float MinVelocityForFlail;
    [Tooltip("An impact faster than this will play a blood effect.")]
    public float MinVelocityForBleed;
    [Tooltip("An impact faster than this will kill the driver.")]
    public float MinVelocityForDeath;
    [Tooltip("0 is no slowdown, 1 is come to a full stop.")]
    public float CarSlowdownOnImpact;

    DriverCharacterController _driverScript;
    PlayerProxy _playerProxy;
    Destroyable _destroyable;
    Animator _animator;
    DriverStats _driverStats;
    /// <summary>
    /// Reused for every fire particle emitted in Update; only its position and rotation are
    /// overwritten.
    /// </summary>
    ParticleSystem.EmitParams _fireEmitParams;
    GenericParticlesSingletonComponent _genericParticles;
    public void Start()
    {
        _driverScript = GetComponent<DriverCharacterController>();
        _playerProxy = GetComponent<PlayerProxy>();
        _destroyable = GetComponent<Destroyable>();
        _animator = GetComponentInChildren<Animator>();
        _driverStats = GetComponent<DriverStats>();
        _fireEmitParams = new ParticleSystem.EmitParams();
        _genericParticles = GenericParticlesSingletonComponent.Instance;
    }


    public void Shot(Rigidbody myRigidbody, Vector3 hitDirection, Vector3 hitPoint,
     float hitForce, float popUpPower, Player attackingPlayer)
    {
        Death(hitPoint, Quaternion.LookRotation(hitDirection));
        UpdateLastTouch(attackingPlayer);
    }


    public void Impacted(float impactPower, float impactLeverage,
     Rigidbody otherRigidbody, Collision collision, Player attackingPlayer)
    {
        Vector3 direction = otherRigidbody.velocity.normalized;
        Vector3 contactNormal = CollisionUtility.AverageContactNormal(collision.contacts);
        // Head-on factor: the dot of the travel direction with the inward contact normal, times 4,
        // clamped to 0..1. Any hit within about 75 degrees of head-on counts in full; a dot of 0.1
        // gives 0.4 and cuts a speed of 20 to an effective 8.
        float dot = Mathf.Clamp01(Vector3.Dot(direction, -contactNormal) * 4.0f);

        float velocity = otherRigidbody.velocity.magnitude * dot;
        if (velocity > MinVelocityForBleed)
        {
            Instantiate(DamageParticles, collision.contacts[0].point, Quaternion.LookRotation(direction));
        }
        // A mostly upward normal, within about 32 degrees of vertical, takes this branch; its
        // outcomes match the else branch, with death checked before flailing.
        if (Vector3.Dot(contactNormal, Vector3.up) > 0.85f)
        {
            if (velocity > MinVelocityForDeath)
            {
                Death(collision.contacts[0].point, Quaternion.LookRotation(direction));
            }
            else if (velocity > MinVelocityForFlail)
            {
                _driverScript.StartFlailing();
            }
        }
        else if (velocity > MinVelocityForDeath)
        {
            Death(collision.contacts[0].point, Quaternion.LookRotation(direction));
        }
        else if (velocity > MinVelocityForFlail)
        {
            _driverScript.StartFlailing();
        }

        // Slowdown the car (Obviously not tweaked)
        otherRigidbody.AddForce(-otherRigidbody.velocity * CarSlowdownOnImpact, ForceMode.VelocityChange);
        UpdateLastTouch(attackingPlayer);
    }


    public void Pushed(Rigidbody thisRigidbody, Vector3 pushVector, Vector3 pushAngularVelocity, Player attackingPlayer)
    {
        thisRigidbody.AddForce(pushVector, ForceMode.VelocityChange);
        thisRigidbody.AddTorque(pushAngularVelocity, ForceMode.Impulse);
        UpdateLastTouch(attackingPlayer);
    }



    public void Burned(float heat)
    {
        _driverStats.BurnedAmount += Time.deltaTime * heat;
    }


    public void Exploded(Rigidbody explodedRigidbody, float power, Vector3 explosionPosition,
        float explosionRadius, float upForce, Player attackingPlayer)
    {
        _driverScript.StartFlailing();
        explodedRigidbody.AddExplosionForce(power * 0.5f, explosionPosition, explosionRadius, upForce, ForceMode.Impulse);

        // If too close, die.
        if (Vector3.Distance(transform.position, explosionPosition) < explosionRadius * 0.5f)
        {
            Death(transform.position, Quaternion.LookRotation(transform.position - explosionPosition));
        }
        UpdateLastTouch(attackingPlayer);
    }


    public void Punched(Rigidbody punchedRigidbody, Vector3 punchDirection, Vector3 punchPoint,
        float punchPower, float punchUpPower, Player attackingPlayer)
    {
        _driverScript.StartFlailing();
        Instantiate(DamageParticles, transform.position + transform.up, Quaternion.LookRotation(punchDirection));
        // The impulse lands 2 units to the driver's right and 4.6 up from the body position rather
        // than at punchPoint, so it spins the body as well as pushing it.
        punchedRigidbody.AddForceAtPosition(
            punchPower * PunchPowerMultiplier * punchDirection + Vector3.up * punchUpPower,
            transform.right * 2.0f + punchedRigidbody.position + Vector3.up * 4.6f,
            ForceMode.Impulse);
        PunchedAudio.PlayRandomClip();
        UpdateLastTouch(attackingPlayer);
        // Unlike UpdateLastTouch, this reads attackingPlayer directly, so Punched needs a non-null
        // attacker.
        EventManager.Instance.Broadcast(new PunchedEvent(attackingPlayer.PlayerNumber));
    }


    public void MechPunched(
        Rigidbody punchedRigidbody,
        Vector3 punchDirection,
        Vector3 punchPoint,
        float punchPower,
        float punchUpPower,
        Player attackingPlayer)
    {
        Death(punchPoint, Quaternion.LookRotation(punchDirection));
        UpdateLastTouch(attackingPlayer);
    }


    void Death(Vector3 position, Quaternion rotation)
    {
        Instantiate(DeathParticles, position, rotation);
        // Both kinds of death remove the driver through Destroyable without its own effect; only
        // the spawned prefab differs.
        _destroyable.DestroySelfWithNoEffect(true);
    }

    void BurnToDeath()
    {
        Instantiate(Skeleton, transform.position, transform.rotation);

        _destroyable.DestroySelfWithNoEffect(true);
    }


    private void Update()
    {
        // This is 0 when unburnt, otherwise the clamped burn plus 0.2, giving a range of 0.2 to
        // 1.2. It acts as the chance that each of four tries emits a flame, so BurnedAmount 0.3
        // gives 0.5, about two flames a frame.
        float burnAmount = _driverStats.BurnedAmount > 0 ?
            Mathf.Clamp01(_driverStats.BurnedAmount) + 0.2f : 0f;

        Vector3 center = transform.position + transform.up * 1.5f;
        for (int i = 0; i < 4; i++)
        {
            if (burnAmount > Random.value)
            {
                Vector3 dir = Random.insideUnitSphere;
                dir.x *= 0.85f;
                dir.z *= 0.85f;
                _fireEmitParams.position = center + dir;
                _fireEmitParams.rotation = Random.Range(-90, 90);
                _genericParticles.DriverFire.Emit(_fireEmitParams, 1);
            }
        }
        // Round(burnAmount * 16) / 2 is at least 1.5 for any non-zero burnAmount (0.2 gives 3 /
        // 2), so layer 1 is fully on while burning and off otherwise.
        _animator.SetLayerWeight(1, Mathf.Clamp01(Mathf.Round(burnAmount * 16f) / 2f));

        // Below 0.5 the burn cools at 0.2 per second. From 0.5 upward it grows by itself at the
        // same rate and reaches the 1.25 death threshold about 3.75 seconds later without more
        // heat.
        if (_driverStats.BurnedAmount < 0.5f)
        {
            _driverStats.BurnedAmount = Mathf.Clamp(
                _driverStats.BurnedAmount - Time.deltaTime * 0.2f, 0f, 100f);
        }
        else
        {
            _driverStats.BurnedAmount = Mathf.Clamp(
                _driverStats.BurnedAmount + Time.deltaTime * 0.2f, 0f, 100f);
        }

        if (_driverStats.BurnedAmount > 1.25f)
        {
            BurnToDeath();
        }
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
        // Records whether the attacker was already dead at the moment of the hit.
        _playerProxy.Player.KilledByACatapult = attackingPlayer.IsDead;
        _playerProxy.Player.LastPlayerThatTouchedMe = attackingPlayer;
    }

    public void Lasered()
    {
        Death(transform.position, transform.rotation);
    }
}
