/*
 * Exercises the input layer through InputState objects: pad states taken from
 * InputSingletonComponent after Boot, and states built directly around an AiInputBehavior. Each
 * test feeds input through Program.Run command strings or by setting fields on the AI behavior,
 * advances with Frames, and then asserts what GetAction, GetActionDown, GetActionUp and GetValue
 * report for the game's Action values. Join attaches a state to a Player in the shared Players
 * list, which the rumble, multi-pad and proxy tests need.
 */
using System.Collections.Generic;
using Norrinex;
using Rewired;
using UnityEngine;
using Xunit;

public class InputTests : GameTest
{
    /// <summary>
    /// Filled in the constructor from ControllerStates; tests compare its elements by reference,
    /// with Assert.Same, against players' InputState.
    /// </summary>
    private readonly List<InputState> _states;

    public InputTests()
    {
        Boot();
        _states = Instance<InputSingletonComponent>().ControllerStates;
    }

    /// <summary>
    /// Fails the test at once when Program.Run returns false, so a mistyped input command cannot
    /// pass unnoticed.
    /// </summary>
    private static void Type(string line)
    {
        Assert.True(Program.Run(line));
    }

    /// <summary>
    /// Builds the Player and also adds it to PlayerStateSingletonComponent.Players, so the player
    /// is in the shared list and not only held by the test.
    /// </summary>
    private static Player Join(int number, InputState state)
    {
        var player = new Player(number, state);
        Instance<PlayerStateSingletonComponent>().Players.Add(player);
        return player;
    }

    [Fact]
    public void PadInputReadsAsTheGamesActions()
    {
        // Nine states are expected: the one at KEYBOARD_PLAYER is the keyboard, and index 0 is a
        // pad.
        Assert.Equal(9, _states.Count);
        Assert.True(_states[RewiredConsts.Player.KEYBOARD_PLAYER].IsKeyboard);
        Assert.False(_states[0].IsKeyboard);

        Type("press 0 CONFIRM");
        Type("axis 0 MOVE_HORIZONTAL -0.7");
        // After one frame the press reads as both held and newly down, and the -0.7 axis reads
        // back through TurnHorizontal; pad 1 reports nothing, so input stays per pad.
        Frames(1);
        Assert.True(_states[0].GetAction(Action.Choose));
        Assert.True(_states[0].GetActionDown(Action.Choose));
        Assert.True(_states[0].AnyInputDetected());
        Assert.Equal(-0.7f, _states[0].GetValue(Action.TurnHorizontal));
        Assert.False(_states[1].GetAction(Action.Choose));
        Assert.False(_states[1].AnyInputDetected());

        // On the second frame the button is still held but no longer down, so GetActionDown is
        // true only on the first frame of a press.
        Frames(1);
        Assert.True(_states[0].GetAction(Action.Choose));
        Assert.False(_states[0].GetActionDown(Action.Choose));

        // On the frame after the release, GetAction is false and GetActionUp is true.
        Type("release 0 CONFIRM");
        Frames(1);
        Assert.False(_states[0].GetAction(Action.Choose));
        Assert.True(_states[0].GetActionUp(Action.Choose));
    }

    [Fact]
    public void CpuButtonsAndSticksReadAsTheActionsTheyMapTo()
    {
        // No Frames call is made, so a CPU state is expected to reflect its behavior's fields as
        // soon as they are set.
        var cpu = new AiInputBehavior();
        var state = new InputState(cpu);

        cpu.AButton = AiInputBehavior.FakeKeyState.Pressed;
        cpu.BButton = AiInputBehavior.FakeKeyState.Held;
        cpu.XButton = AiInputBehavior.FakeKeyState.Released;
        cpu.LeftStickHorizontalAxis = 0.5f;
        cpu.LeftStickVerticalAxis = -1f;

        // Mapping as asserted: A Pressed gives Accelerate down; B Held gives Jump, ExitCar and
        // FlipEnterCar held, not down, value 1; X Released gives Reverse up; the horizontal stick
        // feeds TurnHorizontal and RunHorizontal, the vertical stick RunVertical; Punch and Choose
        // stay false.
        Assert.True(state.GetActionDown(Action.Accelerate));
        Assert.True(state.GetAction(Action.Jump));
        Assert.True(state.GetAction(Action.ExitCar));
        Assert.False(state.GetActionDown(Action.FlipEnterCar));
        Assert.Equal(1f, state.GetValue(Action.FlipEnterCar));
        Assert.True(state.GetActionUp(Action.Reverse));
        Assert.False(state.GetAction(Action.Punch));
        Assert.Equal(0.5f, state.GetValue(Action.TurnHorizontal));
        Assert.Equal(0.5f, state.GetValue(Action.RunHorizontal));
        Assert.Equal(-1f, state.GetValue(Action.RunVertical));
        Assert.False(state.GetAction(Action.Choose));
    }

