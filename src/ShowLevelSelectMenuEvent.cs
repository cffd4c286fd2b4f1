/// <summary>
/// Declares nothing beyond BroadcastedEvent; its type is its only content.
/// </summary>
public class ShowLevelSelectMenuEvent : BroadcastedEvent
{
	
}
