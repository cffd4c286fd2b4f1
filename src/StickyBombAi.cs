/*
 * Returns 1 when the one-second cooldown has passed and a living player lies in a wide forward
 * cone, and it restarts the cooldown only then.
 */
using UnityEngine;

public class StickyBombAi : IPowerupAi
{
    private float _nextTriggerTime;

    public float Tick(VehicleSensorSuite sensors) {
        if (_nextTriggerTime < Time.time)
        {
            foreach (var player in MonoSingleton<PlayerStateSingletonComponent>.Instance.Players) {
                if (player.IsDead || player.CurrentGameobject == null)
                    continue;
            
                var currentPosition = sensors.ThisTransform.position;
                var targetPositionDifference = (player.CurrentGameobject.transform.position - currentPosition).normalized;
                // 0.75 is the cosine of about 41 degrees. Until a player is found, the check
                // repeats every tick.
                if (Vector3.Dot(sensors.ThisTransform.forward, targetPositionDifference) > 0.75f)
                {
                    _nextTriggerTime = Time.time + 1f;
                    return 1f;
                }
            }
        }

        return 0f;
    }
}
