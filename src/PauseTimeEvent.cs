/// <summary>
/// Broadcast by PauseButtonManager in Start and when TogglePause pauses; adds no members.
/// </summary>
public class PauseTimeEvent : BroadcastedEvent
{

}
