/*
 * On release of P, instantiates SpawnCount copies of SpawnedObject at random world x and z within
 * ±RandomHalf, at height RandomHalf.y, each with random yaw.
 */
using UnityEngine;

public class MassSpawner : MonoBehaviour
{
    public GameObject SpawnedObject;
    public int SpawnCount;
    public Vector3 RandomHalf;

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.P))
        {
            for (var i = 0; i < SpawnCount; i++)
            {
                Instantiate(SpawnedObject, new Vector3(Random.Range(-RandomHalf.x, RandomHalf.x), RandomHalf.y, Random.Range(-RandomHalf.z, RandomHalf.z)),
                    Quaternion.Euler(0f, Random.Range(0f, 360f), 0f));
            }
        }
    }
}
