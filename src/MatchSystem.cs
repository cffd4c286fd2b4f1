/*
 * Drives a match through the GameState values StartingSequence, Playing, EndingSequence,
 * LoadingNextArena and Complete. Events move it between some of these states, and Tick moves it
 * between the others. RoundBeginGoEvent starts play. Tick, run each fixed step, ends the round
 * when at most one player lives, and then counts down the banner. EndRound either completes the
 * match or queues the next scene. ArenaLoadCompleteEvent starts the next round only when the state
 * is LoadingNextArena, so the arena-load event acts on this system only after EndRound has queued
 * a load.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a match: StartNewMatchEvent clears the players' stats and starts a round in the arena that is loaded.
/// A round spawns every player in a car and the crates, and is played once Ready-Set-Go is over; when one player or none is
/// left alive, the survivor wins it, and after the winner's banner the next level of the list is loaded for the
/// next round, until RoundsPerMatch rounds have been played and the scoreboard ends the match.
/// </summary>
public class MatchSystem : IGameSystem
{
    /// <summary>
    /// Seconds the EndingSequence lasts. Tick takes one fixed step off _bannerTimeLeft each call.
    /// </summary>
    private const float WINNER_BANNER_TIME = 4f;

    private MatchSingletonComponent _match;
    private PlayerStateSingletonComponent _playerState;
    private SceneSingletonComponent _scenes;
    private float _bannerTimeLeft;

    public void Initialize()
    {
        _match = MonoSingleton<MatchSingletonComponent>.Instance;
        _playerState = MonoSingleton<PlayerStateSingletonComponent>.Instance;
        _scenes = MonoSingleton<SceneSingletonComponent>.Instance;

        Singleton<EventManager>.Instance.Subscribe<StartNewMatchEvent>(StartMatch);
        Singleton<EventManager>.Instance.Subscribe<ArenaLoadCompleteEvent>(ArenaLoaded);
        Singleton<EventManager>.Instance.Subscribe<RoundBeginGoEvent>(RoundBeginGo);
    }

    public void Tick()
    {
        if (_match.CurrentGameState == GameState.Playing)
        {
            // Accumulated only while Playing, so the Ready-Set-Go time is not counted.
            _match.RoundDuration += Time.fixedDeltaTime;

            List<Player> alive = _playerState.Players.FindAll(player => !player.IsDead);
            // Zero alive, for example when the last two die in the same step, gives a round with
            // no winner. DeclareWinner leaves Playing, so this runs once per round.
            if (alive.Count <= 1)
            {
                DeclareWinner(alive.Count == 1 ? alive[0] : null);
            }
        }
        else if (_match.CurrentGameState == GameState.EndingSequence)
        {
            _bannerTimeLeft -= Time.fixedDeltaTime;
            // For example, with a fixed step of 0.02 s the 4 s banner lasts 200 ticks.
            if (_bannerTimeLeft <= 0f)
            {
                EndRound();
            }
        }
    }

    private void StartMatch(StartNewMatchEvent eventArguments)
    {
        foreach (Player player in _playerState.Players)
        {
            player.ClearStats();
        }

        _match.RoundsPlayed = 0;
        _scenes.ThanksForPlayingComplete = false;
        // The first round uses whatever arena is already loaded; no scene is queued here.
        StartRound();
    }

    private void ArenaLoaded(ArenaLoadCompleteEvent eventArguments)
    {
        if (_match.CurrentGameState == GameState.LoadingNextArena)
        {
            // Loads that happen in any other state are ignored here.
            StartRound();
        }
    }

    private void StartRound()
    {
        CustomLogger.LogDebug($"Round {_match.RoundsPlayed + 1} of {_match.RoundsPerMatch} starts.");
        _match.CurrentGameState = GameState.StartingSequence;
        _match.RoundDuration = 0f;

        Transform[] spawnPoints = _match.CurrentArena.SpawnPoints;
        for (int i = 0; i < _playerState.Players.Count; i++)
        {
            Player player = _playerState.Players[i];
            // Spawn points are reused in turn when there are more players than points. With 4
            // points, player index 4 gets point 0.
            Transform spawnPoint = spawnPoints[i % spawnPoints.Length];
            // The player's state is reset before the new car is spawned.
            player.ResetState();
            SpawnUtility.SpawnCar(player, spawnPoint.position, spawnPoint.rotation);
            Singleton<EventManager>.Instance.Broadcast(new PlayerSpawnedEvent { SpawnedPlayer = player });
        }

        SpawnCrates();
        Singleton<EventManager>.Instance.Broadcast(new RoundBeginPlayersSpawnedEvent());
    }

    // A crate at each of the arena's powerup spawn points, holding a powerup from the game's pool; one of them,
    // picked at random, is a super crate when the pool has super powerups.
    private void SpawnCrates()
    {
        SpawnQueueSingletonComponent spawnables = MonoSingleton<SpawnQueueSingletonComponent>.Instance;
        PowerupList pool = MonoSingleton<GameStateSingletonComponent>.Instance.GameVersion.PowerupList;
        Transform[] points = _match.CurrentArena.PowerupSpawnPoints;
        // When there are no super powerups this is -1, which no index matches, so every crate is a
        // normal one.
        int superPoint = pool.SuperPowerups.Count > 0 ? Random.Range(0, points.Length) : -1;

        _match.PowerupCrates.Clear();
        for (int i = 0; i < points.Length; i++)
        {
            List<GameObject> powerups = i == superPoint ? pool.SuperPowerups : pool.Powerups;
            // When the chosen pool is empty, no crate is spawned at that point.
            if (powerups.Count == 0)
            {
                continue;
            }

            GameObject crate = SpawnUtility.SpawnGameObject(i == superPoint ? spawnables.SuperCratePrefab : spawnables.CratePrefab, points[i].position, points[i].rotation);
            PowerupCrate powerupCrate = crate.GetComponent<PowerupCrate>();
            // Random.Range with ints excludes the upper bound, so every powerup in the list can be
            // picked.
            powerupCrate.SetPowerup(powerups[Random.Range(0, powerups.Count)]);
            _match.PowerupCrates.Add(powerupCrate);
        }
    }

    private void RoundBeginGo(RoundBeginGoEvent eventArguments)
    {
        // A Go that arrives in any other state is ignored.
        if (_match.CurrentGameState == GameState.StartingSequence)
        {
            _match.CurrentGameState = GameState.Playing;
        }
    }

    private void DeclareWinner(Player winner)
    {
        if (winner != null)
        {
            winner.Wins++;
            // Time alive is set here only for the winner.
            winner.RoundTimeAlive = _match.RoundDuration;
            winner.TotalTimeAlive += _match.RoundDuration;
            CustomLogger.LogDebug($"P{winner.PlayerNumber} wins the round.");
        }
        else
        {
            CustomLogger.LogDebug("Nobody wins the round.");
        }

        _match.CurrentGameState = GameState.EndingSequence;
        _bannerTimeLeft = WINNER_BANNER_TIME;
        Singleton<EventManager>.Instance.Broadcast(new RoundWinnerDeclaredEvent(winner));
    }

    private void EndRound()
    {
        Singleton<EventManager>.Instance.Broadcast(new RoundCompleteEvent());
        // The count goes up after RoundCompleteEvent is broadcast, so its handlers still see the
        // old count. With RoundsPerMatch 3, the match completes after the third round.
        _match.RoundsPlayed++;

        if (_match.RoundsPlayed >= _match.RoundsPerMatch)
        {
            CustomLogger.LogDebug("The match is complete.");
            _match.CurrentGameState = GameState.Complete;
            Singleton<EventManager>.Instance.Broadcast(new MatchCompleteEvent());
            _scenes.ThanksForPlayingComplete = true;
            return;
        }

        foreach (Player player in _playerState.Players)
        {
            // Only players who died this round are marked for respawn.
            player.QueuedForRespawn = player.IsDead;
        }

        _match.CurrentGameState = GameState.LoadingNextArena;
        // The level index wraps. With 3 scenes, index 2 goes back to 0. The state set just above
        // is what lets ArenaLoaded start the round.
        _scenes.CurrentSceneIndex = (_scenes.CurrentSceneIndex + 1) % _scenes.ActiveScenes.Length;
        _scenes.QueueNewScene(_scenes.ActiveScenes[_scenes.CurrentSceneIndex].LevelId);
    }
}
