/*
 * Lets the owner nearly freeze its car in place while input is held, drawing down a charge
 * measured in seconds. UpdateInput only records the request. FixedUpdate spends charge and damps
 * velocity and spin, and it sets the animator, audio and CarStats flag. It switches them back off
 * when the input is released, and Remove does the same when the powerup goes away.
 */
using System.Collections.Generic;
using UnityEngine;

public class KineticDamperPowerup : Powerup
{
    public Animator Animator;
    public float DampingCharge = 4;
    private static readonly int IsActive = Animator.StringToHash("IsActive");
    private ParticleSystem.EmitParams _blastEmitParams;
    private CarStats _carStats;

    [Header("Audio")]
    public AudioSource DampingAudio;

    private bool _dampingRequested;
    private bool _dampingActive;

    public override void Init(Transform owner)
    {
        base.Init(owner);
        _carStats = owner.GetComponent<CarStats>();
        DampingAudio.Stop();
    }

    public override void UpdateInput(bool state)
    {
        if (state && DampingCharge > 0)
        {
            _dampingRequested = true;
        }
        else
        {
            _dampingRequested = false;
        }
    }

    void FixedUpdate()
    {
        if (IsBeingRemoved)
        {
            return;
        }
        if (DampingCharge <= 0f)
        {
            Remove();
        }
        else if (_dampingRequested)
        {
            Animator.SetBool(IsActive, true);
            if (!_dampingActive) DampingAudio.Play();
            _dampingActive = true;
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so a charge of 4
            // lasts about 200 held steps at 0.02 s.
            DampingCharge -= Time.deltaTime;
            // Each step keeps 0.1% of linear and 2% of angular velocity.
            ParentRigidbody.velocity *= 0.001f;
            ParentRigidbody.angularVelocity *= 0.02f;
            _carStats.IsKineticallyDamped = true;
        }
        else if (_dampingActive)
        {
            TurnOffDamping();
        }
    }

    private void TurnOffDamping()
    {
        Animator.SetBool(IsActive, false);
        _dampingActive = false;
        DampingAudio.Stop();
        _carStats.IsKineticallyDamped = false;
    }

    public override void Remove()
    {
        if (_dampingActive)
        {
            TurnOffDamping();
        }
        
        base.Remove();
    }
}
