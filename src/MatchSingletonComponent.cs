using System.Collections.Generic;

/// <summary>
/// The state of the match being played.
/// </summary>
public class MatchSingletonComponent : MonoSingleton<MatchSingletonComponent>
{
    public GameState CurrentGameState { get; set; }
    public int RoundsPerMatch;
    public int RoundsPlayed;
    public Arena CurrentArena;
    public List<PowerupCrate> PowerupCrates = new List<PowerupCrate>();

    // Time since the current round started
    public float RoundDuration;
}
