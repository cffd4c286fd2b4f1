using UnityEngine;

// Class that controls objects that need to be destroyed when they leave the arena boundaries
public class BoundsDestructable : MonoBehaviour
{
    /// <summary>
    /// Registration here and unregistration in OnDestroy are paired so the system never keeps
    /// destroyed entries.
    /// </summary>
    private void Awake()
    {
        Singleton<BoundingBoxDestructionSystem>.Instance.RegisterBoundsDestructable(this);
    }
    
    private void OnDestroy()
    {
        Singleton<BoundingBoxDestructionSystem>.Instance.UnregisterBoundsDestructable(this);
    }
}
