using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives in the boot scene after the singleton components. Creates every game system and initializes it before
/// any scene object registers with it, then ticks the input, UI, scene and car-look systems every frame and the
/// gameplay systems every fixed step.
/// </summary>
public class GameSystemRunner : MonoBehaviour
{
    public ScriptableGameSystem[] ScriptableSystems;

    private readonly List<IGameSystem> _frameSystems = new List<IGameSystem>();
    private readonly List<IGameSystem> _gameplaySystems = new List<IGameSystem>();

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);

        _frameSystems.Add(new InputSystem());
        _frameSystems.Add(new UISystem());
        _frameSystems.Add(new SceneSystem());
        _frameSystems.Add(Singleton<CarMaterialSystem>.Instance);

        _gameplaySystems.Add(Singleton<HistorySystem>.Instance);
        _gameplaySystems.Add(new DeathProcessingSystem());
        _gameplaySystems.Add(new MatchSystem());
        _gameplaySystems.Add(new DeathPlaySystem());
        _gameplaySystems.Add(new AiSystem());
        _gameplaySystems.Add(Singleton<LauncherSystem>.Instance);
        _gameplaySystems.Add(Singleton<ExplosiveBarrelSystem>.Instance);
        _gameplaySystems.Add(Singleton<DriveSystem>.Instance);
        _gameplaySystems.Add(Singleton<TireEffectsSystem>.Instance);
        _gameplaySystems.Add(new PowerupCrateSystem());
        _gameplaySystems.Add(Singleton<PowerupUserSystem>.Instance);
        _gameplaySystems.Add(Singleton<CarAudioSystem>.Instance);
        _gameplaySystems.Add(new ControllerRumbleSystem());
        _gameplaySystems.Add(Singleton<BoundingBoxDestructionSystem>.Instance);
        _gameplaySystems.AddRange(ScriptableSystems);

        foreach (IGameSystem system in _frameSystems)
        {
            system.Initialize();
        }
        foreach (IGameSystem system in _gameplaySystems)
        {
            system.Initialize();
        }
    }

    private void Update()
    {
        foreach (IGameSystem system in _frameSystems)
        {
            system.Tick();
        }
    }

    private void FixedUpdate()
    {
        foreach (IGameSystem system in _gameplaySystems)
        {
            system.Tick();
        }
    }
}
