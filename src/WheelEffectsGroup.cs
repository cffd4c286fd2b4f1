/*
 * Emits tire smoke, snow and fire particles for one wheel through the shared generic particle
 * systems. Init must be called first: it stores the wheel collider, caches the particle singleton
 * and sets a fire offset 90% of the wheel radius below the wheel. Smoke and snow emit at most one
 * particle per call, with a probability that rises with the emission value. Fire emits a count
 * rounded up from it.
 */
using UnityEngine;

public class WheelEffectsGroup : MonoBehaviour
{
    public Transform WheelMesh;
    
    [HideInInspector] public WheelCollider WheelCollider;
    [HideInInspector] public float Heat;
    public bool skiddedLastFrame;
    [HideInInspector] public Vector2 lastSkidPoint;
    [HideInInspector] public float BloodOnTire;
    [HideInInspector] public Vector2 LastBloodSkid;


    private GenericParticlesSingletonComponent _genericParticles;
    private ParticleSystem.EmitParams _smokeEmitParams;
    private ParticleSystem.EmitParams _fireEmitParams;
    private Vector3 _heightOffset;
    private Vector3 _randomOffset = Vector3.zero;

    public void Init(WheelCollider wheelCollider)
    {
        WheelCollider = wheelCollider;
        _genericParticles = MonoSingleton<GenericParticlesSingletonComponent>.Instance;
        _smokeEmitParams = new ParticleSystem.EmitParams();
        _fireEmitParams = new ParticleSystem.EmitParams();

        _heightOffset = new Vector3(0, -WheelCollider.radius*0.9f, 0);
    }
    
    public void SetSmokeEmission(float newEmission, Vector3 carVelocity)
    {
        _smokeEmitParams.position = transform.position;
        _smokeEmitParams.velocity = carVelocity;
        // Compares two uniform draws: an emission of 1 emits half the time, 2 about three quarters
        // of the time, and 0 or less never.
        if (Random.Range(0, newEmission) > Random.value)
        {
            _genericParticles.TireSmoke.Emit(_smokeEmitParams, 1);
        }
    }

    public void SetSpecialEmission(float newEmission, Vector3 carVelocity)
    {
        _smokeEmitParams.position = transform.position;
        _smokeEmitParams.velocity = carVelocity;
        if (Random.Range(0, newEmission) > Random.value)
        {
            _genericParticles.TireSnow.Emit(_smokeEmitParams, 1);
        }
    }

    public void SetFireEmission(float newEmission, Vector3 carVelocity)
    {
        // Rounded up, so 2.3 emits three particles and any positive value emits at least one.
        int emissionCount = Mathf.CeilToInt(newEmission);
        Vector3 currentPos = transform.position + _heightOffset;
        for (int i = 0; i < emissionCount; i++)
        {
            // Each axis is reset per particle before the velocity jitter is added, so offsets do
            // not build up between iterations.
            _randomOffset.x = Random.Range(-0.1f, 0.1f);
            _randomOffset.z = Random.Range(-0.1f, 0.1f);
            _randomOffset.y = Random.Range(-0.1f, 0.1f);
            // With velocity capped at 15, this adds up to 0.75 units of spread along the direction
            // of travel.
            _randomOffset += Vector3.ClampMagnitude(carVelocity, 15) * Random.Range(-0.05f, 0.05f);
            
            _fireEmitParams.velocity = carVelocity;
            _fireEmitParams.position = currentPos + _randomOffset;
            _fireEmitParams.rotation = Random.value * 360;
            // Perlin noise of the wheel's x and y position gives lifetimes of roughly 0 to 3.5 s
            // that vary smoothly with position.
            _fireEmitParams.startLifetime = Mathf.PerlinNoise(currentPos.x * 0.2f, currentPos.y * 0.2f) * 3.5f;
            _genericParticles.TireFire.Emit(_fireEmitParams, 1);
        }
    }
}
