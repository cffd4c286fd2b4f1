/*
 * Sets controller rumble from CarStats each frame in a fixed priority: Collided gives High,
 * otherwise drifting gives Med, otherwise braking gives Low, otherwise Off. Off is sent only once
 * COLLISION_PLAY_TIME has passed since the last collision.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CarVibration : MonoBehaviour
{
    private const float COLLISION_PLAY_TIME = .2f;

    private CarStats _carStats;
    private PlayerProxy _playerProxy;
    
    private float _collisionTime;
    
    private void Awake()
    {
        _carStats = GetComponent<CarStats>();
        _playerProxy = GetComponent<PlayerProxy>();
        
        if (_carStats == null)
        {
            Debug.LogError("CarStats could not be found on this car! Controller vibration will not work!");
        }

        if (_playerProxy == null)
        {
            Debug.LogError("A PlayerProxy instance could not be found in this car! Controller vibration will not work!");
        }
    }

    private void Update()
    {
        // Missing components are reported once in Awake, so here they are skipped quietly, as is a
        // car that has no player or input state.
        if (_carStats == null || _playerProxy == null || _playerProxy.Player == null || _playerProxy.Player.InputState == null)
        {
            return;
        }
        
        if (_carStats.Collided)
        {
            _collisionTime = Time.time;
            _playerProxy.Player.InputState.SetControllerVibration(InputState.Vibration.High, 100f);
        }
        else if (_carStats.IsDrifting)
        {
            _playerProxy.Player.InputState.SetControllerVibration(InputState.Vibration.Med, 100f);
        }
        else if (_carStats.IsBraking) 
        {
            _playerProxy.Player.InputState.SetControllerVibration(InputState.Vibration.Low, 100f);
        }
        else if (Time.time > _collisionTime + COLLISION_PLAY_TIME)
        {
            _playerProxy.Player.InputState.SetControllerVibration(InputState.Vibration.Off, 100f);
        }
    }
}
