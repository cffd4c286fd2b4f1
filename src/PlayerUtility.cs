/// <summary>
/// Queries over the singleton's player list: whether all players are ready, and whether an input
/// state belongs to any player.
/// </summary>
public class PlayerUtility
{
	/// <summary>
	/// An empty player list gives true, because no player can fail the check.
	/// </summary>
	public static bool AllPlayersReady()
	{
		foreach (Player player in MonoSingleton<PlayerStateSingletonComponent>.Instance.Players)
		{
			if (!player.ReadyToStartMatch)
			{
				return false;
			}
		}
		return true;
	}

	public static bool IsPlayer(InputState state)
	{
		foreach (Player player in MonoSingleton<PlayerStateSingletonComponent>.Instance.Players)
		{
			// Matches the input state with ==, and the first match returns at once.
			if (player.InputState == state)
			{
				return true;
			}
		}

		return false;
	}
}
