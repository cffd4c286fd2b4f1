/// <summary>
/// An empty BroadcastedEvent subclass, distinguished from other events by type alone.
/// </summary>
public class ShowGameSettingsMenuEvent : BroadcastedEvent
{
	
}
