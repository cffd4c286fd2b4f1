/*
 * Drives player 0's car through pad axis and button commands and through direct calls on its
 * VehicleInteraction. The tests check wheel torques and steering, drift, rumble levels, getting
 * out, hits, explosions, burning and dents. The constructor starts the match and keeps the car
 * that player 0 starts in, so Drive and Stats look up that car's components even after the player
 * has left it. Most tests call Go() first, since the car answers the pad only once the round is
 * played.
 */
using Rewired;
using UnityEngine;
using Xunit;

public class CarTests : GameTest
{
    private readonly Player _player;
    private readonly GameObject _car;

    public CarTests()
    {
        StartMatch(1);
        _player = Instance<PlayerStateSingletonComponent>().Players[0];
        _car = _player.CurrentGameobject;
    }

    private SimpleDrive Drive
    {
        get { return _car.GetComponent<SimpleDrive>(); }
    }

    private CarStats Stats
    {
        get { return _car.GetComponent<CarStats>(); }
    }

    private static void Hold(string action, float value = 1f)
    {
        // The invariant culture writes 0.5 as "0.5" whatever the machine's locale, which is the
        // form the axis command is given in.
        Assert.True(Program.Run($"axis 0 {action} {value.ToString(System.Globalization.CultureInfo.InvariantCulture)}"));
        Frames(3);
    }

    [Fact]
    public void ThePadDrivesTheCarOnlyWhileTheRoundIsPlayed()
    {
        Hold("GAS");
        // Before Go() the gas is ignored: the rear wheels hold a brake torque of 300 and get no
        // motor torque.
        Assert.Equal(300f, Drive.BackLeftWheel.brakeTorque);
        Assert.Equal(0f, Drive.BackLeftWheel.motorTorque);

        Go();
        Assert.Equal(600f, Drive.BackLeftWheel.motorTorque);
        // Only the rear wheels are driven, with 600 at the back and 0 at the front.
        Assert.Equal(0f, Drive.FrontLeftWheel.motorTorque);
        Assert.Equal(0f, Drive.BackLeftWheel.brakeTorque);
        Assert.True(Stats.IsDrivingForward);

        Hold("MOVE_HORIZONTAL", 0.5f);
        // Half the stick gives 15 degrees on the front wheels, so full lock is 30, as the
        // screen-space test expects.
        Assert.Equal(15f, Drive.FrontRightWheel.steerAngle);
        Assert.Equal(0f, Drive.BackRightWheel.steerAngle);

        Hold("GAS", 0f);
        Hold("REVERSE");
        Assert.Equal(-600f, Drive.BackLeftWheel.motorTorque);
        Hold("BRAKES");
        Assert.Equal(3000f, Drive.BackLeftWheel.brakeTorque);
        Assert.True(Stats.IsBraking);
    }

    [Fact]
    public void HandbrakeDriftsOnlyAboveTheMinimumSidewaysSpeed()
    {
        Go();
        Hold("HANDBRAKE");
        Assert.False(Stats.IsDrifting);

        Rigidbody body = _car.GetComponent<Rigidbody>();
        Vector3 start = body.position;
        float driven = _player.DistanceDriven;
        body.velocity = _car.transform.right * 2f;
        Frames(3);
        // Moving sideways at 2 units per second gives no drift and 8 does, so the minimum lies
        // between them.
        Assert.False(Stats.IsDrifting);
        body.velocity = _car.transform.right * 8f;
        Frames(3);
        Assert.True(Stats.IsDrifting);
        // The distance credited to the player must match the straight line that the body moved, to
        // 1 decimal.
        Assert.Equal(Vector3.Distance(start, body.position), _player.DistanceDriven - driven, 1);
        Assert.Equal(0.3f, ReInput.players.GetPlayer(0).MotorLevels[0]);
    }

