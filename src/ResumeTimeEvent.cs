/// <summary>
/// Broadcast by PauseButtonManager.TogglePause when it resumes; adds no members to
/// BroadcastedEvent.
/// </summary>
public class ResumeTimeEvent : BroadcastedEvent
{

}
