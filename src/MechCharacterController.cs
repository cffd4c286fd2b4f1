/*
 * Reads a player's buttons each frame and acts on them in the next physics step, where FixedUpdate
 * runs the mech in one fixed order: landing and stumbling are checked first, then input may start
 * a punch, jump attack or taunt, then clip time fires the timed events on MechFootEffects, then
 * the mech turns, moves, loses stumble force and takes footsteps. _clipTime is the shared clock:
 * it counts from the spawn through the transform, and each new punch, slam pause or taunt resets
 * it. MechStats holds the control, attack, taunt and stumble state this code reads and writes, and
 * every hit goes through HitAround to each struck body's IObjectInteraction.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The mech, driven by its player's input: runs, jumps, punches what is in front of it, slams the ground when it
/// lands from a jump attack, taunts, and stumbles under the force of the hits it takes (MechStats.StumbleForce).
/// The mech's animation clips are absent, so the controller keeps each clip's time itself and sends MechFootEffects
/// the animation events the clips would send, at the times set under Clip Timings.
/// </summary>
public class MechCharacterController : GenericCharacterController
{
    [Header("Clip Timings")]
    [Tooltip("Transform clip: TransformComplete, the car has unfolded into the mech (seconds from the spawn).")]
    public float TransformCompleteTime = 0.4f;
    [Tooltip("Transform clip: ControlEngaged at its end, the player takes control (seconds from the spawn).")]
    public float ControlEngagedTime = 0.8f;
    [Tooltip("Run cycle: a foot hits the ground (LeftFootHit and RightFootHit in turn) this often at full speed.")]
    public float StepTime = 0.35f;
    [Tooltip("Punch clip: Uppercut or UppercutAlt at its start, PunchImpact this long after.")]
    public float PunchImpactTime = 0.25f;
    [Tooltip("Punch clip length; the mech stands while it plays.")]
    public float PunchLength = 0.6f;
    [Tooltip("Slam clip: after LandingAttack the mech stays crouched this long.")]
    public float SlamPauseTime = 0.6f;
    [Tooltip("Taunt clip length; the mech stands while it plays.")]
    public float TauntLength = 1.5f;

    [Header("Punch Stats")]
    [Tooltip("The layers of what the mech's punches and slams hit.")]
    public LayerMask PunchableMask;
    /// <summary>
    /// Together these place the punch sphere PunchReach ahead of and PunchHeight above the mech's
    /// position, PunchRadius wide; with 3, 2.5 and 2 it reaches from 1 to 5 units ahead.
    /// </summary>
    public float PunchReach = 3f;
    public float PunchHeight = 2.5f;
    public float PunchRadius = 2f;
    [Tooltip("The impulse of a punch: a car takes it times its MechPunchPowerMultiplier, a mech's stumble force is it times its own.")]
    public float PunchPower = 4000f;
    public float PunchUpPower = 1500f;

    [Header("Slam Stats")]
    [Tooltip("How far in front the slam clip brings the fists down, where MechFootEffects puts its effect.")]
    public float SlamDistance = 6f;
    /// <summary>
    /// The slam sphere is centred SlamDistance ahead at the mech's own height; with 6 and 5 it
    /// reaches from 1 to 11 units ahead and 5 to each side.
    /// </summary>
    public float SlamRadius = 5f;
    public float SlamPower = 5000f;
    public float SlamUpPower = 4000f;
    [Tooltip("The speed of the dive a jump attack starts.")]
    public float SlamFallSpeed = 20f;

    [Header("Stumble Stats")]
    [Tooltip("A stumble force this strong takes control away until it has decayed below it again.")]
    public float StumbleThreshold = 5f;
    public float MinimumStumbleTime = 0.5f;

    /// <summary>
    /// Animator parameter names are hashed once for the class, so SetTrigger, SetFloat and SetBool
    /// skip the string lookup.
    /// </summary>
    private static readonly int Run = Animator.StringToHash("Run");
    private static readonly int Grounded = Animator.StringToHash("Grounded");
    private static readonly int Stumbling = Animator.StringToHash("Stumbling");
    private static readonly int PunchHash = Animator.StringToHash("Punch");
    private static readonly int PunchAltHash = Animator.StringToHash("PunchAlt");
    private static readonly int JumpAttackHash = Animator.StringToHash("JumpAttack");
    private static readonly int TauntHash = Animator.StringToHash("Taunt");

    /// <summary>
    /// Rigidbodies already struck by the current HitAround call; it is cleared at the start of each
    /// call, so a body with several colliders in the sphere is hit once per call.
    /// </summary>
    private readonly List<Rigidbody> _objectsBeingHit = new List<Rigidbody>();

    private PlayerProxy _playerProxy;
    private MechStats _mechStats;
    private MechFootEffects _footEffects;

    // Input read each frame, kept for the next physics step
    private Vector3 _runInput;
    private bool _jumpHeld;
    private bool _jumpPressed;
    private bool _punchPressed;
    private bool _tauntPressed;

    /// <summary>
    /// Seconds since the clip in play began: from the spawn until the first action, then since the
    /// last punch, slam pause or taunt started.
    /// </summary>
    private float _clipTime;
    /// <summary>
    /// Keeps PunchImpact to one per punch, since the clip time stays past PunchImpactTime for the
    /// rest of the punch.
    /// </summary>
    private bool _punchImpactSent;
    /// <summary>
    /// Its parity picks the punch: odd counts play Punch with Uppercut, even counts PunchAlt with
    /// UppercutAlt, so the first punch is an uppercut.
    /// </summary>
    private int _punchCount;
    /// <summary>
    /// Run-cycle progress toward the next footstep, in seconds scaled by the share of top speed.
    /// </summary>
    private float _stepTime;
    private bool _leftFootNext;
    private float _timeSpentStumbling;
    /// <summary>
    /// Starts true so the first physics step is not taken for a landing.
    /// </summary>
    private bool _wasGrounded = true;

    public override void Awake()
    {
        base.Awake();
        _playerProxy = GetComponent<PlayerProxy>();
        _mechStats = GetComponent<MechStats>();
        _footEffects = GetComponent<MechFootEffects>();
    }

    private void Update()
    {
        // Without a player or an input state the method returns and leaves the input fields as
        // they were last read.
        CurrentInputState = _playerProxy.Player?.InputState;
        if (CurrentInputState == null)
        {
            return;
        }

        _runInput = new Vector3(CurrentInputState.GetValue(Norrinex.Action.RunHorizontal), 0f, CurrentInputState.GetValue(Norrinex.Action.RunVertical));
        _jumpHeld = CurrentInputState.GetAction(Norrinex.Action.Jump);
        // Presses are OR-ed in, so a press in any frame between physics steps is kept until
        // FixedUpdate reads and clears it.
        _jumpPressed |= CurrentInputState.GetActionDown(Norrinex.Action.Jump);
        _punchPressed |= CurrentInputState.GetActionDown(Norrinex.Action.Punch);
        _tauntPressed |= CurrentInputState.GetActionDown(Norrinex.Action.Taunt1);
    }

    private void FixedUpdate()
    {
        // In FixedUpdate Time.deltaTime is the fixed step, so clip, stumble and step times advance
        // by one physics step per call.
        _clipTime += Time.deltaTime;
        // Landing runs before input and compares isGrounded with _wasGrounded from the end of the
        // previous step, so a jump attack becomes its slam pause before anything new can start.
        UpdateLanding();
        // Stumbling is settled before input, so a stumble that begins this step already blocks
        // control in it.
        UpdateStumbling();

        if (_mechStats.ControlEnabled && !_mechStats.IsStumbling)
        {
            HandleInput();
        }
        else
        {
            // Without control the mech neither runs nor jumps by itself; the stumble force still
            // moves it through CalcDesiredVelocity.
            moveDirection = Vector3.zero;
            jump = false;
        }
        // Presses are cleared even when ignored, so one made during a stumble or the transform
        // does not fire once control returns.
        _jumpPressed = false;
        _punchPressed = false;
        _tauntPressed = false;

        // Runs after HandleInput, so an action started this step has a clip time of zero and fires
        // its timed events only in later steps.
        UpdateClip();
        RotateTowardsMoveDirection();
        Move();
        DecayStumbleForce();
        UpdateFootsteps();
        Animate();
        _wasGrounded = isGrounded;
    }

    /// <summary>The mech runs where the stick points, and is pushed by the stumble force on top.</summary>
    protected override Vector3 CalcDesiredVelocity()
    {
        // Only the horizontal part of the stumble force is added; its y is dropped.
        return base.CalcDesiredVelocity() + new Vector3(_mechStats.StumbleForce.x, 0f, _mechStats.StumbleForce.z);
    }

    private void HandleInput()
    {
        // free means no punch, jump attack or slam pause under way and no taunt; while not free
        // the mech stands still and cannot jump.
        bool free = _mechStats.CurrentAttackType == MechStats.AttackType.None && !_mechStats.IsTaunting;
        moveDirection = free ? _runInput : Vector3.zero;
        jump = free && (_jumpHeld || _jumpPressed);

        if (!free)
        {
            return;
        }
        // A punch press wins over a taunt press in the same step; on the ground it punches, in the
        // air it starts the jump attack.
        if (_punchPressed)
        {
            if (isGrounded)
            {
                StartPunch();
            }
            else
            {
                StartJumpAttack();
            }
        }
        else if (_tauntPressed && isGrounded)
        {
            _mechStats.IsTaunting = true;
            _clipTime = 0f;
            animator.SetTrigger(TauntHash);
        }
    }

    private void StartPunch()
    {
        _mechStats.IsPunching = true;
        _mechStats.CurrentAttackType = MechStats.AttackType.Grounded;
        _clipTime = 0f;
        _punchImpactSent = false;
        _punchCount++;

        if (_punchCount % 2 == 1)
        {
            animator.SetTrigger(PunchHash);
            _footEffects.Uppercut();
        }
        else
        {
            animator.SetTrigger(PunchAltHash);
            _footEffects.UppercutAlt();
        }
    }

    // Both fists come down: the mech dives and slams the ground where it lands
    private void StartJumpAttack()
    {
        _mechStats.IsPunching = true;
        _mechStats.CurrentAttackType = MechStats.AttackType.Jumping;
        _clipTime = 0f;
        animator.SetTrigger(JumpAttackHash);
        _footEffects.TwoHandedAttack();
        // Keeps the horizontal velocity and replaces the vertical one, so with SlamFallSpeed 20
        // the mech drops at 20 units per second from the start of the attack, whether it was
        // rising or falling.
        movement.velocity = new Vector3(movement.velocity.x, -SlamFallSpeed, movement.velocity.z);
    }

    /// <summary>
    /// Clears every action flag at once; called when a clip runs out and on the first step of a
    /// stumble.
    /// </summary>
    private void EndAction()
    {
        _mechStats.IsPunching = false;
        _mechStats.IsTaunting = false;
        _mechStats.CurrentAttackType = MechStats.AttackType.None;
    }

    // The events of the clip playing, by its time: the transform at the spawn, then a punch, a slam or a taunt
    private void UpdateClip()
    {
        // Until control is engaged the clock counts from the spawn: at the defaults
        // TransformComplete fires once at 0.4 s and control arrives at 0.8 s, and no attack or
        // taunt is checked meanwhile.
        if (!_mechStats.ControlEnabled)
        {
            if (!_mechStats.TransformComplete && _clipTime >= TransformCompleteTime)
            {
                _mechStats.TransformComplete = true;
                _footEffects.TransformComplete();
            }
            if (_clipTime >= ControlEngagedTime)
            {
                _mechStats.ControlEnabled = true;
                _footEffects.ControlEngaged();
            }
            return;
        }

        // Jumping has no case here: a jump attack only ends when UpdateLanding sees the mech touch
        // down.
        switch (_mechStats.CurrentAttackType)
        {
            case MechStats.AttackType.Grounded:
                if (!_punchImpactSent && _clipTime >= PunchImpactTime)
                {
                    _punchImpactSent = true;
                    _footEffects.PunchImpact();
                }
                if (_clipTime >= PunchLength)
                {
                    EndAction();
                }
                break;
            case MechStats.AttackType.SlamPause:
                if (_clipTime >= SlamPauseTime)
                {
                    EndAction();
                }
                break;
        }

        if (_mechStats.IsTaunting && _clipTime >= TauntLength)
        {
            EndAction();
        }
    }

    private void UpdateLanding()
    {
        // Acts only on the step where the mech goes from airborne to grounded.
        if (!isGrounded || _wasGrounded)
        {
            return;
        }

        if (_mechStats.CurrentAttackType == MechStats.AttackType.Jumping)
        {
            // The jump attack becomes SlamPause with a fresh clock, so UpdateClip keeps the mech
            // in place for SlamPauseTime before it is free again.
            _mechStats.CurrentAttackType = MechStats.AttackType.SlamPause;
            _clipTime = 0f;
            _footEffects.LandingAttack();
        }
        else
        {
            _footEffects.Landing();
        }
    }

    // A stumble force past the threshold, or a hard hit (MechInteraction sets IsStumbling), breaks off what the mech
    // is doing; the stumble ends once it has lasted long enough and the force has decayed
    private void UpdateStumbling()
    {
        // The force is measured before this step's decay, which DecayStumbleForce applies later in
        // FixedUpdate.
        float stumbleForce = _mechStats.StumbleForce.magnitude;
        if (stumbleForce >= StumbleThreshold)
        {
            _mechStats.IsStumbling = true;
        }
        if (!_mechStats.IsStumbling)
        {
            return;
        }

        // A zero timer marks the first stumbling step; only then is the current action broken off
        // and the stumble logged.
        if (_timeSpentStumbling == 0f)
        {
            EndAction();
            CustomLogger.LogDebug(name + " stumbles.");
        }
        _timeSpentStumbling += Time.deltaTime;

        // Both conditions must hold: a hit that sets IsStumbling with little force still lasts
        // MinimumStumbleTime (0.5 s), and a strong force lasts longer. A force of 12 decaying by
        // 10 per second ends the stumble about 0.7 s in, when it drops under 5.
        if (_timeSpentStumbling >= MinimumStumbleTime && stumbleForce < StumbleThreshold)
        {
            _mechStats.IsStumbling = false;
            _timeSpentStumbling = 0f;
        }
    }

    private void DecayStumbleForce()
    {
        // Shortens the force by StumbleForceDecay per second, never below zero, and ClampMagnitude
        // keeps its direction: a force of 8 with a decay of 20 and a 0.02 s step becomes 7.6.
        float left = Mathf.Max(0f, _mechStats.StumbleForce.magnitude - _mechStats.StumbleForceDecay * Time.deltaTime);
        _mechStats.StumbleForce = Vector3.ClampMagnitude(_mechStats.StumbleForce, left);
    }

    // The run cycle puts a foot down every StepTime at full speed, less often when slower
    private void UpdateFootsteps()
    {
        // Only horizontal speed counts, so falling or being knocked upward takes no steps.
        float groundSpeed = new Vector3(movement.velocity.x, 0f, movement.velocity.z).magnitude;
        if (!isGrounded || groundSpeed < 0.1f)
        {
            // Because of this reset, the first step after starting to run or after landing comes a
            // full interval later.
            _stepTime = 0f;
            return;
        }

        // Progress scales with the share of top speed: at half of speed, a StepTime of 0.35 s
        // gives a step every 0.7 s.
        _stepTime += Time.deltaTime * groundSpeed / speed;
        if (_stepTime < StepTime)
        {
            return;
        }

        _stepTime = 0f;
        // _leftFootNext starts false and is flipped before use, so the first step is the left
        // foot, and the feet then alternate.
        _leftFootNext = !_leftFootNext;
        if (_leftFootNext)
        {
            _footEffects.LeftFootHit();
        }
        else
        {
            _footEffects.RightFootHit();
        }
    }

    private void Animate()
    {
        animator.SetFloat(Run, movement.forwardSpeed);
        animator.SetBool(Grounded, isGrounded);
        animator.SetBool(Stumbling, _mechStats.IsStumbling);
    }

    /// <summary>Animation event PunchImpact: punches what is within reach in front of the mech.</summary>
    public void HitPunchables()
    {
        Vector3 punchCenter = transform.position + transform.forward * PunchReach + Vector3.up * PunchHeight;
        HitAround(punchCenter, PunchRadius, PunchPower, PunchUpPower, false);
    }

    /// <summary>Animation event LandingAttack: hits everything around where the fists slam the ground, outward.</summary>
    public void HandleLandingAttack()
    {
        Vector3 slamCenter = transform.position + transform.forward * SlamDistance;
        HitAround(slamCenter, SlamRadius, SlamPower, SlamUpPower, true);
    }

    private void HitAround(Vector3 center, float radius, float power, float upPower, bool outward)
    {
        _objectsBeingHit.Clear();
        foreach (Collider hitCollider in Physics.OverlapSphere(center, radius, PunchableMask))
        {
            Rigidbody hitRigidbody = hitCollider.attachedRigidbody;
            // Colliders without a rigidbody, the mech's own body and bodies already hit in this
            // call are skipped.
            if (hitRigidbody == null || hitRigidbody == rigidbody || _objectsBeingHit.Contains(hitRigidbody))
            {
                continue;
            }
            _objectsBeingHit.Add(hitRigidbody);

            // The hit point is where the collider's bounding box comes nearest the center, or the
            // center itself when the center lies inside the box.
            Vector3 hitPoint = hitCollider.bounds.ClosestPoint(center);
            Vector3 direction = transform.forward;
            Vector3 away = hitRigidbody.position - center;
            away.y = 0f;
            // A slam pushes each body horizontally away from its center, but a body within 0.1
            // units of the center falls back to the mech's forward direction; every punch uses
            // forward.
            if (outward && away.sqrMagnitude > 0.01f)
            {
                direction = away.normalized;
            }
            // Bodies without an IObjectInteraction get nothing, and the mech's player is passed
            // along with the force.
            hitRigidbody.GetComponent<IObjectInteraction>()?.MechPunched(hitRigidbody, direction, hitPoint, power, upPower, _playerProxy.Player);
        }
    }
}
