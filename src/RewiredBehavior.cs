using Norrinex;
using System;
using Rewired;
using UnityEngine;

public class RewiredBehavior : ControllerBehavior
{
    private const float AXIS_TOLERANCE = 0.2f;

    public Rewired.Player Player;
    private GameStateSingletonComponent _gameState;
    private InputSingletonComponent _inputSingleton;
    private ControllerInputMap _inputMap;

    public RewiredBehavior(int playerNumber)
    {
        PlayerNumber = (playerNumber + 1).ToString();
        var playerID = playerNumber;

        Player = ReInput.players.GetPlayer(playerID);
        ControllerNumber = playerID;
    
        _inputMap = MonoSingleton<InputSingletonComponent>.Instance.InputMaps[ControllerNumber] as ControllerInputMap;

        _gameState = MonoSingleton<GameStateSingletonComponent>.Instance;
    }
    
    public override bool GetAction(Norrinex.Action action)
    {
        if (Player.controllers.joystickCount == 0 && Player.controllers.hasKeyboard == false)
        {
            return false;
        }

        var value = false;
        foreach (var input in _inputMap.Mapping[action])
        {
            switch (input)
            {
                case GenericInput.MenuUp:
                    value = Player.GetButton(75);
                    break;
                case GenericInput.MenuDown:
                    value = Player.GetButton(76);
                    break;
                case GenericInput.MenuRight:
                    value = Player.GetButton(78);
                    break;
                case GenericInput.MenuLeft:
                    value = Player.GetButton(77);
                    break;
                case GenericInput.Select:
                    value = Player.GetButton(72);
                    break;
                case GenericInput.Confirm:
                    value = Player.GetButton(90);
                    break;
                case GenericInput.Start:
                    value = Player.GetButton(71);
                    break;
                case GenericInput.Pause:
                    value = Player.GetButton(93);
                    break;
                case GenericInput.Back:
                    value = Player.GetButton(88);
                    break;
                case GenericInput.MoveVertical:
                    value = Player.GetButton(58);
                    break;
                case GenericInput.MoveHorizontal:
                    value = Player.GetButton(85);
                    break;
                case GenericInput.Gas:
                    value = Player.GetButton(86);
                    break;
                case GenericInput.Reverse:
                    value = Player.GetButton(60);
                    break;
                case GenericInput.Brakes:
                    value = Player.GetButton(61);
                    break;
                case GenericInput.Handbrake:
                    value = Player.GetButton(87);
                    break;
                case GenericInput.Powerup:
                    value = Player.GetButton(81);
                    break;
                case GenericInput.Dismount:
                    value = Player.GetButton(82);
                    break;
                case GenericInput.HydraulicsVertical:
                    value = Player.GetButton(62);
                    break;
                case GenericInput.HydraulicsHorizontal:
                    value = Player.GetButton(63);
                    break;
                case GenericInput.RunVertical:
                    value = Player.GetButton(64);
                    break;
                case GenericInput.RunHorizontal:
                    value = Player.GetButton(65);
                    break;
                case GenericInput.Jump:
                    value = Player.GetButton(66);
                    break;
                case GenericInput.Punch:
                    value = Player.GetButton(67);
                    break;
                case GenericInput.Mount:
                    value = Player.GetButton(68);
                    break;
                case GenericInput.Flip:
                    value = Player.GetButton(69);
                    break;
                case GenericInput.Flail:
                    value = Player.GetButton(70);
                    break;
                case GenericInput.CatapultVertical:
                    value = Player.GetButton(73);
                    break;
                case GenericInput.CatapultHorizontal:
                    value = Player.GetButton(74);
                    break;
                case GenericInput.CatapultFire:
                    value = Player.GetButton(89);
                    break;
                case GenericInput.Taunt1:
                    value = Player.GetButton(94);
                    break;
                default:
                    Debug.LogError($"Unrecognized action type '{action}' was requested");
                    return false;
            }

            if (value)
            {
                break;
            }
        }

        return value;
    }
    
