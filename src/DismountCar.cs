/*
 * Handles leaving a car. The player can exit with the ExitCar action, or is thrown out after
 * staying upside down for long enough. Dismount spawns a driver beside the car, gives the car a
 * small upward push on that side and then hands the player from the car's PlayerProxy to the
 * driver's. Start also stamps CarStats.SpawnTime.
 */
using System;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;

public class DismountCar : MonoBehaviour
{
private InputState _inputState;
private CarStateSingletonComponent _carState;
private PlayerProxy _proxy;
private CarStats _carStats;
private Rigidbody _rigidbody;
private float _upsideDownTimer = 0f;
public float delayTime = 1.1f;

private void Start()
{
    _carState = MonoSingleton<CarStateSingletonComponent>.Instance;
    _proxy = GetComponent<PlayerProxy>();
    _carStats = GetComponent<CarStats>();
    _rigidbody = GetComponent<Rigidbody>();
    _carStats.SpawnTime = Time.time;
}

private void Update()
{
    if (_proxy.Player?.InputState == null)
    {
        return;
    }
    
    _inputState = _proxy.Player.InputState;
    // A manual exit needs the button press, more than DismountDelay seconds since the last mount,
    // and the game not paused.
    if (_inputState.GetActionDown(Norrinex.Action.ExitCar) && _carStats.TimeWhenLastMounted + _carStats.DismountDelay < Time.time && !MonoSingleton<GameStateSingletonComponent>.Instance.IsPaused)
    {
        Dismount();
    }
    else if (_carStats.IsCarUpsideDown && !_carStats.IsKineticallyDamped)
    {
        // The timer only builds while the car is upside down and not kinetically damped, and any
        // other frame resets it. With delayTime at 1.1 s, about 1.1 s of unbroken upside-down time
        // forces the exit.
        _upsideDownTimer += Time.deltaTime;
        if (_upsideDownTimer >= delayTime)
        {
            Dismount();
            _upsideDownTimer = 0;
        }
    }
    else
    {
        _upsideDownTimer = 0;
    }
}

private void Dismount()
{
    //Getting Normalize RigidBodyVelocity
    Vector3 rigidBodyVelocity = _rigidbody.velocity.normalized;

    //Getting Cached Transfrom
    Transform cachedTransform = this.transform;

    //Getting Right and Up from Cached Transform
    Vector3 right = cachedTransform.right;
    Vector3 up = cachedTransform.up;
    // Below, right is flipped to point along the car's sideways velocity, so the driver, who is
    // placed at minus right, lands on the side the car is moving away from.
    Vector3 carPosition = cachedTransform.position;

    // if velocity is going opposite direction
    // of right, negate right
    if (Vector3.Dot(rigidBodyVelocity, right) < 0f) right *= -1;

    // Do a raycast and if it hit something, negate right one more time
    if (Physics.Raycast(carPosition, -right, 2.2f))
    {
        // If a raycast finds something within 2.2 units on the chosen side, the driver goes to the
        // opposite side instead.
        right *= -1;
    }
    
    //Getting the Opposite of Right
    Vector3 lookVector = -right;

    //Checking if the dot product is less than .999
    var yDotProduct = Mathf.Abs(Vector3.Dot(right,Vector3.up));
    
    //Conditional Assignment
    if (yDotProduct < 0.999f) lookVector = Vector3.Scale(-right, new Vector3(1, 0, 1)).normalized;
    
    GameObject driver = SpawnUtility.SpawnDriver(this._proxy.Player);
    
    // The driver is placed 1.65 units from the car's centre and faces away from it. lookVector is
    // flattened to the XZ plane unless right is nearly vertical (|dot| of 0.999 or more), where
    // flattening would leave an almost zero vector.
    driver.transform.SetPositionAndRotation(base.transform.position - (right * 1.65f), Quaternion.LookRotation(lookVector, Vector3.up));
    
    // An upward velocity change of 1 applied at the driver's side tips the car away from the exit
    // point.
    _rigidbody.AddForceAtPosition(up * 1,  carPosition-right, ForceMode.VelocityChange);
    CustomLogger.LogDebug("P" + _proxy.Player.PlayerNumber + " just exited " + gameObject.name);
    _carStats.IsCarOccupied = false;
    // This reads Player.CurrentGameobject before it is switched to the driver two lines below, so
    // the order of these steps matters.
    _carState.RegisterUnoccupiedCar(_proxy.Player.CurrentGameobject.transform);
    var driverProxy = driver.GetComponent<PlayerProxy>();
    driverProxy.Player = _proxy.Player;
    driverProxy.Player.CurrentGameobject = driver;
    _proxy.Player = null;
}
}
