/// <summary>
/// Turns each player's ShouldDie flag into a recorded death on each Tick. It updates the death and
/// time-alive stats and, during play, credits a suicide or a kill.
/// </summary>
public class DeathProcessingSystem : IGameSystem
{
    private PlayerStateSingletonComponent _playerStateSingleton;
    private MatchSingletonComponent _matchSingleton;

    public void Initialize ()
    {
        _playerStateSingleton = MonoSingleton<PlayerStateSingletonComponent>.Instance;
        _matchSingleton = MonoSingleton<MatchSingletonComponent>.Instance;
    }

    public void Tick()
    {
        foreach (var player in _playerStateSingleton.Players)
        {
            if (!player.ShouldDie) continue;
            CustomLogger.LogDebug($"\tP{player.PlayerNumber} died.");
            
            player.Deaths++;
            // RoundDuration at the moment of death is stored as this round's time alive and added
            // to the running total.
            player.RoundTimeAlive = MonoSingleton<MatchSingletonComponent>.Instance.RoundDuration;
            player.TotalTimeAlive += MonoSingleton<MatchSingletonComponent>.Instance.RoundDuration;
            
            player.IsDead = true;
            // Clearing ShouldDie means this death is counted only once.
            player.ShouldDie = false;

            // The stats above update in any game state, but suicides and kills are credited only
            // while the state is Playing.
            if (_matchSingleton.CurrentGameState == GameState.Playing)
            {
                // Having no last toucher, or being last touched by oneself, counts as a suicide.
                // Otherwise the toucher gets a catapult kill or a normal kill, and either kind
                // broadcasts the toucher's number in a PlayerKillCountEvent.
                if (player.LastPlayerThatTouchedMe == null || player.LastPlayerThatTouchedMe == player)
                {
                    player.Suicides++;
                }
                else
                {
                    if (player.KilledByACatapult)
                    {
                        player.LastPlayerThatTouchedMe.CatapultKills++;
                    }
                    else
                    {
                        player.LastPlayerThatTouchedMe.Kills++;
                    }
                    
                    Singleton<EventManager>.Instance.Broadcast(new PlayerKillCountEvent(player.LastPlayerThatTouchedMe.PlayerNumber));
                    
                    CustomLogger.LogDebug($"\t\tP{player.PlayerNumber} was killed by P{player.LastPlayerThatTouchedMe.PlayerNumber}.");
                }
            }
        }
    }
}
