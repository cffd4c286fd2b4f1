/*
 * Destroys registered objects whose positions leave the current arena's bounds, checking them once
 * per Tick. Register and Unregister only enqueue, and Tick applies those queues before scanning,
 * so the tracked list changes only at the start of a Tick. Objects found outside the bounds are
 * gathered into a separate queue and destroyed after the scan, either through their Destroyable
 * component or directly. Initialize must run first, because it caches the match component and
 * subscribes the round-complete handler that empties the tracked list and the pending queues.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoundingBoxDestructionSystem : Singleton<BoundingBoxDestructionSystem>, IGameSystem
{
    private readonly List<BoundsDestructable> _boundsDestructables = new List<BoundsDestructable>();

    private readonly Queue<BoundsDestructable> _boundsDestructablesRegistry = new Queue<BoundsDestructable>();
    private readonly Queue<BoundsDestructable> _boundsDestructablesUnregistry = new Queue<BoundsDestructable>();

    private readonly Queue<BoundsDestructable> _toDestroy = new Queue<BoundsDestructable>();
    
    private MatchSingletonComponent _matchStateSingleton;

    public void Initialize()
    {
        Singleton<EventManager>.Instance.Subscribe<RoundCompleteEvent>(OnRoundComplete);

        _matchStateSingleton = MonoSingleton<MatchSingletonComponent>.Instance;
    }

    public void Tick()
    {
        // Registrations are applied before unregistrations, so an object queued for both since the
        // last Tick ends up untracked.
        while (_boundsDestructablesRegistry.Count > 0)
        {
            _boundsDestructables.Add(_boundsDestructablesRegistry.Dequeue());
        }
        
        while (_boundsDestructablesUnregistry.Count > 0)
        {
            _boundsDestructables.Remove(_boundsDestructablesUnregistry.Dequeue());
        }
        
        // Matches are only queued here, because removing from the list inside this foreach would
        // throw InvalidOperationException.
        foreach (var boundsDestructable in _boundsDestructables)
        {
            if (!IsOutsideBounds(boundsDestructable.transform)) continue;
            
            _toDestroy.Enqueue(boundsDestructable);
        }

        while (_toDestroy.Count > 0)
        {
            var destructable = _toDestroy.Dequeue();
            
            _boundsDestructables.Remove(destructable);
            var destroyable = destructable.GetComponent<Destroyable>();
            
            if (destroyable != null)
            {
                destroyable.SpawnEffectAndDestroySelf(true);
                continue;
            }
            
            Object.Destroy(destructable.gameObject);
        }
    }

    private void OnRoundComplete(RoundCompleteEvent eventdelegate)
    {
        _boundsDestructables.Clear();
        _boundsDestructablesRegistry.Clear();
        _toDestroy.Clear();
    }

    private bool IsOutsideBounds(Transform transform)
    {
        // With no arena, nothing counts as out of bounds.
        if (_matchStateSingleton.CurrentArena == null)
        {
            return false;
        }

        // X and z are limits on absolute distance from the origin, and y is only a lower floor.
        // With ArenaBounds (50, -10, 50), a position of (60, 0, 0) fails the x test and (0, -12,
        // 0) fails the floor test.
        if (Mathf.Abs(transform.position.x) > _matchStateSingleton.CurrentArena.ArenaBounds.x)
        {
            return true;
        }

        if (transform.position.y < _matchStateSingleton.CurrentArena.ArenaBounds.y)
        {
            return true;
        }

        if (Mathf.Abs(transform.position.z) > _matchStateSingleton.CurrentArena.ArenaBounds.z)
        {
            return true;
        }

        // Every comparison with NaN is false, so a NaN coordinate passes the three tests above and
        // is caught only here.
        if (transform.position == Vector3.positiveInfinity || transform.position == Vector3.negativeInfinity ||
            float.IsNaN(transform.position.x) || float.IsNaN(transform.position.y) ||
            float.IsNaN(transform.position.z))
        {
            Debug.LogError($"Destroying player with invalid transform {transform}");
            return true;
        }

        return false;
    }

    public void RegisterBoundsDestructable(BoundsDestructable destructable)
    {
        _boundsDestructablesRegistry.Enqueue(destructable);
    }

    public void UnregisterBoundsDestructable(BoundsDestructable destructable)
    {
        _boundsDestructablesUnregistry.Enqueue(destructable);
    }
}
