/*
 * Runs every registered car once per Tick. For each entry it copies the car's drive, rigidbody,
 * stats and proxy into the scratch fields, and UpdateDrive then works on those fields. UpdateDrive
 * records player input in the drive's histories and turns it into steering angle, motor torque,
 * brake torque and friction on the four WheelColliders. It then tunes the suspension and records
 * the rigidbody state. Outside Playing and EndingSequence the wheels are held with full brake
 * instead. Initialize must run before any registration, since it creates the list that
 * RegisterDriveComponent adds to.
 */
using System.Collections.Generic;
using UnityEngine;

public class DriveSystem : Singleton<DriveSystem>, IGameSystem
{

    /// <summary>
    /// Registered cars, visited in insertion order. The list must not change while Tick runs,
    /// because a foreach over a List throws on modification.
    /// </summary>
    List<DriveSystemStruct> _driveSystemComponents;

    /// <summary>
    /// This field and the three below only hold the car that Tick is currently processing. Every
    /// private method reads them instead of taking parameters.
    /// </summary>
    SimpleDrive _drive;

    Rigidbody _rigidbody;

    CarStats _carStats;

    PlayerProxy _proxy;

    public void Initialize()
    {

        _driveSystemComponents = new List<DriveSystemStruct>();

    }


    /// <summary>
    /// Gives the car fresh input histories starting at zero or false, replacing any it had. The
    /// rigidbody history is seeded with the rigidbody's state at registration time.
    /// </summary>
    public void RegisterDriveComponent(DriveSystemStruct driveComponent)
    {
        driveComponent.Drive.lStickHorizontal = new Rewindable<float>(0);
        driveComponent.Drive.lStickVertical = new Rewindable<float>(0);
        driveComponent.Drive.eBrake = new Rewindable<float>(0);
        driveComponent.Drive.brake = new Rewindable<float>(0);
        driveComponent.Drive.gas = new Rewindable<bool>(false);
        driveComponent.Drive.reverse = new Rewindable<bool>(false);
        driveComponent.Drive.rigidbodyHistory = new Resimulatable<RigidbodyState>(new RigidbodyState(driveComponent.Rigidbody));

        _driveSystemComponents.Add(driveComponent);
    }

    /// <summary>
    /// Matches by struct equality, so the same four references must be passed as at registration.
    /// Only the first match is removed.
    /// </summary>
    public void DeregisterDriveComponent(DriveSystemStruct driveComponent)
    {
        _driveSystemComponents.Remove(driveComponent);
    }

    public void Tick()
    {
        foreach (DriveSystemStruct driveComponent in _driveSystemComponents)
        {
            _drive = driveComponent.Drive;
            _rigidbody = driveComponent.Rigidbody;
            _carStats = driveComponent.Stats;
            _proxy = driveComponent.Proxy;

            UpdateDrive();
        }
    }

