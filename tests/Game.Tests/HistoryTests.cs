/*
 * Checks how the history component cleans up spawned objects and clears itself. The constructor
 * boots the game, adds two bare players and starts play; one test switches to the starting
 * sequence to show that nothing is cleaned up outside play. Events are handled inside Broadcast,
 * so the clearing test asserts right away without running frames.
 */
using UnityEngine;
using Xunit;

public class HistoryTests : GameTest
{
    private readonly HistorySingletonComponent _history;

    public HistoryTests()
    {
        Boot();
        _history = Instance<HistorySingletonComponent>();
        Instance<PlayerStateSingletonComponent>().Players.AddRange(new[] { new Player(1, null), new Player(2, null) });
        Instance<MatchSingletonComponent>().CurrentGameState = GameState.Playing;
    }

    [Fact]
    public void SpawnedObjectIsDestroyedASecondAfterItIsDeactivated()
    {
        var mine = new GameObject("Mine");
        // A queued object is left alone while active. Once deactivated, it still exists after 50
        // frames and is destroyed by 65.
        _history.SpawnedGameObjects.Enqueue(mine);
        Frames(10);
        Assert.True(mine != null);

        mine.SetActive(false);
        Frames(50);
        Assert.True(mine != null);
        Frames(15);
        // Unity's overloaded == reports a destroyed object as equal to null.
        Assert.True(mine == null);
    }

    [Fact]
    public void SpawnedObjectsAreNotTrackedOutsidePlay()
    {
        Instance<MatchSingletonComponent>().CurrentGameState = GameState.StartingSequence;
        var mine = new GameObject("Mine");
        mine.SetActive(false);
        _history.SpawnedGameObjects.Enqueue(mine);

        Frames(120);

        Assert.True(mine != null);
        // Outside play, the inactive object stays queued and is not destroyed even after 120
        // frames.
        Assert.Single(_history.SpawnedGameObjects);
    }

    [Fact]
    public void RoundCompleteAndExitToMainMenuClearTheHistory()
    {
        _history.BufferList.Add(new RingBuffer<object>(4));
        _history.SpawnedGameObjects.Enqueue(new GameObject("Mine"));
        _history.InReplayMode = true;
        Singleton<EventManager>.Instance.Broadcast(new RoundCompleteEvent());
        Assert.Empty(_history.BufferList);
        Assert.Empty(_history.SpawnedGameObjects);
        Assert.False(_history.InReplayMode);

        _history.SpawnedGameObjects.Enqueue(new GameObject("Mine"));
        _history.InResimulateMode = true;
        Singleton<EventManager>.Instance.Broadcast(new ExitToMainMenuEvent());
        Assert.Empty(_history.SpawnedGameObjects);
        Assert.False(_history.InResimulateMode);
    }
}
