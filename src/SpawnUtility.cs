using UnityEngine;

/// <summary>
/// Spawns the objects of a round: what it spawns is recorded for rewinds, and what a player controls is bound to them.
/// </summary>
public static class SpawnUtility
{
    public static GameObject SpawnGameObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        GameObject spawned = Object.Instantiate(prefab, position, rotation);
        MonoSingleton<HistorySingletonComponent>.Instance.SpawnedGameObjects.Enqueue(spawned);
        return spawned;
    }

    public static GameObject SpawnCar(Player player, Vector3 position, Quaternion rotation)
    {
        return SpawnForPlayer(MonoSingleton<SpawnQueueSingletonComponent>.Instance.CarPrefab, player, position, rotation);
    }

    /// <summary>The player on foot, where the player's current object is; the caller places it and moves the player to it.</summary>
    public static GameObject SpawnDriver(Player player)
    {
        Transform current = player.CurrentGameobject.transform;
        return SpawnGameObject(MonoSingleton<SpawnQueueSingletonComponent>.Instance.DriverPrefab, current.position, current.rotation);
    }

    /// <summary>The player's mech, which the player moves to; the caller places it. An empty car's mech belongs to no one.</summary>
    public static GameObject SpawnMech(Player player)
    {
        GameObject prefab = MonoSingleton<SpawnQueueSingletonComponent>.Instance.MechPrefab;
        if (player == null)
        {
            return SpawnGameObject(prefab, Vector3.zero, Quaternion.identity);
        }
        return SpawnForPlayer(prefab, player, Vector3.zero, Quaternion.identity);
    }

    private static GameObject SpawnForPlayer(GameObject prefab, Player player, Vector3 position, Quaternion rotation)
    {
        GameObject spawned = SpawnGameObject(prefab, position, rotation);
        spawned.GetComponent<PlayerProxy>().Player = player;
        player.CurrentGameobject = spawned;
        CustomLogger.LogDebug("P" + player.PlayerNumber + " spawned in " + spawned.name + ".");
        return spawned;
    }
}
