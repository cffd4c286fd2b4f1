/*
 * Counts collisions on a crate shard. Once the count exceeds HitsBeforeBreaking, it bursts into
 * shared shard particles and destroys itself.
 */
using UnityEngine;

public class PowerupCrateShard : MonoBehaviour
{
    public int HitsBeforeBreaking;
    private int _hits;
    private ParticleSystem.EmitParams _emissionParams;
    private void OnCollisionEnter(Collision other)
    {
        _hits++;

        // With HitsBeforeBreaking at 2, the third collision breaks the shard.
        if (_hits > HitsBeforeBreaking)
        {
            // The bound is re-rolled on each check, but each roll is 6, 7 or 8, so 6 to 8
            // particles are emitted.
            for (int i = 0; i < Random.Range(6, 9); i++)
            {
                _emissionParams.position = transform.position +
                                           new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f));
                _emissionParams.velocity = new Vector3(Random.Range(-6f, 6f), Random.Range(0f, 6f), Random.Range(-6f, 6f));
                MonoSingleton<GenericParticlesSingletonComponent>.Instance.CrateShards
                    .Emit(_emissionParams, 1);
            }
            
            Destroy(gameObject);
        }
    }
}
