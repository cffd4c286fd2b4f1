using UnityEngine;

/// <summary>
/// What players are spawned as.
/// </summary>
public class SpawnQueueSingletonComponent : MonoSingleton<SpawnQueueSingletonComponent>
{
    public GameObject CarPrefab;
    public GameObject DriverPrefab;
    public GameObject MechPrefab;
}
