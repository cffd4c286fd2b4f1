/*
 * Reverses for a random 0.75 to 1.25 seconds with the steering flipped to suit, then asks for the
 * forward state. While a wheel is blocked or a drop-off lies ahead, and no enemy is in the path,
 * it drives forward instead.
 */
using UnityEngine;

public class VehicleAiStateReversing : IVehicleAiState {
    public VehicleAi VehicleAi { get; set; }
    public VehicleSensorSuite Sensors { get; set; }

    private float _timeOut;

    public void InitState()
    {
        _timeOut = Random.Range(0.75f, 1.25f);
    }

    public void Tick() {
        _timeOut -= Time.deltaTime;

        // The switch is requested, but the rest of this Tick still runs and writes drive input
        // once more.
        if (_timeOut <= 0f) {
            VehicleAi.SwitchToForward();
        }
        
	    VehicleAiStateUtility.Steer(VehicleAi, Sensors);
	    VehicleAiStateUtility.BailIfNeeded(VehicleAi, Sensors);
	    
        if ((Sensors.LeftWheelBlocked || Sensors.RightWheelBlocked || Sensors.DropoffAhead) && !Sensors.EnemyInDrivingPath) {
            VehicleAi.DriveForwards();
        } else {
            //Keep reversing and change steering to match the backwards orientation
            VehicleAi.AiBrain.AiInputBehavior.LeftStickHorizontalAxis *= -1f;
            VehicleAi.DriveBackwards();
        }

        // Being stuck while reversing resets the stuck timer and returns to forward, after the
        // same abandon check as the default state.
        if (Sensors.CheckIfStuck(Sensors.ThisTransform))
        {
	        if (Sensors.TimesStuckInARow > VehicleAi.StuckCyclesBeforeAbandoningCar) {
		        VehicleAi.AbandonCar(Sensors.ThisTransform);
	        }
	        
	        Sensors.ResetStuckTimer();
            VehicleAi.SwitchToForward();
        }
    }
}