    /// <summary>
    /// Steps run in a fixed order. HandleAccelerationInput sets IsReverseBraking, which ApplyBrake
    /// inside UpdateWheel reads. HandleDrifting needs the grounded flags that the wheel updates
    /// produce.
    /// </summary>
    private void UpdateDrive()
    {
        ResetStats();

        // While not playing, each wheel gets brakeTorque = maxTorque × 1 × 1, and input is
        // ignored.
        if (MonoSingleton<MatchSingletonComponent>.Instance.CurrentGameState != GameState.Playing && MonoSingleton<MatchSingletonComponent>.Instance.CurrentGameState != GameState.EndingSequence)
        {
            ApplyBrake(_drive.FrontRightWheel, 1, 1);
            ApplyBrake(_drive.FrontLeftWheel, 1, 1);
            ApplyBrake(_drive.BackRightWheel, 1, 1);
            ApplyBrake(_drive.BackLeftWheel, 1, 1);
        }
        else
        {
            // With no player or no input state, the wheels keep their previous torque, steering
            // and brakes, and the grounded flags are not refreshed.
            if (_proxy.Player?.InputState != null)
            {
                InputState inputState = _proxy.Player.InputState;

                HandleSteeringInput(inputState);

                HandleBrakingInput(inputState);

                float torque = HandleAccelerationInput(inputState);

                _carStats.FrontRightWheelGrounded = UpdateWheel(_drive.FrontRightWheel, torque, true);
                _carStats.FrontLeftWheelGrounded = UpdateWheel(_drive.FrontLeftWheel, torque, true);
                _carStats.BackRightWheelGrounded = UpdateWheel(_drive.BackRightWheel, torque, false);
                _carStats.BackLeftWheelGrounded = UpdateWheel(_drive.BackLeftWheel, torque, false);

                _carStats.AllWheelsGrounded = _carStats.FrontRightWheelGrounded && _carStats.FrontLeftWheelGrounded && _carStats.BackRightWheelGrounded && _carStats.BackLeftWheelGrounded;

                HandleDrifting(_carStats.AllWheelsGrounded);
            }
        }
        // Suspension, history recording and stats run in every game state.
        HandleSuspension(_drive.FrontRightWheel);
        HandleSuspension(_drive.FrontLeftWheel);
        HandleSuspension(_drive.BackRightWheel);
        HandleSuspension(_drive.BackLeftWheel);
        // Records the current physics state, then writes whatever state the history reports as
        // current back onto the rigidbody.
        _drive.rigidbodyHistory.AddValue(new RigidbodyState(_rigidbody));
        _drive.rigidbodyHistory.Current().GetValues(_rigidbody);
        UpdateStats();
    }

    /// <summary>
    /// Grounded flags come from the latest refresh. Outside the input branch they keep their last
    /// values.
    /// </summary>
    private void UpdateStats()
    {
        if (_proxy.Player == null)
        {
            return;
        }

        // Running maximum of height. A car peaking at y = 12 keeps MaxAltitude at 12 after it
        // lands.
        _proxy.Player.MaxAltitude = Mathf.Max(_proxy.Player.MaxAltitude, _rigidbody.position.y);

        if (_carStats.BackLeftWheelGrounded || _carStats.BackRightWheelGrounded || _carStats.FrontLeftWheelGrounded || _carStats.FrontRightWheelGrounded)
        {
            // Accumulates path length. At 10 m/s with fixedDeltaTime 0.02, each tick adds 0.2.
            _proxy.Player.DistanceDriven += _rigidbody.velocity.magnitude * Time.fixedDeltaTime;
        }
    }

    private void ResetStats()
    {
        _carStats.IsDrifting = false;
        _carStats.IsDrivingForward = false;
        _carStats.IsDrivingBackward = false;
        _carStats.IsBraking = false;

        // The dot product is 1 upright, 0 on its side and -1 fully inverted.
        float dot = Vector3.Dot(Vector3.up, _drive.transform.up);

        // Counts as upside down only when nearly still (under 5) and tilted more than about 101.5°
        // from upright (dot < -0.2).
        _carStats.IsCarUpsideDown = _rigidbody.velocity.magnitude < 5f && dot < -0.2f;
    }

    /// <summary>
    /// Torque is maxTorque × brakeMultiplier × brake. For example, 500 × 2 × 1 gives 1000.
    /// </summary>
    private void ApplyBrake(WheelCollider wheel, float brakeMultiplier, float brake)
    {
        // Reverse-braking (pressing against the current direction of travel) forces a full brake
        // regardless of the brake input.
        if (_carStats.IsReverseBraking)
        {
            brake = 1;
        }

        wheel.brakeTorque = _drive.CarControlStats.maxTorque * brakeMultiplier * brake;

        // IsBraking is overwritten on each call, so the last wheel braked decides the flag. That
        // wheel is the back-left one in UpdateDrive.
        _carStats.IsBraking = brake > 0.99f;
    }

    private void HandleSteeringInput(InputState inputState)
    {
        // Stick axes are recorded in the Rewindable histories, and steering reads Current() back
        // rather than the raw input.
        _drive.lStickHorizontal.AddValue(inputState.GetValue(Norrinex.Action.TurnHorizontal));
        _drive.lStickVertical.AddValue(inputState.GetValue(Norrinex.Action.TurnVertical));
        if (!_proxy.Player.UseScreenSpaceSteering)
        {
            // Direct mode scales maxAngle by the horizontal axis. For example, maxAngle 30 with an
            // axis of -0.5 gives -15.
            _carStats.SteeringAngle = _drive.CarControlStats.maxAngle * _drive.lStickHorizontal.Current();
        }
        else
        {
            _carStats.SteeringAngle = ScreenSpaceSteeringAngle(inputState, _drive.lStickHorizontal.Current(), _drive.lStickVertical.Current());
        }
    }

