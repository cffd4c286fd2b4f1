/*
 * Gives the owner a fixed number of short upward bursts, one per press of the input. UpdateInput
 * turns the held state into a single trigger on the rising edge, which spends a jump and arms a
 * 0.15 second burn. FixedUpdate applies upward acceleration while the burn lasts, then one
 * downward kick, and removes the powerup once no jumps remain.
 */
using UnityEngine;

public class JumpJetPowerup : Powerup
{
    public ParticleSystem Exhaust;

    public float ThrustForce = 100f;
    public int Jumps = 4;
    private bool _inputActive;
    private bool _thrustersBurning;
    private float _thrustersBurnTime;
    private float _thrustSpent;
    private bool _inputHeld;

    [Header("Audio")]
    public AudioSource thrustAudio;

    public override void Init(Transform owner)
    {
        base.Init(owner);
        Exhaust.Stop(true);
        thrustAudio.Stop();
    }

    public override void UpdateInput(bool state)
    {
        // Holding the input does not repeat jumps; the input has to be released and pressed again.
        _inputActive = state && Jumps > 0;
        if (_inputActive && !_inputHeld)
        {
            _inputHeld = true;
            ActivateJumpJets();
        }
        else if (!_inputActive && _inputHeld)
        {
            _inputHeld = false;
            ResetJumpJets();
        }
    }

    private void ResetJumpJets()
    {
    }

    private void ActivateJumpJets()
    {
        _thrustersBurning = true;
        _thrustersBurnTime = 0.15f;
        Jumps--;
    }

    private void FixedUpdate()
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
                ParentRigidbody.AddRelativeForce(Vector3.up * ThrustForce, ForceMode.Acceleration);
            }
            else
            {
                _thrustersBurning = false;
                Exhaust.Stop(true);
                thrustAudio.Stop();
                // For one step this applies downward acceleration at five times ThrustForce, which
                // is 500 with the default of 100.
                ParentRigidbody.AddRelativeForce(5 * -ThrustForce * Vector3.up, ForceMode.Acceleration);
            }
        }

        if (Jumps <= 0)
        {
            _inputActive = false;
            Remove();
        }
    }
}