    public override bool GetActionRepeating(Norrinex.Action action)
    {
        if (Player.controllers.joystickCount == 0 && Player.controllers.hasKeyboard == false)
        {
            return false;
        }

        var value = false;
        foreach (var input in _inputMap.Mapping[action])
        {
            switch (input)
            {
                case GenericInput.MenuUp:
                    value = Player.GetButtonRepeating(75);
                    break;
                case GenericInput.MenuDown:
                    value = Player.GetButtonRepeating(76);
                    break;
                case GenericInput.MenuRight:
                    value = Player.GetButtonRepeating(78);
                    break;
                case GenericInput.MenuLeft:
                    value = Player.GetButtonRepeating(77);
                    break;
                case GenericInput.Select:
                    value = Player.GetButtonRepeating(72);
                    break;
                case GenericInput.Confirm:
                    value = Player.GetButtonRepeating(90);
                    break;
                case GenericInput.Start:
                    value = Player.GetButtonRepeating(71);
                    break;
                case GenericInput.Pause:
                    value = Player.GetButtonRepeating(93);
                    break;
                case GenericInput.Back:
                    value = Player.GetButtonRepeating(88);
                    break;
                case GenericInput.MoveVertical:
                    value = Player.GetButtonRepeating(58);
                    break;
                case GenericInput.MoveHorizontal:
                    value = Player.GetButtonRepeating(85);
                    break;
                case GenericInput.Gas:
                    value = Player.GetButtonRepeating(86);
                    break;
                case GenericInput.Reverse:
                    value = Player.GetButtonRepeating(60);
                    break;
                case GenericInput.Brakes:
                    value = Player.GetButtonRepeating(61);
                    break;
                case GenericInput.Handbrake:
                    value = Player.GetButtonRepeating(87);
                    break;
                case GenericInput.Powerup:
                    value = Player.GetButtonRepeating(81);
                    break;
                case GenericInput.Dismount:
                    value = Player.GetButtonRepeating(82);
                    break;
                case GenericInput.HydraulicsVertical:
                    value = Player.GetButtonRepeating(62);
                    break;
                case GenericInput.HydraulicsHorizontal:
                    value = Player.GetButtonRepeating(63);
                    break;
                case GenericInput.RunVertical:
                    value = Player.GetButtonRepeating(64);
                    break;
                case GenericInput.RunHorizontal:
                    value = Player.GetButtonRepeating(65);
                    break;
                case GenericInput.Jump:
                    value = Player.GetButtonRepeating(66);
                    break;
                case GenericInput.Punch:
                    value = Player.GetButtonRepeating(67);
                    break;
                case GenericInput.Mount:
                    value = Player.GetButtonRepeating(68);
                    break;
                case GenericInput.Flip:
                    value = Player.GetButtonRepeating(69);
                    break;
                case GenericInput.Flail:
                    value = Player.GetButtonRepeating(70);
                    break;
                case GenericInput.CatapultVertical:
                    value = Player.GetButtonRepeating(73);
                    break;
                case GenericInput.CatapultHorizontal:
                    value = Player.GetButtonRepeating(74);
                    break;
                case GenericInput.CatapultFire:
                    value = Player.GetButtonRepeating(89);
                    break;
                case GenericInput.Taunt1:
                    value = Player.GetButtonRepeating(94);
                    break;
                default:
                    Debug.LogError($"Unrecognized action type '{action}' was requested");
                    return false;
            }

            if (value)
            {
                break;
            }
        }

        return value;
    }
    
