/*
 * Holds a car's tuning for drive type, steering, torque, brakes, suspension, flipping and drifting
 * as a ScriptableObject asset edited in the inspector. It contains no logic; the fields are plain
 * values for other code to read.
 */
using UnityEngine;

/// <summary>
/// Adds a "Car Control Stats" entry to the asset creation menu, with NewCarControlStats as the
/// default file name.
/// </summary>
[CreateAssetMenu(fileName = "NewCarControlStats", menuName = "Car Control Stats")]
public class CarControlStats : ScriptableObject
{
    public enum WheelDrive {
        FrontWheelDrive,
        RearWheelDrive,
        AllWheelDrive
    }
    
    public WheelDrive wheelDrive;
    public float additionalGravityPower;
    
    public float maxAngle            = 30f;
    public float maxTorque           = 300f;

    [Header("Brakes")]
    public float brakeMult               = 10f;
    public float eBrakeMult              = .5f;
    public float drivingForwardFriction  = 4f;
    public float drivingSidewaysFriction = 4f;
    public float brakingForwardFriction  = 10f;
    public float brakingSidewaysFriction = 4f;
    public float eBrakingFowardFriction  = .5f;
    public float eBrakingSidewaysFriction= .5f;
    
    [Tooltip("Multiplier for applying less e-braking power to front wheels.")]
    public float EBrakeOnFrontWheels = 1f;
    [Tooltip("Multiplier for applying less e-braking power to rear wheels.")]
    public float EBrakeOnRearWheels = 1f;
    
    [Header("Suspension")]
    [Range(0, 20)] public float naturalFrequency = 10;
    [Range(0, 3)]  public float dampingRatio     = 0.8f;
    [Range(-1, 1)] public float forceShift       = .03f;
    
    [Header("Flip Torque")]
    public float flipTorque = 100f;
    public float twerkTorque = 10f;
    
    public float bounceForce = 10000f;
    public float torqueMult = 100000f;
    
    [Header("Drifting")]
    public float minDriftSpeed = 3f;
    public float minDot = .5f;
}
