/*
 * Drives the on-foot driver through the game's text commands and checks running, jumping,
 * punching, kicking, flailing, mounting, colours and the ways a driver dies. The constructor
 * starts a match with one CPU, waits for play and has player 1 dismount, so every test begins with
 * _driver beside the empty _car. Input goes through Program.Run lines (axis, press, release and
 * collide), and time passes only through Frames. Each assertion is therefore tied to a frame count
 * after an input.
 */
using System.Collections.Generic;
using System.Globalization;
using ECM.Components;
using Norrinex;
using UnityEngine;
using Xunit;

public class DriverTests : GameTest
{
    private readonly Player _player;
    private readonly Player _cpu;
    private readonly GameObject _car;
    private readonly GameObject _driver;

    // A match in which player 1 has left the car after the mount delay
    public DriverTests()
    {
        StartMatch(1);
        // Players[0] is the human on pad 0. Players[1] is the CPU added by StartMatch.
        _player = Instance<PlayerStateSingletonComponent>().Players[0];
        _cpu = Instance<PlayerStateSingletonComponent>().Players[1];
        _car = _player.CurrentGameobject;
        Go();
        Press("DISMOUNT");
        // This is read after the dismount, so the player's current object is now the driver and no
        // longer the car kept in _car.
        _driver = _player.CurrentGameobject;
    }

    private DriverStats Stats
    {
        get { return _driver.GetComponent<DriverStats>(); }
    }

    private static void Axis(string action, float value)
    {
        // The invariant culture keeps the decimal point a dot on any machine locale. Run returns
        // whether it accepted the line, and that result is asserted.
        Assert.True(Program.Run($"axis 0 {action} {value.ToString(CultureInfo.InvariantCulture)}"));
    }

    // Tilts the stick a little toward the car, so the driver turns to it without getting there.
    private void TurnToTheCar()
    {
        // The direction is shortened to 0.05, enough to turn the driver without carrying it to the
        // car. Only x and z are used, one for each run axis.
        Vector3 toward = (_car.transform.position - _driver.transform.position).normalized * 0.05f;
        Axis("RUN_HORIZONTAL", toward.x);
        Axis("RUN_VERTICAL", toward.z);
        Frames(20);
        Axis("RUN_HORIZONTAL", 0f);
        Axis("RUN_VERTICAL", 0f);
    }

