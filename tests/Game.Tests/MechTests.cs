/*
 * Checks the mech that a player's car turns into when it is handed the first super powerup of the
 * game's pool. The constructor starts a match, queues that powerup on the car's PowerupUser, waits
 * three frames, and keeps both the old car and the new CurrentGameobject, so each test begins with
 * player 0 as a mech and player 1 in a car. Ahead and OtherCarAt place the other car relative to
 * where the mech faces, and Stats reads MechStats on each use. Tests move time with Frames and act
 * through pad 0 commands or by calling MechInteraction directly.
 */
using UnityEngine;
using Xunit;

public class MechTests : GameTest
{
    private readonly Player _player;
    private readonly Player _other;
    /// <summary>
    /// Keeps the car that is replaced; after the swap, the player's CurrentGameobject is the mech
    /// instead.
    /// </summary>
    private readonly GameObject _car;
    private readonly GameObject _mech;

    // In a match the player's car is handed the robot from the game's super powerup pool, as a crate would hand it
    public MechTests()
    {
        StartMatch(1);
        Go();
        _player = Instance<PlayerStateSingletonComponent>().Players[0];
        _other = Instance<PlayerStateSingletonComponent>().Players[1];
        _car = _player.CurrentGameobject;
        // The pool entry SuperPowerups[0] is queued, and after three frames the mech is read from
        // CurrentGameobject.
        _car.GetComponent<PowerupUser>().QueuedPowerup = Instance<GameStateSingletonComponent>().GameVersion.PowerupList.SuperPowerups[0];
        Frames(3);
        _mech = _player.CurrentGameobject;
    }

    private MechStats Stats
    {
        get { return _mech.GetComponent<MechStats>(); }
    }

    private Vector3 Ahead(float distance)
    {
        // A point the given distance along the mech's forward axis; for example, Ahead(5f) is five
        // units in front of it.
        return _mech.transform.position + _mech.transform.forward * distance;
    }

    private Rigidbody OtherCarAt(Vector3 position)
    {
        Transform otherCar = _other.CurrentGameobject.transform;
        // Keeps the x and z of the target but puts the car at height 1, whatever height the target
        // has.
        otherCar.position = new Vector3(position.x, 1f, position.z);
        return otherCar.GetComponent<Rigidbody>();
    }

    [Fact]
    public void TheRobotTurnsTheCarIntoThePlayersMechThatRunsOnceTheTransformIsDone()
    {
        Assert.True(_mech.CompareTag("Mech"));
        Assert.Same(_player, _mech.GetComponent<PlayerProxy>().Player);
        Assert.False(_car.activeSelf);
        Assert.False(_player.ShouldDie);
        // The mech stands 0.93 below the car's former position, checked to three decimals.
        Assert.Equal(_car.transform.position.y - 0.93f, _mech.transform.position.y, 3);

        Vector3 start = _mech.transform.position;
        // With the stick held forward for 30 frames, the transform is complete but control is
        // still off and the mech has not moved; by 70 frames it has gone more than 1 unit in +z
        // and emitted tire smoke.
        Assert.True(Program.Run("axis 0 RUN_VERTICAL 1"));
        Frames(30);
        Assert.True(Stats.TransformComplete);
        Assert.False(Stats.ControlEnabled);
        Assert.Equal(start, _mech.transform.position);

        Frames(40);
        Assert.True(Stats.ControlEnabled);
        Assert.True(_mech.transform.position.z > start.z + 1f);
        Assert.True(Instance<GenericParticlesSingletonComponent>().TireSmoke.EmittedCount > 0);

        Assert.True(Program.Run("axis 0 RUN_VERTICAL 0"));
        // A taunt keeps the mech in place while forward is held, and it ends between 30 and 100
        // frames later.
        Press("TAUNT1");
        Assert.True(Program.Run("axis 0 RUN_VERTICAL 1"));
        Vector3 taunting = _mech.transform.position;
        Frames(30);
        Assert.True(Stats.IsTaunting);
        Assert.Equal(taunting, _mech.transform.position);
        Frames(70);
        Assert.False(Stats.IsTaunting);
    }

