/*
 * Runs a seeded CPU player frame by frame and checks what its AI input presses and what its car,
 * driver or mech then does. The constructor starts the match and keeps the second player and its
 * AiInputBehavior, whose fake A, B and X button states the tests read or set. Waits are loops
 * capped by a frame count, so a CPU that never acts fails its assert instead of hanging.
 */
using Norrinex;
using UnityEngine;
using Xunit;

public class AiTests : GameTest
{
    private readonly Player _cpu;
    private readonly AiInputBehavior _input;

    // The CPUs choose at random: the seed makes each test's run repeat
    public AiTests()
    {
        Random.InitState(7);
        StartMatch(1);
        // Players[1] is the CPU here; Players[0] is the enemy that the mech test moves.
        _cpu = Instance<PlayerStateSingletonComponent>().Players[1];
        _input = (AiInputBehavior)_cpu.InputState.InputBehavior;
    }

    [Fact]
    public void ACpuCarDrivesThenReversesWhenStuckAndBailsOut()
    {
        GameObject car = _cpu.CurrentGameobject;
        Frames(100);
        Assert.Equal(AiInputBehavior.FakeKeyState.None, _input.AButton);

        Go();
        bool drove = false;
        for (int i = 0; i < 300 && !drove; i++)
        {
            Frames(1);
            // This counts as driving only once the held A button and a positive rear-wheel motor
            // torque are seen in the same frame.
            drove = _input.AButton == AiInputBehavior.FakeKeyState.Held && car.GetComponent<SimpleDrive>().BackLeftWheel.motorTorque > 0f;
        }
        Assert.True(drove);

        // Nothing moves a car by its wheels here, so the CPU finds itself stuck: it backs up, then gives up on the car
        bool reversed = false;
        for (int i = 0; i < 1200 && _cpu.CurrentGameobject == car; i++)
        {
            Frames(1);
            // The |= keeps a single frame of held X as proof of reversing, even if the CPU lets go
            // before bailing out.
            reversed |= _input.XButton == AiInputBehavior.FakeKeyState.Held;
        }
        Assert.True(reversed);
        // If the 1200 frames run out with the CPU still in the car, this checks the car's tag and
        // fails.
        Assert.True(_cpu.CurrentGameobject.CompareTag("Person"));
    }

    [Fact]
    public void ACpuCarDriftsWhenItTurnsHardAtSpeed()
    {
        Go();
        Rigidbody body = _cpu.CurrentGameobject.GetComponent<Rigidbody>();
        bool drifted = false;
        for (int i = 0; i < 120 && !drifted; i++)
        {
            // These are set again before every frame, so the car keeps sliding sideways at 15
            // units per second while yawing at 2 radians per second, whatever the last frame did
            // to the body.
            body.velocity = body.transform.right * 15f;
            body.angularVelocity = Vector3.up * 2f;
            Frames(1);
            drifted = body.GetComponent<CarStats>().IsDrifting;
        }
        Assert.True(drifted);
    }

    [Fact]
    public void ACpuOnFootRunsToTheNearestEmptyCarAndGetsIn()
    {
        Go();
        GameObject car = _cpu.CurrentGameobject;
        _input.BButton = AiInputBehavior.FakeKeyState.Pressed;
        Frames(70);
        GameObject driver = _cpu.CurrentGameobject;
        Assert.True(driver.CompareTag("Person"));
        // the car settles, as gravity and the ground would make it here
        Rigidbody body = car.GetComponent<Rigidbody>();
        body.velocity = body.angularVelocity = Vector3.zero;
        // Only the yaw is kept, so the car stands upright at height 1.
        car.transform.SetPositionAndRotation(new Vector3(car.transform.position.x, 1f, car.transform.position.z), Quaternion.Euler(0f, car.transform.eulerAngles.y, 0f));
        driver.transform.position = car.transform.position + car.transform.right * 6f;

        float start = Vector3.Distance(driver.transform.position, car.transform.position);
        Frames(20);
        Assert.True(Vector3.Distance(driver.transform.position, car.transform.position) < start);

        // it walks round to the back of the car, then gets in
        for (int i = 0; i < 1200 && _cpu.CurrentGameobject == driver; i++)
        {
            Frames(1);
        }
        Assert.Same(car, _cpu.CurrentGameobject);
    }

    [Fact]
    public void ACpuMechAttacksTheEnemyNearIt()
    {
        Go();
        GameObject car = _cpu.CurrentGameobject;
        // The first super powerup is queued on the car, and within 70 frames the CPU must be in a
        // mech.
        car.GetComponent<PowerupUser>().QueuedPowerup = Instance<GameStateSingletonComponent>().GameVersion.PowerupList.SuperPowerups[0];
        Frames(70);
        GameObject mech = _cpu.CurrentGameobject;
        Assert.True(mech.CompareTag("Mech"));

        Player enemy = Instance<PlayerStateSingletonComponent>().Players[0];
        enemy.CurrentGameobject.transform.position = mech.transform.position + mech.transform.forward * 4f;
        bool punched = false;
        for (int i = 0; i < 300 && !punched; i++)
        {
            Frames(1);
            punched = _input.XButton != AiInputBehavior.FakeKeyState.None;
        }
        Assert.True(punched);
    }
}
