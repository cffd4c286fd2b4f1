/*
 * Exercises powerup crates and each powerup inside a running match. Crates are broken with
 * scripted collisions, punches, explosions or lasers, and each powerup is queued straight onto
 * player 0's car, then fired with the POWERUP button. The constructor caches player 0, its car and
 * player 1's object before any test moves them. Program.Run sends scripted presses and collisions;
 * a collide line naming Car(Clone)#2 acts on the other car, as the assertions on _otherCar show.
 * Count and FirstCrate search with FindObjectsOfType, which skips inactive objects, so broken
 * crates and spent mines drop out of them.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PowerupTests : GameTest
{
    private readonly Player _player;
    private readonly GameObject _car;
    private readonly GameObject _otherCar;

    public PowerupTests()
    {
        StartMatch(1);
        Go();
        _player = Instance<PlayerStateSingletonComponent>().Players[0];
        // Cached at setup, so tests that dismount still hold the car rather than the driver.
        _car = _player.CurrentGameobject;
        _otherCar = Instance<PlayerStateSingletonComponent>().Players[1].CurrentGameobject;
    }

    /// <summary>
    /// Fetched on each read, so it always reflects the car's current PowerupUser.
    /// </summary>
    private PowerupUser User
    {
        get { return _car.GetComponent<PowerupUser>(); }
    }

    private static List<PowerupCrate> Crates
    {
        get { return Instance<MatchSingletonComponent>().PowerupCrates; }
    }

    // Queues a powerup of the pool on the car, as a crate does, and lets the car take it
    private T Give<T>() where T : Powerup
    {
        // Queues the first prefab in the version's pool that has a T component; if none has one,
        // null is queued and the IsType check fails. The two frames let the car take the queued
        // powerup.
        User.QueuedPowerup = Instance<GameStateSingletonComponent>().GameVersion.PowerupList.Powerups.Find(p => p.GetComponent<T>() != null);
        Frames(2);
        return Assert.IsType<T>(User.activePowerup);
    }

    // The first crate of the kind in the scene, the one the host's collide line names
    private static PowerupCrate FirstCrate(string tag)
    {
        // Returns null when no crate in the scene has the tag.
        return System.Array.Find(Object.FindObjectsOfType<PowerupCrate>(), c => c.CompareTag(tag));
    }

    private static int Count(string name)
    {
        // Matches the exact name, so "Landmine(Clone)" counts only instantiated copies.
        return System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == name).Length;
    }

    [Fact]
    public void EachPowerupSpawnPointHoldsACrateAndACarThatBreaksOneGetsItsPowerup()
    {
        // One crate is expected per powerup spawn point of the current arena.
        Assert.Equal(Instance<MatchSingletonComponent>().CurrentArena.PowerupSpawnPoints.Length, Crates.Count);
        PowerupCrate crate = FirstCrate("Crate");
        GameObject powerup = crate.Powerup;

        // A collision strength of 5 leaves the crate whole, while 15 breaks it.
        Assert.True(Program.Run("collide Car(Clone) Crate(Clone) 5"));
        Frames(2);
        Assert.True(crate.gameObject.activeSelf);
        Assert.Null(User.activePowerup);

        Assert.True(Program.Run("collide Car(Clone) Crate(Clone) 15"));
        Frames(2);
        Assert.False(crate.gameObject.activeSelf);
        // A broken crate is deactivated and also removed from the match's list; a clone of its
        // prefab becomes player 0's active powerup.
        Assert.DoesNotContain(crate, Crates);
        Assert.Equal(powerup.name + "(Clone)", User.activePowerupObject.name);
        Assert.Same(_player, User.activePowerup.OwningPlayer);
    }

    [Fact]
    public void APunchedOpenCrateThrowsItsPowerupToTheNextCarThatTouchesIt()
    {
        PowerupCrate crate = FirstCrate("Crate");
        Frames(60);
        Press("DISMOUNT");
        Transform driver = _player.CurrentGameobject.transform;
        // The crate is moved 1.5 units in front of the dismounted driver before each punch so the
        // punch lands.
        crate.transform.position = driver.position + driver.forward * 1.5f;
        Press("PUNCH");
        Frames(10);
        // The first punch leaves the crate whole; after 30 more frames a second punch opens it.
        Assert.True(crate.gameObject.activeSelf);
        Frames(30);
        crate.transform.position = driver.position + driver.forward * 1.5f;
        Press("PUNCH");
        Frames(10);
        Assert.False(crate.gameObject.activeSelf);
        Rigidbody prop = Object.FindObjectOfType<PowerupProp>().GetComponent<Rigidbody>();
        // A positive dot product means the thrown prop travels the way the driver faces.
        Assert.True(Vector3.Dot(prop.velocity, driver.forward) > 0f);

        // Touching the other car hands it the crate's powerup and removes the prop.
        Assert.True(Program.Run("collide PowerupProp(Clone) Car(Clone)#2"));
        Frames(2);
        Assert.Equal(crate.Powerup.name + "(Clone)", _otherCar.GetComponent<PowerupUser>().activePowerupObject.name);
        Assert.Null(Object.FindObjectOfType<PowerupProp>());
    }

    [Fact]
    public void TheSuperCrateOpensOnlyToAStrongImpact()
    {
        PowerupCrate super = FirstCrate("SuperCrate");
        // An impact of 10 leaves the super crate closed; 20 opens it and gives a RobotPowerup.
        Assert.True(Program.Run("collide Car(Clone) SuperCrate(Clone) 10"));
        Frames(2);
        Assert.True(super.gameObject.activeSelf);
        Assert.True(Program.Run("collide Car(Clone) SuperCrate(Clone) 20"));
        Frames(2);
        Assert.False(super.gameObject.activeSelf);
        Assert.IsType<RobotPowerup>(User.activePowerup);
    }

    [Fact]
    public void ExplosionsAndLasersBreakCratesForNobody()
    {
        List<PowerupCrate> crates = Crates.FindAll(c => c.CompareTag("Crate"));
        PowerupCrate first = crates[0];
        // Even with _player passed as the cause, neither car receives the powerup.
        first.GetComponent<PowerupCrateInteraction>().Exploded(first.GetComponent<Rigidbody>(), 100f, first.transform.position + Vector3.right, 10f, 1f, _player);
        PowerupCrate second = crates[1];
        // Lasered is called once per frame until the crate goes inactive, with the 150 cap ending
        // the loop if it never does.
        for (int i = 0; i < 150 && second.gameObject.activeSelf; i++)
        {
            second.GetComponent<PowerupCrateInteraction>().Lasered();
            Frames(1);
        }
        Frames(2);
        Assert.False(first.gameObject.activeSelf);
        Assert.False(second.gameObject.activeSelf);
        Assert.Null(User.activePowerup);
        Assert.Null(_otherCar.GetComponent<PowerupUser>().activePowerup);
    }

    [Fact]
    public void JumpJetsJumpFourTimesThenTheSpentPowerupGoesAndThePowerupButtonHonks()
    {
        Give<JumpJetPowerup>();
        // Each of the four jumps is a press, 4 frames, an upward velocity check, a release and 20
        // frames, and the horn stays silent while charges remain.
        for (int jump = 0; jump < 4; jump++)
        {
            Assert.False(_car.GetComponent<CarAudio>().isHonking);
            Assert.True(Program.Run("press 0 POWERUP"));
            Frames(4);
            Assert.True(_car.GetComponent<Rigidbody>().velocity.y > 0f);
            Assert.True(Program.Run("release 0 POWERUP"));
            Frames(20);
        }
        // After the fourth jump and 100 frames the spent powerup is cleared, and POWERUP then
        // honks instead.
        Frames(100);
        Assert.Null(User.activePowerup);
        Assert.True(Program.Run("press 0 POWERUP"));
        Frames(3);
        Assert.True(_car.GetComponent<CarAudio>().isHonking);
    }

    [Fact]
    public void JetsPushTheCarForwardAndBurnADriverBehindIt()
    {
        Player other = Instance<PlayerStateSingletonComponent>().Players[1];
        ((Norrinex.AiInputBehavior)other.InputState.InputBehavior).BButton = Norrinex.AiInputBehavior.FakeKeyState.Pressed;
        // After the AI input holds B for 70 frames, player 1's CurrentGameobject is read as a
        // driver with DriverStats.
        Frames(70);
        Transform driver = other.CurrentGameobject.transform;
        Give<JetPowerup>();
        // A driver 6 units in front stays unburned; moved 6 units behind, it is burned within 5
        // frames.
        driver.position = _car.transform.position + _car.transform.forward * 6f;
        Assert.True(Program.Run("press 0 POWERUP"));
        Frames(10);
        Assert.True(Vector3.Dot(_car.GetComponent<Rigidbody>().velocity, _car.transform.forward) > 0f);
        Assert.Equal(0f, driver.GetComponent<DriverStats>().BurnedAmount);
        driver.position = _car.transform.position - _car.transform.forward * 6f;
        Frames(5);
        Assert.True(driver.GetComponent<DriverStats>().BurnedAmount > 0f);

        Assert.True(Program.Run("release 0 POWERUP"));
        Frames(2);
        // Velocity is zeroed so the pulse jet's forward push is measured from rest.
        _car.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Give<PulseJetPowerup>();
        Press("POWERUP");
        Frames(3);
        Assert.True(Vector3.Dot(_car.GetComponent<Rigidbody>().velocity, _car.transform.forward) > 0f);
    }

    [Fact]
    public void TheKineticDamperStopsTheCarWhileHeld()
    {
        AudioSource audio = Give<KineticDamperPowerup>().DampingAudio;
        // A half-second clip lets the test see the sound start and then stop while the button is
        // still held.
        audio.clip = new AudioClip { length = 0.5f };
        Rigidbody body = _car.GetComponent<Rigidbody>();
        body.velocity = Vector3.forward * 10f;
        Assert.True(Program.Run("press 0 POWERUP"));
        Frames(3);
        // The car's speed must fall below 0.1 within 3 frames of pressing.
        Assert.True(body.velocity.magnitude < 0.1f);
        Assert.True(_car.GetComponent<CarStats>().IsKineticallyDamped);

        // The damping sound plays through once while held
        Assert.True(audio.isPlaying);
        Frames(30);
        Assert.False(audio.isPlaying);
        Assert.True(_car.GetComponent<CarStats>().IsKineticallyDamped);
    }

    [Fact]
    public void TheMachineGunShootsWhatIsInFrontOfTheCar()
    {
        Give<MachineGunPowerup>();
        // Places the other car 10 units straight ahead, in the line of fire.
        _otherCar.transform.position = _car.transform.position + _car.transform.forward * 10f;
        Assert.True(Program.Run("press 0 POWERUP"));
        Frames(30);
        // A hit marks player 0 as the last player to touch player 1.
        Assert.Same(_player, Instance<PlayerStateSingletonComponent>().Players[1].LastPlayerThatTouchedMe);
        Assert.True(_otherCar.GetComponent<Rigidbody>().velocity.magnitude > 0f);
    }

    [Fact]
    public void LandminesDropArmAndExplodeOnContactChainingOtherMines()
    {
        Give<LandmineLayerPowerup>();
        Press("POWERUP");
        Frames(10);
        // Two presses 10 frames apart lay two mines.
        Press("POWERUP");
        Assert.Equal(2, Count("Landmine(Clone)"));
        Landmine[] mines = Object.FindObjectsOfType<Landmine>();
        // The second mine is moved one unit from the first so its blast reaches it; the 80 frames
        // let both arm.
        mines[1].transform.position = mines[0].transform.position + Vector3.right;
        Frames(80);

        _otherCar.transform.position = mines[0].transform.position + Vector3.forward * 2f;
        Assert.True(Program.Run("collide Landmine(Clone) Car(Clone)#2"));
        Frames(180);
        Assert.Equal(0, Count("Landmine(Clone)"));
        // No mines remain and two explosions exist, so the contacted mine set off the other.
        Assert.Equal(2, Count("Explosion(Clone)"));
        Assert.True(_otherCar.GetComponent<Rigidbody>().velocity.magnitude > 0f);
    }

    [Fact]
    public void MissilesFlyAndExplodeOnImpact()
    {
        Give<MissileLauncherPowerup>();
        Press("POWERUP");
        Frames(5);
        GameObject missile = Object.FindObjectOfType<Missile>().gameObject;
        Assert.True(missile.GetComponent<Rigidbody>().velocity.magnitude > 0f);

        Frames(20);
        // The other car is moved 2 units ahead of the flying missile before the scripted
        // collision.
        _otherCar.transform.position = missile.transform.position + missile.transform.forward * 2f;
        Assert.True(Program.Run("collide Missile(Clone) Car(Clone)#2"));
        Frames(2);
        Assert.False(missile.activeSelf);
        Assert.Equal(1, Count("Explosion(Clone)"));
        Assert.True(_otherCar.GetComponent<Rigidbody>().velocity.magnitude > 0f);
    }

    [Fact]
    public void AnInvincibleCarExplodesWhatItTouches()
    {
        Give<InvincibilityPowerup>();
        Frames(2);
        Assert.True(User.PowerupOverridesCollisions);
        // While PowerupOverridesCollisions holds, a car collision at strength 5 spawns one
        // LightningLine and credits player 0.
        Assert.True(Program.Run("collide Car(Clone) Car(Clone)#2 5"));
        Frames(2);
        Assert.Equal(1, Count("LightningLine(Clone)"));
        Assert.Same(_player, Instance<PlayerStateSingletonComponent>().Players[1].LastPlayerThatTouchedMe);
    }

    [Fact]
    public void PhaseOutHidesTheCarWhileHeldAndShootsAwayADriverInsideWhenItComesBack()
    {
        AudioSource audio = Give<PhaseOutPowerup>().PhaseOutAudio;
        audio.clip = new AudioClip { length = 0.5f };
        Player other = Instance<PlayerStateSingletonComponent>().Players[1];
        ((Norrinex.AiInputBehavior)other.InputState.InputBehavior).BButton = Norrinex.AiInputBehavior.FakeKeyState.Pressed;
        Frames(70);
        Assert.True(Program.Run("press 0 POWERUP"));
        Frames(3);
        Assert.True(_car.GetComponent<CarStats>().IsPhasedOut);
        // The car is expected on layer 14 while phased out and back on layer 11 afterwards.
        Assert.Equal(14, _car.layer);
        Assert.False(_car.GetComponent<CarMaterialHandler>().CarShouldBeVisible);
        Assert.True(audio.isPlaying);
        Frames(30);
        Assert.False(audio.isPlaying);
        Assert.True(_car.GetComponent<CarStats>().IsPhasedOut);

        // The other player's driver is placed at the car's position, so bringing the car back
        // kills it.
        other.CurrentGameobject.transform.position = _car.transform.position;
        Assert.True(Program.Run("release 0 POWERUP"));
        Frames(3);
        Assert.Equal(11, _car.layer);
        Assert.True(_car.GetComponent<CarMaterialHandler>().CarShouldBeVisible);
        Assert.True(other.IsDead);
    }
}
