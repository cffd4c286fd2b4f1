/*
 * Holds a car's wheel colliders, control stats and rewindable input and rigidbody histories. On
 * Start it bundles itself with the Rigidbody, CarStats and PlayerProxy into a DriveSystemStruct
 * registered with the DriveSystem singleton, and OnDestroy deregisters that value.
 */
using UnityEngine;

public class SimpleDrive : MonoBehaviour
{
    public WheelCollider FrontRightWheel;
    public WheelCollider FrontLeftWheel;
    public WheelCollider BackRightWheel;
    public WheelCollider BackLeftWheel;
    public CarControlStats CarControlStats;
    
    public Rewindable<float> lStickHorizontal;
    public Rewindable<float> lStickVertical;
    public Rewindable<float> eBrake;
    public Rewindable<float> brake;
    public Rewindable<bool> gas;
    public Rewindable<bool> reverse;
    public Resimulatable<RigidbodyState> rigidbodyHistory;
    private DriveSystemStruct _driveSystemStruct;

    private void Start()
    {
        _driveSystemStruct = new DriveSystemStruct(this, GetComponent<Rigidbody>(), GetComponent<CarStats>(), GetComponent<PlayerProxy>());
        Singleton<DriveSystem>.Instance.RegisterDriveComponent(_driveSystemStruct);
    }
    
    private void OnDestroy()
    {
        // This passes the same struct stored in Start so the system can find the entry it
        // registered.
        Singleton<DriveSystem>.Instance.DeregisterDriveComponent(_driveSystemStruct);
    }
}
