/// <summary>
/// Declares no fields or methods; the event is identified by type only.
/// </summary>
public class ShowControlsSettingsMenuEvent : BroadcastedEvent
{
	
}
