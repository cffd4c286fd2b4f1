using UnityEngine;

// Class for containing information about a specific arena
public class Arena : MonoBehaviour
{
    /// <summary>
    /// Data-only holder whose arrays and bounds are assigned in the inspector for each arena.
    /// </summary>
    public Transform[] SpawnPoints;
    public Transform[] PowerupSpawnPoints;
    public Launcher[] Launchers;
    public Vector3 ArenaBounds;
    public Transform ArenaBoundsCenter;
}
