using UnityEngine;

/// <summary>
/// The particle systems shared by everything in the game, which emit each particle where they are told.
/// </summary>
public class GenericParticlesSingletonComponent : MonoSingleton<GenericParticlesSingletonComponent>
{
    public ParticleSystem TireSmoke;
    public ParticleSystem TireSnow;
    public ParticleSystem TireFire;
    public ParticleSystem CrateShards;
    public ParticleSystem MissileSmoke;
    public ParticleSystem DriverFire;
}