    [Fact]
    public void APunchKnocksWhatIsWithinReachInFrontAtTheImpactOfTheClip()
    {
        Frames(60);
        Rigidbody otherCar = OtherCarAt(Ahead(5f));
        foreach (WheelCollider wheel in _other.CurrentGameobject.GetComponentsInChildren<WheelCollider>())
        {
            wheel.enabled = false;      // only the car's body is there to punch
        }
        // The punch starts at once, but the other car stays still until the clip's impact within
        // 15 frames; the impact throws the car forward at over 5 and records the mech's player as
        // the last toucher.
        Press("PUNCH");
        Assert.True(Stats.IsPunching);
        Assert.Equal(Vector3.zero, otherCar.velocity);

        Frames(15);
        Assert.True(Vector3.Dot(otherCar.velocity, _mech.transform.forward) > 5f);
        Assert.Same(_player, _other.LastPlayerThatTouchedMe);
        Frames(30);
        Assert.False(Stats.IsPunching);

        ((Norrinex.AiInputBehavior)_other.InputState.InputBehavior).BButton = Norrinex.AiInputBehavior.FakeKeyState.Pressed;
        Frames(70);
        GameObject driver = _other.CurrentGameobject;
        driver.transform.position = Ahead(3f);
        PowerupCrate crate = System.Array.Find(Object.FindObjectsOfType<PowerupCrate>(), c => c.CompareTag("Crate"));
        crate.transform.position = Ahead(3f) + _mech.transform.right;
        Press("PUNCH");
        Frames(20);
        Assert.False(driver.activeSelf);
        Assert.True(_other.ShouldDie || _other.IsDead);
        Assert.False(crate.gameObject.activeSelf);
    }

