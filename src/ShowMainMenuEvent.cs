/// <summary>
/// Adds no members to BroadcastedEvent; only its type tells listeners apart.
/// </summary>
public class ShowMainMenuEvent : BroadcastedEvent
{

}
