using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Maintains the state of the pause menu button to reflect if the game is paused or not
/// </summary>
public class PauseButtonManager : MonoBehaviour
{
    public TimeScaleSystem TimeScaleSystem;

    private Text _buttonText;

	private void Start() 
    {
        // Broadcasting pause on start means each scene opens with time stopped.
        Singleton<EventManager>.Instance.Broadcast(new PauseTimeEvent());
    }
	
	private void Update() 
    {
        // The child Text is looked up lazily and retried every frame until found.
        if (_buttonText == null)
        {
            _buttonText = GetComponentInChildren<Text>();
        }

        // The label names the action a click would take, not the current state.
        _buttonText.text = TimeScaleSystem.pausedMultiplier > 0 ? "Pause" : "Resume";
	}

    /// <summary>
    /// Broadcasts events to change the time scale pausedMultiplier. Causes multiple GameplaySystems to start or stop moving.
    /// </summary>
    public void TogglePause()
    {
        if (TimeScaleSystem.pausedMultiplier > 0)
        {
            Singleton<EventManager>.Instance.Broadcast(new PauseTimeEvent());
            MonoSingleton<GameStateSingletonComponent>.Instance.IsPaused = true;
        }
        else
        {
            Singleton<EventManager>.Instance.Broadcast(new ResumeTimeEvent());
            MonoSingleton<GameStateSingletonComponent>.Instance.IsPaused = false;
        }
    }
}
