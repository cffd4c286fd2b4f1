using System.Collections.Generic;

/// <summary>
/// Sends each broadcast event to every handler subscribed to its type.
/// Handlers of components that have since been destroyed are dropped.
/// </summary>
public class EventManager : Singleton<EventManager>
{
    private readonly Dictionary<System.Type, List<System.Delegate>> _handlers = new Dictionary<System.Type, List<System.Delegate>>();

    public void Subscribe<T>(System.Action<T> eventDelegate) where T : BroadcastedEvent
    {
        if (!_handlers.TryGetValue(typeof(T), out List<System.Delegate> handlers))
        {
            handlers = new List<System.Delegate>();
            _handlers.Add(typeof(T), handlers);
        }
        handlers.Add(eventDelegate);
    }

    public void Broadcast<T>(T e) where T : BroadcastedEvent
    {
        if (!_handlers.TryGetValue(typeof(T), out List<System.Delegate> handlers))
        {
            return;
        }

        handlers.RemoveAll(handler => handler.Target is UnityEngine.Object target && target == null);
        foreach (System.Action<T> handler in handlers.ToArray())
        {
            handler(e);
        }
    }
}
