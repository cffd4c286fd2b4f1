/*
 * A pickup crate that displays the symbol of the powerup inside it and breaks open once.
 * SetPowerup stores the powerup and gives the symbol its texture and class colour; it must run
 * before LateUpdate, which keeps the symbol floating above the crate at a fixed world rotation.
 * FixedUpdate records the rigidbody state into a Rewindable history on each step and writes the
 * current entry back to the body. BreakOpen destroys the crate through Destroyable, and only on
 * its first call.
 */
using UnityEngine;

public class PowerupCrate : MonoBehaviour
{
    public Vector3 SymbolRotation = new Vector3(85, 0, 0);
    public Vector3 SymbolOffset = new Vector3(0, 2.5f, 0);

    public Renderer SymbolRenderer;

    [Header("Lightning")] public GameObject PowerupLightning;
    public GameObject SuperPowerupLightning;

    [HideInInspector] public PowerupUser collidedPowerupUser;
    [HideInInspector] public bool brokenByCar;
    [HideInInspector] public bool brokenByDriver;
    [HideInInspector] public GameObject Powerup;
    [HideInInspector] public Powerup PowerupScript;
    [HideInInspector] public Vector3 brokenByDriverDirection = Vector3.zero;

    // Internal
    private Rewindable<RigidbodyState> _rigidbodyHistory;
    private Transform _symbolTransform;
    private MeshRenderer _powerupMeshRenderer;
    private Rigidbody _rigidbody;
    private Destroyable _destroyable;
    private bool _brokeOpen;

    public void SetPowerup(GameObject inPowerup)
    {
        Powerup = inPowerup;
        PowerupScript = inPowerup.GetComponent<Powerup>();
        _symbolTransform = SymbolRenderer.transform;
        SymbolRenderer.material.mainTexture = PowerupScript.PowerupSymbol;
        SymbolRenderer.material.color = PowerupScript.GetSymbolColor();
        _destroyable = GetComponent<Destroyable>();
    }

    private void LateUpdate()
    {
        // The symbol follows the crate's position but not its rotation. It sits one unit along the
        // crate's up axis plus SymbolOffset, with fixed Euler angles.
        _symbolTransform.position = transform.position + transform.up + SymbolOffset;
        _symbolTransform.eulerAngles = SymbolRotation;
    }

    private void FixedUpdate()
    {
        // The history is created on the first physics step and seeded with the starting state.
        if (_rigidbodyHistory == null)
        {
            _rigidbody = GetComponent<Rigidbody>();
            _rigidbodyHistory = new Rewindable<RigidbodyState>(new RigidbodyState(_rigidbody));
        }

        _rigidbodyHistory.AddValue(new RigidbodyState(_rigidbody));
        _rigidbodyHistory.Current().GetValues(_rigidbody);
    }

    internal void BreakOpen()
    {
        if (_brokeOpen) { return; }
        _destroyable.SpawnEffectAndDestroySelf(true);
        _brokeOpen = true;
    }

    internal void BreakOpenWithLightning(Vector3 targetPoint, bool isSuper = false)
    {
        // The lightning is spawned at the origin, and Init sets its end points from the crate to
        // targetPoint. isSuper selects SuperPowerupLightning instead of PowerupLightning.
        Instantiate(isSuper ? SuperPowerupLightning : PowerupLightning, Vector3.zero, Quaternion.identity).GetComponent<LightningPointToPoint>().Init(transform.position, targetPoint);
        BreakOpen();
    }
}