    private void HandleBrakingInput(InputState inputState)
    {
        _drive.eBrake.AddValue(inputState.GetValue(Norrinex.Action.Drift));
        // The drift input is kept as an analog value, while the brake is stored as exactly 0 or 1.
        _drive.brake.AddValue(inputState.GetAction(Norrinex.Action.Brake) ? 1 : 0);
    }

    private float HandleAccelerationInput(InputState inputState)
    {
        _drive.gas.AddValue(inputState.GetAction(Norrinex.Action.Accelerate));
        _drive.reverse.AddValue(inputState.GetAction(Norrinex.Action.Reverse));
        // Ground velocity sums a quarter of the point velocity under each wheel that rests on a
        // rigidbody. On a platform moving at (4,0,0), four wheels give (4,0,0) and two wheels give
        // (2,0,0). Wheels on static ground add nothing.
        Vector3 groundVelocity = Vector3.zero;
        WheelHit hit = new WheelHit();
        _drive.FrontRightWheel.GetGroundHit(out hit);
        if (hit.collider != null && hit.collider.attachedRigidbody != null)
        {
            groundVelocity += hit.collider.attachedRigidbody.GetPointVelocity(hit.point) * .25f;
        }
        hit = new WheelHit();
        _drive.BackRightWheel.GetGroundHit(out hit);
        if (hit.collider != null && hit.collider.attachedRigidbody != null)
        {
            groundVelocity += hit.collider.attachedRigidbody.GetPointVelocity(hit.point) * .25f;
        }
        hit = new WheelHit();
        _drive.FrontLeftWheel.GetGroundHit(out hit);
        if (hit.collider != null && hit.collider.attachedRigidbody != null)
        {
            groundVelocity += hit.collider.attachedRigidbody.GetPointVelocity(hit.point) * .25f;
        }
        hit = new WheelHit();
        _drive.BackLeftWheel.GetGroundHit(out hit);
        if (hit.collider != null && hit.collider.attachedRigidbody != null)
        {
            groundVelocity += hit.collider.attachedRigidbody.GetPointVelocity(hit.point) * .25f;
        }

        // This is the movement direction relative to the ground. A zero relative velocity
        // normalizes to zero, which makes both dot tests below fail, so the car drives.
        Vector3 movementDirection = (_rigidbody.velocity - groundVelocity).normalized;
        _carStats.MovementDirection = movementDirection;
        Vector3 carForwardDirection = _drive.transform.forward;

        float torque = 0;
        _carStats.IsReverseBraking = false;

        _carStats.IsDrivingForward = false;
        _carStats.IsDrivingBackward = false;

        if (_drive.gas.Current())
        {
            // Gas while moving more than 120° away from the nose (dot < -0.5) brakes instead of
            // adding torque.
            if (Vector3.Dot(movementDirection, carForwardDirection) < -0.5)
            {
                _carStats.IsReverseBraking = true;
            }
            else
            {
                torque = _drive.CarControlStats.maxTorque;
                _carStats.IsDrivingForward = true;
            }
        }
        // Reverse is evaluated after gas. With both held, reverse torque replaces forward torque,
        // and both driving flags can end up true.
        if (_drive.reverse.Current())
        {
            if (Vector3.Dot(movementDirection, -carForwardDirection) < -0.5)
            {
                _carStats.IsReverseBraking = true;
            }
            else
            {
                torque = -_drive.CarControlStats.maxTorque;
                _carStats.IsDrivingBackward = true;
            }
        }
        return torque;
    }

    /// <summary>
    /// The order per wheel is torque and steering, then brakes, friction and visual pose. It
    /// returns whether the wheel touches ground after these settings.
    /// </summary>
    private bool UpdateWheel(WheelCollider wheel, float torque, bool isFrontWheels)
    {
        TorqueAndSteering(wheel, torque);
        ApplyBrake(wheel, _drive.CarControlStats.brakeMult, _drive.brake.Current());
        WheelStiffnessAndFriction(wheel, isFrontWheels);
        UpdateWheelRenderer(wheel);
        return wheel.isGrounded;
    }

