/*
 * Trigger that destroys, with its effect, any entering object whose root has a Destroyable that is
 * not marked IgnoreDeathCollider.
 */
using UnityEngine;

public class DeathCollider : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Destroyable destroyable = other.transform.root.gameObject.GetComponent<Destroyable>();
        if (destroyable != null && !destroyable.IgnoreDeathCollider)
        {
            destroyable.SpawnEffectAndDestroySelf(true);
        }
    }
}
