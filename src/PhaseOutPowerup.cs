/*
 * Lets the car phase out while input is held and charge remains. UpdateInput only sets a request
 * flag, and FixedUpdate acts on it. While the request stands, each physics step calls PhaseOut,
 * which moves the car's sub-colliders to layer 14, hides the car and drains PhaseOutCharge by the
 * step time. When the request ends, PhaseBackIn restores layer 11, shoves any driver overlapping
 * the car's box and shows the car again. Once the charge runs out, the powerup phases back in and
 * removes itself.
 */
using UnityEngine;

public class PhaseOutPowerup : Powerup
{
    public float PhaseOutCharge = 4;
    public Animator EffectsAnimator;
    ParticleSystem.EmitParams _blastEmitParams;

    CarStats _carStats;
    CarMaterialHandler _materialHandler;

    [Header("Audio")] public AudioSource PhaseOutAudio;

    // Runtime
    private bool _phaseOutRequested = false;
    private bool _phaseOutActive = false;
    private static readonly int IsActive = Animator.StringToHash("IsActive");
    /// <summary>
    /// These are the half-extents of the box that is tested against drivers when the car phases
    /// back in.
    /// </summary>
    readonly Vector3 _overlapSize = new Vector3(1.115f, .38f, 2.95f);
    string _driverTag = "Person";
    private Collider[] _collisionResults;
    const int DriverLayer = 12;

    public override void Init(Transform owner)
    {
        base.Init(owner);
        // The buffer is fixed, so at most 64 overlapping driver colliders are checked on each
        // phase-in.
        _collisionResults = new Collider[64];
        _carStats = owner.GetComponent<CarStats>();
        _materialHandler = owner.GetComponent<CarMaterialHandler>();
        PhaseOutAudio.Stop();
    }

    public override void UpdateInput(bool state)
    {
        if (state && PhaseOutCharge > 0)
        {
            if (!_phaseOutActive)
            {
                _phaseOutRequested = true;
            }
        }
        else
        {
            // The request is cleared only while a phase-out is active. A release that comes before
            // FixedUpdate has acted leaves the request in place.
            if (_phaseOutActive)
            {
                _phaseOutRequested = false;
            }
        }
    }

    void FixedUpdate()
    {
        if (IsBeingRemoved) { return; }

        if (PhaseOutCharge <= 0)
        {
            // Remove is overridden to phase back in first, so running out of charge restores the
            // car's layers and visibility.
            Remove();
            return;
        }

        if (_phaseOutRequested)
        {
            PhaseOut();
        }
        else if (_phaseOutActive)
        {
            PhaseBackIn();
        }
    }

    void PhaseOut()
    {
        foreach (var subCollider in _carStats.SubColliders)
        {
            subCollider.gameObject.layer = 14;
        }

        _carStats.IsPhasedOut = true;

        _materialHandler.CarShouldBeVisible = false;
        EffectsAnimator.SetBool(IsActive, true);
        // Audio starts only on the first step of a phase-out, not on every step.
        if (!_phaseOutActive) PhaseOutAudio.Play();
        _phaseOutActive = true;
        // Charge is counted in seconds of phase-out. The default of 4 allows four seconds in total
        // across all uses.
        PhaseOutCharge -= Time.deltaTime;
    }

    void PhaseBackIn()
    {
        foreach (var subCollider in _carStats.SubColliders)
        {
            subCollider.gameObject.layer = 11;
        }

        _carStats.IsPhasedOut = false;

        // Finds only colliders on the driver layer (bit 12) that lie inside the car's box, with
        // the box turned to match the car.
        int overlapsCount = Physics.OverlapBoxNonAlloc(transform.position, _overlapSize, _collisionResults, transform.rotation, 1 << DriverLayer);

        // Check for overlaps with people
        for (int i = 0; i < overlapsCount; i++)
        {
            var overlap = _collisionResults[i];
            if (overlap.CompareTag(_driverTag))
            {
                var driverScript = overlap.gameObject.GetComponent<DriverInteraction>();

                if (driverScript != null)
                {
                    // Each overlapping driver is treated as shot away from the car's centre, with
                    // force 100 and no upward pop, and the hit is credited to the owning player.
                    driverScript.Shot(overlap.attachedRigidbody, overlap.transform.position - transform.position, transform.position, 100f, 0f, OwningPlayer);
                }
            }
        }

        _materialHandler.CarShouldBeVisible = true;
        EffectsAnimator.SetBool(IsActive, false);
        _phaseOutActive = false;
        PhaseOutAudio.Stop();
    }

    void DampingSFX()
    {
        PhaseOutAudio.Play();
    }

    public override void Remove()
    {
        PhaseBackIn();
        base.Remove();
    }
}
