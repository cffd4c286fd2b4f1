/*
 * Drives an on-foot player character on the physics tick: each FixedUpdate runs either normal
 * control (input, car flip or entry, roll, jump, punch or kick, movement) or, while flailing, a
 * tumbling update that waits for recovery. Direction and button input go into Rewindable histories
 * once per tick, and presses are found by comparing Current with Previous. A punch runs on
 * timestamps set in StartPunch: an impact time when FindPunchedObjects sweeps for targets once, an
 * animation end that locks steering, and a cooldown. After either update the rigidbody state is
 * recorded into a Resimulatable history and its current entry is written back.
 */
using System;
using ECM.Controllers;
using UnityEngine;

public class DriverCharacterController : BaseCharacterController {
    /// <summary>
    /// Only the two attack values are assigned here; they record whether a punch began grounded or
    /// airborne and choose the hit sphere and effect in FindPunchedObjects, which throws for any
    /// other value.
    /// </summary>
    private enum DriverState
    {
        Idle,
        Running,
        Jumping,
        Flailing,
        AirAttack, 
        GoundAttack
    }
    
    [Header("Punch Stats")] 
    public Animator PunchDome;
    public ParticleSystem PunchParticleSystem;
    public EffectsAudio PunchAudio;
    public float PunchRadius = 1.1f;
    public LayerMask PunchableMask;
    public float PunchPower;
    public float PunchUpPower;
    public float PunchDelay;
    public float PunchAnimLength;
    public float PunchImpactDelay;
    /// <summary>
    /// Reused hit buffer, cleared at every impact; it caps one punch at 12 distinct rigidbodies and
    /// doubles as the duplicate list for PunchedThisAlready.
    /// </summary>
    private readonly Rigidbody[] _objectsBeingPunched = new Rigidbody[12];
    
    [Header("Flip Stats")]
    public LayerMask FlipEnterMask;
    public float FlipTorque;
    public float FlipUpForce;
    public float FlipDelay;
    /// <summary>
    /// Another flip is allowed only once FlipDelay seconds have passed since this time.
    /// </summary>
    private float _lastTimeFlipped;
    public float MinimumFlailTime;
    public float MaximumFlailTime;
    
    private Transform     _punchDomeTransform;
    private Material      _punchDomeMaterial;
    
    private Rewindable<Vector3>  _inputDirection;
    private Rewindable<bool>     _punchRequested;
    private Rewindable<bool>      _jumpRequested;
    private Rewindable<bool>      _flipThisFrame;
    private Rewindable<bool>      _rollRequested;
    private Rewindable<bool>      _flailingHistory;
    
    private Resimulatable<RigidbodyState> _rigidbodyHistory;
    
    private float _nextPunchTime;
    private float _punchAnimEndTime;
    private float _punchImpactTime;
    
    /// <summary>
    /// Makes the impact run once per attack, since the impact condition stays true for the rest of
    /// the animation.
    /// </summary>
    private bool _punchOverlapsChecked;
    private bool _jumpPressedWhileFlailing;
    private DriverState _currentDriverState;
    private PlayerProxy _playerProxy;
    
    private float _timeSpentFlailing;
    /// <summary>
    /// A flailing character may recover below this speed; StartFlailing sets it to 2.5 and each
    /// jump press while flailing adds 0.08.
    /// </summary>
    private float _velocityToRecoverFromFlail;

    private static readonly int Flailing = Animator.StringToHash("Flailing");
    private static readonly int Run = Animator.StringToHash("Run");
    private static readonly int FallingDown = Animator.StringToHash("FallingDown");
    private static readonly int JumpingUp = Animator.StringToHash("JumpingUp");
    private static readonly int PunchHash = Animator.StringToHash("Punch");
    private static readonly int KickHash = Animator.StringToHash("Kick");
    private static readonly int EndAttack = Animator.StringToHash("EndAttack");

    private InputState _inputState;
    protected   Rigidbody _rigidbody;
    protected   CapsuleCollider _capsule;
    protected   PhysicMaterial _frictionless;
    private DriverStats _driverStats;

    public override void Awake() {
        base.Awake();
        _playerProxy = GetComponent<PlayerProxy>();
        _rigidbody   = GetComponent<Rigidbody>();
        _capsule     = GetComponent<CapsuleCollider>();
        _driverStats = GetComponent<DriverStats>();
        // Kept so StopFlailing can restore the capsule's starting material after StartFlailing
        // clears it.
        _frictionless = _capsule.sharedMaterial;
        
        _inputDirection = new Rewindable<Vector3>(Vector3.zero);
        _punchRequested = new Rewindable<bool>(false);
        _jumpRequested  = new Rewindable<bool>(false);
        _flipThisFrame  = new Rewindable<bool>(false);
        _rollRequested  = new Rewindable<bool>(false);
        _flailingHistory  = new Rewindable<bool>(false);
        
        _rigidbodyHistory  = new Resimulatable<RigidbodyState>(new RigidbodyState(_rigidbody));
    }

