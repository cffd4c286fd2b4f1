/*
 * Returns 1 at most once per second whatever the sensors report; the first tick fires once
 * Time.time is past zero.
 */
using UnityEngine;

public class MissileLauncherAi : IPowerupAi
{
    private float _nextTriggerTime;
    
    public float Tick(VehicleSensorSuite sensors) {
        if (_nextTriggerTime < Time.time)
        {
            _nextTriggerTime = Time.time + 1f;
            return 1f;
        }
        
        return 0f;
    }
}
