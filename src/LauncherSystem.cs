/*
 * Runs every catapult once per gameplay step, one launcher at a time, in a fixed order: show the
 * seated player's colour and barrel upgrade, turn the launcher by stick input, charge, fire or
 * reset the arm, then record the arm angle, yaw and barrel visibility in their histories. A
 * launcher takes part only after it is registered, which seeds its histories, property block and
 * resting orientation. While a launcher has no player, its charge and arm angle are reset and
 * every other step is skipped. The helper methods share the current launcher, stats and player
 * through fields that Tick sets.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the components of one launcher object. Deregistering removes the list entry whose four
/// fields equal the ones passed, so the caller must pass the same components it registered.
/// </summary>
public struct LauncherSystemStruct
{
    public Launcher Launcher;
    public PlayerProxy PlayerProxy;
    public LauncherStats LauncherStats;
    public Animator Animator;

    public LauncherSystemStruct(Launcher launcher, PlayerProxy playerProxy, LauncherStats launcherStats, Animator animator)
    {
        Launcher = launcher;
        PlayerProxy = playerProxy;
        LauncherStats = launcherStats;
        Animator = animator;
    }
}

/// <summary>
/// Runs the arena's catapults, which dead players sit in: the seated player's colour shows on the launcher,
/// CatapultHorizontal turns it, holding Shoot draws the arm back and releasing it fires an explosive barrel owned
/// by the player, harder the further the arm was drawn; the arm resets after a wait. The barrel is the one for the
/// player's barrel upgrade, which the launcher shows.
/// </summary>
public class LauncherSystem : Singleton<LauncherSystem>, IGameSystem
{
    // Made with the system, as a launcher of a level played directly registers before the boot scene is loaded
    private readonly List<LauncherSystemStruct> _launchers = new List<LauncherSystemStruct>();

    /// <summary>
    /// Set at the top of each loop pass in Tick; ShowPlayer, Aim, UpdateArm, Fire and ResetArm read
    /// these fields, so they only work when called from inside that loop.
    /// </summary>
    private Launcher _launcher;
    private LauncherStats _stats;
    private Player _player;

    public void Initialize()
    {
    }

    public void RegisterLauncherSystemComponent(LauncherSystemStruct launcher)
    {
        Launcher l = launcher.Launcher;
        // Histories start at the resting values, so a rewind to before any tick finds the arm at
        // rest, the yaw unturned and the barrel shown.
        l.armAngleHistory = new Rewindable<float>(l.startRot);
        l.launcherYawHistory = new Rewindable<float>(0f);
        l.barrelVisibilityHistory = new Rewindable<bool>(true);
        l.PlayerColorPropertyBlock = new MaterialPropertyBlock();
        // Yaw is applied on top of this captured rotation, so the launcher turns around its own
        // placed orientation.
        l.initialOrientation = l.rotator.localRotation;
        l.armAngle = l.startRot;
        _launchers.Add(launcher);
    }

    public void DeregisterLauncherSystemComponent(LauncherSystemStruct launcher)
    {
        _launchers.Remove(launcher);
    }

    public void Tick()
    {
        foreach (LauncherSystemStruct launcher in _launchers)
        {
            _launcher = launcher.Launcher;
            _stats = launcher.LauncherStats;
            _player = launcher.PlayerProxy.Player;

            launcher.Animator.SetBool(Launcher.IsActiveId, _player != null);
            if (_player == null)
            {
                _launcher.timeActive = 0f;
                _launcher.chargeNormalized = 0f;
                _launcher.armAngle = _launcher.startRot;
                continue;
            }

            _launcher.timeActive += Time.fixedDeltaTime;
            ShowPlayer();
            Aim();
            UpdateArm();
            UpdateHistories();
        }
    }

    private void ShowPlayer()
    {
        _launcher.PlayerColor = _player.VisualData.MainCarColor;
        _launcher.PlayerColorPropertyBlock.SetColor(Launcher.ColorId, _launcher.PlayerColor);
        foreach (Renderer part in _launcher.playerColorParts)
        {
            part.SetPropertyBlock(_launcher.PlayerColorPropertyBlock);
        }
        _launcher.barrelRenderer.SetPropertyBlock(_launcher.PlayerColorPropertyBlock);

        // Only a change of barrel type plays effects and sets Upgraded; type 2 shows the super
        // barrel, and type 1 plays the strong-barrel particles.
        if (_player.BarrelType != _launcher.lastBarrelType)
        {
            _launcher.lastBarrelType = _player.BarrelType;
            _launcher.SuperBarrelRenderer.enabled = _player.BarrelType == 2;
            if (_player.BarrelType == 1)
            {
                _launcher.StrongBarrelParticles.Play();
            }
            else if (_player.BarrelType == 2)
            {
                _launcher.SuperBarrelParticles.Play();
            }
            _stats.Upgraded = true;
        }
    }

    private void Aim()
    {
        InputState input = _player.InputState;
        _launcher.lStickHorizontal = input.GetValue(Norrinex.Action.CatapultHorizontal);
        _launcher.lStickVertical = input.GetValue(Norrinex.Action.CatapultVertical);
        // Yaw adds up without a limit; with a turnSpeed of 90, a full stick and a 0.02 s step, it
        // turns 1.8 degrees per step.
        _launcher.launcherYaw += _launcher.lStickHorizontal * _launcher.turnSpeed * Time.fixedDeltaTime;
        _launcher.rotator.localRotation = _launcher.initialOrientation * Quaternion.Euler(0f, _launcher.launcherYaw, 0f);
    }

    private void UpdateArm()
    {
        // A running reset takes priority over Shoot, so holding Shoot during the reset does not
        // charge the arm.
        if (_launcher.resetTrigger)
        {
            ResetArm();
        }
        else if (_player.InputState.GetAction(Norrinex.Action.Shoot))
        {
            // The arm angle moves toward chargedRot and stops there. With startRot 0, chargedRot
            // -60 and the angle at -30, chargeNormalized is 0.5.
            _launcher.armAngle = Mathf.Max(_launcher.chargedRot, _launcher.armAngle - _launcher.chargeSpeed * Time.fixedDeltaTime);
            _launcher.chargeNormalized = Mathf.InverseLerp(_launcher.startRot, _launcher.chargedRot, _launcher.armAngle);
        }
        else if (_launcher.chargeNormalized > 0f)
        {
            Fire();
        }

        _launcher.arm.localRotation = Quaternion.Euler(_launcher.armAngle, 0f, 0f);
    }

    private void Fire()
    {
        _launcher.release = true;
        _launcher.barrelLaunched = true;
        _launcher.armAngle = _launcher.releaseAngle;
        _launcher.barrel.SetActive(false);

        Transform barrelPoint = _launcher.barrel.transform;
        GameObject[] barrels = MonoSingleton<SpawnQueueSingletonComponent>.Instance.BarrelPrefabs;
        // BarrelType is clamped to the prefab array, so a type above the last prefab uses the last
        // one.
        GameObject spawned = SpawnUtility.SpawnGameObject(barrels[Mathf.Clamp(_player.BarrelType, 0, barrels.Length - 1)], barrelPoint.position, barrelPoint.rotation);
        spawned.GetComponent<ExplosiveBarrel>().queuedOwningPlayer = _player;

        Rigidbody body = spawned.GetComponent<Rigidbody>();
        Vector3 direction = Quaternion.AngleAxis(-_launcher.launchAngle, _launcher.rotator.right) * _launcher.rotator.forward;
        // Impulse goes from low to high power with the charge; with 10 and 30 at a charge of 0.5,
        // the impulse is 20.
        body.AddForce(direction * Mathf.Lerp(_launcher.launchPowerLow, _launcher.launchPowerHigh, _launcher.chargeNormalized), ForceMode.Impulse);
        body.AddTorque(_launcher.rotator.right * _launcher.launchTorque, ForceMode.Impulse);

        _player.BarrelsLaunched++;
        _stats.Release = true;
        _launcher.chargeNormalized = 0f;
        // Sets the reset timers to zero so that ResetArm first waits resetWaitTime and then
        // returns the arm.
        _launcher.resetTrigger = true;
        _launcher.resetWaitTimer = 0f;
        _launcher.resetTimer = 0f;
        CustomLogger.LogDebug($"P{_player.PlayerNumber} fired a barrel from {_launcher.name}.");
    }

    private void ResetArm()
    {
        _launcher.resetWaitTimer += Time.fixedDeltaTime;
        if (_launcher.resetWaitTimer < _launcher.resetWaitTime)
        {
            return;
        }

        _launcher.release = false;
        _launcher.resetTimer += Time.fixedDeltaTime;
        // Once the wait is over, the curve moves the arm from releaseAngle back to startRot over
        // resetTime seconds; with a resetTime of 1, the curve is read at 0.5 after 25 steps of
        // 0.02 s.
        float progress = _launcher.resetCurve.Evaluate(Mathf.Clamp01(_launcher.resetTimer / _launcher.resetTime));
        _launcher.armAngle = Mathf.Lerp(_launcher.releaseAngle, _launcher.startRot, progress);

        if (_launcher.resetTimer >= _launcher.resetTime)
        {
            _launcher.resetTrigger = false;
            _launcher.barrelLaunched = false;
            _launcher.barrel.SetActive(true);
            _stats.Reset = true;
        }
    }

    private void UpdateHistories()
    {
        _launcher.armAngleHistory.AddValue(_launcher.armAngle);
        // The arm angle and yaw are read back from their histories right after recording, so the
        // launcher keeps whatever value its history reports as current.
        _launcher.armAngle = _launcher.armAngleHistory.Current();
        _launcher.launcherYawHistory.AddValue(_launcher.launcherYaw);
        _launcher.launcherYaw = _launcher.launcherYawHistory.Current();
        _launcher.barrelVisibilityHistory.AddValue(!_launcher.barrelLaunched);
    }
}
