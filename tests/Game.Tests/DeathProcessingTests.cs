/*
 * Checks how a destroyed car becomes a counted death. Each test joins players whose cars link back
 * to them, destroys one car through its Destroyable, runs two frames, and then reads the players'
 * tallies and the kill events collected by the constructor. The constructor boots the game,
 * subscribes before any test acts, and starts play with a 12-second round.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DeathProcessingTests : GameTest
{
    /// <summary>
    /// Holds the player number from each PlayerKillCountEvent, in the order they were sent. An
    /// empty list means no kill was credited.
    /// </summary>
    private readonly List<int> _killCounts = new List<int>();

    public DeathProcessingTests()
    {
        Boot();
        Singleton<EventManager>.Instance.Subscribe<PlayerKillCountEvent>(e => _killCounts.Add(e.PlayerNumber));
        Instance<MatchSingletonComponent>().CurrentGameState = GameState.Playing;
        // A counted death adds this to the victim's time alive. In the first test, 30 plus 12
        // gives 42.
        Instance<MatchSingletonComponent>().RoundDuration = 12f;
    }

    private static Player Join(int number)
    {
        var player = new Player(number, null);
        // PlayerProxy links the car back to its player, and Destroy below triggers the
        // Destroyable.
        var car = new GameObject("Car " + number, typeof(PlayerProxy), typeof(Destroyable));
        car.GetComponent<PlayerProxy>().Player = player;
        player.CurrentGameobject = car;
        Instance<PlayerStateSingletonComponent>().Players.Add(player);
        return player;
    }

    private static void Destroy(Player player)
    {
        player.CurrentGameobject.GetComponent<Destroyable>().SpawnEffectAndDestroySelf();
    }

    [Fact]
    public void DestroyedPlayerDiesOnTheNextTickAndTheirAttackerGetsTheKill()
    {
        Player attacker = Join(1);
        Player victim = Join(2);
        victim.LastPlayerThatTouchedMe = attacker;
        victim.TotalTimeAlive = 30f;

        // Destroying the car only flags ShouldDie and hides it. The death itself is counted on a
        // later frame.
        Destroy(victim);
        Assert.True(victim.ShouldDie);
        Assert.False(victim.CurrentGameobject.activeSelf);
        Assert.False(victim.IsDead);

        Frames(2);
        Assert.True(victim.IsDead);
        Assert.False(victim.ShouldDie);
        Assert.Equal(1, victim.Deaths);
        Assert.Equal(12f, victim.RoundTimeAlive);
        Assert.Equal(42f, victim.TotalTimeAlive);
        Assert.Equal(1, attacker.Kills);
        Assert.Equal(0, victim.Suicides);
        Assert.Equal(new[] { 1 }, _killCounts);
    }

    [Fact]
    public void CatapultKillIsCountedApart()
    {
        Player catapult = Join(1);
        Player victim = Join(2);
        victim.LastPlayerThatTouchedMe = catapult;
        // With this flag set, the kill goes to CatapultKills instead of Kills, but it still raises
        // one event for player 1.
        victim.KilledByACatapult = true;

        Destroy(victim);
        Frames(2);

        Assert.Equal(1, catapult.CatapultKills);
        Assert.Equal(0, catapult.Kills);
        Assert.Equal(new[] { 1 }, _killCounts);
    }

    [Fact]
    public void DeathWithNoOneElseToBlameIsASuicide()
    {
        Player alone = Join(1);
        Player clumsy = Join(2);
        // Being your own last toucher counts the same as having no toucher: both deaths are
        // suicides and neither credits a kill.
        clumsy.LastPlayerThatTouchedMe = clumsy;

        Destroy(alone);
        Destroy(clumsy);
        Frames(2);

        Assert.Equal(1, alone.Suicides);
        Assert.Equal(1, clumsy.Suicides);
        Assert.Equal(0, clumsy.Kills);
        Assert.Empty(_killCounts);
    }

    [Fact]
    public void DeathOutsidePlayIsCountedButCreditsNoOne()
    {
        Player attacker = Join(1);
        Player victim = Join(2);
        victim.LastPlayerThatTouchedMe = attacker;
        // Outside play the death is still recorded, but no kill, suicide or event is counted.
        Instance<MatchSingletonComponent>().CurrentGameState = GameState.StartingSequence;

        Destroy(victim);
        Frames(2);

        Assert.True(victim.IsDead);
        Assert.Equal(1, victim.Deaths);
        Assert.Equal(0, attacker.Kills);
        Assert.Equal(0, victim.Suicides);
        Assert.Empty(_killCounts);
    }
}
