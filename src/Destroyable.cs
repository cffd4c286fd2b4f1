using UnityEngine;

public class Destroyable : MonoBehaviour
{
    public GameObject Explosion;
    public Vector3 SpawnOffset;
    public float ExplosionShakeIntensity;
    public bool IgnoreDeathCollider;

    /// <summary>
    /// Guards both destroy paths so the effects and the player death apply once.
    /// </summary>
    private bool _hasBeenDestroyed;
    
    /// <summary>
    /// Disables destroyable game object and sets relevant player to should die if it was a player.
    /// </summary>
    /// <param name="shouldKillPlayer">If destroyable game object was a player, determines if it should be updated to die next available opportunity.</param>
    public virtual void DestroySelfWithNoEffect(bool shouldKillPlayer = true)
    {
        if (_hasBeenDestroyed) return;
        
        if (shouldKillPlayer)
        {
            PlayerProxy playerProxy = GetComponent<PlayerProxy>();
            if (playerProxy != null && playerProxy.Player != null)
            {
                playerProxy.Player.ShouldDie = true;
                CustomLogger.LogDebug("P" + playerProxy.Player.PlayerNumber + " set to should die. Player was in " + gameObject.name + ".");
            }
        }

        // Set before deactivation. The object is hidden, not destroyed.
        _hasBeenDestroyed = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// SpawnOffset is in local space, so it rotates and scales with the object. The camera shakes
    /// only for a positive intensity.
    /// </summary>
    public virtual void SpawnEffectAndDestroySelf(bool shouldKillPlayer = true)
    {
        if (_hasBeenDestroyed) return;
        
        if (Explosion != null) Instantiate(Explosion, transform.position + transform.TransformVector(SpawnOffset), Quaternion.identity);
        if (ExplosionShakeIntensity > 0)
        {
            Singleton<EventManager>.Instance.Broadcast(new CameraShakeEvent(ExplosionShakeIntensity));
        }

        DestroySelfWithNoEffect(shouldKillPlayer);
    }
}
