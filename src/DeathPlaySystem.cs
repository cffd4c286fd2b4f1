/// <summary>
/// Moves dead players into free launchers and takes them out again when they are queued for
/// respawn, using PlayingAsDead so each death is handled once.
/// </summary>
public class DeathPlaySystem : IGameSystem
{
    private PlayerStateSingletonComponent _playerState;
    private MatchSingletonComponent _match;
    
    public void Initialize()
    {
        _playerState = MonoSingleton<PlayerStateSingletonComponent>.Instance;
        _match = MonoSingleton<MatchSingletonComponent>.Instance;
    }

    public void Tick()
    {
        foreach (var player in _playerState.Players)
        {
            if (player.IsDead && !player.PlayingAsDead)
            {
                player.PlayingAsDead = true;
                // PlayingAsDead is set before the attempt, so a player who finds no free launcher
                // is not retried on later ticks.
                if (!TryToEnterLauncher(player))
                    CustomLogger.LogDebug(
                        $"                P{player.PlayerNumber} tried to enter a launcher but none were free.");
            }

            if (!player.QueuedForRespawn) continue;
            player.PlayingAsDead = false;
            // Every launcher holding this player is cleared, not just the first, and null entries
            // are skipped.
            foreach (var launcher in _match.CurrentArena.Launchers)
            {
                if (launcher == null) continue;
                if (launcher.PlayerProxy.Player != player) continue;
                
                CustomLogger.LogDebug($"P{player.PlayerNumber} was removed from launcher {launcher.gameObject.name}.");
                launcher.PlayerProxy.Player = null;
            }
        }
    }

    /// <summary>
    /// Takes the first launcher in list order whose PlayerProxy has no player, and points the
    /// player's CurrentGameobject at that launcher.
    /// </summary>
    private bool TryToEnterLauncher(Player player)
    {
        foreach (var launcher in _match.CurrentArena.Launchers)
        {
            if (launcher == null) continue;
            if (launcher.PlayerProxy.Player != null) continue;

            launcher.PlayerProxy.Player = player;
            player.CurrentGameobject = launcher.gameObject;
            CustomLogger.LogDebug(
                $"                P{player.PlayerNumber} just entered launcher {launcher.gameObject.name}");
            return true;
        }

        return false;
    }
}
