/// <summary>
/// An empty BroadcastedEvent subclass whose type alone identifies the event.
/// </summary>
public class ShowLoadingScreenEvent : BroadcastedEvent
{

}
