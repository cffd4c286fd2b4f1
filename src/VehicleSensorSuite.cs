/*
 * Holds what a vehicle's driving logic senses about itself, its target and its surroundings, and
 * tracks whether it is stuck: CheckIfStuck counts a random 0.25 to 1.25 second timer down by
 * Time.deltaTime and compares positions only when the timer runs out.
 */
using UnityEngine;

public class VehicleSensorSuite
{
    public Transform ThisTransform;
    public float MovementSpeed;
    public float RotationalSpeed;
    public Vector3 NormalizedMovementDirection;

    public Transform TargetTransform;
    public Vector3 RandomTargetPoint;
    public Vector3 DirectionTowardsTarget;

    public float TargetToTheRight;
    public float FacingTarget;
    public bool DrivingBackwards;
    public float DesireToBail;

    public float StalenessTimer;
    public VehicleGoalType NextState;

    // Sensors
    public bool EnemyInDrivingPath;

    public bool DangerZoneInDrivingPath;
    public Vector3 AvoidingDangerZoneTarget;

    public RaycastHit DirectlyAheadHitInfo;

    public RaycastHit LeftWheelHitInfo;
    public RaycastHit LeftRearWheelHitInfo;
    public bool LeftWheelBlocked;
    public bool LeftRearWheelBlocked;
    public RaycastHit RightWheelHitInfo;
    public RaycastHit RightRearWheelHitInfo;
    public bool RightWheelBlocked;
    public bool RightRearWheelBlocked;
    public bool IsWallAhead;
    public bool FlyingOffTheMapEndCheck;
    public bool FlyingOffTheMapMidCheck;

    public bool DropoffAhead;
    public int TimesStuckInARow;

    private float _stuckTimer;

    private float _stuckTimeoutMin = 0.25f;
    private float _stuckTimeoutMax = 1.25f;

    private Vector3 _stuckPosition;

    public void ResetStuckTimer()
    {
        _stuckTimer = Random.Range(_stuckTimeoutMin, _stuckTimeoutMax);
    }

    /// <summary>
    /// Check for the current state if we are stuck
    /// </summary>
    /// <returns>Whether we are stuck or not</returns>
    public bool CheckIfStuck(Transform playerTransform)
    {
        // Between samples it only counts down and reports not stuck; the timer starts at 0, so the
        // first call samples at once.
        if (_stuckTimer > 0f)
        {
            _stuckTimer -= Time.deltaTime;
            return false;
        }

        _stuckTimer = Random.Range(_stuckTimeoutMin, _stuckTimeoutMax);
        // Under 1 unit of movement since the last sample counts as stuck; the reference position
        // is kept, so later samples measure from the same spot.
        if (Vector3.Distance(_stuckPosition, playerTransform.position) < 1f)
        {
            ++TimesStuckInARow;
            return true;
        }

        // Moving on resets the count and makes this the new reference.
        TimesStuckInARow = 0;
        _stuckPosition = playerTransform.position;
        return false;
    }
}
