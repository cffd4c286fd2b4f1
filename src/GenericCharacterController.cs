using ECM.Components;
using UnityEngine;

/// <summary>
/// Generic character controller.
/// Handles character's persistent traits: speed, acceleration, jumpHeight, etc.
/// </summary>

public class GenericCharacterController : MonoBehaviour
{
  #region FIELDS

#pragma warning disable 0649

  [Header("Steering"), SerializeField, Tooltip("Maximum movement speed (in m/s).")]
  private float _speed = 5.0f;

  [SerializeField,
      Tooltip("Maximum turning speed (in deg/s).")]
  private float _angularSpeed = 540.0f;

  [SerializeField, Tooltip("The rate of change of velocity.")]
  private float _acceleration = 20.0f;

  [SerializeField, Tooltip("The rate at which the character's slows down.")]
  private float _deceleration = 20.0f;

  [SerializeField,
      Tooltip("Setting that affects movement control. Higher values allow faster changes in direction.\n"
          + "If useBrakingFriction is false, this also affects the ability to stop more quickly when braking.")]
  private float _groundFriction = 4.0f;

  [SerializeField,
      Tooltip(
          "Should brakingFriction be used to slow the character? If false, groundFriction will be used.")]
  private bool _useBrakingFriction = true;

  [SerializeField,
      Tooltip("Friction coefficient applied when braking (when there is no input acceleration).\n"
          + "Only used if useBrakingFriction is true, otherwise groundFriction is used.")]
  private float _brakingFriction = 8.0f;

  [Tooltip("Friction coefficient applied when 'not grounded'."), SerializeField]
  private float _airFriction = 0.0f;

  [SerializeField, Range(0, 1),
      Tooltip("When not grounded, the amount of lateral movement control available to the character.\n" +
              "0 - no control, 1 - full control.")]
  private float _airControl = 0.2f;

  [Header("Jump"), SerializeField, Tooltip("The initial jump height (in meters).")]
  private float _baseJumpHeight = 1.5f;

  [SerializeField, Tooltip("The extra jump time (e.g. holding jump button) in seconds.")]
  private float _extraJumpTime = 0.5f;

  [SerializeField,
      Tooltip(
          "Acceleration while jump button is held down, given in meters / sec^2.")]
  private float _extraJumpPower = 25.0f;

  [SerializeField,
      Tooltip("How early before hitting the ground you can press jump, and still perform the jump.\n"
          + "Typical values goes from 0.05f to 0.5f.")]
  private float _jumpToleranceTime = 0.15f;
  
  [Tooltip("Maximum mid-air jumps"), SerializeField]
  private float _maxMidAirJumps;

  #endregion

  protected InputState CurrentInputState;

#pragma warning restore 0649
  #region FIELDS

  private Vector3 _moveDirection;
  protected PhysicMaterial _frictionless;
  
  private bool _allowVerticalMovement;
  private bool _jump;
  private bool _canJump = true;
  private bool _isJumping;
  private bool _updateJumpTimer;
  private float _jumpTimer;
  private float _jumpButtonHeldDownTimer;
  private int _midAirJumpCount;

  #endregion

  #region PROPERTIES

  protected CharacterMovement movement { get; private set; }
  public Animator animator { get; set; }
  public CapsuleCollider capsule { get; set; }
  protected Rigidbody rigidbody { get; set; }

  /// <summary>
  /// Disable or enable the character vertical movement.
  /// </summary>

  public bool allowVerticalMovement
  {
    get => _allowVerticalMovement;

    set
    {
      _allowVerticalMovement = value;

      // Let vertical motion be managed by ECM GroundMotor

      if (movement)
      {
        movement.useGravity = !_allowVerticalMovement;
      }
    }
  }

  /// <summary>
  /// Maximum movement speed (in m/s).
  /// </summary>

  public float speed
  {
    get => _speed;
    // Negative values are clamped to zero, here and in the other setters.
    set => _speed = Mathf.Max(0f, value);
  }

  /// <summary>
  /// Maximum turning speed (in deg/s).
  /// </summary>

  public float angularSpeed
  {
    get => _angularSpeed;
    set => _angularSpeed = Mathf.Max(0f, value);
  }

  /// <summary>
  /// The rate of change of velocity.
  /// </summary>

  public float acceleration
  {
    // Airborne acceleration is scaled by airControl, for example 20 × 0.2 = 4.
    get => movement.isGrounded ? _acceleration : _acceleration * airControl;

    set => _acceleration = Mathf.Max(0f, value);
  }

  /// <summary>
  /// The rate at which the character's slows down.
  /// </summary>

  public float deceleration
  {
    get => movement.isGrounded ? _deceleration : _deceleration * airControl;

    set => _deceleration = Mathf.Max(0f, value);
  }

  /// <summary>
  /// Setting that affects movement control. Higher values allow faster changes in direction.
  /// If useBrakingFriction is false, this also affects the ability to stop more quickly when braking.
  /// [e.g: 0.1f -> Ice ... 8f -> Carpet]
  /// </summary>
  
