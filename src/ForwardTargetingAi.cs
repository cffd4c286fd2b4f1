/*
 * Returns 1 when any living player with a GameObject lies inside the vehicle's forward cone, whose
 * width is set by the threshold passed in, and returns 0 otherwise.
 */
using UnityEngine;

public class ForwardTargetingAi : IPowerupAi
{
    private float _dotThreshold = 0.95f;
    
    public ForwardTargetingAi(float DotThreshold)
    {
        _dotThreshold = DotThreshold;
    }
    
    public float Tick(VehicleSensorSuite sensors) {

        foreach (var player in MonoSingleton<PlayerStateSingletonComponent>.Instance.Players) {
            if (player.IsDead || player.CurrentGameobject == null)
                continue;
            
            var currentPosition = sensors.ThisTransform.position;
            var targetPositionDifference = (player.CurrentGameobject.transform.position - currentPosition).normalized;
            // Both vectors are unit length, so the dot product is the cosine of the angle between
            // them; 0.95 accepts about 18 degrees either side.
            if (Vector3.Dot(sensors.ThisTransform.forward, targetPositionDifference) > _dotThreshold)
                return 1f;
        }

        return 0f;
    }
}
