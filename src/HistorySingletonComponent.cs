using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rewind and replay state: every recorded buffer, the objects spawned this round, and the rewind in progress.
/// </summary>
public class HistorySingletonComponent : MonoSingleton<HistorySingletonComponent>
{
    public List<RingBuffer<object>> BufferList = new List<RingBuffer<object>>();
    public Queue<GameObject> SpawnedGameObjects = new Queue<GameObject>();

    public bool InReplayMode;
    public bool InResimulateMode;
    public bool NeedsRewindForResimulate;
    public int RewindRequest;
    public int RewindFramesRemaining;
}
