/*
 * Registers this car's tire effects with the shared TireEffectsSystem and keeps a fake shadow
 * under the car. Start wraps this component, the Rigidbody and CarStats in one struct and
 * registers it, and OnDestroy deregisters that same struct. Each LateUpdate places the shadow one
 * unit below the car with the car's rotation.
 */
using UnityEngine;

public class CarEffects : MonoBehaviour
{
    public LayerMask MarkableMask;
    public WheelEffectsGroup[] WheelEffectsGroups;
    public Material[] SkidmarkMaterials;
    public Material BloodSkidMaterial;
    public Animator FireAnimator;
    public Transform CarFakeShadow;
    internal bool IsFireBursting;
    public float FireHeatThreshold = 50f;
    public float SmokeDensity = 10f;
    public float CoolingSpeed = 10f;

    /// <summary>
    /// Animator parameter hashes are computed once, so animator calls can skip string lookups.
    /// </summary>
    public static readonly int FireActive = Animator.StringToHash("FireActive");
    public static readonly int DriftHit = Animator.StringToHash("DriftHit");

    private TireEffectsSystemStruct _tireEffectsSystemStruct;

    private void Start()
    {
        _tireEffectsSystemStruct = new TireEffectsSystemStruct(this, GetComponent<Rigidbody>(), GetComponent<CarStats>());
        Singleton<TireEffectsSystem>.Instance.RegisterTireEffectsComponent(_tireEffectsSystemStruct);
    }

    private void LateUpdate()
    {
        CarFakeShadow.SetPositionAndRotation(transform.position - Vector3.up, transform.rotation);
    }

    private void OnDestroy()
    {
        // Passes the stored struct, so the system removes the same entry that Start registered.
        Singleton<TireEffectsSystem>.Instance.DeregisterTireEffectsComponent(_tireEffectsSystemStruct);
    }
}