    public override bool GetActionUp(Norrinex.Action action)
    {
        if (Player.controllers.joystickCount == 0 && Player.controllers.hasKeyboard == false)
        {
            return false;
        }

        var value = false;
        foreach (var input in _inputMap.Mapping[action])
        {
            switch (input)
            {
                case GenericInput.MenuUp:
                    value = Player.GetButtonUp(75);
                    break;
                case GenericInput.MenuDown:
                    value = Player.GetButtonUp(76);
                    break;
                case GenericInput.MenuRight:
                    value = Player.GetButtonUp(78);
                    break;
                case GenericInput.MenuLeft:
                    value = Player.GetButtonUp(77);
                    break;
                case GenericInput.Select:
                    value = Player.GetButtonUp(72);
                    break;
                case GenericInput.Confirm:
                    value = Player.GetButtonUp(90);
                    break;
                case GenericInput.Start:
                    value = Player.GetButtonUp(71);
                    break;
                case GenericInput.Pause:
                    value = Player.GetButtonUp(93);
                    break;
                case GenericInput.Back:
                    value = Player.GetButtonUp(88);
                    break;
                case GenericInput.MoveVertical:
                    value = Player.GetButtonUp(58);
                    break;
                case GenericInput.MoveHorizontal:
                    value = Player.GetButtonUp(85);
                    break;
                case GenericInput.Gas:
                    value = Player.GetButtonUp(86);
                    break;
                case GenericInput.Reverse:
                    value = Player.GetButtonUp(60);
                    break;
                case GenericInput.Brakes:
                    value = Player.GetButtonUp(61);
                    break;
                case GenericInput.Handbrake:
                    value = Player.GetButtonUp(87);
                    break;
                case GenericInput.Powerup:
                    value = Player.GetButtonUp(81);
                    break;
                case GenericInput.Dismount:
                    value = Player.GetButtonUp(82);
                    break;
                case GenericInput.HydraulicsVertical:
                    value = Player.GetButtonUp(62);
                    break;
                case GenericInput.HydraulicsHorizontal:
                    value = Player.GetButtonUp(63);
                    break;
                case GenericInput.RunVertical:
                    value = Player.GetButtonUp(64);
                    break;
                case GenericInput.RunHorizontal:
                    value = Player.GetButtonUp(65);
                    break;
                case GenericInput.Jump:
                    value = Player.GetButtonUp(66);
                    break;
                case GenericInput.Punch:
                    value = Player.GetButtonUp(67);
                    break;
                case GenericInput.Mount:
                    value = Player.GetButtonUp(68);
                    break;
                case GenericInput.Flip:
                    value = Player.GetButtonUp(69);
                    break;
                case GenericInput.Flail:
                    value = Player.GetButtonUp(70);
                    break;
                case GenericInput.CatapultVertical:
                    value = Player.GetButtonUp(73);
                    break;
                case GenericInput.CatapultHorizontal:
                    value = Player.GetButtonUp(74);
                    break;
                case GenericInput.CatapultFire:
                    value = Player.GetButtonUp(89);
                    break;
                case GenericInput.Taunt1:
                    value = Player.GetButtonUp(94);
                    break;
                default:
                    Debug.LogError($"Unrecognized action type '{action}' was requested");
                    return false;
            }

            if (value)
            {
                break;
            }
        }

        return value;
    }
    
