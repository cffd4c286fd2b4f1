/*
 * Once per tick, turns the pending rumble request on each player's input state into motor commands
 * on that player's Rewired controller, then clears the request. Requests are recorded by
 * InputState.SetControllerVibration, and None means nothing is pending. Initialize must run before
 * Tick, because Tick reads the player list through the singleton it caches.
 */
using System;
using Rewired;

public class ControllerRumbleSystem : IGameSystem
{
    /// <summary>
    /// Motor strengths on Rewired's 0 to 1 scale; the first argument to SetVibration picks motor 0
    /// or motor 1.
    /// </summary>
    private const float NO_VIBRATION_INTENSITY = 0.0f;
    private const float LOW_VIBRATION_INTENSITY = 0.1f;
    private const float MED_VIBRATION_INTENSITY = 0.3f;
    private const float HIGH_VIBRATION_INTENSITY = 1.0f;

    private PlayerStateSingletonComponent _playerStateSingleton;

    public void Initialize()
    {
        _playerStateSingleton = MonoSingleton<PlayerStateSingletonComponent>.Instance;
    }

    public void Tick()
    {
        foreach (var currPlayer in _playerStateSingleton.Players)
        {
            var playerInputState = currPlayer.InputState;
            if (playerInputState.VibrationState == InputState.Vibration.None) continue;

            // Players driven by any other behavior get no rumble, but their request is still
            // cleared below.
            if (playerInputState.InputBehavior is RewiredBehavior inputBehavior)
            {
                switch (playerInputState.VibrationState)
                {
                    case InputState.Vibration.Off:
                        // Off sets both motors to zero at once, with no duration.
                        inputBehavior.Player.SetVibration(0, NO_VIBRATION_INTENSITY);
                        inputBehavior.Player.SetVibration(1, NO_VIBRATION_INTENSITY);
                        break;
                    case InputState.Vibration.Low:
                        // Low drives only motor 1.
                        inputBehavior.Player.SetVibration(1, LOW_VIBRATION_INTENSITY, playerInputState.RumbleDuration);
                        break;
                    case InputState.Vibration.Med:
                        inputBehavior.Player.SetVibration(0, MED_VIBRATION_INTENSITY, playerInputState.RumbleDuration);
                        inputBehavior.Player.SetVibration(1, MED_VIBRATION_INTENSITY, playerInputState.RumbleDuration);
                        break;
                    case InputState.Vibration.High:
                        inputBehavior.Player.SetVibration(0, HIGH_VIBRATION_INTENSITY, playerInputState.RumbleDuration);
                        inputBehavior.Player.SetVibration(1, HIGH_VIBRATION_INTENSITY, playerInputState.RumbleDuration);
                        break;
                    default:
                        // None never reaches here because of the continue above, so only an
                        // undefined enum value throws.
                        throw new ArgumentOutOfRangeException();
                }
                
            }

            // Resetting makes each request fire once; the controller then runs it for
            // RumbleDuration rather than having it resent every tick.
            playerInputState.VibrationState = InputState.Vibration.None;
        }
    }
}
