/*
 * Drives an AI-controlled car by pressing fake buttons on AiBrain.AiInputBehavior. BeginMode
 * builds one VehicleSensorSuite and hands it to both driving states; each Tick then rereads the
 * car's transform and Rigidbody, lets DriveCar re-plan a goal when the staleness timer passes 5
 * seconds, refreshes the sensors from raycasts, and passes control to the current state's Tick
 * before powerup handling runs. The switch and drive helpers change which state is active and
 * which buttons are held, and EndMode releases them.
 */
using Rewired;
using Norrinex;
using UnityEngine;

public class VehicleAi : IAiMode
{
    /// <summary>
    /// Degrees of ray sweep per unit of left-stick steering; a stick value of 0.5 turns the forward
    /// rays 15 degrees.
    /// </summary>
    public float SteeringRaycastMultiplier = 30f;
    public int StuckCyclesBeforeAbandoningCar = 6;

    public AiBrain AiBrain;
    public VehicleSensorSuite Sensors;
    public Rigidbody AiRigidbody;
    public LayerMask EnvironmentLayer;
    public LayerMask DangerLayer;
    public LayerMask EnemyLayer;

    public float RaycastSpeedModifier;

    public string GameobjectTag { get { return "Vehicle"; } }

    /// <summary>
    /// Both states share this instance's Sensors once BeginMode has run.
    /// </summary>
    private VehicleAiStateDefault _defaultDrive = new VehicleAiStateDefault();
    private VehicleAiStateReversing _reverseDrive = new VehicleAiStateReversing();

    private IVehicleAiState _drivingState;

    public void BeginMode()
    {
        // StalenessTimer starts above 5 so the first Tick plans a goal immediately.
        Sensors = new VehicleSensorSuite()
        {
            StalenessTimer = 100f
        };

        _defaultDrive.VehicleAi = this;
        _defaultDrive.Sensors = Sensors;

        _reverseDrive.VehicleAi = this;
        _reverseDrive.Sensors = Sensors;

        _drivingState = _defaultDrive;
        Sensors.NextState = VehicleGoalType.Roaming;
    }

    public void EndMode()
    {
        // Releases the buttons and the left trigger so none stay held once the mode ends.
        AiBrain.AiInputBehavior.XButton = AiInputBehavior.FakeKeyState.None;
        AiBrain.AiInputBehavior.AButton = AiInputBehavior.FakeKeyState.None;
        AiBrain.AiInputBehavior.BButton = AiInputBehavior.FakeKeyState.None;
        AiBrain.AiInputBehavior.LeftTrigger = 0f;
        AiBrain.AiInputBehavior.LeftBumper = AiInputBehavior.FakeKeyState.None;
        AiBrain.AiInputBehavior.RightBumper = AiInputBehavior.FakeKeyState.None;
    }

    public void Tick()
    {
        Sensors.ThisTransform = AiBrain.AiTransform;
        // Fetched every tick, so the sensors follow whatever transform AiBrain currently reports.
        AiRigidbody = Sensors.ThisTransform.GetComponent<Rigidbody>();

        // DriveCar runs before UsePowerups so powerup logic sees this tick's sensor values.
        DriveCar();
        UsePowerups();

        Sensors.StalenessTimer += Time.deltaTime;
    }

    private void UsePowerups()
    {
        if (AiRigidbody == null)
        {
            return;
        }

        var powerupUser = AiRigidbody.GetComponent<PowerupUser>();
        var powerup = powerupUser.activePowerup;
        if (powerup != null)
        {
            // A powerup with its own AI taps the bumper only when its Tick returns a positive
            // value; one without it holds the bumper.
            if (powerup.PowerupAi != null)
            {
                AiBrain.AiInputBehavior.LeftBumper = powerup.PowerupAi.Tick(Sensors) > 0f ? AiInputBehavior.FakeKeyState.Pressed : AiInputBehavior.FakeKeyState.None;
            }
            else
            {
                AiBrain.AiInputBehavior.LeftBumper = AiInputBehavior.FakeKeyState.Held;
            }
        }
        else
        {
            AiBrain.AiInputBehavior.LeftBumper = AiInputBehavior.FakeKeyState.None;
        }
    }

    public void SwitchToReverse()
    {
        _drivingState = _reverseDrive;
        // InitState runs after the swap, so it prepares the state being entered.
        _drivingState.InitState();
    }

