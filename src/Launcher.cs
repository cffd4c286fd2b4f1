/*
 * Declares a player's catapult launcher as tuning values plus runtime state, with no per-frame
 * logic of its own. In Awake it bundles itself with the PlayerProxy, LauncherStats and Animator on
 * the same object into a LauncherSystemStruct and registers that with the LauncherSystem
 * singleton. OnDestroy deregisters the same struct.
 */
using UnityEngine;

/// <summary>
/// RequireComponent makes the editor add a LauncherStats, so Awake's GetComponent for it finds one;
/// the PlayerProxy and Animator it passes have no such guarantee.
/// </summary>
[RequireComponent(typeof(LauncherStats))]
public class Launcher : MonoBehaviour
{
    public PlayerProxy     PlayerProxy;
    public Transform       arm;
    public GameObject      barrel;
    public Transform       rotator;
    public Renderer[]      playerColorParts;
    public Renderer        barrelRenderer;
    public LauncherStats   launcherStats;
    public ParticleSystem  StrongBarrelParticles;
    public ParticleSystem  SuperBarrelParticles;
    public Renderer        SuperBarrelRenderer;
    public AnimationCurve  resetCurve;
    
    // Catapult Properties
    [Header("Catapult Properties")]
    public float turnSpeed           = 40.0f;
    public float releaseSpeed        = 750.0f;
    public float releaseAngleMax     = -10.0f;
    public float resetWaitTime       = 2.0f;
    public float resetTime           = 0.5f;
    /// <summary>
    /// Unity does not serialize internal fields, so these never show in the inspector and keep
    /// their initializer values unless code changes them.
    /// </summary>
    internal    float chargeSpeed    = 75.0f;
    internal    float resetMaxMultiplier = 4.0f;

    // Barrel Properties
    [Header("Barrel Properties")]
    public float launchPowerLow      = 300.0f;
    public float launchPowerHigh     = 1100.0f;
    public float launchTorque        = 50.0f;
    public float launchAngle         = 30f;
    internal    float startRot           = -30f;
    internal    float chargedRot         = -65f;
    internal    float releaseAngle       = 15f;

    internal UnityEngine.Quaternion initialOrientation;
    internal float                  resetWaitTimer;
    internal float                  resetTimer;
    internal bool                   resetTrigger;
    /// <summary>
    /// Both IDs are hashed once per type, so animator and material property lookups avoid hashing
    /// strings on every call.
    /// </summary>
    internal static readonly int    IsActiveId = Animator.StringToHash("IsActive");
    internal static readonly int    ColorId = Shader.PropertyToID("_Color");
    internal Vector3                activePosition;
    internal Vector3                inactivePosition;

    // Input
    internal float                  lStickHorizontal;
    internal float                  lStickVertical;

    internal float                  timeActive;
    internal bool                   release;
    internal bool                   reset;

    // Networking
    internal float                 armAngle;
    internal float                 launcherYaw;
    internal Rewindable<float>     armAngleHistory;
    internal Rewindable<float>     launcherYawHistory;

    internal Rewindable<bool>      barrelVisibilityHistory;

    internal float                 chargeNormalized;
    
    internal bool                  barrelLaunched;
    internal int                   lastBarrelType;

    internal Color PlayerColor;
    internal MaterialPropertyBlock PlayerColorPropertyBlock;

    private LauncherSystemStruct _launcherSystemStruct;

    private void Awake()
    {
        // The struct is kept in a field so that OnDestroy deregisters the exact instance
        // registered here.
        _launcherSystemStruct = new LauncherSystemStruct(this, GetComponent<PlayerProxy>(), GetComponent<LauncherStats>(), GetComponent<Animator>());
        Singleton<LauncherSystem>.Instance.RegisterLauncherSystemComponent(_launcherSystemStruct);
    }

    private void OnDestroy()
    {
        Singleton<LauncherSystem>.Instance.DeregisterLauncherSystemComponent(_launcherSystemStruct);
    }
}
