/*
 * Mutable record of one skidmark stamp: position, intensity, rotation, scale and material.
 * Instances are reused and rewritten rather than reallocated.
 */
using UnityEngine;

public class SkidmarkData
{
    public float posX, posY, intensity, rotation, scale;
    public Material markMaterial;

    public SkidmarkData(float posX, float posY, float intensity, float rotation, float scale, Material markMaterial)
    {
        this.posX = posX;
        this.posY = posY;
        this.intensity = intensity;
        this.rotation = rotation;
        this.scale = scale;
        this.markMaterial = markMaterial;
    }
}
