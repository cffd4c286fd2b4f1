using UnityEngine;

/// <summary>
/// What players are spawned as.
/// </summary>
public class SpawnQueueSingletonComponent : MonoSingleton<SpawnQueueSingletonComponent>
{
    public GameObject CarPrefab;
    public GameObject DriverPrefab;
    public GameObject MechPrefab;
    public GameObject CratePrefab;
    public GameObject SuperCratePrefab;
    public GameObject PowerupPropPrefab;

    // The barrels launchers fire, by the player's barrel upgrade
    public GameObject[] BarrelPrefabs;
}
