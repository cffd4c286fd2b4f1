/*
 * Some time after Awake (DetonationTime seconds, shared by all bombs), pushes every rigidbody near
 * the bomb within 20 units with a fixed explosion force, then destroys the bomb.
 */
using UnityEngine;

public class Bomb : MonoBehaviour
{
    public static float DetonationTime = 5;
    private float _spawnTime;

    void Awake()
    {
        _spawnTime = Time.time;
    }

    void Update()
    {
        if (Time.time > _spawnTime + DetonationTime)
        {
            Explode();
            Destroy(gameObject);
        }
    }

    private void Explode()
    {
        float radius = 20;
        
        Collider[] hitColliders = Physics.OverlapSphere(transform.position, radius);
        foreach (var hitCollider in hitColliders)
        {
            // The Rigidbody is looked up on the collider's root object. A body with several
            // colliders in range is pushed once for each collider.
            Rigidbody rigidbody = hitCollider.transform.root.gameObject.GetComponent<Rigidbody>();
            if (rigidbody != null)
            {
                rigidbody.AddExplosionForce(700000, transform.position, radius, 1);
            }
        }
    }
}