    public override bool GetActionDown(Norrinex.Action action)
    {
        if (Player.controllers.joystickCount == 0 && Player.controllers.hasKeyboard == false)
        {
            return false;
        }

        var value = false;
        foreach (var input in _inputMap.Mapping[action])
        {
            switch (input)
            {
                case GenericInput.MenuUp:
                    value = Player.GetButtonDown(75);
                    break;
                case GenericInput.MenuDown:
                    value = Player.GetButtonDown(76);
                    break;
                case GenericInput.MenuRight:
                    value = Player.GetButtonDown(78);
                    break;
                case GenericInput.MenuLeft:
                    value = Player.GetButtonDown(77);
                    break;
                case GenericInput.Select:
                    value = Player.GetButtonDown(72);
                    break;
                case GenericInput.Confirm:
                    value = Player.GetButtonDown(90);
                    break;
                case GenericInput.Start:
                    value = Player.GetButtonDown(71);
                    break;
                case GenericInput.Pause:
                    value = Player.GetButtonDown(93);
                    break;
                case GenericInput.Back:
                    value = Player.GetButtonDown(88);
                    break;
                case GenericInput.MoveVertical:
                    value = Player.GetButtonDown(58);
                    break;
                case GenericInput.MoveHorizontal:
                    value = Player.GetButtonDown(85);
                    break;
                case GenericInput.Gas:
                    value = Player.GetButtonDown(86);
                    break;
                case GenericInput.Reverse:
                    value = Player.GetButtonDown(60);
                    break;
                case GenericInput.Brakes:
                    value = Player.GetButtonDown(61);
                    break;
                case GenericInput.Handbrake:
                    value = Player.GetButtonDown(87);
                    break;
                case GenericInput.Powerup:
                    value = Player.GetButtonDown(81);
                    break;
                case GenericInput.Dismount:
                    value = Player.GetButtonDown(82);
                    break;
                case GenericInput.HydraulicsVertical:
                    value = Player.GetButtonDown(62);
                    break;
                case GenericInput.HydraulicsHorizontal:
                    value = Player.GetButtonDown(63);
                    break;
                case GenericInput.RunVertical:
                    value = Player.GetButtonDown(64);
                    break;
                case GenericInput.RunHorizontal:
                    value = Player.GetButtonDown(65);
                    break;
                case GenericInput.Jump:
                    value = Player.GetButtonDown(66);
                    break;
                case GenericInput.Punch:
                    value = Player.GetButtonDown(67);
                    break;
                case GenericInput.Mount:
                    value = Player.GetButtonDown(68);
                    break;
                case GenericInput.Flip:
                    value = Player.GetButtonDown(69);
                    break;
                case GenericInput.Flail:
                    value = Player.GetButtonDown(70);
                    break;
                case GenericInput.CatapultVertical:
                    value = Player.GetButtonDown(73);
                    break;
                case GenericInput.CatapultHorizontal:
                    value = Player.GetButtonDown(74);
                    break;
                case GenericInput.CatapultFire:
                    value = Player.GetButtonDown(89);
                    break;
                case GenericInput.AddCpu:
                    value = Player.GetButtonDown(91);
                    break;
                case GenericInput.RemoveCpu:
                    value = Player.GetButtonDown(92);
                    break;
                case GenericInput.Taunt1:
                    value = Player.GetButtonDown(94);
                    break;
                default:
                    Debug.LogError($"Unrecognized action type '{action}' was requested");
                    return false;
            }

            if (value)
            {
                break;
            }
        }

        return value;
    }
    
    public override float GetValue(Norrinex.Action action)
    {
        if (Player.controllers.joystickCount == 0 && Player.controllers.hasKeyboard == false)
        {
            return 0f;
        }

        var value = 0f;
        foreach (var input in _inputMap.Mapping[action])
        {
            switch (input)
            {
                case GenericInput.MenuUp:
                    value = Player.GetButton(75) ? 1 : 0;
                    break;
                case GenericInput.MenuDown:
                    value = Player.GetButton(76) ? 1 : 0;
                    break;
                case GenericInput.MenuRight:
                    value = Player.GetButton(78) ? 1 : 0;
                    break;
                case GenericInput.MenuLeft:
                    value = Player.GetButton(77) ? 1 : 0;
                    break;
                case GenericInput.AddCpu:
                    value = Player.GetButton(91) ? 1 : 0;
                    break;
                case GenericInput.RemoveCpu:
                    value = Player.GetButton(92) ? 1 : 0;
                    break;
                case GenericInput.Select:
                    value = Player.GetButton(72) ? 1 : 0;
                    break;
                case GenericInput.Confirm:
                    value = Player.GetButton(90) ? 1 : 0;
                    break;
                case GenericInput.Start:
                    value = Player.GetButton(71) ? 1 : 0;
                    break;
                case GenericInput.Pause:
                    value = Player.GetButton(93) ? 1 : 0;
                    break;
                case GenericInput.Back:
                    value = Player.GetButton(88) ? 1 : 0;
                    break;
                case GenericInput.MoveVertical:
                    value = Player.GetAxis(58);
                    break;
                case GenericInput.MoveHorizontal:
                    value = Player.GetAxis(85);
                    break;
                case GenericInput.Gas:
                    value = Player.GetAxis(86);
                    break;
                case GenericInput.Reverse:
                    value = Player.GetAxis(60);
                    break;
                case GenericInput.Brakes:
                    value = Player.GetAxis(61);
                    break;
                case GenericInput.Handbrake:
                    value = Player.GetAxis(87);
                    break;
                case GenericInput.Powerup:
                    value = Player.GetButton(81) ? 1 : 0;
                    break;
                case GenericInput.Dismount:
                    value = Player.GetButton(82) ? 1 : 0;
                    break;
                case GenericInput.HydraulicsVertical:
                    value = Player.GetAxis(62);
                    break;
                case GenericInput.HydraulicsHorizontal:
                    value = Player.GetAxis(63);
                    break;
                case GenericInput.RunVertical:
                    value = Player.GetAxis(64);
                    break;
                case GenericInput.RunHorizontal:
                    value = Player.GetAxis(65);
                    break;
                case GenericInput.Jump:
                    value = Player.GetButton(66) ? 1 : 0;
                    break;
                case GenericInput.Punch:
                    value = Player.GetButton(67) ? 1 : 0;
                    break;
                case GenericInput.Mount:
                    value = Player.GetButton(68) ? 1 : 0;
                    break;
                case GenericInput.Flip:
                    value = Player.GetButton(69) ? 1 : 0;
                    break;
                case GenericInput.Flail:
                    value = Player.GetButton(70) ? 1 : 0;
                    break;
                case GenericInput.CatapultVertical:
                    value = Player.GetAxis(73);
                    break;
                case GenericInput.CatapultHorizontal:
                    value = Player.GetAxis(74);
                    break;
                case GenericInput.CatapultFire:
                    value = Player.GetButton(89) ? 1 : 0;
                    break;
                case GenericInput.Taunt1:
                    value = Player.GetButton(94) ? 1 : 0;
                    break;               
                default:
                    Debug.LogError($"Unrecognized action type '{action}' was requested");
                    return 0f;
            }

            if (Mathf.Abs(value) > AXIS_TOLERANCE)
            {
                break;
            }
        }

        return value;
    }
    