    private void Start() {
        // Read after every Awake has run; if it is null, HandleInput treats the player as giving
        // no input.
        _inputState = _playerProxy.Player.InputState;
    }

    protected override void Animate() {
        animator.SetFloat(Run, movement.forwardSpeed);
        if (movement.isGrounded == false) {
            // Airborne, exactly one flag is set, with zero vertical speed counted as falling;
            // grounded clears both.
            animator.SetBool(FallingDown, movement.velocity.y <= 0);
            animator.SetBool(JumpingUp, movement.velocity.y > 0);
        }
        else {
            animator.SetBool(FallingDown, false);
            animator.SetBool(JumpingUp, false);
        }
    }

    private void StartPunch() {
        // Random.Range with int bounds excludes the upper bound, so punch and kick have even odds.
        animator.SetTrigger(UnityEngine.Random.Range(0, 2) == 0 ? PunchHash : KickHash);
        _driverStats.IsPunching = true;
        // Grounded state is captured now and used at impact even if the character has since landed
        // or left the ground.
        _currentDriverState = isGrounded ? DriverState.GoundAttack : DriverState.AirAttack;
        
        // All three timers count from the press. Example: with PunchDelay 0.6, PunchAnimLength 0.5
        // and PunchImpactDelay 0.2 at t=10, targets are swept on the first tick from 10.2,
        // steering is locked until 10.5, and the next punch can start after 10.6.
        _nextPunchTime    = Time.time + PunchDelay;
        _punchAnimEndTime = Time.time + PunchAnimLength;
        _punchImpactTime  = Time.time + PunchImpactDelay;
        
        _punchOverlapsChecked = false;
    }

