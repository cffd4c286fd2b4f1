/*
 * Plays matches in Arena02, the scene passed to the GameTest base, and checks spawning, deaths in
 * the pit, round and match ends and the scoreboard. Tests start with StartMatch and Go, then cause
 * deaths with the collide command, which names a car by its place in CarsInOrder. Listen and Count
 * collect and tally broadcast events in _events, and Players and Match read the shared singleton
 * components again on each use.
 */
using System.Collections.Generic;
using Norrinex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MatchTests : GameTest
{
    private readonly List<BroadcastedEvent> _events = new List<BroadcastedEvent>();

    public MatchTests() : base("Arena02")
    {
    }

    private static List<Player> Players
    {
        get { return Instance<PlayerStateSingletonComponent>().Players; }
    }

    private static MatchSingletonComponent Match
    {
        get { return Instance<MatchSingletonComponent>(); }
    }

    /// <summary>
    /// Each test subscribes only the event types it checks, so _events holds just those types,
    /// broadcast after the call.
    /// </summary>
    private void Listen<T>() where T : BroadcastedEvent
    {
        Singleton<EventManager>.Instance.Subscribe<T>(_events.Add);
    }

    private int Count<T>()
    {
        return _events.FindAll(e => e is T).Count;
    }

    private static void IntoThePit(Player player)
    {
        // The car's place in CarsInOrder becomes a 1-based suffix; for example, the second car
        // found is named Car(Clone)#2. The assertions that follow expect the death within the two
        // frames.
        Assert.True(Program.Run("collide Car(Clone)#" + (System.Array.IndexOf(CarsInOrder(), player.CurrentGameobject) + 1) + " Pit"));
        Frames(2);
    }

    private static GameObject[] CarsInOrder()
    {
        // IntoThePit relies on this order, which FindObjectsOfType gives before the filter by
        // name, matching the #n numbering of the collide command.
        return System.Array.ConvertAll(System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "Car(Clone)"), t => t.gameObject);
    }

    [Fact]
    public void ALevelStartedDirectlyLoadsItsArenaAfterTheBootScene()
    {
        // Arena02 is loaded directly. The listener is added after one frame, and the load event
        // must still arrive within the next five frames, with no exception logged.
        SceneManager.LoadScene("Arena02");
        Frames(1);
        Listen<ArenaLoadCompleteEvent>();
        Assert.DoesNotContain("Exception", FramesLogged(5));

        Assert.Equal("Arena02", SceneManager.GetActiveScene().name);
        Assert.Equal("Arena02", Match.CurrentArena.name);
        Assert.Single(_events);
        Assert.NotNull(Instance<SceneSingletonComponent>());
    }

    [Fact]
    public void EveryPlayerSpawnsInACarAtASpawnPointAndTheRoundGoesAfterReadySetGo()
    {
        Singleton<EventManager>.Instance.Subscribe<RoundBeginGoEvent>(_events.Add);
        // StartMatch(2) is expected to give three players, each in a car tagged Vehicle at the
        // spawn point with its own index.
        StartMatch(2);

        Transform[] spawnPoints = Match.CurrentArena.SpawnPoints;
        for (int i = 0; i < Players.Count; i++)
        {
            GameObject car = Players[i].CurrentGameobject;
            Assert.True(car.CompareTag("Vehicle"));
            Assert.Same(Players[i], car.GetComponent<PlayerProxy>().Player);
            Assert.Equal(spawnPoints[i].position, car.transform.position);
        }
        Assert.Equal(3, Object.FindObjectsOfType<PlayerTag>().Length);
        Assert.Equal(3, Object.FindObjectsOfType<PlayerKillNotifier>().Length);

        // The game is still in StartingSequence after 100 frames, and RoundBeginGoEvent is seen
        // once Go has run.
        Frames(100);
        Assert.Equal(GameState.StartingSequence, Match.CurrentGameState);
        Go();
        Assert.Single(_events);
    }

    [Fact]
    public void ACarInThePitDiesAndItsPlayerSitsInAFreeLauncherUntilQueuedForRespawn()
    {
        StartMatch(2);
        Go();
        Launcher[] launchers = Match.CurrentArena.Launchers;

        // Each dead player takes the next free launcher, first 0 and then 1, and the pit also
        // spawns an explosion.
        IntoThePit(Players[1]);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Explosion(Clone)");
        Assert.True(Players[1].IsDead);
        Assert.Equal(1, Players[1].Deaths);
        Assert.Same(launchers[0].gameObject, Players[1].CurrentGameobject);
        Assert.Same(Players[1], launchers[0].PlayerProxy.Player);

        IntoThePit(Players[2]);
        Assert.Same(Players[2], launchers[1].PlayerProxy.Player);

        // By 250 frames both launchers are empty and the player is alive again in the same arena.
        Frames(250);
        Assert.Null(launchers[0].PlayerProxy.Player);
        Assert.Null(launchers[1].PlayerProxy.Player);
        Assert.Equal("Arena02", Match.CurrentArena.name);
        Assert.False(Players[1].IsDead);
    }

    [Fact]
    public void TheLastOneAliveWinsTheRoundThenTheNextLevelLoadsForTheNextRound()
    {
        Listen<RoundWinnerDeclaredEvent>();
        Listen<RoundCompleteEvent>();
        StartMatch(1);
        Go();

        // With two players, one death ends the round at once: Players[0] is declared winner, gets
        // a win, and the state moves to EndingSequence.
        IntoThePit(Players[1]);
        Assert.Same(Players[0], ((RoundWinnerDeclaredEvent)Assert.Single(_events)).Winner);
        Assert.Equal(1, Players[0].Wins);
        Assert.Equal(GameState.EndingSequence, Match.CurrentGameState);
        Frames(80);
        Transform banner = Menu<DeclareWinner>().transform.Find("WinnerDisplay");
        Assert.Equal("PLAYER 1 WINS!", banner.Find("WinnerText").GetComponent<TextMeshProUGUI>().text);
        // After the first round, the banner is expected to show 9 rounds left.
        Assert.Equal("9 rounds left", banner.Find("RoundsLeft").GetComponent<TextMeshProUGUI>().text);

        // By 250 frames one RoundCompleteEvent has fired and the next round is starting in
        // Arena02, with both cars back and scene index 1.
        Frames(170);
        Assert.Equal(1, Count<RoundCompleteEvent>());
        Assert.Equal(1, Match.RoundsPlayed);
        Assert.Equal("Arena02", Match.CurrentArena.name);
        Assert.Equal(GameState.StartingSequence, Match.CurrentGameState);
        Assert.Equal(2, CarsInOrder().Length);
        Assert.Equal(1, Instance<SceneSingletonComponent>().CurrentSceneIndex);
    }

    [Fact]
    public void PlayersDyingTogetherLeaveTheRoundWithNoWinner()
    {
        Listen<RoundWinnerDeclaredEvent>();
        StartMatch(1);
        Go();

        // Both collide commands run before the next frame, so the deaths land together; the winner
        // event carries null and neither player gains a win.
        Assert.True(Program.Run("collide Car(Clone) Pit"));
        Assert.True(Program.Run("collide Car(Clone) Pit"));
        Frames(2);
        Assert.Null(((RoundWinnerDeclaredEvent)Assert.Single(_events)).Winner);
        Assert.Equal(0, Players[0].Wins + Players[1].Wins);
    }

    [Fact]
    public void AKillShowsOverTheKiller()
    {
        StartMatch(1);
        Go();
        // Setting Players[0] as the last toucher credits the pit death to them as a kill.
        Players[1].LastPlayerThatTouchedMe = Players[0];

        IntoThePit(Players[1]);
        Assert.Equal(1, Players[0].Kills);
        // Only the notifier whose text is enabled is on show, so it is found by that.
        PlayerKillNotifier notifier = System.Array.Find(Object.FindObjectsOfType<PlayerKillNotifier>(), n => n.GetComponent<TextMeshProUGUI>().enabled);
        Assert.Equal("+1", notifier.GetComponent<TextMeshProUGUI>().text);
    }

    [Fact]
    public void AfterTheLastRoundTheScoreboardOpensAndStartGoesBackToTheLobby()
    {
        Listen<MatchCompleteEvent>();
        StartMatch(1);
        // Set after StartMatch and before Go, which makes the first round also the last.
        Match.RoundsPerMatch = 1;
        Go();

        IntoThePit(Players[1]);
        // After 250 frames MatchCompleteEvent has fired once, the state is Complete, and the
        // scoreboard ranks the winner first.
        Frames(250);
        Assert.Single(_events);
        Assert.Equal(GameState.Complete, Match.CurrentGameState);
        Assert.True(Menu<Scoreboard>().Enabled);
        Assert.Equal(Ranking.First, Players[0].WinsRanking);

        // After 130 more frames, START from pad 3 reopens the lobby in the MainMenu state.
        Frames(130);
        Press("START", 3);
        Assert.True(Menu<AddPlayersMenu>().Enabled);
        Assert.Equal(GameState.MainMenu, Match.CurrentGameState);
    }
}
