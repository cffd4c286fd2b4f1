/*
 * Checks the catapult that a dead player works from a launcher: aiming, charging and firing
 * barrels, barrel explosions and who gets credit for them, crate upgrades, and leaving or swapping
 * the seat. The constructor kills pad 1's player in the pit and checks that it is seated in the
 * first launcher, so every test starts with that player able to fire. Fire holds the fire button
 * for a charge time and returns whichever barrel is found afterwards.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CatapultTests : GameTest
{
    private readonly Player _driver;
    private readonly Player _dead;
    private readonly Launcher _launcher;

    // Pad 1's player dies into the pit and sits in the first launcher
    public CatapultTests()
    {
        StartMatch(1, 2);
        Go();
        _driver = Instance<PlayerStateSingletonComponent>().Players[0];
        _dead = Instance<PlayerStateSingletonComponent>().Players[1];
        Assert.True(Program.Run("collide Car(Clone)#2 Pit"));
        Frames(3);
        _launcher = Instance<MatchSingletonComponent>().CurrentArena.Launchers[0];
        Assert.Same(_dead, _launcher.PlayerProxy.Player);
    }

    // Draws the arm back for frames and lets go; returns the barrel fired
    private static ExplosiveBarrel Fire(int frames)
    {
        Assert.True(Program.Run("press 1 CATAPULT_FIRE"));
        Frames(frames);
        Assert.True(Program.Run("release 1 CATAPULT_FIRE"));
        Frames(3);
        return Object.FindObjectOfType<ExplosiveBarrel>();
    }

    [Fact]
    public void TheDeadPlayerAimsChargesAndFiresABarrelThatExplodesOnACar()
    {
        Vector3 facing = _launcher.rotator.forward;
        Assert.True(Program.Run("axis 1 CATAPULT_HORIZONTAL 1"));
        Frames(30);
        Assert.True(Program.Run("axis 1 CATAPULT_HORIZONTAL 0"));
        // Thirty frames of full horizontal aim must turn the launcher more than 10 degrees.
        Assert.True(Vector3.Angle(facing, _launcher.rotator.forward) > 10f);

        ExplosiveBarrel barrel = Fire(20);
        Assert.Same(_dead, barrel.owningPlayer);
        Assert.Equal(1, _dead.BarrelsLaunched);
        Assert.False(_launcher.barrel.activeSelf);
        Assert.True(barrel.GetComponent<Rigidbody>().velocity.magnitude > 5f);
        Fire(20);
        // Firing again at once launches nothing while the launcher shows no barrel, and 150 frames
        // later it shows one again.
        Assert.Single(Object.FindObjectsOfType<ExplosiveBarrel>());
        Frames(150);
        Assert.True(_launcher.barrel.activeSelf);

        // The driver's car is moved next to the barrel so the explosion reaches it and marks the
        // dead player as the last one to touch it.
        _driver.CurrentGameobject.transform.position = barrel.transform.position + Vector3.right * 2f;
        Assert.True(Program.Run("collide Barrel(Clone) Car(Clone)"));
        Frames(2);
        Assert.False(barrel.gameObject.activeSelf);
        Assert.Same(_dead, _driver.LastPlayerThatTouchedMe);
        Assert.True(_driver.CurrentGameobject.GetComponent<Rigidbody>().velocity.magnitude > 0f);

        Assert.True(Program.Run("collide Car(Clone) Pit"));
        Frames(3);
        Assert.Equal(1, _dead.CatapultKills);
        // The pit death counts as a catapult kill for the dead player, not as a normal kill.
        Assert.Equal(0, _dead.Kills);
    }

    [Fact]
    public void ABarrelThatHitsTheGroundFastExplodesAfterItsDelay()
    {
        ExplosiveBarrel barrel = Fire(20);
        Assert.True(Program.Run("collide Barrel(Clone) Ground"));
        Frames(60);
        Assert.True(barrel.gameObject.activeSelf);
        Frames(40);
        // The barrel must still be there 60 frames after landing and gone by 100.
        Assert.False(barrel.gameObject.activeSelf);
    }

    [Fact]
    public void ABarrelThatBreaksACrateUpgradesItsPlayersBarrels()
    {
        ExplosiveBarrel barrel = Fire(20);
        Assert.True(Program.Run("collide Barrel(Clone) Crate(Clone)"));
        Frames(4);
        Assert.Equal(1, _dead.BarrelType);
        Assert.True(_launcher.StrongBarrelParticles.isPlaying);

        Frames(160);
        ExplosiveBarrel strong = Fire(20);
        Assert.Equal("StrongBarrel(Clone)", strong.name);
        Assert.True(strong.explosionRadius > barrel.explosionRadius);
    }

    [Fact]
    public void AtTheRoundsEndTheDeadLeaveTheirLauncherPastAnUnassignedLauncherSlot()
    {
        Arena arena = Instance<MatchSingletonComponent>().CurrentArena;
        // An empty slot is put ahead of the real launchers, so the removal must pass over a null
        // entry without throwing.
        arena.Launchers = new Launcher[] { null }.Concat(arena.Launchers).ToArray();
        _dead.QueuedForRespawn = true;
        string log = FramesLogged(2);
        // P2 names the player seated in the constructor.
        Assert.Contains("P2 was removed from launcher Launcher1.", log);
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void APlayerLeavingMidChargeLeavesNoChargeToTheNextPlayerSeated()
    {
        Assert.True(Program.Run("press 1 CATAPULT_FIRE"));
        Frames(20);
        // This empties the seat mid-charge, so the release that follows reaches no seated player.
        _launcher.PlayerProxy.Player = null;
        Assert.True(Program.Run("release 1 CATAPULT_FIRE"));
        Frames(2);

        Assert.True(Program.Run("collide Car(Clone) Pit"));
        Frames(5);
        Assert.Same(_driver, _launcher.PlayerProxy.Player);
        // After the driver dies and takes the seat, no barrel may have been fired from the
        // left-over charge.
        Assert.Null(Object.FindObjectOfType<ExplosiveBarrel>());
    }
}