    public void SwitchToForward()
    {
        _drivingState = _defaultDrive;
        _drivingState.InitState();
    }

    private void DriveCar()
    {
        // Past 5 seconds a new goal is chosen, and the reset to 0–3 puts the next one 2–5 seconds
        // later. Goals cycle Roaming, GettingPowerup, Attacking and back.
        if (Sensors.StalenessTimer > 5f)
        {
            Sensors.StalenessTimer = Random.Range(0f, 3f);
            switch (Sensors.NextState)
            {
                case VehicleGoalType.Attacking:
                    Sensors.TargetTransform = GameUtility.FindClosestEnemy(Sensors.ThisTransform.position, out float distance);
                    Sensors.NextState = VehicleGoalType.Roaming;
                    break;
                case VehicleGoalType.GettingPowerup:
                    Sensors.TargetTransform = GameUtility.FindClosestCrate(Sensors.ThisTransform.position, out distance);
                    Sensors.NextState = VehicleGoalType.Attacking;
                    break;
                // Any other goal, including Roaming, clears the target and queues a powerup hunt.
                default:
                    Sensors.TargetTransform = null;
                    Sensors.NextState = VehicleGoalType.GettingPowerup;
                    break;
            }

            // Without a target (roaming, or a search that returns null), the car aims at a random
            // point within ±20 units on x and z, 10 units up.
            if (Sensors.TargetTransform == null)
            {
                Sensors.RandomTargetPoint = new Vector3(Random.Range(-20f, 20f), 10f, Random.Range(-20f, 20f));
            }
        }

        var target = Sensors.TargetTransform != null ? Sensors.TargetTransform.position : Sensors.RandomTargetPoint;

        var currentPosition = Sensors.ThisTransform.position;
        Debug.DrawLine(currentPosition, target, new Color(1f, 0.66f, 0f));

        UpdateSensors(target, currentPosition);

        _drivingState.Tick();
    }

    private void UpdateSensors(Vector3 targetPosition, Vector3 currentPosition)
    {
        Sensors.MovementSpeed = AiRigidbody.velocity.magnitude;
        Sensors.RotationalSpeed = AiRigidbody.angularVelocity.magnitude;
        Sensors.NormalizedMovementDirection = AiRigidbody.velocity.normalized;

        Sensors.DirectionTowardsTarget = (targetPosition - currentPosition).normalized;
        // Dot products in −1..1: TargetToTheRight is positive when the target is to the right, and
        // FacingTarget is positive when it is ahead.
        Sensors.TargetToTheRight = Vector3.Dot(Sensors.ThisTransform.right, Sensors.DirectionTowardsTarget);
        Sensors.FacingTarget = Vector3.Dot(Sensors.ThisTransform.forward, Sensors.DirectionTowardsTarget);

        CastRaySensors(Sensors.ThisTransform, currentPosition, Sensors.MovementSpeed, Sensors.NormalizedMovementDirection);

        // A danger hit replaces the steering target with the avoidance point and sets the timer to
        // 999, so the next tick re-plans as Roaming and picks a random point.
        if (Sensors.DangerZoneInDrivingPath)
        {
            targetPosition = Sensors.AvoidingDangerZoneTarget;
            Sensors.NextState = VehicleGoalType.Roaming;
            Sensors.StalenessTimer = 999f;

            Sensors.DirectionTowardsTarget = (targetPosition - currentPosition).normalized;
            Sensors.TargetToTheRight = Vector3.Dot(Sensors.ThisTransform.right, Sensors.DirectionTowardsTarget);
            Sensors.FacingTarget = Vector3.Dot(Sensors.ThisTransform.forward, Sensors.DirectionTowardsTarget);
        }
    }

    /// <summary>
    /// Snaps steering to full lock when the target is behind: (0.3, −0.5) gives 1, (−0.2, −0.1)
    /// gives −1, a zero turn stays 0, and a target ahead keeps the value, so (0.3, 0.2) gives 0.3.
    /// </summary>
    public float MaximizeTurningForNegativeDots(float turningToEnemyDot, float facingEnemyDot)
    {
        if (facingEnemyDot < 0f)
        {
            if (turningToEnemyDot < 0f)
            {
                turningToEnemyDot = -1f;
            }

            if (turningToEnemyDot > 0f)
            {
                turningToEnemyDot = 1f;
            }
        }

        return turningToEnemyDot;
    }

