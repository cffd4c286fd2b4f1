/*
 * Base class for the powerups a car carries. Init attaches the powerup to the owner's transform,
 * caches the owner's PlayerProxy and Rigidbody, and records the owning player when the car has
 * one. Subclasses call Init first and then set their own AI. Subclasses implement UpdateInput and
 * call Remove when spent; Remove triggers every removal animation and destroys the object 1.5
 * seconds later, after PrepareForDestruction.
 */
using System.Collections;
using System;
using UnityEngine;

public abstract class Powerup : MonoBehaviour
{
    [Header("Crate Appearance")]
    public Texture2D PowerupSymbol;
    public PowerupClass PowerupType;
    public IPowerupAi PowerupAi;

    [Header("Generic Settings")] public GameObject UnboxedEffect;
    public Animator[] PowerupAnimators;

    [HideInInspector]
    public Player OwningPlayer;

    public Transform OwningTransform;

    protected bool IsBeingRemoved = false;
    readonly int _removePowerupHash = Animator.StringToHash("RemovePowerup");
    protected PlayerProxy PlayerProxy;
    protected Rigidbody ParentRigidbody;

    public abstract void UpdateInput(bool state);

    public virtual void Init(Transform owner)
    {
        OwningTransform = owner;
        PlayerProxy = owner.GetComponent<PlayerProxy>();
        // Snapping to the owner's position and rotation before parenting makes the powerup sit
        // exactly on the owner.
        transform.SetPositionAndRotation(owner.position, owner.rotation);
        transform.parent = owner;
        ParentRigidbody = owner.GetComponent<Rigidbody>();

        // A car without a player leaves OwningPlayer null, and subclasses then pass null on as the
        // shooter.
        if (PlayerProxy.Player != null)
        {
            OwningPlayer = PlayerProxy.Player;
            CustomLogger.LogDebug("P" + OwningPlayer.PlayerNumber + " just picked up a " + gameObject.name);
        }
        else
        {
            CustomLogger.LogDebug("An empty car just picked up a " + gameObject.name);
        }
    }

    public virtual bool ProcessCollision(Collision collision)
    {
        return true;
    }

    public virtual void Remove()
    {
        // Subclasses check this flag to ignore input during the 1.5-second removal delay.
        IsBeingRemoved = true;

        foreach (var animator in PowerupAnimators)
        {
            animator.SetTrigger(_removePowerupHash);
        }

        StartCoroutine(DelayedDestroy(1.5f));
    }

    protected IEnumerator DelayedDestroy(float delay)
    {
        yield return new WaitForSeconds(delay);

        PrepareForDestruction();

        Destroy(gameObject);
    }

    protected virtual void PrepareForDestruction()
    {
    }

    /// <summary>
    /// These are the symbol tints for each powerup class, which GetSymbolColor returns for crates.
    /// </summary>
    private readonly Color _utilityColor = new Color(0f, 1.25f, 6f, 0.6f);
    private readonly Color _weaponColor = new Color(6f, 1.25f, 0f, 0.6f);
    private readonly Color _enderColor = new Color(6f, 1.8f, 12f, 1f);

    public Color GetSymbolColor()
    {
        switch (PowerupType)
        {
            case PowerupClass.Weapon:
                return _weaponColor;
            case PowerupClass.Utility:
                return _utilityColor;
            case PowerupClass.GameEnder:
                return _enderColor;
            default:
                // Only the three defined classes are valid. Any other value cast to PowerupClass
                // throws.
                throw new ArgumentOutOfRangeException();
        }
    }

    public enum PowerupClass
    {
        Weapon, // 0
        Utility, // 1
        GameEnder // 2
    }
}
