/*
 * At Start, copies this object's world position into one property block and applies it to every
 * listed particle renderer, so their shaders read that position; later movement is not passed on.
 */
using UnityEngine;

public class ExplosionInitializer : MonoBehaviour
{
    public ParticleSystemRenderer[] FakeLitParticles;

    private MaterialPropertyBlock _fakeLightingPropertyBlock;

    /// <summary>
    /// Caching the shader property ID avoids a string lookup when the vector is set.
    /// </summary>
    private static readonly int WorldPosition = Shader.PropertyToID("_WorldPosition");

    private void Start()
    {
        _fakeLightingPropertyBlock = new MaterialPropertyBlock();
        _fakeLightingPropertyBlock.SetVector(WorldPosition, transform.position);
        foreach (ParticleSystemRenderer psRenderer in FakeLitParticles)
        {
            psRenderer.SetPropertyBlock(_fakeLightingPropertyBlock);
        }
    }
}