    /// <summary>
    /// Treats the stick as a world-space XZ direction and returns the signed angle from the car's
    /// nose (or tail when reverse is held) to it, capped at maxAngle. Reverse is read straight from
    /// the input, not from the history.
    /// </summary>
    private float ScreenSpaceSteeringAngle(InputState inputState, float h, float v)
    {
        bool reverse = inputState.GetAction(Norrinex.Action.Reverse);
        Vector3 direction = reverse ? -_drive.transform.forward : _drive.transform.forward;
        Vector3 targetDirection = new Vector3(h, 0f, v);
        if (targetDirection.magnitude > 1)
        {
            targetDirection = targetDirection.normalized;
        }
        // The Y of the cross product gives the side. With forward (0,0,1) and stick (1,0,0), the
        // angle 90 is capped to, say, 30, and cross.y = 1 keeps +30. Reversing flips the sign
        // rule.
        Vector3 cross = Vector3.Cross(direction, targetDirection);
        float ang = Vector3.Angle(direction, targetDirection);
        if (ang > _drive.CarControlStats.maxAngle)
        {
            ang = _drive.CarControlStats.maxAngle;
        }
        if (reverse)
        {
            if (cross.y > 0)
            {
                ang = -ang;
            }
        }
        else
        {
            if (cross.y < 0)
            {
                ang = -ang;
            }
        }
        // With no stick input there is no target direction, so steering centers.
        if (h == 0 && v == 0)
        {
            ang = 0;
        }
        return ang;
    }

    private void HandleDrifting(bool allWheelsGrounded)
    {
        float speed = _rigidbody.velocity.magnitude;
        // This measures how much of the motion is sideways. It is 0 when moving straight along the
        // nose and 1 when sliding fully sideways.
        float dot = Mathf.Abs(Vector3.Dot(_rigidbody.velocity.normalized, _drive.transform.right));
        // All four conditions must hold: speed above the threshold, sideways fraction above
        // minDot, every wheel grounded and the drift input above 0.01.
        if (speed > _drive.CarControlStats.minDriftSpeed && dot > _drive.CarControlStats.minDot && allWheelsGrounded && _drive.eBrake.Current() > 0.01f)
        {
            _carStats.IsDrifting = true;
        }
        else
        {
            _carStats.IsDrifting = false;
        }
    }

    private void UpdateWheelRenderer(WheelCollider wheel)
    {
        wheel.GetWorldPose(out Vector3 position, out Quaternion rotation);
        // The wheel's first child is the visual mesh. A wheel without a child makes GetChild
        // throw.
        Transform t = wheel.transform.GetChild(0);
        t.position = position;
        t.rotation = rotation;
    }

    private void TorqueAndSteering(WheelCollider wheel, float torque)
    {
        // Front and back are decided here by local z position, not by the isFrontWheels flag. Only
        // wheels ahead of the parent's origin steer.
        if (wheel.transform.localPosition.z > 0)
        {
            wheel.steerAngle = _carStats.SteeringAngle;
        }
        switch (_drive.CarControlStats.wheelDrive)
        {
            case CarControlStats.WheelDrive.FrontWheelDrive:
                {
                    if (wheel.transform.localPosition.z > 0)
                    {
                        // Only the two driven wheels get torque, so it is doubled to match
                        // all-wheel drive's total of 4 × torque. Undriven wheels keep whatever
                        // motorTorque they had.
                        wheel.motorTorque = torque * 2;
                    }
                    break;
                }
            case CarControlStats.WheelDrive.RearWheelDrive:
                {
                    if (wheel.transform.localPosition.z < 0)
                    {
                        wheel.motorTorque = torque * 2;
                    }
                    break;
                }
            case CarControlStats.WheelDrive.AllWheelDrive:
                {
                    wheel.motorTorque = torque;
                    break;
                }
            default:
                break;
        }
    }

