using System.Collections.Generic;

/// <summary>
/// Gives each CPU player of a match its AiBrain when the match starts, and runs the brains while a round is played.
/// </summary>
public class AiSystem : IGameSystem
{
    private readonly List<AiBrain> _brains = new List<AiBrain>();
    private PlayerStateSingletonComponent _playerState;
    private MatchSingletonComponent _match;

    public void Initialize()
    {
        _playerState = MonoSingleton<PlayerStateSingletonComponent>.Instance;
        _match = MonoSingleton<MatchSingletonComponent>.Instance;
        Singleton<EventManager>.Instance.Subscribe<StartNewMatchEvent>(StartMatch);
    }

    public void Tick()
    {
        if (_match.CurrentGameState != GameState.Playing)
        {
            return;
        }

        foreach (AiBrain brain in _brains)
        {
            brain.Tick();
        }
    }

    private void StartMatch(StartNewMatchEvent eventArguments)
    {
        _brains.Clear();
        foreach (Player player in _playerState.Players)
        {
            if (player.IsAi)
            {
                _brains.Add(new AiBrain(player));
            }
        }
    }
}
