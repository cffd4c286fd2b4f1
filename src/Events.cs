/*
 * Payload classes for events broadcast through the EventManager. Each carries only the data its
 * listeners need, such as a player, a player number, a shake strength or a rigidbody.
 */
using UnityEngine;

/// <summary>
/// Unlike the other events, the spawned player is set through a public setter after construction,
/// not through a constructor.
/// </summary>
public class PlayerSpawnedEvent : BroadcastedEvent
{
    public Player SpawnedPlayer { get; set; }
}

public class CpuAddedEvent : BroadcastedEvent
{
    public int PlayerNumber { get; }

    public CpuAddedEvent(int playerNumber)
    {
        PlayerNumber = playerNumber;
    }
}

public class PlayerLeftEvent : BroadcastedEvent
{
    public Player Player { get; }

    public PlayerLeftEvent(Player player)
    {
        Player = player;
    }
}

public class PlayerKillCountEvent : BroadcastedEvent
{
    public int PlayerNumber { get; }

    public PlayerKillCountEvent(int playerNumber)
    {
        PlayerNumber = playerNumber;
    }
}

/// <summary>
/// MechFootEffects broadcasts this event with strength 25 on a normal landing and 65 on a landing
/// attack.
/// </summary>
public class CameraShakeEvent : BroadcastedEvent
{
    public float ShakeStrength { get; }

    public CameraShakeEvent(float shakeStrength)
    {
        ShakeStrength = shakeStrength;
    }
}

/// <summary>
/// Carries a vector for the shake, not the single strength that CameraShakeEvent uses.
/// </summary>
public class CameraShakeDirectionalEvent : BroadcastedEvent
{
    public Vector3 ShakeVector { get; }

    public CameraShakeDirectionalEvent(Vector3 shakeVector)
    {
        ShakeVector = shakeVector;
    }
}

public class RoundWinnerDeclaredEvent : BroadcastedEvent
{
    public Player Winner { get; }

    public RoundWinnerDeclaredEvent(Player winner)
    {
        Winner = winner;
    }
}

public class VehicleImpactedEvent : BroadcastedEvent
{
    public float HitMagnitude { get; }

    public VehicleImpactedEvent(float hitMagnitude)
    {
        HitMagnitude = hitMagnitude;
    }
}

public class VehicleExplodedEvent : BroadcastedEvent
{
    public Rigidbody Rigidbody { get; }
    
    public VehicleExplodedEvent(Rigidbody rigidbody)
    {
        Rigidbody = rigidbody;
    }
}

public class PunchedEvent : BroadcastedEvent
{
    public int PlayerNumber { get; }
    public PunchedEvent(int playerNumber)
    {
        PlayerNumber = playerNumber;
    }
}