    private void CastRaySensors(Transform car, Vector3 pos, float movementSpeed, Vector3 movementDirection)
    {
        // Front rays turn by the stick angle and rear rays by its negative, so both tilt toward
        // the side being steered to.
        var flutterPosLeft = Quaternion.Euler(0f, AiBrain.AiInputBehavior.LeftStickHorizontalAxis * SteeringRaycastMultiplier, 0f);
        var flutterNegLeft = Quaternion.Euler(0f, -AiBrain.AiInputBehavior.LeftStickHorizontalAxis * SteeringRaycastMultiplier, 0f);

        var carRight = car.right;
        var carForward = car.forward;
        // When reversing, forward means the travel direction, so the front rays look behind the
        // car.
        if (Sensors.DrivingBackwards)
        {
            carForward = -car.forward;
        }
        var carForwardFlutterLeft = flutterPosLeft * carForward;
        var carBackwardFlutterLeft = flutterNegLeft * -carForward;

        var rayLength = movementSpeed * RaycastSpeedModifier;
        // Example: speed 10 and RaycastSpeedModifier 0.5 give a rayLength of 5; moving straight
        // ahead adds 3.5 for a wheel ray of 8.5, while sideways motion adds nothing beyond the
        // base.
        var wheelRayLength = Vector3.Dot(movementDirection, carForward) * rayLength + (Sensors.DrivingBackwards ? 9.5f : 3.5f);
        Sensors.EnemyInDrivingPath = Physics.Raycast(pos + carForward, carForwardFlutterLeft, rayLength, EnemyLayer);
        Sensors.DangerZoneInDrivingPath = Physics.Raycast(pos + carForward, movementDirection, out RaycastHit dangerZoneHit, rayLength, DangerLayer);

        if (Sensors.DangerZoneInDrivingPath)
        {
            // The avoidance target lies 10 units from the hit point, along the movement direction
            // mirrored off the surface.
            Sensors.AvoidingDangerZoneTarget = dangerZoneHit.point + Vector3.Reflect(movementDirection, dangerZoneHit.normal) * 10f;
            Debug.DrawRay(dangerZoneHit.point, Vector3.Reflect(movementDirection, dangerZoneHit.normal) * 10f, new Color(0.5f, 0.1f, 0f, 1f), 5f);
        }

        Sensors.LeftWheelBlocked = Physics.Raycast(pos - carRight + carForward, carForwardFlutterLeft, out Sensors.LeftWheelHitInfo, wheelRayLength, EnvironmentLayer);
        if (Sensors.LeftWheelBlocked)
        {
            // Hits count only when the surface normal is over 60 degrees from the car's up, so
            // ramps and floors that slope less are ignored.
            Sensors.LeftWheelBlocked = Vector3.Dot(Sensors.LeftWheelHitInfo.normal, car.up) < 0.5f;
        }

        Sensors.RightWheelBlocked = Physics.Raycast(pos + carRight + carForward, carForwardFlutterLeft, out Sensors.RightWheelHitInfo, wheelRayLength, EnvironmentLayer);
        if (Sensors.RightWheelBlocked)
        {
            Sensors.RightWheelBlocked = Vector3.Dot(Sensors.RightWheelHitInfo.normal, car.up) < 0.5f;
        }

        Sensors.LeftRearWheelBlocked = Physics.Raycast(pos - carRight - carForward, carBackwardFlutterLeft, out Sensors.LeftRearWheelHitInfo, wheelRayLength, EnvironmentLayer);
        if (Sensors.LeftRearWheelBlocked)
        {
            Sensors.LeftRearWheelBlocked = Vector3.Dot(Sensors.LeftRearWheelHitInfo.normal, car.up) < 0.5f;
        }

        Sensors.RightRearWheelBlocked = Physics.Raycast(pos + carRight - carForward, carBackwardFlutterLeft, out Sensors.RightRearWheelHitInfo, wheelRayLength, EnvironmentLayer);
        if (Sensors.RightRearWheelBlocked)
        {
            Sensors.RightRearWheelBlocked = Vector3.Dot(Sensors.RightRearWheelHitInfo.normal, car.up) < 0.5f;
        }

        Sensors.IsWallAhead = Physics.Raycast(pos, movementDirection, out Sensors.DirectlyAheadHitInfo, rayLength, EnvironmentLayer);
        Debug.DrawLine(pos, pos + movementDirection * rayLength, Sensors.IsWallAhead ? Color.green : Color.red);

        // Stops the ground probes at a wall so they do not reach past it.
        var unblockedRayLength = Sensors.IsWallAhead ? Mathf.Min(Sensors.DirectlyAheadHitInfo.distance, rayLength) : rayLength;
        // True when no EnvironmentLayer surface lies within 32 units below the end of that path;
        // the next check does the same at its midpoint.
        Sensors.FlyingOffTheMapEndCheck = !Physics.Raycast(pos + movementDirection * unblockedRayLength, Vector3.down, 32f, EnvironmentLayer);
        Debug.DrawLine(pos + movementDirection * unblockedRayLength, pos + movementDirection * unblockedRayLength + Vector3.down * 32f, Sensors.FlyingOffTheMapEndCheck ? Color.white : Color.black);
        Sensors.FlyingOffTheMapMidCheck = !Physics.Raycast(pos + 0.5f * unblockedRayLength * movementDirection, Vector3.down, 32f, EnvironmentLayer);
        Debug.DrawLine(pos + 0.5f * unblockedRayLength * movementDirection, pos + 0.5f * unblockedRayLength * movementDirection + Vector3.down * 32f, Sensors.FlyingOffTheMapMidCheck ? Color.white : Color.black);


        // Probes 16 units down at the tip of the fluttered wheel ray; a wall ahead forces false.
        Sensors.DropoffAhead = Sensors.IsWallAhead ? false : !Physics.Raycast(pos + carForwardFlutterLeft * wheelRayLength, Vector3.down, 16f, EnvironmentLayer);
        Debug.DrawLine(pos + carForwardFlutterLeft * wheelRayLength, pos + carForwardFlutterLeft * wheelRayLength + Vector3.down * 16f, Sensors.DropoffAhead ? Color.red : Color.green);

        // These lines only mirror the four wheel rays for the scene view.
        Debug.DrawLine(pos - carRight + carForward, pos + carForward - carRight + carForwardFlutterLeft * wheelRayLength, Sensors.LeftWheelBlocked ? Color.red : Color.green);
        Debug.DrawLine(pos + carRight + carForward, pos + carForward + carRight + carForwardFlutterLeft * wheelRayLength, Sensors.RightWheelBlocked ? Color.red : Color.green);
        Debug.DrawLine(pos - carRight - carForward, pos - carForward - carRight + carBackwardFlutterLeft * wheelRayLength, Sensors.LeftRearWheelBlocked ? Color.red : Color.green);
        Debug.DrawLine(pos + carRight - carForward, pos - carForward + carRight + carBackwardFlutterLeft * wheelRayLength, Sensors.RightRearWheelBlocked ? Color.red : Color.green);
    }