    public override void SetAction(Norrinex.Action action)
    {
        if (Player.controllers.joystickCount == 0)
        {
            Debug.LogError("Failed to set controller action.  A controller could not be found player " + PlayerNumber);
            return;
        }

        ControllerInput value = ControllerInput.Invalid;
        int buttonNumber = -1;

        if (Player.controllers.Joysticks[0].GetButton(0))
        {
            value = ControllerInput.ActionButtonBottom1;
        }
        else if (Player.controllers.Joysticks[0].GetButton(1))
        {
            value = ControllerInput.ActionButtonBottom2;
        }
        else if (Player.controllers.Joysticks[0].GetButton(2))
        {
            value = ControllerInput.ActionButtonTop1;
        }
        else if (Player.controllers.Joysticks[0].GetButton(3))
        {
            value = ControllerInput.ActionButtonTop2;
        }
        else if (Player.controllers.Joysticks[0].GetButton(8))
        {
            value = ControllerInput.LeftStick;
        }
        else if (Player.controllers.Joysticks[0].GetButton(9))
        {
            value = ControllerInput.RightStick;
        }
        else if (Player.controllers.Joysticks[0].GetButton(4))
        {
            value = ControllerInput.LeftBumper;
        }
        else if (Player.controllers.Joysticks[0].GetButton(5))
        {
            value = ControllerInput.RightBumper;
        }
        else if (Player.controllers.Joysticks[0].GetButton(7))
        {
            value = ControllerInput.Start;
        }
        else if (Player.controllers.Joysticks[0].GetButton(6))
        {
            value = ControllerInput.Select;
        }
        else if (Player.controllers.Joysticks[0].GetButton(10))
        {
            if (!_gameState.UseXInput)
            {
                value = ControllerInput.DPadVerticalDown;
            }
            else
            {
                buttonNumber = 10;
            }
        }
        else if (Player.controllers.Joysticks[0].GetButton(11))
        {
            value = _gameState.UseXInput ? ControllerInput.DPadVerticalUp : ControllerInput.DPadHorizontalRight;
        }
        else if (Player.controllers.Joysticks[0].GetButton(12))
        {
            value = _gameState.UseXInput ? ControllerInput.DPadHorizontalRight : ControllerInput.DPadVerticalUp;
        }
        else if (Player.controllers.Joysticks[0].GetButton(13))
        {
            value = _gameState.UseXInput ? ControllerInput.DPadVerticalDown : ControllerInput.DPadHorizontalLeft;
        }
        else if (Player.controllers.Joysticks[0].GetButton(14))
        {
            if (_gameState.UseXInput)
            {
                value = ControllerInput.DPadHorizontalLeft;
            }
            else
            {
                buttonNumber = 14;
            }
        }
        else if (Player.controllers.Joysticks[0].GetAxisRaw(4) != 0f)
        {
            value = ControllerInput.LeftTrigger;
        }
        else if (Player.controllers.Joysticks[0].GetAxisRaw(5) != 0f)
        {
            value = ControllerInput.RightTrigger;
        }
        else if (Player.controllers.Joysticks[0].GetAxisRaw(1) > AXIS_TOLERANCE ||
                 Player.controllers.Joysticks[0].GetAxisRaw(1) < -AXIS_TOLERANCE)
        {
            if (_gameState.UseXInput)
            {
                value = Player.controllers.Joysticks[0].GetAxisRaw(1) > AXIS_TOLERANCE
                    ? ControllerInput.LeftStickVerticalUp
                    : ControllerInput.LeftStickVerticalDown;
            }
            else
            {
                value = Player.controllers.Joysticks[0].GetAxisRaw(1) > AXIS_TOLERANCE
                    ? ControllerInput.LeftStickVerticalDown
                    : ControllerInput.LeftStickVerticalUp;
            }
        }
        else if (Player.controllers.Joysticks[0].GetAxisRaw(3) > AXIS_TOLERANCE ||
                 Player.controllers.Joysticks[0].GetAxisRaw(3) < -AXIS_TOLERANCE)
        {
            if (_gameState.UseXInput)
            {
                value = Player.controllers.Joysticks[0].GetAxisRaw(3) > AXIS_TOLERANCE
                    ? ControllerInput.RightStickVerticalUp
                    : ControllerInput.RightStickVerticalDown;
            }
            else
            {
                value = Player.controllers.Joysticks[0].GetAxisRaw(3) > AXIS_TOLERANCE
                    ? ControllerInput.RightStickVerticalDown
                    : ControllerInput.RightStickVerticalUp;
            }
        }
        else if (Player.controllers.Joysticks[0].GetAxisRaw(0) > AXIS_TOLERANCE ||
                 Player.controllers.Joysticks[0].GetAxisRaw(0) < -AXIS_TOLERANCE)
        {
            if (_gameState.UseXInput)
            {
                value = Player.controllers.Joysticks[0].GetAxisRaw(0) > AXIS_TOLERANCE
                    ? ControllerInput.LeftStickHorizontalLeft
                    : ControllerInput.LeftStickHorizontalRight;
            }
            else
            {
                value = Player.controllers.Joysticks[0].GetAxisRaw(0) > AXIS_TOLERANCE
                    ? ControllerInput.LeftStickHorizontalRight
                    : ControllerInput.LeftStickHorizontalLeft;
            }
        }
        else if (Player.controllers.Joysticks[0].GetAxisRaw(2) > AXIS_TOLERANCE ||
                 Player.controllers.Joysticks[0].GetAxisRaw(2) < -AXIS_TOLERANCE)
        {
            if (_gameState.UseXInput)
            {
                value = Player.controllers.Joysticks[0].GetAxisRaw(2) > AXIS_TOLERANCE
                    ? ControllerInput.RightStickHorizontalLeft
                    : ControllerInput.RightStickHorizontalRight;
            }
            else
            {
                value = Player.controllers.Joysticks[0].GetAxisRaw(2) > AXIS_TOLERANCE
                    ? ControllerInput.RightStickHorizontalRight
                    : ControllerInput.RightStickHorizontalLeft;
            }
        }

        if (value == ControllerInput.Invalid)
        {
            Debug.LogError(String.Format(
                "Failed to map action to ReWiredBehavior. No controller mapping changes were made. Info: XInput enabled: {0}. {1} ",
                _gameState.UseXInput, buttonNumber == -1 ? "" : String.Format("Button Number: {0}", buttonNumber)));
            return;
        }

        Debug.Log(String.Format("Mapping action to {0}", value));
    }

    public override bool AnyInputDetected()
    {
        return Player.GetAnyButtonDown();
    }

}