  public float groundFriction
  {
    // While airborne this returns airFriction, which is 0 by default.
    get => movement.isGrounded ? _groundFriction : airFriction;
    set => _groundFriction = Mathf.Max(0f, value);
  }

  /// <summary>
  /// Should brakingFriction be used to slow the character?
  /// If false, GroundFriction will be used.
  /// </summary>

  public bool useBrakingFriction
  {
    get => _useBrakingFriction;
    set => _useBrakingFriction = value;
  }

  /// <summary>
  /// Friction coefficient applied when braking (when there is no input acceleration).
  /// Only used if useBrakingFriction is true, otherwise groundFriction is used.
  /// </summary>

  public float brakingFriction
  {
    // Same airborne substitution as groundFriction.
    get => movement.isGrounded ? _brakingFriction : airFriction;
    set => _brakingFriction = Mathf.Max(0f, value);
  }

  /// <summary>
  /// Friction coefficient applied when 'not grounded'.
  /// </summary>

  public float airFriction
  {
    get => _airFriction;
    set => _airFriction = Mathf.Max(0f, value);
  }

  /// <summary>
  /// When not grounded, the amount of lateral movement control available to the character.
  /// 0 - no control, 1 - full control.
  /// </summary>

  public float airControl
  {
    get => _airControl;
    set => _airControl = Mathf.Clamp01(value);
  }

  /// <summary>
  /// The initial jump height (in meters).
  /// </summary>

  public float baseJumpHeight
  {
    get => _baseJumpHeight;
    set => _baseJumpHeight = Mathf.Max(0f, value);
  }

  /// <summary>
  /// Jump impulse (in Newton-seconds) used to reach 'baseJumpHeight' given actual gravity.
  /// </summary>

  public float jumpImpulse => Mathf.Sqrt(2f * baseJumpHeight * movement.gravity);

  /// <summary>
  /// The extra jump time (e.g. holding jump button) in seconds.
  /// </summary>

  public float extraJumpTime
  {
    get => _extraJumpTime;
    set => _extraJumpTime = Mathf.Max(0f, value);
  }

  /// <summary>
  /// Acceleration while jump button is held down, given in meters / sec^2.
  /// </summary>

  public float extraJumpPower
  {
    get => _extraJumpPower;
    set => _extraJumpPower = Mathf.Max(0f, value);
  }

  /// <summary>
  /// How early before hitting the ground you can press jump, and still perform the jump?
  /// </summary>

  public float jumpToleranceTime
  {
    get => _jumpToleranceTime;
    set => _jumpToleranceTime = Mathf.Clamp(value, 0f, 1f); // tolerance time can't be greater than 1s.
  }
  public float maxMidAirJumps {
    get => _maxMidAirJumps;
    set => _maxMidAirJumps = Mathf.Max(0f, value);
  }

  /// <summary>
  /// Character jump state.
  /// </summary>

  public bool jump
  {
    get => _jump;

    set
    {
      // Releasing the button re-arms jumping and resets the hold timer, so each press yields at
      // most one jump.
      if (_jump && !value) // button up
      {
        _canJump = true;
        _jumpButtonHeldDownTimer = 0f;
      }

      _jump = value;

      // Jump button held down?

      if (_jump)
      {
        // This accumulates once per assignment, so the timer is only correct if jump is set
        // exactly once per step.
        _jumpButtonHeldDownTimer += Time.deltaTime;
      }
    }
  }

  /// <summary>
  /// Is the character currently jumping?
  /// </summary>

  public bool isJumping
  {
    get
    {
      // Update jump state

      if (_isJumping && movement.velocity.y < 0.0001f)
      {
        // Reading isJumping clears the flag once upward velocity stops. The getter therefore has a
        // side effect.
        _isJumping = false;
      }

      return _isJumping;
    }
  }

  /// <summary>
  /// Is the character currently falling? (Let VerticalMotor to solve the model).
  /// </summary>

  public bool isFalling => !movement.isGrounded && movement.velocity.y < 0.0001f;

  /// <summary>
  /// Is the character currently grounded?
  /// </summary>

  public bool isGrounded => movement.isGrounded;

  /// <summary>
  /// The normalized direction the character wants to move in.
  /// This is what gets set by the input controller.
  /// </summary>

  public Vector3 moveDirection
  {
    get => _moveDirection;
    // Diagonal input such as (1, 0, 1), with magnitude 1.41, is clamped to length 1, so speed caps
    // the result.
    set => _moveDirection = Vector3.ClampMagnitude(value, 1.0f);
  }

  #endregion

  #region METHODS

  /// <summary>
  /// Rotate the character to face at the given direction at 'angularSpeed' deg/sec rate.
  /// </summary>

  public void RotateTowards(Vector3 direction, bool onlyXZ = true)
  {
    movement.Rotate(direction, angularSpeed, onlyXZ);
  }

  public void RotateTowardsMoveDirection(bool onlyXZ = true)
  {
    RotateTowards(moveDirection, onlyXZ);
  }

  public void RotateTowardsVelocity(bool onlyXZ = true)
  {
    RotateTowards(movement.velocity, onlyXZ);
  }

