/*
 * Updates every registered explosive barrel once per Tick. For each barrel it first adopts a
 * queued owner, then drains collisions queued since the last tick, adds extra gravity and pulses
 * color and scale while armed. It then counts the fuse down and detonates at zero. A detonation
 * pushes rigidbodies in range, arms nearby barrels with short fuses and destroys the barrel. Fuse
 * time and rigidbody state go through Resimulatable histories at the end of each update.
 * detonateTime uses -1 for an unarmed barrel.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExplosiveBarrelSystem : Singleton<ExplosiveBarrelSystem>, IGameSystem
{
    /// <summary>
    /// Barrels are updated in insertion order, and Tick's foreach forbids changing this list during
    /// the loop.
    /// </summary>
    List<ExplosiveBarrelSystemStruct> _explosiveBarrelSystemComponents;

    /// <summary>
    /// This field and the three below hold the barrel currently being processed. They are set by
    /// Tick for the private methods.
    /// </summary>
    private ExplosiveBarrel _barrel;

    private Rigidbody _rigidbody;

    private Renderer _renderer;

    private Destroyable _destroyable;

    public void Initialize()
    {
        _explosiveBarrelSystemComponents = new List<ExplosiveBarrelSystemStruct>();
    }

    /// <summary>
    /// Creates each barrel's per-instance collections and histories. The fuse history starts at -1
    /// (unarmed) and the exploding history at false.
    /// </summary>
    public void RegisterExplosiveBarrelComponent(ExplosiveBarrelSystemStruct inputStruct)
    {
        inputStruct.ExplosiveBarrel.affectedGameobjects = new List<GameObject>();
        inputStruct.ExplosiveBarrel.barrelMaterialPropertyBlock = new MaterialPropertyBlock();
        inputStruct.ExplosiveBarrel.queuedCollisions = new Queue<Collision>();

        inputStruct.ExplosiveBarrel.rigidbodyHistory = new Resimulatable<RigidbodyState>(new RigidbodyState(inputStruct.Rigidbody));
        inputStruct.ExplosiveBarrel.detonateTimeHistory = new Resimulatable<float>(-1);
        inputStruct.ExplosiveBarrel.isExplodingHistory = new Resimulatable<bool>(false);

        _explosiveBarrelSystemComponents.Add(inputStruct);
    }

    /// <summary>
    /// Matches by struct equality, so all four references must equal those registered.
    /// </summary>
    public void DeregisterExplosiveBarrelComponent(ExplosiveBarrelSystemStruct structToRemove)
    {
        _explosiveBarrelSystemComponents.Remove(structToRemove);
    }

    public void Tick()
    {
        foreach (ExplosiveBarrelSystemStruct explosiveBarrelStruct in _explosiveBarrelSystemComponents)
        {
            _barrel = explosiveBarrelStruct.ExplosiveBarrel;
            _rigidbody = explosiveBarrelStruct.Rigidbody;
            _renderer = explosiveBarrelStruct.Renderer;
            _destroyable = explosiveBarrelStruct.Destroyable;
            UpdateExplosiveBarrel();
        }
    }

    private void UpdateExplosiveBarrel()
    {
        // Ownership is handed over through a queue field, so Init runs on the first tick after an
        // owner is assigned.
        if (_barrel.queuedOwningPlayer != null)
        {
            Init();
        }
        // HandleCollision can clear this queue, which ends the loop early once the barrel
        // detonates.
        while (_barrel.queuedCollisions.Count > 0)
        {
            HandleCollision(_barrel.queuedCollisions.Dequeue());
        }

        _rigidbody.AddForce(Physics.gravity * _barrel.gravityMultiplier);

        PulseColorAndScale();

        // Above -1 the barrel is armed. The countdown is clamped at 0 and detonation happens on
        // the following tick. A fuse of 0.02 with fixedDeltaTime 0.02 reaches 0 this tick and
        // detonates on the next.
        if (_barrel.detonateTime > -1)
        {
            if (_barrel.detonateTime <= 0)
            {
                Detonate();
            }
            if (_barrel.detonateTime > 0)
            {
                _barrel.detonateTime = Mathf.Clamp(_barrel.detonateTime - Time.fixedDeltaTime, 0, float.PositiveInfinity);
            }
        }

        // The fuse is written to history and then read back, so the stored current value wins over
        // the one just computed.
        _barrel.detonateTimeHistory.AddValue(_barrel.detonateTime);
        _barrel.detonateTime = _barrel.detonateTimeHistory.Current();

        _barrel.rigidbodyHistory.AddValue(new RigidbodyState(_rigidbody));
        _barrel.rigidbodyHistory.Current().GetValues(_rigidbody);
    }

    private void Init()
    {
        _barrel.owningPlayer = _barrel.queuedOwningPlayer;
        _barrel.queuedOwningPlayer = null;

        _barrel.colorStartTime = Time.time;
        _barrel.startScale = _barrel.transform.localScale;
        _barrel.playerColor = _barrel.owningPlayer.VisualData.MainCarColor;
        _barrel.barrelMaterialPropertyBlock.SetColor(ExplosiveBarrel.ColorId, _barrel.playerColor);
        _barrel.barrelMaterialPropertyBlock.SetFloat(ExplosiveBarrel.FlashId, 0);
        _renderer.SetPropertyBlock(_barrel.barrelMaterialPropertyBlock);
    }

    private void Detonate()
    {
        // The exploding flag guards against a second blast when chained explosions or collisions
        // call this again.
        if (_barrel.isExplodingHistory.Current())
        {
            return;
        }
        _barrel.isExplodingHistory.AddValue(true);
        Vector3 explosionPos = _barrel.transform.position;
        // Gathers colliders within explosionRadius on the chosen layers. Those without an attached
        // rigidbody are skipped.
        Collider[] colliders = Physics.OverlapSphere(explosionPos, _barrel.explosionRadius, _barrel.LayersAffectedByExplosion);
        foreach (Collider hit in colliders)
        {
            Rigidbody rb = hit.attachedRigidbody;
            if (rb == null)
            {
                continue;
            }

            ExplosiveBarrel barrel = hit.GetComponentInParent<ExplosiveBarrel>();
            if (barrel != null)
            {
                // Other barrels in range that are not already exploding get a 0.5–0.75 s fuse,
                // which produces staggered chain reactions.
                if (!barrel.isExplodingHistory.Current())
                {
                    barrel.detonateTime = RandomShortDetonation();
                }
            }

            // A rigidbody with several colliders appears more than once. This list makes sure it
            // is pushed only once per blast.
            if (!_barrel.affectedGameobjects.Contains(rb.gameObject))
            {
                IObjectInteraction interact = rb.GetComponent<IObjectInteraction>();
                if (interact != null)
                {
                    _barrel.affectedGameobjects.Add(rb.gameObject);
                    interact.Exploded(rb, _barrel.explosionForce, explosionPos, _barrel.explosionRadius, _barrel.explosionUpForce, _barrel.owningPlayer);
                }
                else
                {
                    _barrel.affectedGameobjects.Add(rb.gameObject);
                    rb.AddExplosionForce(_barrel.explosionForce, explosionPos, _barrel.explosionRadius, _barrel.explosionUpForce, ForceMode.Impulse);
                }

                // Super barrels also destroy vehicles within superDeathRadius. The distance is
                // measured to the hit collider's transform.
                if (_barrel.superBarrel && Vector3.Distance(hit.transform.position, _barrel.transform.position) <= _barrel.superDeathRadius)
                {
                    VehicleInteraction vehicleInteraction = rb.GetComponent<VehicleInteraction>();
                    if (vehicleInteraction != null)
                    {
                        vehicleInteraction.Explode();
                    }
                }
            }
        }
        _destroyable.SpawnEffectAndDestroySelf(true);
    }

    private float RandomShortDetonation()
    {
        // The float overload of Random.Range, so both 0.5 and 0.75 can occur.
        return UnityEngine.Random.Range(.5f, .75f);
    }

    private void HandleCollision(Collision collision)
    {
        if (collision.rigidbody != null)
        {
            // Hitting a rigidbody with any of these tags detonates immediately, whatever the fuse
            // state.
            if (collision.rigidbody.CompareTag("Vehicle") || collision.rigidbody.CompareTag("Person") || collision.rigidbody.CompareTag("Mech") || collision.rigidbody.CompareTag("Crate") || collision.rigidbody.CompareTag("SuperCrate"))
            {
                // Only the first such collision can upgrade the owner. A regular crate upgrades
                // only from type 0 to 1, while a super crate upgrades any type other than 2 to 2.
                if (!_barrel.hasCollided)
                {
                    if (collision.rigidbody.CompareTag("Crate") && _barrel.owningPlayer.BarrelType == 0)
                    {
                        CustomLogger.LogDebug($"P{_barrel.owningPlayer.PlayerNumber} just upgraded to mid-power barrels.");
                        _barrel.owningPlayer.BarrelType = 1;
                        collision.rigidbody.GetComponent<PowerupCrate>().BreakOpenWithLightning(_barrel.owningPlayer.CurrentGameobject.transform.position + new Vector3(0, 2, 0), false);
                    }

                    if (collision.rigidbody.CompareTag("SuperCrate") && _barrel.owningPlayer.BarrelType != 2)
                    {
                        CustomLogger.LogDebug($"P{_barrel.owningPlayer.PlayerNumber} just upgraded to super-power barrels.");
                        _barrel.owningPlayer.BarrelType = 2;
                        collision.rigidbody.GetComponent<PowerupCrate>().BreakOpenWithLightning(_barrel.owningPlayer.CurrentGameobject.transform.position + new Vector3(0, 2, 0), true);
                    }
                }

                _barrel.hasCollided = true;
                _barrel.queuedCollisions.Clear();
                Detonate();
            }
        }
        // Any other fast enough collision arms an unarmed barrel with delayBeforeDetonation,
        // unless that delay is below the current value.
        if (_barrel.detonateTime < 0)
        {
            if (_rigidbody.velocity.magnitude > _barrel.MinVelocityForExplosion)
            {
                _barrel.detonateTime = Mathf.Max(_barrel.detonateTime, _barrel.delayBeforeDetonation);
            }
        }
    }

    private void PulseColorAndScale()
    {
        if (_barrel.detonateTime > -1)
        {
            // A sine wave mapped into 0..1 when colorSpeed is 1. Lerp clamps its factor, so scale
            // stays within 1–1.2 × startScale even if colorSpeed pushes the flash value beyond
            // that range.
            float lerp = Mathf.Sin(Time.time * _barrel.colorFreq - _barrel.colorStartTime) * _barrel.colorSpeed;
            lerp = (lerp + 1) / 2;
            float scaleLerp = Mathf.Lerp(1f, 1.2f, lerp);
            _barrel.barrelMaterialPropertyBlock.SetFloat(ExplosiveBarrel.FlashId, lerp);
            _barrel.transform.localScale = _barrel.startScale * scaleLerp;
        }
        else
        {
            // An unarmed barrel has no flash and its original scale.
            _barrel.barrelMaterialPropertyBlock.SetFloat(ExplosiveBarrel.FlashId, 0);
            _barrel.transform.localScale = _barrel.startScale;
        }
        _renderer.SetPropertyBlock(_barrel.barrelMaterialPropertyBlock);
    }

}


/// <summary>
/// Bundles one barrel's components. The fields are references, so copies of the struct share the
/// same objects.
/// </summary>
public struct ExplosiveBarrelSystemStruct
{
    public ExplosiveBarrel ExplosiveBarrel;
    public Rigidbody Rigidbody;
    public Renderer Renderer;
    public Destroyable Destroyable;

    public ExplosiveBarrelSystemStruct(ExplosiveBarrel inputExplosiveBarrel, Rigidbody inputRigidbody, Renderer inputRenderer, Destroyable inputDestroyable)
    {
        ExplosiveBarrel = inputExplosiveBarrel;
        Rigidbody = inputRigidbody;
        Renderer = inputRenderer;
        Destroyable = inputDestroyable;
    }
}