    private void FindPunchedObjects() {
        PunchAudio.PlayRandomClip();
        Collider[] punchColliders;
        Vector3 playerPosition = transform.position;
        for (int i = 0; i < _objectsBeingPunched.Length; i++) {
            _objectsBeingPunched[i] = null;
        }

        switch (_currentDriverState) {
            case DriverState.AirAttack:
                // Air kicks sweep 0.75 forward and 0.25 up from the pivot; ground attacks reach
                // further, 1.5 forward and 1.25 up.
                punchColliders = Physics.OverlapSphere(playerPosition + transform.forward * 0.75f + transform.up * 0.25f, PunchRadius, PunchableMask);
                PunchDome.SetTrigger(KickHash);
                break;
            case DriverState.GoundAttack:
                punchColliders = Physics.OverlapSphere(playerPosition + transform.forward * 1.5f + transform.up * 1.25f, PunchRadius, PunchableMask);
                PunchParticleSystem.Emit(1);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        int punchedCount = 0;
        // Several colliders on one rigidbody give one hit; colliders without a rigidbody and the
        // character's own are skipped, and bodies past the twelfth are ignored.
        foreach (Collider punchedObject in punchColliders) {
            if (punchedCount >= _objectsBeingPunched.Length) {
                break;
            }

            if (punchedObject.attachedRigidbody == null || punchedObject.gameObject == gameObject || PunchedThisAlready(punchedObject.attachedRigidbody)) {
                continue;
            }
            
            _objectsBeingPunched[punchedCount] = punchedObject.attachedRigidbody;
            // Bodies without an IObjectInteraction are still recorded but get nothing from here;
            // the hit point is 1.5 up and 1 forward of the character.
            _objectsBeingPunched[punchedCount].GetComponent<IObjectInteraction>()?.Punched(_objectsBeingPunched[punchedCount], transform.forward, transform.position + transform.up * 1.5f + transform.forward, PunchPower, PunchUpPower, _playerProxy.Player);
            punchedCount++;
            
        }

        _punchOverlapsChecked = true;
        // An air attack ends at impact: moving the animation end to now makes IsPerformingAttack
        // false at once, so steering returns next tick, and the cooldown restarts from the impact
        // instead of the press.
        if (_currentDriverState == DriverState.AirAttack) {
            animator.SetTrigger(EndAttack);
            _nextPunchTime = Time.time + PunchDelay;
            _punchAnimEndTime = Time.time;
        }
    }

    private bool PunchedThisAlready(Rigidbody objectToCheck) {
        // Empty slots never match, since the argument is a non-null attachedRigidbody.
        foreach (var punchedObject in _objectsBeingPunched) {
            if (punchedObject == objectToCheck) {
                return true;
            }
        }
        return false;
    }

    private bool IsPerformingAttack() {
        // Before any punch the end time is 0, so this is false.
        return _punchAnimEndTime > Time.time;
    }

    private void FlipOrEnterCar() {
        // Starting 1 m behind lets the 2 m cast of radius 1 reach a car right against the
        // character; the hit must be tagged Vehicle, and the car is taken as the rigidbody's
        // object.
        if (!Physics.SphereCast(transform.position + new Vector3(0, 1, 0) - transform.forward, 1, transform.forward, out RaycastHit carInFront, 2, FlipEnterMask)) {
            return;
        }
        
        if (!carInFront.collider.CompareTag("Vehicle")) {
            return;
        }
        GameObject vehicle = carInFront.rigidbody.gameObject;
        CarStats carStats = vehicle.GetComponent<CarStats>();
        if (carStats.IsCarOccupied) {
            return;
        }
        // An upside-down car gets an impulse torque about the character's right axis plus an
        // upward impulse, at most once per FlipDelay.
        if (carStats.IsCarUpsideDown) {
            if (carStats.IsCarUpsideDown && _lastTimeFlipped + FlipDelay < Time.time) {
                _lastTimeFlipped = Time.time;
                carInFront.rigidbody.AddTorque(transform.right * FlipTorque, ForceMode.Impulse);
                carInFront.rigidbody.AddForce(transform.up * FlipUpForce, ForceMode.Impulse);
            }
        }
        else {
            PlayerProxy vehicleProxy = vehicle.GetComponent<PlayerProxy>();
            if (vehicleProxy.gameObject != null && vehicleProxy.Player == null) {
                // A car cannot be entered within 0.3 s of its SpawnTime.
                if (!carStats.IsCarUpsideDown && carStats.SpawnTime + 0.3f < Time.time) {
                    Rigidbody carInFrontRigidbody = vehicle.GetComponent<Rigidbody>();
                    Transform carInFrontTransform = carInFrontRigidbody.transform;
                    // Jolts the car with a downward velocity change of 3 at its left side.
                    carInFrontRigidbody.AddForceAtPosition(carInFrontTransform.up * -3, carInFrontTransform.position - carInFrontTransform.right, ForceMode.VelocityChange);

                    carStats.TimeWhenLastMounted = Time.time;
                    carStats.IsCarOccupied = true;
                    MonoSingleton<CarStateSingletonComponent>.Instance.DeregisterUnoccupiedCar(vehicle.transform);
                    CustomLogger.LogDebug("P" + _playerProxy.Player.PlayerNumber + " just entered " + vehicle.name);
                    // The car's proxy takes the Player and becomes its current object, then this
                    // proxy is cleared and the driver destroyed; the log above must come first
                    // because it reads _playerProxy.Player.
                    vehicleProxy.Player = _playerProxy.Player;
                    vehicleProxy.Player.CurrentGameobject = vehicle;
                    _playerProxy.Player = null;
                    GetComponent<Destroyable>().DestroySelfWithNoEffect(false);
                }
            }
        }
    }
    protected override void HandleInput() {
        Vector3 newDirection = Vector3.zero;
        if (_inputState == null) {
            newDirection.x = 0;
            newDirection.z = 0;
        }
        else {
            newDirection.x = _inputState.GetValue(Norrinex.Action.RunHorizontal);
            newDirection.z = _inputState.GetValue(Norrinex.Action.RunVertical);
        }

        if (_driverStats.BurnedAmount > 0f) {
            // Burn wobble: Perlin noise remapped from 0..1 to -1..1 per axis, with a per-instance
            // offset so each burning character staggers differently.
            newDirection.x += Mathf.PerlinNoise(Time.time * 2, gameObject.GetInstanceID() / 3437.165f) * 2f - 1f;
            newDirection.z += Mathf.PerlinNoise(Time.time * 2, gameObject.GetInstanceID() / 4653.82f) * 2f - 1f;
        }

        float curMagnitude = newDirection.magnitude;
        // Snaps to the nearest 45° while keeping magnitude. Example: (0.3, 0, 0.9) is 18.4°,
        // rounds to 0°, giving (0, 0, 0.95); near-zero input is kept as is.
        if (newDirection.magnitude > 0.001f) {
            float newAngle = Mathf.Atan2(newDirection.x, newDirection.z) * Mathf.Rad2Deg;
            newAngle = Mathf.Round(newAngle / 45) * 45;

            newDirection = Quaternion.Euler(0, newAngle, 0) * Vector3.forward * curMagnitude;
        }

        _inputDirection.AddValue(newDirection);
        // During an attack the input is still recorded, but moveDirection keeps its last value.
        if (!IsPerformingAttack()) {
            
            moveDirection = _inputDirection.Current();
        }

        if (_inputState != null) {
            // Both branches add exactly one value per button, so Current and Previous always
            // compare consecutive ticks.
            _flipThisFrame.AddValue(_inputState.GetAction(Norrinex.Action.FlipEnterCar));
            _rollRequested.AddValue(_inputState.GetAction(Norrinex.Action.Roll));
            _jumpRequested.AddValue(_inputState.GetAction(Norrinex.Action.Jump));
            _punchRequested.AddValue(_inputState.GetAction(Norrinex.Action.Punch));
        }
        else {
            _flipThisFrame.AddValue(false);
            _rollRequested.AddValue(false);
            _jumpRequested.AddValue(false);
            _punchRequested.AddValue(false);
        }
    }

    private void FlailingInput() {
        if (_jumpRequested.Current()) {
            if (_jumpPressedWhileFlailing == false) {
                _jumpPressedWhileFlailing = true;
                // Only the press edge counts. Example: five presses raise the threshold from 2.5
                // to 2.9, so recovery comes at a higher speed.
                _velocityToRecoverFromFlail += 0.08f;
            }
        }
        else {
            if (_jumpPressedWhileFlailing) {
                _jumpPressedWhileFlailing = false;
            }
        }
    }

    public void StartFlailing() {
        _driverStats.IsFlailing = true;
        movement.enabled = false;
        // With the material cleared, movement off, gravity on and rotation unfrozen, the rigidbody
        // tumbles under plain physics.
        _capsule.material = null;
        _rigidbody.useGravity = true;
        _rigidbody.freezeRotation = false;
        animator.SetBool(Flailing, true);
        _timeSpentFlailing = 0f;
        _velocityToRecoverFromFlail = 2.5f;
    }

    private void StopFlailing() {
        _driverStats.IsFlailing = false;
        movement.enabled = true;
        _capsule.sharedMaterial = _frictionless;
        _rigidbody.useGravity = false;
        _rigidbody.freezeRotation = true;
        animator.SetBool(Flailing, _driverStats.IsFlailing);
        // Keeps only yaw so the character stands upright after tumbling.
        _rigidbody.rotation = Quaternion.Euler(0, transform.localEulerAngles.y, 0);
    }
    
    public override void FixedUpdate() {
        if (_driverStats.IsFlailing) {
            FlailingUpdate();
        }
        else {
            NormalUpdate();
        }
        _rigidbodyHistory.AddValue(new RigidbodyState(_rigidbody));
        _rigidbodyHistory.Current().GetValues(_rigidbody);
    }

    public override void Update() {}

    private void NormalUpdate() {
        HandleInput();
        if (_driverStats.IsFlailing) {
            return;
        }
        // A roll here starts flailing, yet this tick still runs the attack checks and Move;
        // FlailingUpdate takes over next tick.
        HandleFlipRollJump();
       
        if (IsPerformingAttack()) {
            if (_punchImpactTime <= Time.time && _punchOverlapsChecked == false) {
                FindPunchedObjects();
            }
        }
        else if (_punchRequested.Current() && _punchRequested.Previous() == false && _nextPunchTime < Time.time) {
            StartPunch();
        }
        else {
            RotateTowardsMoveDirection();
            Animate();
        }
        Move();
    }

    private void HandleFlipRollJump() {
        if (_flipThisFrame.Current() && _flipThisFrame.Previous() == false) {
            FlipOrEnterCar();
        }

        if (_rollRequested.Current() && _rollRequested.Previous() == false) {
            StartFlailing();
            // Pushes the freed rigidbody with the flat input direction times 10, as a default-mode
            // force.
            _rigidbody.AddForce(new Vector3(_inputDirection.Current().x, 0, _inputDirection.Current().z) * 10f);
        }

        jump = _jumpRequested.Current();
    }

    private void FlailingUpdate() {
        HandleInput();
        FlailingInput();
        // Recovers when slow enough after the minimum time, or regardless once past the maximum;
        // the timer is compared before this tick's increment.
        if ((_rigidbody.velocity.magnitude < _velocityToRecoverFromFlail && _timeSpentFlailing > MinimumFlailTime) || _timeSpentFlailing > MaximumFlailTime) {
            StopFlailing();
        }
        _timeSpentFlailing += Time.deltaTime;
    }
}
