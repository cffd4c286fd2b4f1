/*
 * Registers each barrel with ExplosiveBarrelSystem when it wakes and removes it when it is
 * destroyed, using the same ExplosiveBarrelSystemStruct both times. The system runs the barrel
 * from that struct and these public fields. The barrel itself only records its start scale and
 * queues each collision it receives. The queued collisions are left for the system to take out and
 * handle.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A barrel that explodes: fired from a launcher by a dead player, or standing in a level. It registers with
/// ExplosiveBarrelSystem, which runs it, and queues its collisions for the system.
/// </summary>
public class ExplosiveBarrel : MonoBehaviour
{
    /// <summary>
    /// Static and read-only, so each shader property name is turned into an ID once and shared by
    /// every barrel.
    /// </summary>
    public static readonly int ColorId = Shader.PropertyToID("_Color");
    public static readonly int FlashId = Shader.PropertyToID("_Flash");

    [Header("Explosion")]
    public float explosionRadius = 8f;
    public float explosionForce = 3000f;
    public float explosionUpForce = 2f;
    public LayerMask LayersAffectedByExplosion;
    public bool superBarrel;
    public float superDeathRadius;

    [Header("Fuse")]
    public float MinVelocityForExplosion = 5f;
    public float delayBeforeDetonation = 1.5f;
    public float gravityMultiplier;
    public float colorFreq = 10f;
    public float colorSpeed = 1f;

    // Set by ExplosiveBarrelSystem and the launcher that fires it
    [HideInInspector] public Player queuedOwningPlayer;
    [HideInInspector] public Player owningPlayer;
    [HideInInspector] public float detonateTime = -1f;
    [HideInInspector] public bool hasCollided;
    [HideInInspector] public float colorStartTime;
    [HideInInspector] public Vector3 startScale;
    [HideInInspector] public Color playerColor;
    [HideInInspector] public List<GameObject> affectedGameobjects;
    [HideInInspector] public MaterialPropertyBlock barrelMaterialPropertyBlock;
    [HideInInspector] public Queue<Collision> queuedCollisions;
    [HideInInspector] public Resimulatable<RigidbodyState> rigidbodyHistory;
    [HideInInspector] public Resimulatable<float> detonateTimeHistory;
    [HideInInspector] public Resimulatable<bool> isExplodingHistory;

    private ExplosiveBarrelSystemStruct _explosiveBarrelSystemStruct;

    private void Awake()
    {
        // Read in Awake, so it is the scale the barrel was instantiated with, before any later
        // code changes it.
        startScale = transform.localScale;
        // Each of these lookups gives null when the object has no such component. The struct is
        // kept in a field so OnDestroy can deregister exactly the value that was registered here.
        _explosiveBarrelSystemStruct = new ExplosiveBarrelSystemStruct(this, GetComponent<Rigidbody>(), GetComponentInChildren<Renderer>(), GetComponent<Destroyable>());
        Singleton<ExplosiveBarrelSystem>.Instance.RegisterExplosiveBarrelComponent(_explosiveBarrelSystemStruct);
    }

    private void OnDestroy()
    {
        // Without this, the system would keep a struct whose barrel no longer exists.
        Singleton<ExplosiveBarrelSystem>.Instance.DeregisterExplosiveBarrelComponent(_explosiveBarrelSystemStruct);
    }

    /// <summary>
    /// The collision is only queued, not handled here, so the order of handling is left to the
    /// system that drains the queue.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        queuedCollisions.Enqueue(collision);
    }
}
