/*
 * Cars register a PowerupUserSystemStruct that bundles their PowerupUser, PlayerProxy and
 * CarAudio. For each car, Tick walks that list and first hands over any queued powerup. It then
 * clears a powerup whose object is gone and routes the Powerup button to the active powerup or to
 * the horn. The three private fields only hold the car being processed; Tick sets them right
 * before UpdatePowerupUser reads them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the powerups cars carry: hands a car the powerup queued for it, takes a spent one away, feeds the
/// Powerup button to the powerup, or to the horn when the car has none, and says whether the powerup takes over
/// the car's collisions.
/// </summary>
public class PowerupUserSystem : Singleton<PowerupUserSystem>, IGameSystem
{
    private List<PowerupUserSystemStruct> _powerupUserComponents;

    private PowerupUser _powerupUser;

    private PlayerProxy _proxy;

    private CarAudio _carAudio;

    public void Initialize()
    {
        // Initialize must run before any registration, since the list does not exist until then.
        _powerupUserComponents = new List<PowerupUserSystemStruct>();
    }

    public void RegisterPowerupUserComponent(PowerupUserSystemStruct powerupUserComponent)
    {
        _powerupUserComponents.Add(powerupUserComponent);
    }

    public void DeregisterPowerupUserComponent(PowerupUserSystemStruct powerupUserComponent)
    {
        // Remove matches structs by their three references and drops the first equal entry.
        _powerupUserComponents.Remove(powerupUserComponent);
    }

    public void Tick()
    {
        foreach (PowerupUserSystemStruct powerupUserComponent in _powerupUserComponents)
        {
            _powerupUser = powerupUserComponent.PowerupUser;
            _proxy = powerupUserComponent.Proxy;
            _carAudio = powerupUserComponent.CarAudio;

            UpdatePowerupUser();
        }
    }

    private void UpdatePowerupUser()
    {
        if (_powerupUser.QueuedPowerup != null)
        {
            GivePowerup();
        }

        // When the powerup's object has been destroyed, Unity's null check sees it and the powerup
        // reference is cleared.
        if (_powerupUser.activePowerupObject == null)
        {
            _powerupUser.activePowerup = null;
        }

        // Invincibility handles the car's collisions itself, in its ProcessCollision
        _powerupUser.PowerupOverridesCollisions = _powerupUser.activePowerup is InvincibilityPowerup;

        // Counts as not held when the car has no player or no input state.
        bool buttonHeld = _proxy.Player?.InputState != null && _proxy.Player.InputState.GetAction(Norrinex.Action.Powerup);

        if (_powerupUser.activePowerup != null)
        {
            _powerupUser.activePowerup.UpdateInput(buttonHeld);
            // With a powerup active the horn stays silent, so the one button never does both.
            _carAudio.isHonking = false;
        }
        else
        {
            _carAudio.isHonking = buttonHeld;
        }
    }

    private void GivePowerup()
    {
        // A new powerup replaces the active one, which is removed first.
        if (_powerupUser.activePowerup != null)
        {
            _powerupUser.activePowerup.Remove();
        }

        Transform car = _powerupUser.transform;
        _powerupUser.activePowerupObject = SpawnUtility.SpawnGameObject(_powerupUser.QueuedPowerup, car.position, car.rotation);
        _powerupUser.activePowerup = _powerupUser.activePowerupObject.GetComponent<Powerup>();
        _powerupUser.activePowerup.Init(car);
        // Clearing the queue means each queued powerup is given once.
        _powerupUser.QueuedPowerup = null;

        if (_powerupUser.activePowerup.UnboxedEffect != null)
        {
            Object.Instantiate(_powerupUser.activePowerup.UnboxedEffect, car.position, car.rotation);
        }
    }
}

/// <summary>
/// One registration: the car's PowerupUser, player link and audio, held together so Tick can reach
/// all three.
/// </summary>
public struct PowerupUserSystemStruct
{
    public PowerupUser PowerupUser;
    public PlayerProxy Proxy;
    public CarAudio CarAudio;

    public PowerupUserSystemStruct(PowerupUser powerupUser, PlayerProxy proxy, CarAudio carAudio)
    {
        PowerupUser = powerupUser;
        Proxy = proxy;
        CarAudio = carAudio;
    }
}
