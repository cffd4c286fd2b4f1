/*
 * Gives the car a fixed number of short forward thrust pulses, one per press. UpdateInput fires a
 * pulse when the input goes from released to pressed, as long as pulses remain. FixedUpdate then
 * accelerates the car forward for ThrustDuration seconds, and when the burn ends it sets the car's
 * velocity to a tenth of what it was at activation. Once no pulses are left, the powerup removes
 * itself.
 */
using UnityEngine;

public class PulseJetPowerup : Powerup
{
    public float ThrustForce = 100f;
    public float ThrustDuration = .15f; // seconds
    public float ReverseMultiplier = 5;
    public int Pulses = 4;
    public ParticleSystem Exhaust;

    bool _inputActive;
    bool _thrustersBurning;
    float _thrustersBurnTime;
    float _thrustSpent;
    bool _inputHeld;
    Vector3 _storedVelocity;

    [Header("Audio")] public AudioSource thrustAudio;

    public override void Init(Transform owner)
    {
        base.Init(owner);
        PowerupAi = new ForwardTargetingAi(.98f);
        Exhaust.Stop(true);
        thrustAudio.Stop();
    }

    public override void UpdateInput(bool state)
    {
        // Input counts only while pulses remain, so holding after the last pulse does nothing.
        _inputActive = state && Pulses > 0;

        if (_inputActive && !_inputHeld)
        {
            _inputHeld = true;
            ActivatePulseJet();
        }
        else if (!_inputActive && _inputHeld)
        {
            _inputHeld = false;
        }
    }

    void ActivatePulseJet()
    {
        _thrustersBurning = true;
        _thrustersBurnTime = ThrustDuration;
        Pulses--;
        // This is the car's velocity when the pulse starts, and it sets the car's speed when the
        // burn ends.
        _storedVelocity = ParentRigidbody.velocity;
    }

    void FixedUpdate()
    {
        if (IsBeingRemoved)
        {
            _inputActive = false;
        }

        if (_thrustersBurning)
        {
            if (_thrustersBurnTime > 0)
            {
                if (!Exhaust.isPlaying)
                {
                    Exhaust.Play(true);
                    thrustAudio.Play();
                }

                _thrustersBurnTime -= Time.fixedDeltaTime;
                // Acceleration mode ignores mass, and a relative force pushes along the car's own
                // forward axis.
                ParentRigidbody.AddRelativeForce(Vector3.forward * ThrustForce, ForceMode.Acceleration);
            }
            else
            {
                _thrustersBurning = false;
                Exhaust.Stop(true);
                thrustAudio.Stop();
                // For example, a car moving at 20 units/s when the pulse began leaves the burn at
                // 2 units/s, whatever speed the thrust reached.
                ParentRigidbody.velocity = _storedVelocity * 0.1f;
            }
        }

        if (Pulses <= 0)
        {
            _inputActive = false;
            Remove();
        }
    }

    void JetThrustSFX()
    {
        thrustAudio.Play();
    }
}
