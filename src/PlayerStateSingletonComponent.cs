using System.Collections.Generic;

/// <summary>
/// The players taking part, and the looks they pick from.
/// </summary>
public class PlayerStateSingletonComponent : MonoSingleton<PlayerStateSingletonComponent>
{
    public List<Player> Players = new List<Player>();

    // The players' colours, each taken by one player at most
    public List<PlayerVisualsData> PlayerVisualData = new List<PlayerVisualsData>();

    // The look of a seat or car that no player owns
    public PlayerVisualsData UnownedPlayerVisualData;

    public int CurrentNumberOfPlayers
    {
        get { return Players.Count; }
    }

    public bool IsPlayerActive(int playerNumber)
    {
        foreach (Player player in Players)
        {
            if (player.PlayerNumber == playerNumber)
            {
                return true;
            }
        }

        return false;
    }
}
