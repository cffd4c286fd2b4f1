/// <summary>
/// Adds no data to BroadcastedEvent; listeners can tell it apart only by type.
/// </summary>
public class ShowKeypadMenuEvent : BroadcastedEvent
{

}
