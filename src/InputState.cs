/*
 * Wraps one InputBehavior and forwards every action query to it. It also carries a keyboard flag
 * and a pending rumble request, which ControllerRumbleSystem reads and then resets each tick.
 */
using Norrinex;

public class InputState : IActionMappable
{
    public InputBehavior InputBehavior;
    public bool IsKeyboard;
    public Vibration VibrationState;
    public float RumbleDuration;

    /// <summary>
    /// Hidden so that instances are built only with a behavior to forward to.
    /// </summary>
    private InputState()
    {
        
    }

    public InputState(InputBehavior behavior)
    {
        InputBehavior = behavior;
    }

    public bool GetAction(Norrinex.Action action)
    {
        return InputBehavior.GetAction(action);
    }
    
    public bool GetActionRepeating(Norrinex.Action action)
    {
        return InputBehavior.GetActionRepeating(action);
    }
    
    public bool GetActionUp(Norrinex.Action action)
    {
        return InputBehavior.GetActionUp(action);
    }

    public bool GetActionDown(Norrinex.Action action)
    {
        return InputBehavior.GetActionDown(action);
    }

    public float GetValue(Norrinex.Action action)
    {
        return InputBehavior.GetValue(action);
    }

    public void SetAction(Norrinex.Action action)
    {
        InputBehavior.SetAction(action);
    }

    public bool AnyInputDetected()
    {
        return InputBehavior.AnyInputDetected();
    }

    public enum Vibration
    {
        /// <summary>
        /// None means no request is pending, whereas Off is an explicit request to stop both
        /// motors.
        /// </summary>
        None,
        Off,
        Low,
        Med,
        High
    }

    public void SetControllerVibration(Vibration vibrationIntensity, float duration)
    {
        // Only records the request; a second call before the next rumble tick replaces the first.
        VibrationState = vibrationIntensity;
        RumbleDuration = duration;

    }
}
