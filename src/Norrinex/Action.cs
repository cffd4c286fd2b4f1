/*
 * Defines the game's own action enum, covering driving, on-foot, catapult, menu and lobby inputs,
 * plus a fullscreen or windowed display mode.
 */
using UnityEngine;

namespace Norrinex
{
    /// <summary>
    /// Values are implicit from zero in declaration order, so inserting or reordering members
    /// shifts every later value.
    /// </summary>
    public enum Action
    {
        Accelerate,
        Reverse,
        TurnHorizontal,
        TurnVertical,
        ExitCar,
        Drift,
        Pause,
        Powerup,
        Brake,
        RunHorizontal,
        RunVertical,
        FlipEnterCar,
        Jump,
        Punch,
        Roll,
        Taunt1,
        CatapultHorizontal,
        CatapultVertical,
        Shoot,
        MenuUp,
        MenuDown,
        MenuRight,
        MenuLeft,
        Choose,
        Start,
        Select,
        Back,
        ToggleScreenSpaceSteering,
        AddCpu,
        RemoveCpu,
        IncrementRounds,
        DecrementRounds,
        ToggleCustomPlayerTagMenu
    }

    public enum DisplayMode
    {
        Fullscreen, Windowed
    }
}
