/*
 * Turns a kart's collisions into hit calls on whatever it strikes. Awake keeps the rigidbody
 * kinematic for 0.4 seconds, and OnCollisionEnter ignores contacts until TurnKinematicOff runs.
 * For each accepted contact, an active powerup sees the collision first. Then, if the struck
 * rigidbody carries an IObjectInteraction, this kart's rigidbody and player are passed to its
 * Impacted method and CarStats.Collided is set; OnCollisionExit clears that flag.
 */
using UnityEngine;

/// <summary>
/// Manage the kart collisions.
/// </summary>
public class CarCollisions : MonoBehaviour
{
    // Impacted Stats
    public float ImpactPower        = 1200;
    public float DriftingMultiplier = 2;
    public float ImpactLeverage     = 1;
    
    // References
    public GameObject DriftImpactFire;

    // Conditions
    private Rigidbody _thisRigidbody;
    private int       _lastCollisionFrame;
    private CarStats _carStats;
    private CarEffects _carEffects;
    private PowerupUser _powerupUser;
    private PlayerProxy _playerProxy;

    private void Awake()
    {
        _thisRigidbody = GetComponent<Rigidbody>();
        _thisRigidbody.isKinematic = true;

        _carStats = GetComponent<CarStats>();
        _powerupUser = GetComponent<PowerupUser>();
        _playerProxy = GetComponent<PlayerProxy>();
        _carEffects = GetComponent<CarEffects>();

        Invoke("TurnKinematicOff", .4f);
    }

    private void TurnKinematicOff()
    {
        _thisRigidbody.isKinematic = false;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (_thisRigidbody == null || _thisRigidbody.isKinematic || collision.rigidbody == null)
        {
            return;
        }

        // At most one struck interaction is handled per frame. The frame is stored only after a
        // match below, so contacts with bodies that have no interaction do not block a later one
        // in the same frame.
        if (_lastCollisionFrame == Time.frameCount)
        {
            return;
        }

        // If players gets collided with a powerup, make sure the dent is stopped.
        var applyImpact = true;
        
        // The active powerup sees the contact even when the struck body has no IObjectInteraction;
        // PowerupOverridesCollisions suppresses only the Impacted call.
        if (_powerupUser != null)
        {
            applyImpact = !_powerupUser.PowerupOverridesCollisions;

            if (_powerupUser.activePowerup != null)
            {
                _powerupUser.activePowerup.ProcessCollision(collision);
            }
        }

        var iObjectInteraction = collision.rigidbody.GetComponent<IObjectInteraction>();

        if (iObjectInteraction != null)
        {
            // Splay fire
            if (_carStats.IsDrifting)
            {
                _carEffects.IsFireBursting = true;
                
                Instantiate(DriftImpactFire, collision.contacts[0].point, Quaternion.LookRotation(_thisRigidbody.velocity, Vector3.up));
            }

            // With the defaults, a drifting kart sends 1200 × 2 = 2400 impact power, and 1200
            // otherwise.
            var driftMultiplier = _carStats.IsDrifting ? DriftingMultiplier : 1f;
            
            if (applyImpact)
            {
                // The receiver gets this kart as otherRigidbody, but the collision keeps this
                // kart's viewpoint, so there collision.rigidbody is the struck body.
                iObjectInteraction.Impacted(ImpactPower * driftMultiplier, ImpactLeverage, _thisRigidbody, collision, _playerProxy.Player);
            }
            
            _lastCollisionFrame = Time.frameCount;
            
            _carStats.Collided = true;
        }
    }

    private void OnCollisionExit(Collision other)
    {
        _carStats.Collided = false;
    }
}