    [Fact]
    public void ScreenSpaceSteeringTurnsTowardTheStickOnScreen()
    {
        Go();
        _player.UseScreenSpaceSteering = true;
        Vector3 facing = _car.transform.forward;
        Hold("MOVE_HORIZONTAL", facing.x);
        Hold("MOVE_VERTICAL", facing.z);
        // The stick values are the x and z of the car's own forward vector, so pointing where the
        // car faces gives no steering, while pointing to its right gives 30 degrees.
        Assert.Equal(0f, Drive.FrontRightWheel.steerAngle, 3);

        Vector3 right = _car.transform.right;
        Hold("MOVE_HORIZONTAL", right.x);
        Hold("MOVE_VERTICAL", right.z);
        Assert.Equal(30f, Drive.FrontRightWheel.steerAngle, 3);
    }

    [Fact]
    public void BrakingAsksForALowRumble()
    {
        Go();
        Hold("BRAKES");
        Assert.Equal(0.1f, ReInput.players.GetPlayer(0).MotorLevels[1]);
        Hold("BRAKES", 0f);
        Frames(20);
        Assert.Equal(0f, ReInput.players.GetPlayer(0).MotorLevels[1]);
    }

    [Fact]
    public void ExitCarAfterTheMountDelaySpawnsTheDriverBesideTheCar()
    {
        Go();
        Press("DISMOUNT");
        GameObject driver = _player.CurrentGameobject;
        Assert.True(driver.CompareTag("Person"));
        Assert.Same(_player, driver.GetComponent<PlayerProxy>().Player);
        Assert.Null(_car.GetComponent<PlayerProxy>().Player);
        Assert.Contains(_car.transform, Instance<CarStateSingletonComponent>().UnoccupiedCars);
        Assert.Equal(1.65f, Vector3.Distance(driver.transform.position, _car.transform.position), 2);
    }

    [Fact]
    public void ACarLyingUpsideDownPutsItsDriverOut()
    {
        Go();
        // This turns the car 180 degrees about world z on top of its current rotation, laying it
        // on its roof.
        _car.transform.rotation = Quaternion.Euler(0f, 0f, 180f) * _car.transform.rotation;
        Frames(60);
        Assert.Same(_car, _player.CurrentGameobject);
        Frames(10);
        // The driver stays in for 60 frames and is out by 70, so the delay ends between the two.
        Assert.True(_player.CurrentGameobject.CompareTag("Person"));
    }

    [Fact]
    public void ACarRunIntoAnotherHitsItByTheSpeedPushesItAndRumbles()
    {
        var impacts = new System.Collections.Generic.List<VehicleImpactedEvent>();
        var shakes = new System.Collections.Generic.List<CameraShakeEvent>();
        Singleton<EventManager>.Instance.Subscribe<VehicleImpactedEvent>(impacts.Add);
        Singleton<EventManager>.Instance.Subscribe<CameraShakeEvent>(shakes.Add);
        Go();
        Player other = Instance<PlayerStateSingletonComponent>().Players[1];
        Rigidbody otherBody = other.CurrentGameobject.GetComponent<Rigidbody>();
        Vector3 away = (other.CurrentGameobject.transform.position - _car.transform.position).normalized;

        Assert.True(Program.Run("collide Car(Clone) Car(Clone)#2 20"));
        Frames(1);
        Assert.Equal(1, _player.Hits);
        Assert.Same(_player, other.LastPlayerThatTouchedMe);
        Assert.Contains(impacts, impact => Mathf.Abs(impact.HitMagnitude - 20f) < 0.01f);
        Assert.Single(shakes);
        Assert.Single(System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "MajorHit(Clone)"));
        // A hit of magnitude 20 must push the other car faster than 20 along the line away from
        // this one.
        Assert.True(Vector3.Dot(otherBody.velocity, away) > 20f);
        Assert.True(Stats.Collided);
        Frames(2);
        // Collided holds for the hit's frame and is cleared within two more.
        Assert.False(Stats.Collided);
        Assert.Equal(1f, ReInput.players.GetPlayer(0).MotorLevels[0]);