  /// <summary>
  /// Applies jump impulse (if jump button is pressed) at character's position along the ground normal.
  /// </summary>

  protected void Jump()
  {
    // A jump needs the button held, not yet consumed since the last release, grounding, and a hold
    // no longer than jumpToleranceTime. A press held 0.2 s before landing with a 0.15 tolerance
    // does not jump.
    if (!_jump) return;
    if (!_canJump) return;

    // Jump only if grounded

    if (!movement.isGrounded) return;
    
    // Check tolerance time

    if (_jumpButtonHeldDownTimer > _jumpToleranceTime) return;

    // Allow jump (until jump button up)

    _canJump = false;

    // This character can jump

    _isJumping = true;

    // The jump force extra timer (skyrocket)

    _updateJumpTimer = true;

    // Add a vertical velocity
    // (v = v0 +/- a*t --> v = sqrt(2*h*g))

    movement.ApplyVerticalImpulse(jumpImpulse);
  }
  protected void MidAirJump() {
    // The count resets on landing, before the input checks, so it resets even without a press.
    if (_midAirJumpCount > 0 && movement.isGrounded) {
      _midAirJumpCount = 0;
    }
    if (!_jump) return;
    if (!_canJump) return;

    // Jump only if not grounded

    if (movement.isGrounded) return;
    // The limit is a float. A value of 1.5 allows two mid-air jumps, since counts 0 and 1 pass and
    // 2 stops.
    if(_midAirJumpCount >= _maxMidAirJumps) return;
    // Allow jump (until jump button up)
    _midAirJumpCount++;
    // This consumes the press, so another mid-air jump needs a release first.
    _canJump = false;

    // This character can jump

    _isJumping = true;

    // The jump force extra timer (skyrocket)

    _updateJumpTimer = true;

    // Add a vertical velocity
    // (v = v0 +/- a*t --> v = sqrt(2*h*g))

    movement.ApplyVerticalImpulse(jumpImpulse);
  }
  /// <summary>
  /// Updates jump timer, allowing some jump extra force time.
  /// </summary>

  protected void UpdateJumpTimer()
  {
    if (!_updateJumpTimer) return;

    // Releasing jump ends the boost for the rest of this jump. With extraJumpTime 0 this branch is
    // never taken, so no division by zero happens.
    if (_jump && _jumpTimer < _extraJumpTime)
    {
      var jumpProgress = _jumpTimer / _extraJumpTime;

      // Apply extra jump power at the beginning of the jump

      var extraPower = Mathf.Lerp(_extraJumpPower, 0f, jumpProgress);
      movement.ApplyForce(Vector3.up * extraPower, ForceMode.Acceleration);

      // Add extra jump time

      _jumpTimer = Mathf.Min(_jumpTimer + Time.deltaTime, _extraJumpTime);
    }
    else
    {
      _jumpTimer = 0f;
      _updateJumpTimer = false;
    }
  }

  /// <summary>
  /// Calculate the desired velocity (vector indicating both direction and speed).
  /// </summary>

  protected virtual Vector3 CalcDesiredVelocity()
  {
    // moveDirection is already clamped to length 1, so speed is the maximum.
    return moveDirection * speed;
  }

  /// <summary>
  /// Character move
  /// </summary>

  protected void Move()
  {
    // Calculate desired velocity

    var desiredVelocity = CalcDesiredVelocity();

    // Perform the actual character movement

    movement.Move(
        desiredVelocity, // desired velocity
        100f, // maxSpeed
        acceleration, // acceleration
        deceleration, // deceleration
        groundFriction, // friction
        useBrakingFriction ? brakingFriction : groundFriction, // brakingFriction
        true); // useSeparateBrakingFriction

    // Jump

    Jump();

    // Mid Air Jump
    MidAirJump();

    // Update jump timer

    UpdateJumpTimer();
  }

  /// <summary>
  /// Inspector only...
  /// </summary>

  public virtual void OnValidate()
  {
    // Re-assigning through the setters clamps inspector values and re-applies the gravity flag to
    // movement.
    allowVerticalMovement = _allowVerticalMovement;

    // Steering

    speed = _speed;
    angularSpeed = _angularSpeed;

    acceleration = _acceleration;
    deceleration = _deceleration;
    brakingFriction = _brakingFriction;
    groundFriction = _groundFriction;

    airFriction = _airFriction;
    airControl = _airControl;

    // Jump

    baseJumpHeight = _baseJumpHeight;
    extraJumpTime = _extraJumpTime;
    extraJumpPower = _extraJumpPower;
    jumpToleranceTime = _jumpToleranceTime;
    maxMidAirJumps = _maxMidAirJumps;
  }

#endregion

#region MONOBEHAVIOUR_METHODS

  public virtual void Awake()
  {
    movement = GetComponent<CharacterMovement>();
    // GetComponentInChildren also checks this object itself.
    animator = GetComponentInChildren<Animator>();
    capsule = GetComponent<CapsuleCollider>();
    rigidbody = GetComponent<Rigidbody>();
    _frictionless = capsule.sharedMaterial;
  }

#endregion // MONOBEHAVIOUR_METHODS
}
