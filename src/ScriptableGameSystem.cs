using UnityEngine;

/// <summary>
/// A game system kept as an asset, so that it can hold settings and be referenced by the systems runner.
/// </summary>
public abstract class ScriptableGameSystem : ScriptableObject, IGameSystem
{
    public abstract void Initialize();
    public abstract void Tick();
}
