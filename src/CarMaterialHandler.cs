/*
 * Holds a car's renderer and mesh references together with its visibility, spawn, body and
 * ownership tracking fields, and does no per-frame work of its own. On Start it bundles itself
 * with the sibling CarStats and PlayerProxy into a CarMaterialSystemStruct and registers that with
 * the CarMaterialSystem singleton. On destroy it deregisters the same stored value.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarMaterialHandler : MonoBehaviour
{
    public Renderer[] PlayerRenderers;                              //Used to adjust car color
    public Renderer PlayerShadow;
    public MeshFilter CarBody;
    public MeshFilter CarUndercarriage;

    [Header("Internal Use - Do Not Modify")]
    public List<Renderer> AccessoryRenderers;                       //Used to adjust car color

    public bool CarIsVisible = false;
    public bool CarShouldBeVisible;
    public float DelayBeforeCarAppears = 0.4f;
    public bool CarHasSpawned = false;

    public Material instancedCarMaterial;

    public int currentCarBodyIndex;                                  // Tracks any Car Material changes
    public int currentOwner = -1;                                    // Tracks any ownership changes

    public float carAppearTime;

    /// <summary>
    /// Shader property IDs are resolved once per type and exposed as public statics so other code
    /// can set material properties without string lookups.
    /// </summary>
    public static readonly int MainColorId = Shader.PropertyToID("_MainColor");
    public static readonly int SecondaryColorId = Shader.PropertyToID("_SecondaryColor");
    public static readonly int TrimColorId = Shader.PropertyToID("_TrimColor");
    public static readonly int BrakesOn = Shader.PropertyToID("_BrakesOn");
    public static readonly int InReverse = Shader.PropertyToID("_InReverse");
    public static readonly int BurningGlow = Shader.PropertyToID("_BurningGlow");
    public static readonly int MainTex = Shader.PropertyToID("_MainTex");
    public static readonly int Metallic = Shader.PropertyToID("_Metallic");
    public static readonly int Masks = Shader.PropertyToID("_Masks");
    public static readonly int Glass = Shader.PropertyToID("_GlassMasks");

    private CarMaterialSystemStruct _carMaterialSystemStruct;

    private void Start()
    {
        // The struct is kept in a field so that OnDestroy can deregister the very value that was
        // registered here.
        _carMaterialSystemStruct = new CarMaterialSystemStruct(this, GetComponent<CarStats>(), GetComponent<PlayerProxy>());
        Singleton<CarMaterialSystem>.Instance.RegisterCarMaterialComponent(_carMaterialSystemStruct);
    }

    private void OnDestroy()
    {
        Singleton<CarMaterialSystem>.Instance.DeregisterCarMaterialComponent(_carMaterialSystemStruct);
    }
}