    [Fact]
    public void RumbleReachesThePlayersMotorsOnTheNextTick()
    {
        // Player 1 rides on _states[0], and Rewired player 0 is the pad whose motors are checked.
        Player player = Join(1, _states[0]);
        Rewired.Player pad = ReInput.players.GetPlayer(0);

        // After two frames High for 0.5 sets both motors to level 1 for 0.5, and VibrationState is
        // reset to None.
        player.InputState.SetControllerVibration(InputState.Vibration.High, 0.5f);
        Frames(2);
        Assert.Equal(new[] { 1f, 1f }, pad.MotorLevels);
        Assert.Equal(new[] { 0.5f, 0.5f }, pad.MotorDurations);
        Assert.Equal(InputState.Vibration.None, player.InputState.VibrationState);

        // Levels per setting, as asserted: High 1 and 1, Low 1 and 0.1, Med 0.3 and 0.3, Off 0 and
        // 0.
        player.InputState.SetControllerVibration(InputState.Vibration.Low, 0.2f);
        Frames(2);
        Assert.Equal(new[] { 1f, 0.1f }, pad.MotorLevels);

        player.InputState.SetControllerVibration(InputState.Vibration.Med, 0.2f);
        Frames(2);
        Assert.Equal(new[] { 0.3f, 0.3f }, pad.MotorLevels);

        player.InputState.SetControllerVibration(InputState.Vibration.Off, 0f);
        Frames(2);
        Assert.Equal(new[] { 0f, 0f }, pad.MotorLevels);
    }

    [Fact]
    public void CpuRumbleRequestIsOnlyReset()
    {
        // For a CPU state, the only effect checked is that the High request is cleared back to
        // None within two frames.
        Player cpu = Join(1, new InputState(new AiInputBehavior()));

        cpu.InputState.SetControllerVibration(InputState.Vibration.High, 1f);
        Frames(2);

        Assert.Equal(InputState.Vibration.None, cpu.InputState.VibrationState);
    }

    [Fact]
    public void MultiPadEmulationIsTickedAndNeverSwapsControllers()
    {
        // The emulation system is looked for among the ScriptableSystems of the GameSystemRunner
        // on the InputSingletonComponent's object.
        var runner = Instance<InputSingletonComponent>().GetComponent<GameSystemRunner>();
        Assert.Contains(runner.ScriptableSystems, system => system is MultiGamepadEmulationSystem);

        Player first = Join(1, _states[0]);
        Player second = Join(2, _states[1]);
        // MENU_UP, SELECT and START held together on pad 0 for 30 frames must leave both players
        // on their own states and log neither an exception nor a controller change.
        Type("press 0 MENU_UP");
        Type("press 0 SELECT");
        Type("press 0 START");
        string log = FramesLogged(30);

        Assert.Same(_states[0], first.InputState);
        Assert.Same(_states[1], second.InputState);
        Assert.DoesNotContain("Exception", log);
        Assert.DoesNotContain("Change controller", log);
    }

    [Fact]
    public void ProxyInTheSceneBecomesTheFirstPlayerToHoldSelect()
    {
        // PlayerNumber is static, so it is set here; after the assignment it is expected to have
        // moved on to 2.
        AssignPlayerToProxy.PlayerNumber = 1;
        var car = new GameObject("Car", typeof(PlayerProxy), typeof(AssignPlayerToProxy));
        Frames(2);
        Assert.Null(car.GetComponent<PlayerProxy>().Player);

        // Pads 2 and 1 both press SELECT before the same frame, and the proxy's player is expected
        // on _states[1], numbered 1, with the car as its current object.
        Type("press 2 SELECT");
        Type("press 1 SELECT");
        Frames(1);

        Player player = car.GetComponent<PlayerProxy>().Player;
        Assert.Same(_states[1], player.InputState);
        Assert.Equal(1, player.PlayerNumber);
        Assert.Same(car, player.CurrentGameobject);
        Assert.Equal(2, AssignPlayerToProxy.PlayerNumber);

        // Releasing SELECT and pressing it again must not replace the proxy's player.
        Type("release 1 SELECT");
        Frames(1);
        Type("press 1 SELECT");
        Frames(1);
        Assert.Same(player, car.GetComponent<PlayerProxy>().Player);
    }
}