    [Fact]
    public void AJumpAttackSlamsTheGroundAndThrowsWhatIsAroundTheSlamOutward()
    {
        Frames(60);
        // The other car sits 3 to the right of a point 6 ahead. JUMP leaves the ground within 10
        // frames, and PUNCH in the air becomes the slam, which throws the car rightward and upward
        // at over 5 each, spawns SlamAttack, and returns to None within 40 more frames.
        Vector3 slam = Ahead(6f);
        Rigidbody otherCar = OtherCarAt(slam + _mech.transform.right * 3f);
        Press("JUMP");
        Frames(10);
        Assert.False(_mech.GetComponent<ECM.Components.CharacterMovement>().isGrounded);

        Press("PUNCH");
        Frames(10);
        Assert.Equal(MechStats.AttackType.SlamPause, Stats.CurrentAttackType);
        Assert.True(Vector3.Dot(otherCar.velocity, _mech.transform.right) > 5f);
        Assert.True(otherCar.velocity.y > 5f);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "SlamAttack(Clone)");
        Frames(40);
        Assert.Equal(MechStats.AttackType.None, Stats.CurrentAttackType);
    }

    [Fact]
    public void AHardHitMakesTheMechStumbleAwayWithoutControlUntilTheForceHasDecayed()
    {
        Frames(60);
        // Points from the other car toward the mech, the direction the hit is expected to push it.
        Vector3 away = (_mech.transform.position - _other.CurrentGameobject.transform.position).normalized;
        Assert.True(Program.Run("axis 0 RUN_VERTICAL 1"));
        // Within five frames of the collide, the mech stumbles at over 15 along away. After 90
        // more frames it has recovered and, with forward still held, runs at about 8 in z.
        Assert.True(Program.Run("collide Car(Clone) Mech(Clone) 20"));
        Frames(5);
        Assert.True(Stats.IsStumbling);
        Assert.True(Vector3.Dot(_mech.GetComponent<Rigidbody>().velocity, away) > 15f);

        Frames(90);
        Assert.False(Stats.IsStumbling);
        Assert.Equal(8f, _mech.GetComponent<Rigidbody>().velocity.z, 1);
    }

    [Fact]
    public void At160DamageTheMechExplodesIntoItsRagdollPosedAsItStoodAndThePlayerDies()
    {
        var interaction = _mech.GetComponent<MechInteraction>();
        Rigidbody body = _mech.GetComponent<Rigidbody>();
        // The same explosion, 2 units to the right with _other as its source, is applied twice;
        // the mech survives the first and is disabled by the second.
        interaction.Exploded(body, 15000f, _mech.transform.position + Vector3.right * 2f, 10f, 1f, _other);
        Frames(1);
        Assert.True(_mech.activeSelf);

        interaction.Exploded(body, 15000f, _mech.transform.position + Vector3.right * 2f, 10f, 1f, _other);
        Frames(1);
        Assert.False(_mech.activeSelf);
        // The ragdoll takes the mech's pose, checked by its left foot being at the same position
        // as the mech's. Two frames later the player is dead and _other has the kill.
        GameObject ragdoll = System.Array.Find(Object.FindObjectsOfType<Transform>(), t => t.name == "MechRagdoll(Clone)").gameObject;
        Transform foot = _mech.transform.Find("Rig/Hips/LeftUpLeg/LeftLeg/LeftFoot");
        Assert.Equal(foot.position, ragdoll.transform.Find("Hips/LeftUpLeg/LeftLeg/LeftFoot").position);

        Frames(2);
        Assert.True(_player.IsDead);
        Assert.Equal(1, _other.Kills);
    }

    [Fact]
    public void TheMechShowsInItsPlayersColoursAndGlowsWithDamageButItsRagdollDoesNot()
    {
        Renderer body = _mech.transform.Find("Body").GetComponent<Renderer>();
        Renderer cockpit = _mech.transform.Find("Cockpit").GetComponent<Renderer>();
        // The body renderer is off just after the swap and on, along with the cockpit, by 30
        // frames.
        Assert.False(body.enabled);
        Frames(30);
        Assert.True(body.enabled && cockpit.enabled);

        // Body and cockpit share one material that carries the colours of the player's first car
        // variant.
        Material paint = body.sharedMaterial;
        Assert.Same(paint, cockpit.sharedMaterial);
        CarVisualData colours = _player.VisualData.CarVariants[0];
        Assert.Equal(colours.MainCarColor, paint.GetColor(Shader.PropertyToID("_MainColor")));
        Assert.Equal(colours.SecondaryCarColor, paint.GetColor(Shader.PropertyToID("_SecondaryColor")));
        Assert.Equal(colours.TrimCarColor, paint.GetColor(Shader.PropertyToID("_TrimColor")));

        int glow = Shader.PropertyToID("_BurningGlow");
        Assert.Equal(0f, paint.GetFloat(glow));
        _mech.GetComponent<MechInteraction>().Burned(6000f);
        Frames(1);
        Assert.True(paint.GetFloat(glow) > 0.8f);
        // After a 6000 burn the glow equals Damage / 120 and is over 0.8, so Damage must be above
        // 96; for example, Damage 100 gives about 0.833.
        Assert.Equal(Stats.Damage / 120f, paint.GetFloat(glow), 4);

        // A second burn destroys the mech; its ragdoll keeps the main colour but has glow 0.
        _mech.GetComponent<MechInteraction>().Burned(6000f);
        Frames(1);
        Renderer ragdoll = System.Array.Find(Object.FindObjectsOfType<SkinnedMeshRenderer>(), r => r.name == "MechRagdoll(Clone)");
        Assert.Equal(0f, ragdoll.material.GetFloat(glow));
        Assert.Equal(colours.MainCarColor, ragdoll.material.GetColor(Shader.PropertyToID("_MainColor")));
    }
}
