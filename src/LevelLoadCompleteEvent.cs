/// <summary>
/// Declares nothing beyond BroadcastedEvent; listeners can tell it apart only by its type.
/// </summary>
public class LevelLoadCompleteEvent : BroadcastedEvent
{

}
