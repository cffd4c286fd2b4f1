using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain per-car state with no behaviour of its own. Other components write and read these fields
/// each frame.
/// </summary>
public class CarStats : MonoBehaviour
{
    public Collider[] SubColliders;         //List of colliders that become active while boosting
    [Header("Internal Use - Do Not Modify")]
    public Vector3 MovementDirection;               //Used for particle effects
    public float SteeringAngle;                     //Used for stunt checks
    public bool IsDrifting;                         //Used for particle effects and car rotation
    public bool IsDrivingForward;
    public bool IsDrivingBackward;
    public bool IsBraking;
    public bool IsReverseBraking;
    public bool IsCarOccupied;                      //Do not add to tutorial, used for car script
    public bool Collided;                           //Used for particle effects
    public float Skidding;                          //Used in car
    public bool IsCarUpsideDown;                    //Kind of self-explanatory, used for Car Update to check whether to dismount or not
    /// <summary>
    /// Manual exit is allowed only once Time.time passes TimeWhenLastMounted + DismountDelay. For
    /// example, mounted at 10 s with a delay of 1 means exit from 11 s.
    /// </summary>
    public float TimeWhenLastMounted;
    
    [Tooltip("How long do you have to wait after entering the vehicle to manually exit again?")]
    public float DismountDelay = 1f;
    /// <summary>
    /// DismountCar sets this to Time.time in its Start.
    /// </summary>
    public float SpawnTime;
    
    public bool AllWheelsGrounded;
    public bool FrontRightWheelGrounded;
    public bool FrontLeftWheelGrounded;
    public bool BackRightWheelGrounded;
    public bool BackLeftWheelGrounded;
    public bool IsKineticallyDamped;                //False if the vehicle has enough air time to stabilize its pitch
    public bool IsPhasedOut;                        //True if the vehicle's colliders are currently active
    public bool IsStuck;
    public bool WasAbandoned;
    public float BurnedAmount;
}