    private static int Count(string name)
    {
        // Matches exact names, such as the "(Clone)" copies of spawned prefabs.
        return System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == name).Length;
    }

    [Fact]
    public void TheStickRunsTheDriverAlongTheNearest45DegreesAndJumpJumps()
    {
        Axis("RUN_HORIZONTAL", 1f);
        // A stick at (1, 0.3) points about 17 degrees off straight right, which is nearer to 0
        // than to 45. The driver therefore runs along x at 7 with no z speed. At (1, 0.8), about
        // 39 degrees, it snaps to the diagonal and x equals z.
        Axis("RUN_VERTICAL", 0.3f);
        Frames(10);
        Vector3 velocity = _driver.GetComponent<Rigidbody>().velocity;
        Assert.Equal(7f, velocity.x, 3);
        Assert.Equal(0f, velocity.z, 3);
        Axis("RUN_VERTICAL", 0.8f);
        Frames(10);
        velocity = _driver.GetComponent<Rigidbody>().velocity;
        Assert.Equal(velocity.x, velocity.z, 3);

        float ground = _driver.transform.position.y;
        Press("JUMP");
        Frames(5);
        // Five frames after the jump the driver is more than half a unit up, and 60 frames later
        // it is back at the same height.
        Assert.True(_driver.transform.position.y > ground + 0.5f);
        Frames(60);
        Assert.Equal(ground, _driver.transform.position.y, 3);
    }

    [Fact]
    public void APunchHitsTheDriverInReachAfterTheImpactDelay()
    {
        var punched = new List<PunchedEvent>();
        Singleton<EventManager>.Instance.Subscribe<PunchedEvent>(punched.Add);
        // The CPU leaves its car too, and stands in front of the player's driver
        ((AiInputBehavior)_cpu.InputState.InputBehavior).BButton = AiInputBehavior.FakeKeyState.Pressed;
        Frames(1);
        GameObject victim = _cpu.CurrentGameobject;
        Assert.True(victim.CompareTag("Person"));
        // Puts the victim 1.5 ahead along the driver's facing, in reach of the punch.
        victim.transform.position = _driver.transform.position + _driver.transform.forward * 1.5f;

        // Pressed and never released, unlike Press, so the frame counts below start at the press
        // itself.
        Assert.True(Program.Run("press 0 PUNCH"));
        Frames(6);
        Assert.False(victim.GetComponent<DriverStats>().IsFlailing);
        Frames(6);
        // The hit lands between frames 7 and 12. The victim flails, moves away faster than 4 along
        // the puncher's forward, is marked as last touched by player 1, and one PunchedEvent
        // numbered 1 goes out.
        Assert.True(victim.GetComponent<DriverStats>().IsFlailing);
        Assert.True(Vector3.Dot(victim.GetComponent<Rigidbody>().velocity, _driver.transform.forward) > 4f);
        Assert.Same(_player, _cpu.LastPlayerThatTouchedMe);
        Assert.Equal(new[] { 1 }, punched.ConvertAll(e => e.PlayerNumber));
        Assert.Equal(1, _driver.GetComponent<DriverCharacterController>().PunchParticleSystem.EmittedCount);
    }

    [Fact]
    public void AKickInTheAirHitsTheCarBelowAndAhead()
    {
        TurnToTheCar();
        Rigidbody car = _car.GetComponent<Rigidbody>();
        Vector3 velocity = car.velocity;
        Press("JUMP");
        // A punch pressed while airborne from the jump becomes a kick. The car gains exactly 1 of
        // speed along the driver's forward, one MinorHit effect appears and no punch particles are
        // emitted.
        Press("PUNCH");
        Frames(10);
        Assert.False(_driver.GetComponent<CharacterMovement>().isGrounded);
        Assert.Equal(1f, Vector3.Dot(car.velocity - velocity, _driver.transform.forward), 3);
        Assert.Equal(1, Count("MinorHit(Clone)"));
        Assert.Equal(0, _driver.GetComponent<DriverCharacterController>().PunchParticleSystem.EmittedCount);
    }

    [Fact]
    public void RollingFlailsUntilSlowAfterTheMinimumTimeOrUntilTheMaximum()
    {
        Press("FLAIL");
        Assert.True(Stats.IsFlailing);
        // Press runs two frames itself, so the standing roll is still on 57 frames after the press
        // and over by 67.
        Frames(55);
        Assert.True(Stats.IsFlailing);
        Frames(10);
        Assert.False(Stats.IsFlailing);

        // Sliding fast, the driver gets up only after the maximum time
        Axis("RUN_HORIZONTAL", 1f);
        Frames(5);
        Press("FLAIL");
        Axis("RUN_HORIZONTAL", 0f);
        // Five frames of full stick give speed first, so the driver is still sliding after the
        // roll. It flails 172 frames after the press and is up by 187.
        Frames(170);
        Assert.True(Stats.IsFlailing);
        Frames(15);
        Assert.False(Stats.IsFlailing);
    }

    [Fact]
    public void MashingJumpWhileFlailingGetsTheDriverUpAtAHigherSpeedAndAHeldRollRollsOnce()
    {
        Axis("RUN_HORIZONTAL", 0.4f);
        Frames(5);
        Press("FLAIL");
        Axis("RUN_HORIZONTAL", 0f);
        // Six presses of two frames each mash jump during the flail. At the speed from a 0.4
        // stick, the driver is up within 50 frames of the last press.
        for (int i = 0; i < 6; i++)
        {
            Press("JUMP");
        }
        Frames(50);
        Assert.False(Stats.IsFlailing);

        // FLAIL is held for 70 frames, and the driver is up again by the end, so holding it does
        // not keep rolling. It is released last.
        Assert.True(Program.Run("press 0 FLAIL"));
        Frames(70);
        Assert.False(Stats.IsFlailing);
        Assert.True(Program.Run("release 0 FLAIL"));
    }

    [Fact]
    public void MountBesideAnEmptyCarEntersIt()
    {
        TurnToTheCar();
        // Mounting takes effect during Press. The car becomes the player's object, its proxy
        // points at the player, it leaves UnoccupiedCars and is marked occupied, and the driver is
        // hidden.
        Press("MOUNT");
        Assert.Same(_car, _player.CurrentGameobject);
        Assert.Same(_player, _car.GetComponent<PlayerProxy>().Player);
        Assert.DoesNotContain(_car.transform, Instance<CarStateSingletonComponent>().UnoccupiedCars);
        Assert.True(_car.GetComponent<CarStats>().IsCarOccupied);
        Assert.False(_driver.activeSelf);
        Frames(2);
        // Hiding the driver on mount must not be counted as a death two frames later.
        Assert.False(_player.IsDead);
    }

    [Fact]
    public void MountBesideAnUpsideDownCarFlipsIt()
    {
        // Rolls the car 180 degrees about z. The two frames let it register as upside down.
        _car.transform.rotation = Quaternion.Euler(0f, 0f, 180f) * _car.transform.rotation;
        Rigidbody car = _car.GetComponent<Rigidbody>();
        Frames(2);
        Assert.True(_car.GetComponent<CarStats>().IsCarUpsideDown);
        TurnToTheCar();
        Vector3 velocity = car.velocity;
        Vector3 angularVelocity = car.angularVelocity;
        Press("MOUNT");
        // Mount beside an upside-down car does not enter it; the player stays the driver. The car
        // gains 5 of upward speed and 2.5 of spin.
        Assert.Same(_driver, _player.CurrentGameobject);
        Assert.Equal(5f, car.velocity.y - velocity.y, 3);
        Assert.Equal(2.5f, (car.angularVelocity - angularVelocity).magnitude, 3);
    }

    [Fact]
    public void ACarRunIntoTheDriverFlailsBleedsOrKillsByItsSpeed()
    {
        // The collide line names the second car (#2), the driver and an impact speed. At 5 the
        // driver flails and the CPU becomes its last toucher, at 8 it bleeds but stays active, and
        // at 15 it dies and the CPU gets the kill.
        Assert.True(Program.Run("collide Car(Clone)#2 Driver(Clone) 5"));
        Frames(2);
        Assert.True(Stats.IsFlailing);
        Assert.Equal(0, Count("DriverBlood(Clone)"));
        Assert.Same(_cpu, _player.LastPlayerThatTouchedMe);

        Assert.True(Program.Run("collide Car(Clone)#2 Driver(Clone) 8"));
        Frames(2);
        Assert.Equal(1, Count("DriverBlood(Clone)"));
        Assert.True(_driver.activeSelf);

        Assert.True(Program.Run("collide Car(Clone)#2 Driver(Clone) 15"));
        Frames(2);
        Vector3 carVelocity = _cpu.CurrentGameobject.GetComponent<Rigidbody>().velocity;
        // After the fatal hit the car keeps a flat speed of 10.5 of the 15.
        Assert.Equal(10.5f, new Vector3(carVelocity.x, 0f, carVelocity.z).magnitude, 3);
        Assert.Equal(1, Count("DriverDeathParticles(Clone)"));
        Assert.False(_driver.activeSelf);
        Assert.True(_player.IsDead);
        Assert.Equal(1, _cpu.Kills);
    }

    [Fact]
    public void ACarLandingOnTheDriverKillsItOnce()
    {
        // The car is 3 above the driver, so the collision comes from above. Only one set of death
        // particles may appear.
        _cpu.CurrentGameobject.transform.position = _driver.transform.position + Vector3.up * 3f;
        Assert.True(Program.Run("collide Car(Clone)#2 Driver(Clone) 15"));
        Frames(2);
        Assert.Equal(1, Count("DriverDeathParticles(Clone)"));
        Assert.True(_player.IsDead);
    }

    [Theory]
    [InlineData("Shot")]
    [InlineData("Lasered")]
    [InlineData("MechPunched")]
    public void AShotALaserOrAMechPunchKillsTheDriver(string hit)
    {
        var interaction = _driver.GetComponent<DriverInteraction>();
        Rigidbody body = _driver.GetComponent<Rigidbody>();
        Vector3 point = _driver.transform.position;
        // Shot and MechPunched take the same arguments with the CPU as the source, while Lasered
        // takes none. Each one must kill on its own.
        if (hit == "Shot") interaction.Shot(body, Vector3.forward, point, 100f, 1f, _cpu);
        if (hit == "Lasered") interaction.Lasered();
        if (hit == "MechPunched") interaction.MechPunched(body, Vector3.forward, point, 100f, 1f, _cpu);
        Frames(2);
        Assert.False(_driver.activeSelf);
        Assert.True(_player.IsDead);
        Assert.Equal(1, Count("DriverDeathParticles(Clone)"));
    }

    [Fact]
    public void ALittleBurnCoolsOffButPastHalfItGrowsUntilTheDriverBurnsToDeath()
    {
        var interaction = _driver.GetComponent<DriverInteraction>();
        // A burn of 18 cools back to 0 within 120 frames while fire particles show. A burn of 36
        // keeps growing: the driver is still active at 180 frames and gone by 210, leaving one
        // skeleton.
        interaction.Burned(18f);
        Frames(120);
        Assert.Equal(0f, Stats.BurnedAmount);
        Assert.True(Instance<GenericParticlesSingletonComponent>().DriverFire.EmittedCount > 0);

        interaction.Burned(36f);
        Frames(180);
        Assert.True(_driver.activeSelf);
        Frames(30);
        Assert.False(_driver.activeSelf);
        Assert.Equal(1, Count("DriverSkeleton(Clone)"));
        Assert.True(_player.IsDead);
    }

    [Fact]
    public void TheDriverWearsThePlayersColours()
    {
        DriverMaterialHandler handler = _driver.GetComponent<DriverMaterialHandler>();
        Material material = handler.PlayerRenderers[0].sharedMaterial;
        PlayerVisualsData visuals = _player.VisualData;
        Assert.Equal(visuals.SkinColor, material.GetColor(Shader.PropertyToID("_SkinColor")));
        Assert.Equal(visuals.HairColor, material.GetColor(Shader.PropertyToID("_HairColor")));
        Assert.Equal(visuals.ShirtColor, material.GetColor(Shader.PropertyToID("_ShirtColor")));
        Assert.Equal(visuals.PantsColor, material.GetColor(Shader.PropertyToID("_PantsColor")));
        Assert.Equal(visuals.ShoeColor, material.GetColor(Shader.PropertyToID("_ShoesColor")));
        // Both renderers share one material, and it is a different object from the loaded
        // DriverPaint asset.
        Assert.Same(material, handler.PlayerRenderers[1].sharedMaterial);
        Assert.NotSame(material, AssetFiles.Load("DriverPaint"));
    }
}
