using UnityEngine;

/// <summary>
/// Stops and restarts the game's time: PauseTimeEvent sets pausedMultiplier to 0 and ResumeTimeEvent to 1, and
/// Time.timeScale follows it, so that gameplay and its fixed steps stand still while the game is paused.
/// </summary>
[CreateAssetMenu(menuName = "Systems/Time Scale System")]
public class TimeScaleSystem : ScriptableGameSystem
{
    public float pausedMultiplier = 1f;

    public override void Initialize()
    {
        SetMultiplier(1f);
        Singleton<EventManager>.Instance.Subscribe<PauseTimeEvent>(eventArguments => SetMultiplier(0f));
        Singleton<EventManager>.Instance.Subscribe<ResumeTimeEvent>(eventArguments => SetMultiplier(1f));
    }

    public override void Tick()
    {
    }

    private void SetMultiplier(float multiplier)
    {
        pausedMultiplier = multiplier;
        Time.timeScale = multiplier;
    }
}
