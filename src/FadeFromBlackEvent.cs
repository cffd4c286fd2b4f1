/// <summary>
/// Adds no members to BroadcastedEvent; its type is its only content.
/// </summary>
public class FadeFromBlackEvent : BroadcastedEvent
{

}
