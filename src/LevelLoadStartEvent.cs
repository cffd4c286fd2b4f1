/// <summary>
/// Adds no data to BroadcastedEvent; the event is identified by type only.
/// </summary>
public class LevelLoadStartEvent : BroadcastedEvent
{

}