    private void WheelStiffnessAndFriction(WheelCollider wheel, bool isFrontWheel)
    {

        float brake = _drive.brake.Current();
        float eBrake = _drive.eBrake.Current();
        // WheelFrictionCurve is a struct, so the edited copies must be assigned back at the end.
        WheelFrictionCurve fc = wheel.forwardFriction;
        WheelFrictionCurve sc = wheel.sidewaysFriction;

        // The first blend moves toward the e-brake stiffness by eBrake scaled by the per-axle
        // factor. For example, driving stiffness 1, e-brake stiffness 0.5, eBrake 1 and a rear
        // factor of 1 give 0.5 on the rear wheels.
        float fStiffness = Mathf.Lerp(_drive.CarControlStats.drivingForwardFriction, _drive.CarControlStats.eBrakingFowardFriction, eBrake * (isFrontWheel ? _drive.CarControlStats.EBrakeOnFrontWheels : _drive.CarControlStats.EBrakeOnRearWheels));
        float sStiffness = Mathf.Lerp(_drive.CarControlStats.drivingSidewaysFriction, _drive.CarControlStats.eBrakingSidewaysFriction, eBrake * (isFrontWheel ? _drive.CarControlStats.EBrakeOnFrontWheels : _drive.CarControlStats.EBrakeOnRearWheels));

        // The second blend moves toward the braking stiffness. Since the brake value is 0 or 1,
        // holding the brake fully replaces the e-brake result.
        fStiffness = Mathf.Lerp(fStiffness, _drive.CarControlStats.brakingForwardFriction, brake);
        sStiffness = Mathf.Lerp(sStiffness, _drive.CarControlStats.brakingSidewaysFriction, brake);

        fc.stiffness = fStiffness;
        sc.stiffness = sStiffness;

        wheel.forwardFriction = fc;
        wheel.sidewaysFriction = sc;
    }

    private void HandleSuspension(WheelCollider wheel)
    {
        if (!wheel.isGrounded)
        {
            // This applies once per airborne wheel, so a car with all four wheels off the ground
            // gets four times the extra gravity.
            _rigidbody.AddForce(Vector3.down * _drive.CarControlStats.additionalGravityPower, ForceMode.Acceleration);
        }
        JointSpring spring = wheel.suspensionSpring;
        // This equals sprungMass × naturalFrequency². For example, a mass of 400 and a frequency
        // of 5 give a spring of 10000.
        spring.spring = Mathf.Pow(Mathf.Sqrt(wheel.sprungMass) * _drive.CarControlStats.naturalFrequency, 2);
        // This is critical-damping scaling. A ratio of 0.5 with spring 10000 and mass 400 gives 2
        // × 0.5 × √4000000 = 2000.
        spring.damper = 2f * _drive.CarControlStats.dampingRatio * Mathf.Sqrt(spring.spring * wheel.sprungMass);
        wheel.suspensionSpring = spring;

        Vector3 wheelRelativeBody = _rigidbody.transform.InverseTransformPoint(wheel.transform.position);
        // This is the vertical distance in body space from the center of mass down to the bottom
        // of the wheel. With the center of mass at 0.2, the wheel at -0.3 and a radius of 0.35, it
        // is 0.85.
        float distanceToGround = _rigidbody.centerOfMass.y - wheelRelativeBody.y + wheel.radius;

        // Tire forces are applied forceShift above the center-of-mass height measured from the
        // wheel's bottom.
        wheel.forceAppPointDistance = distanceToGround - _drive.CarControlStats.forceShift;
    }

    private void HandleHydraulics()
    {

    }
}


/// <summary>
/// Bundles one car's components. It is copied by value, but its fields are references, so edits
/// through them reach the shared objects.
/// </summary>
public struct DriveSystemStruct
{
    public SimpleDrive Drive;
    public Rigidbody Rigidbody;
    public CarStats Stats;
    public PlayerProxy Proxy;
    public DriveSystemStruct(SimpleDrive inputDrive, Rigidbody inputRigidbody, CarStats inputStats, PlayerProxy inputProxy)
    {
        Drive = inputDrive;
        Rigidbody = inputRigidbody;
        Stats = inputStats;
        Proxy = inputProxy;
    }
}
