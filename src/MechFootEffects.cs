/*
 * Public hooks that produce mech step and attack effects. Foot hits emit smoke from the shared
 * TireSmoke system half a unit above the foot, moving forward, and play a footstep clip. Landings
 * shake the camera and burst smoke outward in a ring. Punch and uppercut hooks pass the work to
 * the character controller or play particle systems. Start must run first, because every emitting
 * hook uses the EmitParams and the particle singleton cached there.
 */
using System;
using UnityEngine;

public class MechFootEffects : MonoBehaviour
{
    public Transform LeftFoot;
    public Transform RightFoot;
    public int SmokeParticlesPerStep;
    public float SmokeParticlesLifetime;
    public MechCharacterController CharacterController;
    public EffectsAudio FootstepAudio;
    
    public ParticleSystem UppercutParticles;
    public ParticleSystem UppercutAltParticles;

    public GameObject SlamAttackEffect;

    /// <summary>
    /// A single EmitParams value is reused across calls, so each hook overwrites the position,
    /// velocity and lifetime it needs.
    /// </summary>
    private ParticleSystem.EmitParams _smokeEmitParams;
    private GenericParticlesSingletonComponent _genericParticles;
    
    private void Start()
    {
        _smokeEmitParams = new ParticleSystem.EmitParams();
        _genericParticles = MonoSingleton<GenericParticlesSingletonComponent>.Instance;
    }

    public void TransformComplete()
    {
        return;
    }

    public void ControlEngaged()
    {
        return;
    }

    public void LeftFootHit()
    {
        _smokeEmitParams.position = LeftFoot.position + Vector3.up * .5f;
        _smokeEmitParams.velocity = transform.forward * 2f;
        _smokeEmitParams.startLifetime = SmokeParticlesLifetime;
        
        // This emits SmokeParticlesPerStep particles in one burst that all share the same forward
        // velocity of 2.
        _genericParticles.TireSmoke.Emit(_smokeEmitParams, SmokeParticlesPerStep);
        FootstepAudio.PlayRandomClip();
    }

    public void RightFootHit()
    {
        _smokeEmitParams.position = RightFoot.position + Vector3.up * .5f;
        _smokeEmitParams.velocity = transform.forward * 2f;
        _smokeEmitParams.startLifetime = SmokeParticlesLifetime;
        _genericParticles.TireSmoke.Emit(_smokeEmitParams, SmokeParticlesPerStep);
        FootstepAudio.PlayRandomClip();
    }

    public void Landing()
    {
        Singleton<EventManager>.Instance.Broadcast(new CameraShakeEvent(25f));
        _smokeEmitParams.position = transform.position + Vector3.up * .5f;
        _smokeEmitParams.startLifetime = SmokeParticlesLifetime;
        FootstepAudio.PlayRandomClip();
        
        for (int i = 0; i < 16; i++)
        {
            // Each of the 16 particles gets its own random angle in the horizontal plane and a
            // speed of 8. Example: an angle of π/2 gives velocity (0, 0, 8).
            float dir = UnityEngine.Random.Range(0, Mathf.PI * 2);
            
            _smokeEmitParams.velocity = new Vector3(Mathf.Cos(dir) * 8, 0, Mathf.Sin(dir) * 8f);
            _genericParticles.TireSmoke.Emit(_smokeEmitParams, 1);
        }
    }

    public void LandingAttack()
    {
        Singleton<EventManager>.Instance.Broadcast(new CameraShakeEvent(65f));
        // The slam is centred 6 units ahead of the mech. It uses 24 particles at speed 12 and a
        // stronger shake than a plain landing.
        _smokeEmitParams.position = transform.position + Vector3.up * .5f + transform.forward * 6;
        _smokeEmitParams.startLifetime = SmokeParticlesLifetime;
        FootstepAudio.PlayRandomClip();
        
        for (int i = 0; i < 24; i++)
        {
            float dir = UnityEngine.Random.Range(0, Mathf.PI * 2);
            
            _smokeEmitParams.velocity = new Vector3(Mathf.Cos(dir) * 12f, 0, Mathf.Sin(dir) * 12f);
            _genericParticles.TireSmoke.Emit(_smokeEmitParams, 1);
        }

        CharacterController.HandleLandingAttack();
        // The slam effect reuses the emit position set above, so it appears at the same point as
        // the smoke.
        Instantiate(SlamAttackEffect, _smokeEmitParams.position, Quaternion.identity);
    }

    public void PunchImpact()
    {
        CharacterController.HitPunchables();
    }

    public void Uppercut()
    {
        UppercutParticles.Play();
    }

    public void UppercutAlt()
    {
        UppercutAltParticles.Play();
    }

    public void TwoHandedAttack()
    {
        UppercutParticles.Play();
        UppercutAltParticles.Play();
    }
}
