using System.Collections.Generic;

/// <summary>
/// The players taking part.
/// </summary>
public class PlayerStateSingletonComponent : MonoSingleton<PlayerStateSingletonComponent>
{
    public List<Player> Players = new List<Player>();
}