    public void AbandonCar(Transform currentCar)
    {
        // Hands the car to AiBrain.AvoidCar, releases the powerup bumper and presses B.
        AiBrain.AvoidCar(currentCar.gameObject);
        AiBrain.AiInputBehavior.LeftBumper = AiInputBehavior.FakeKeyState.None;
        AiBrain.AiInputBehavior.BButton = AiInputBehavior.FakeKeyState.Pressed;
    }

    public void DriveForwards()
    {
        AiBrain.AiInputBehavior.AButton = AiInputBehavior.FakeKeyState.Held;
        AiBrain.AiInputBehavior.XButton = AiInputBehavior.FakeKeyState.None;
        // Clearing the flag flips which way the sensor rays point on the next tick.
        Sensors.DrivingBackwards = false;
    }

    public void DriveBackwards()
    {
        AiBrain.AiInputBehavior.XButton = AiInputBehavior.FakeKeyState.Held;
        AiBrain.AiInputBehavior.AButton = AiInputBehavior.FakeKeyState.None;
        Sensors.DrivingBackwards = true;
    }

    public void UseHandbrake(bool useHandbrake)
    {
        AiBrain.AiInputBehavior.RightBumper = useHandbrake ? AiInputBehavior.FakeKeyState.Held : AiInputBehavior.FakeKeyState.None;
    }
}
