/*
 * Drives a spawned missile from launch to explosion. Launch detaches it from its parent, pushes it
 * forward, emits a puff of launch smoke and stores an optional target. FixedUpdate then thrusts it
 * forward and, once RotationDelay has passed, turns it toward the target unless that target's car
 * is phased out. Collisions are switched off for the first 0.2 seconds. A later collision, or an
 * obstruction within 2.25 units at launch, calls Explode, which pushes each rigidbody in
 * ExplosionRadius once and then destroys the missile.
 */
using System.Collections.Generic;
using UnityEngine;

public class Missile : MonoBehaviour
{
    [Header("Missile Settings")] public float MissileLaunchSpeed;
    public float MissileSpeed;
    public float RotationSpeed;
    public float RotationDelay;
    public float Drag = 4;
    public Rigidbody Rigidbody;
    public SmokeLine SmokeLine;

    [Header("Explosion Stuff")] public float ExplosionRadius;
    public float ExplosionPower;
    public float ExplosionUpForce;
    public LayerMask ExplodableLayers;

    // Runtime stuff
    float _activeLifetime;
    bool _launched;
    bool _hasExploded;
    Vector3 _momentum;
    Transform _targetTransform;
    CarStats _targetCarStats;
    Collider _collider;
    Player _owningPlayer;
    GenericParticlesSingletonComponent _genericParticles;
    ParticleSystem.EmitParams _smokeEmitParams;
    /// <summary>
    /// Holds the objects already pushed by this explosion, so a rigidbody with several colliders in
    /// range is affected only once.
    /// </summary>
    List<GameObject> _affectedGameobjects;

    /// <summary>
    /// Launches the missile and optionally provides a target
    /// </summary>
    public void Launch(Player owningPlayer, Transform target = null)
    {
        _owningPlayer = owningPlayer;

        Rigidbody.isKinematic = false;
        // Collisions stay off until Update switches them back on after 0.2 seconds of flight, so
        // contacts near the spawn point are ignored.
        Rigidbody.detectCollisions = false;
        transform.parent = null;
        _launched = true;
        this.SmokeLine.Init();
        // The list is created here, so Explode depends on Launch having run first.
        _affectedGameobjects = new List<GameObject>();

        if (target != null)
        {
            _targetTransform = target;
            // The target may have no CarStats. In that case the missile homes in without the
            // phased-out check.
            _targetCarStats = target.GetComponent<CarStats>();
        }

        // VelocityChange adds MissileLaunchSpeed straight to the velocity, whatever the missile's
        // mass.
        Rigidbody.AddForce(transform.forward * MissileLaunchSpeed, ForceMode.VelocityChange);

        // Spawn particle system
        _genericParticles = MonoSingleton<GenericParticlesSingletonComponent>.Instance;
        _smokeEmitParams.position = transform.position - transform.forward;
        _smokeEmitParams.velocity = transform.forward * -800 * 2;
        // Emits four launch smoke puffs one unit behind the missile, each with a random size from
        // 4 to 5.5.
        for (int i = 0; i < 4; i++)
        {
            _smokeEmitParams.startSize = Random.Range(4f, 5.5f);
            _smokeEmitParams.velocity = transform.forward * 5; // Always override with this
            _genericParticles.TireSmoke.Emit(_smokeEmitParams, 1);
        }

        // The ray starts one unit behind the missile and reaches 2.25 units forward. If anything
        // already lies ahead at launch, the missile explodes at once.
        if (Physics.Raycast(new Ray(transform.position - transform.forward, transform.forward), 2.25f))
        {
            Explode();
        }
    }

    void FixedUpdate()
    {
        if (!_launched) { return; }

        // Thrust always follows the current nose direction, so turning the body also steers the
        // flight.
        Rigidbody.AddForce(Time.fixedDeltaTime * MissileSpeed * transform.forward, ForceMode.Force);

        // Add a bit for drag
        _momentum *= (1f - (Time.deltaTime * Drag));

        bool phasedOutTarget = false;
        if (_targetCarStats != null)
        {
            phasedOutTarget = _targetCarStats.IsPhasedOut;
        }

        // Homing waits until _activeLifetime, which Update counts up, passes RotationDelay. It
        // pauses while the target car is phased out.
        if (_targetTransform != null && _activeLifetime > RotationDelay && !phasedOutTarget)
        {
            var q = Quaternion.LookRotation((_targetTransform.position - transform.position).normalized, Vector3.up);
            // RotateTowards caps the turn at RotationSpeed degrees per second. For example, 90
            // with a 0.02 s step turns the missile at most 1.8 degrees.
            Rigidbody.MoveRotation(Quaternion.RotateTowards(transform.rotation, q, RotationSpeed * Time.deltaTime));
        }
    }

    void Update()
    {
        if (!_launched) { return; }

        _activeLifetime += Time.deltaTime;

        if (_activeLifetime > .2f && Rigidbody.detectCollisions == false)
        {
            Rigidbody.detectCollisions = true;
        }

        // A random float from 0 to 5 falls below 1 on about one frame in five, and those frames
        // emit a trail puff behind the missile.
        if (Random.Range(0f , 5f) < 1)
        {
            _smokeEmitParams.position = transform.position - transform.forward;
            _smokeEmitParams.velocity = transform.forward * -5; // Always override with this
            _smokeEmitParams.startSize = Random.Range(2f, 2.25f);
            _genericParticles.MissileSmoke.Emit(_smokeEmitParams, 1);
        }
    }

    void OnCollisionEnter(Collision other)
    {
        // Before Launch the missile sits on the launcher, and collisions there must not make it
        // explode.
        if (!_launched) { return; }

        Explode();
    }

    private void Explode()
    {
        // This guard makes Explode run only once, even if the launch check and collisions, or
        // several contacts, all call it.
        if (_hasExploded) { return; }
        _hasExploded = true;

        var overlaps = Physics.OverlapSphere(transform.position, ExplosionRadius, ExplodableLayers);

        foreach (var overlap in overlaps)
        {
            var rb = overlap.attachedRigidbody;

            if (rb == null) { continue; }
            if (_affectedGameobjects.Contains(rb.gameObject)) { continue; }

            // Try to find an exploding script
            var script = rb.GetComponent<IObjectInteraction>();
            if (script != null)
            {
                _affectedGameobjects.Add(rb.gameObject);
                script.Exploded(rb, ExplosionPower, transform.position, ExplosionRadius, ExplosionUpForce, _owningPlayer);
            }
            else
            {
                _affectedGameobjects.Add(rb.gameObject);
                // Rigidbodies without an interaction script get a plain explosion impulse at 1% of
                // ExplosionPower. Scripted ones receive the full value.
                rb.AddExplosionForce(ExplosionPower * .01f, transform.position, ExplosionRadius, ExplosionUpForce,
                    ForceMode.Impulse);
            }
        }

        // The shake event uses the missile's velocity at impact as its direction.
        Singleton<EventManager>.Instance.Broadcast(new CameraShakeDirectionalEvent(Rigidbody.velocity));
        GetComponent<Destroyable>().SpawnEffectAndDestroySelf(false);
    }
}
