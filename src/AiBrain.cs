using System.Collections.Generic;
using Norrinex;
using UnityEngine;

/// <summary>
/// The mind of one CPU player: it runs the AI mode that fits what the player is now (a car, a driver on foot or a
/// mech, by its tag), ending the old mode and beginning the new one when that changes, and gives the modes the
/// player's fake input, body and the settings no inspector can give them.
/// </summary>
public class AiBrain
{
    // How long a car the CPU gave up on is left alone
    private const float AVOID_CAR_TIME = 5f;

    // The layers of the arena's ground and walls, its dangers, and what a car may run into
    private const int ENVIRONMENT_LAYERS = 1 << 0;
    private const int DANGER_LAYERS = 1 << 15;
    private const int ENEMY_LAYERS = (1 << 11) | (1 << 12);

    // Seconds ahead a driving CPU looks at its speed
    private const float LOOK_AHEAD_TIME = 0.5f;

    public Transform AiTransform;
    public AiInputBehavior AiInputBehavior;
    public float AllowedCarEntryTime;

    private readonly Player _player;
    private readonly DriverAi _driverAi;
    private readonly MechAi _mechAi;
    private readonly IAiMode[] _modes;
    private readonly Dictionary<GameObject, float> _carsToAvoid = new Dictionary<GameObject, float>();
    private IAiMode _currentMode;

    public AiBrain(Player player)
    {
        _player = player;
        AiInputBehavior = (AiInputBehavior)player.InputState.InputBehavior;

        _driverAi = new DriverAi { AiBrain = this, EnvironmentLayer = ENVIRONMENT_LAYERS, DangerLayer = DANGER_LAYERS };
        _mechAi = new MechAi { AiBrain = this, EnvironmentLayer = ENVIRONMENT_LAYERS, DangerLayer = DANGER_LAYERS };
        _modes = new IAiMode[]
        {
            new VehicleAi { AiBrain = this, EnvironmentLayer = ENVIRONMENT_LAYERS, DangerLayer = DANGER_LAYERS, EnemyLayer = ENEMY_LAYERS, RaycastSpeedModifier = LOOK_AHEAD_TIME },
            _driverAi,
            _mechAi
        };
    }

    public void Tick()
    {
        GameObject body = _player.CurrentGameobject;
        IAiMode mode = null;
        if (body != null && body.activeInHierarchy && !_player.IsDead)
        {
            mode = System.Array.Find(_modes, m => body.CompareTag(m.GameobjectTag));
        }

        if (body != null && (mode != _currentMode || AiTransform != body.transform))
        {
            _currentMode?.EndMode();
            AiTransform = body.transform;
            _driverAi.AiRigidbody = null;
            _mechAi.AiRigidbody = null;
            _currentMode = mode;
            _currentMode?.BeginMode();
        }

        _currentMode?.Tick();
    }

    public IEnumerable<GameObject> GetCarsToAvoid()
    {
        foreach (KeyValuePair<GameObject, float> car in new List<KeyValuePair<GameObject, float>>(_carsToAvoid))
        {
            if (car.Key == null || car.Value < Time.time)
            {
                _carsToAvoid.Remove(car.Key);
            }
        }
        return _carsToAvoid.Keys;
    }

    public void AvoidCar(GameObject car)
    {
        _carsToAvoid[car] = Time.time + AVOID_CAR_TIME;
    }
}
