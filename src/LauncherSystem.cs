using System.Collections.Generic;
using UnityEngine;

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
/// Runs the arena's catapults, which dead players sit in: a launcher shows whether a player is seated in it.
/// </summary>
public class LauncherSystem : Singleton<LauncherSystem>, IGameSystem
{
    // Made with the system, as a launcher of a level played directly registers before the boot scene is loaded
    private readonly List<LauncherSystemStruct> _launchers = new List<LauncherSystemStruct>();

    public void Initialize()
    {
    }

    public void RegisterLauncherSystemComponent(LauncherSystemStruct launcher)
    {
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
            launcher.Animator.SetBool(Launcher.IsActiveId, launcher.PlayerProxy.Player != null);
        }
    }
}
