using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cars' tire effects: smoke from skidding wheels, fire from the heat of drifting, the fire burst of a drift
/// hit, and skid marks drawn into the arena's ground texture by the tire camera.
/// </summary>
public class TireEffectsSystem : Singleton<TireEffectsSystem>, IGameSystem
{
    // A wheel starts to skid past the slip where it loses grip, and skids fully at the slip where its grip is least
    // (the extremum and asymptote slip of Unity's default forward friction curve)
    private const float MIN_SKID_SLIP = 0.4f;
    private const float FULL_SKID_SLIP = 0.8f;
    private const float MAX_HEAT_OVER_THRESHOLD = 2f;
    private const float FIRE_PARTICLES_PER_TICK = 3f;
    private const float BLOOD_WEAR_SPEED = 0.5f;
    private const float SKIDMARK_SCALE = 1f;
    private const int SKIDMARK_LINE_COUNT = 3;

    private List<TireEffectsSystemStruct> _tireEffectsSystemComponents;

    private CarEffects _carEffects;

    private Rigidbody _rigidbody;

    private CarStats _carStats;

    private SkidmarksSingletonComponent _skidmarks;

    private MatchSingletonComponent _match;

    public void Initialize()
    {
        _tireEffectsSystemComponents = new List<TireEffectsSystemStruct>();
        _skidmarks = MonoSingleton<SkidmarksSingletonComponent>.Instance;
        _match = MonoSingleton<MatchSingletonComponent>.Instance;
    }

    public void RegisterTireEffectsComponent(TireEffectsSystemStruct inputStruct)
    {
        foreach (WheelEffectsGroup wheelEffectsGroup in inputStruct.CarEffects.WheelEffectsGroups)
        {
            wheelEffectsGroup.Init(wheelEffectsGroup.GetComponentInParent<WheelCollider>());
        }

        _tireEffectsSystemComponents.Add(inputStruct);
    }

    public void DeregisterTireEffectsComponent(TireEffectsSystemStruct structToRemove)
    {
        _tireEffectsSystemComponents.Remove(structToRemove);
    }

    public void Tick()
    {
        foreach (TireEffectsSystemStruct entry in _tireEffectsSystemComponents)
        {
            _carEffects = entry.CarEffects;
            if (!_carEffects.gameObject.activeInHierarchy)
            {
                continue;
            }

            _rigidbody = entry.Rigidbody;
            _carStats = entry.CarStats;

            UpdateTireEffects();
        }
    }

    private void UpdateTireEffects()
    {
        float skidding = 0f;
        bool onFire = false;

        foreach (WheelEffectsGroup wheel in _carEffects.WheelEffectsGroups)
        {
            bool grounded = wheel.WheelCollider.GetGroundHit(out WheelHit hit);
            float skid = grounded ? WheelSkid(hit) : 0f;
            skidding = Mathf.Max(skidding, skid);

            wheel.SetSmokeEmission(skid * _carEffects.SmokeDensity, _rigidbody.velocity);
            onFire |= UpdateHeat(wheel);

            if (skid > 0f)
            {
                DrawSkidmarks(wheel, hit.point, skid);
            }
            else
            {
                wheel.skiddedLastFrame = false;
            }
        }

        _carStats.Skidding = skidding;
        _carEffects.FireAnimator.SetBool(CarEffects.FireActive, onFire);

        if (_carEffects.IsFireBursting)
        {
            CustomLogger.LogDebug($"{_carEffects.name} bursts into flames.");
            _carEffects.FireAnimator.SetTrigger(CarEffects.DriftHit);
            _carEffects.IsFireBursting = false;
        }
    }

    // 0 for a gripping wheel to 1 for a wheel skidding fully; a drifting car's grounded wheels skid fully
    private float WheelSkid(WheelHit hit)
    {
        if (_carStats.IsDrifting)
        {
            return 1f;
        }

        float slip = Mathf.Max(Mathf.Abs(hit.forwardSlip), Mathf.Abs(hit.sidewaysSlip));
        return Mathf.InverseLerp(MIN_SKID_SLIP, FULL_SKID_SLIP, slip);
    }

    // The wheel heats by the metres it drifts and cools while it does not; past the threshold it burns
    private bool UpdateHeat(WheelEffectsGroup wheel)
    {
        float threshold = _carEffects.FireHeatThreshold;
        if (_carStats.IsDrifting)
        {
            wheel.Heat += _rigidbody.velocity.magnitude * Time.deltaTime;
        }
        else
        {
            wheel.Heat -= _carEffects.CoolingSpeed * Time.deltaTime;
        }
        wheel.Heat = Mathf.Clamp(wheel.Heat, 0f, threshold * MAX_HEAT_OVER_THRESHOLD);

        if (wheel.Heat <= threshold)
        {
            return false;
        }

        float fire = Mathf.InverseLerp(threshold, threshold * MAX_HEAT_OVER_THRESHOLD, wheel.Heat);
        wheel.SetFireEmission(fire * FIRE_PARTICLES_PER_TICK, _rigidbody.velocity);
        return true;
    }

    // Marks the arena's ground texture under the wheel, on from where it skidded the tick before
    private void DrawSkidmarks(WheelEffectsGroup wheel, Vector3 groundPoint, float skid)
    {
        Vector2 skidPoint = GroundTextureCoord(groundPoint);
        float rotation = wheel.transform.eulerAngles.y;
        Material[] materials = _carEffects.SkidmarkMaterials;
        int materialIndex = Mathf.Clamp(Mathf.RoundToInt((materials.Length - 1) * skid), 0, materials.Length - 1);

        DrawSkidmark(wheel.skiddedLastFrame, wheel.lastSkidPoint, skidPoint, skid, rotation, materials[materialIndex]);
        if (wheel.BloodOnTire > 0f)
        {
            DrawSkidmark(wheel.skiddedLastFrame, wheel.LastBloodSkid, skidPoint, wheel.BloodOnTire, rotation, _carEffects.BloodSkidMaterial);
            wheel.BloodOnTire = Mathf.Max(0f, wheel.BloodOnTire - BLOOD_WEAR_SPEED * Time.deltaTime);
        }

        wheel.skiddedLastFrame = true;
        wheel.lastSkidPoint = skidPoint;
        wheel.LastBloodSkid = skidPoint;
    }

    // The arena's ground is textured once across its bounds, which reach as far each way from the world's origin
    private Vector2 GroundTextureCoord(Vector3 groundPoint)
    {
        Vector3 bounds = _match.CurrentArena.ArenaBounds;
        return new Vector2(0.5f + groundPoint.x / bounds.x * 0.5f, 0.5f + groundPoint.z / bounds.z * 0.5f);
    }

    private void DrawSkidmark(bool continued, Vector2 from, Vector2 to, float intensity, float rotation, Material material)
    {
        if (continued)
        {
            _skidmarks.WriteLineToRenderTexture(from, to, intensity, rotation, SKIDMARK_SCALE, SKIDMARK_LINE_COUNT, material);
        }
        else
        {
            _skidmarks.AddSkidmark(to.x, to.y, intensity, rotation, SKIDMARK_SCALE, material);
        }
    }
}

public struct TireEffectsSystemStruct
{
    public CarEffects CarEffects;
    public Rigidbody Rigidbody;
    public CarStats CarStats;

    public TireEffectsSystemStruct(CarEffects inputCarEffects, Rigidbody inputRigidbody, CarStats inputCarStats)
    {
        CarEffects = inputCarEffects;
        Rigidbody = inputRigidbody;
        CarStats = inputCarStats;
    }
}