        otherBody.velocity = Vector3.zero;
        Assert.True(Program.Run("collide Car(Clone) Car(Clone)#2 5"));
        Frames(1);
        Assert.Equal(2, _player.Hits);
        // The shake list still holds one event: a hit of magnitude 5 shakes nothing and shows a
        // minor effect instead of a major one.
        Assert.Single(shakes);
        Assert.Single(System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "MinorHit(Clone)"));
    }

    [Fact]
    public void AHitInLineWithTheCentreOfMassOfACarLyingOnItsSideDoesNotSpinIt()
    {
        Go();
        GameObject other = Instance<PlayerStateSingletonComponent>().Players[1].CurrentGameobject;
        other.transform.rotation = Quaternion.AngleAxis(90f, Vector3.forward);
        Rigidbody body = other.GetComponent<Rigidbody>();
        Rigidbody hitter = _car.GetComponent<Rigidbody>();
        hitter.velocity = Vector3.right * 20f;
        // The contact lies 1 unit to the left of the centre of mass with its normal along -x, and
        // the hitter moves along +x, so the push runs through the centre of mass and gives no
        // torque.
        var hit = new Collision
        {
            collider = other.GetComponentInChildren<Collider>(),
            relativeVelocity = hitter.velocity,
            contacts = new[] { new ContactPoint { point = body.worldCenterOfMass - Vector3.right, normal = -Vector3.right } }
        };

        other.GetComponent<VehicleInteraction>().Impacted(1.5f, 1f, hitter, hit, _player);
        Frames(1);
        Assert.True(body.velocity.x > 20f);
        Assert.Equal(0f, body.angularVelocity.magnitude, 3);
    }

    [Fact]
    public void AnExplosionDentsTheCarAndHeatPastItsLimitExplodesIt()
    {
        Go();
        Player attacker = Instance<PlayerStateSingletonComponent>().Players[1];
        var interaction = _car.GetComponent<VehicleInteraction>();
        Vector3[] before = _car.GetComponent<Dentable>().DentableMesh.mesh.vertices;

        interaction.Exploded(_car.GetComponent<Rigidbody>(), 500f, _car.transform.position + _car.transform.forward * 2f, 10f, 1f, attacker);
        Frames(1);
        Assert.NotEqual(before, _car.GetComponent<Dentable>().DentableMesh.mesh.vertices);
        Assert.True(_car.GetComponent<Rigidbody>().velocity.magnitude > 0f);
        Assert.Same(attacker, _player.LastPlayerThatTouchedMe);

        // Burning of 200 leaves the car; a further 400 must destroy it within 3 frames and credit
        // the kill to the attacker that the explosion recorded.
        interaction.Burned(200f);
        Frames(1);
        Assert.True(_car.activeSelf);
        interaction.Burned(400f);
        Frames(3);
        Assert.False(_car.activeSelf);
        Assert.True(_player.IsDead);
        Assert.Equal(1, attacker.Kills);
    }

    [Fact]
    public void MechPunchesDentTheBodyNoDeeperThanTheDentLimit()
    {
        Go();
        Player mech = Instance<PlayerStateSingletonComponent>().Players[1];
        Dentable dentable = _car.GetComponent<Dentable>();
        Vector3[] before = (Vector3[])dentable.DentableMesh.mesh.vertices.Clone();
        for (int i = 0; i < 2; i++)
        {
            Transform car = _car.transform;
            _car.GetComponent<VehicleInteraction>().MechPunched(_car.GetComponent<Rigidbody>(), -car.right, car.position + car.right * 2f, 10f, 0f, mech);
            Frames(10);
        }

        Vector3[] after = dentable.DentableMesh.mesh.vertices;
        float deepest = 0f;
        for (int i = 0; i < after.Length; i++)
        {
            deepest = Mathf.Max(deepest, (after[i] - before[i]).magnitude);
        }
        // Two punches at the same spot, 10 frames apart, must move no vertex farther than
        // MaxDentDistance, and the deepest one exactly that far, to 3 decimals.
        Assert.Equal(dentable.MaxDentDistance, deepest, 3);
    }
}
