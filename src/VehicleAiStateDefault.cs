/*
 * Holds the steering and bail-out steps shared by the vehicle AI states, plus the default
 * forward-driving state. Each Tick steers first, then may abandon the car, and then picks forward
 * or reverse drive, flipping the steering it just wrote when reversing. A stuck check can abandon
 * the car and hands control to the reverse state.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public static class VehicleAiStateUtility
{
	public static void Steer(VehicleAi vehicleAi, VehicleSensorSuite sensors)
	{
		var steeringValue = vehicleAi.MaximizeTurningForNegativeDots(sensors.TargetToTheRight, sensors.FacingTarget);

		//Turn drifting ON
		if(sensors.RotationalSpeed > 1f && sensors.MovementSpeed > 10f && Mathf.Abs(steeringValue) > 0.2f)
			vehicleAi.UseHandbrake(true);
		else
			vehicleAi.UseHandbrake(false);

		// Scales by 4 and then applies a 0.1 dead zone rescaled to 0..1 with the sign kept. A raw
		// 0.025 becomes 0.1 and then 0; a raw 0.05 becomes 0.2 and then about 0.11; a raw 0.25 or
		// more becomes 1.
		steeringValue *= 4;
		var newAxisValue = Mathf.Clamp01((Mathf.Abs(steeringValue) - 0.1f) * 1.111111f);
		vehicleAi.AiBrain.AiInputBehavior.LeftStickHorizontalAxis = (steeringValue < 0 ? -1 : 1) * newAxisValue;
	}
	
	public static void BailIfNeeded(VehicleAi vehicleAi, VehicleSensorSuite sensors)
	{
		// Desire grows by deltaTime times a random value when the car is stuck, or when both
		// off-map checks fire with no wall ahead and speed above about 1.41 (squared 2). Otherwise
		// it decays by 0.5 per second, clamped to 0..1.
		if(vehicleAi.AiRigidbody.GetComponent<CarStats>().IsStuck)
            sensors.DesireToBail += Time.deltaTime * Random.value;
        else if (sensors.FlyingOffTheMapEndCheck && sensors.FlyingOffTheMapMidCheck && sensors.IsWallAhead == false && vehicleAi.AiRigidbody.velocity.sqrMagnitude > 2f)
            sensors.DesireToBail += Time.deltaTime * Random.value;
        else
            sensors.DesireToBail = Mathf.Clamp01(sensors.DesireToBail - Time.deltaTime * 0.5f);

        //Decide to bail when stuck a few times
        if (sensors.DesireToBail > 0.05f)
        {
            // At 60 fps with an average random of 0.5, about 0.008 is added per frame, so the 0.05
            // bar is crossed in roughly six frames.
            sensors.ThisTransform.GetComponent<CarStats>().WasAbandoned = true;
            vehicleAi.AbandonCar(sensors.ThisTransform);
        }
	}
}

public class VehicleAiStateDefault : IVehicleAiState
{
    public VehicleAi VehicleAi { get; set; }
	
    public VehicleSensorSuite Sensors { get; set; }

    public void InitState()
    {
	}

    public void Tick()
    {
	    // Steering is written before the drive choice below, because reversing negates that axis.
	    VehicleAiStateUtility.Steer(VehicleAi, Sensors);
	    VehicleAiStateUtility.BailIfNeeded(VehicleAi, Sensors);
	    
		//Reverse when blocked or the angle to the target is too high
        var stateTransitionToBackwards =
            (Sensors.LeftWheelBlocked || Sensors.RightWheelBlocked || Sensors.DropoffAhead) &&
            !Sensors.EnemyInDrivingPath;

        // This also reverses when the car is already going backwards and the target is behind it.
        var stateTransitionToBackwardsFacing = Sensors.DrivingBackwards && Sensors.FacingTarget < 0;
        
        if (stateTransitionToBackwards || stateTransitionToBackwardsFacing)
        {
	        VehicleAi.AiBrain.AiInputBehavior.LeftStickHorizontalAxis *= -1f; //Invert the original turning decision
            VehicleAi.DriveBackwards();
        }
        else
        {
            VehicleAi.DriveForwards();
        }

        if (Sensors.CheckIfStuck(Sensors.ThisTransform))
        {
	        // The car is abandoned only once the stuck count exceeds the limit. The timer reset
	        // and the switch to the reverse state happen either way.
	        if (Sensors.TimesStuckInARow > VehicleAi.StuckCyclesBeforeAbandoningCar) {
		        VehicleAi.AbandonCar(Sensors.ThisTransform);
	        }
	        
	        Sensors.ResetStuckTimer();
            VehicleAi.SwitchToReverse();
        }
    }
}
