/*
 * Answers game action queries for one Rewired player. Each query looks up the generic inputs bound
 * to the action in this controller's ControllerInputMap, reads the Rewired action of the same name
 * for each one in list order, and returns the first result that counts as active. The constructor
 * takes the map from InputSingletonComponent.InputMaps, so that slot must already hold a
 * ControllerInputMap. SetAction works differently: it scans the raw buttons and axes of the first
 * joystick and reports which physical input is held, naming d-pad and stick directions according
 * to the XInput setting in the game state.
 */
using Norrinex;
using System;
using Rewired;
using UnityEngine;

public class RewiredBehavior : ControllerBehavior
{
    /// <summary>
    /// Dead zone shared by two methods. GetValue stops searching once a value's magnitude exceeds
    /// it, and SetAction counts a stick as pushed only beyond plus or minus this amount. Triggers
    /// in SetAction ignore it and count any nonzero raw reading.
    /// </summary>
    private const float AXIS_TOLERANCE = 0.2f;

    /// <summary>
    /// Public because ControllerRumbleSystem sends vibration through it; every query here also
    /// reads this player's controller list and buttons.
    /// </summary>
    public Rewired.Player Player;
    /// <summary>
    /// Supplies UseXInput, which decides how SetAction names d-pad buttons and stick directions.
    /// </summary>
    private GameStateSingletonComponent _gameState;
    private InputSingletonComponent _inputSingleton;
    /// <summary>
    /// Cached once in the constructor, so later edits to the lists inside this map are seen by
    /// every query, but putting a new map into the InputMaps slot is not.
    /// </summary>
    private ControllerInputMap _inputMap;

    /// <summary>
    /// Takes a zero-based player number, which indexes both Rewired's player list and InputMaps.
    /// PlayerNumber is kept as a one-based string for messages, so player 0 is reported as 1.
    /// InputMaps has nine slots, so only 0 to 8 can find a map.
    /// </summary>
    public RewiredBehavior(int playerNumber)
    {
        PlayerNumber = (playerNumber + 1).ToString();

        // GetPlayer takes the same zero-based id, so controller slot and Rewired player line up
        // one to one.
        Player = ReInput.players.GetPlayer(playerNumber);
        ControllerNumber = playerNumber;
    
        // The as cast yields null when the slot is empty or holds another IInputMap type.
        // Construction still succeeds, but every Get query then throws a NullReferenceException
        // when it reads Mapping.
        _inputMap = MonoSingleton<InputSingletonComponent>.Instance.InputMaps[ControllerNumber] as ControllerInputMap;

        _gameState = MonoSingleton<GameStateSingletonComponent>.Instance;
    }
    
    /// <summary>
    /// Returns true while any bound input is held. Example: for an action bound to [Handbrake,
    /// Powerup] with Handbrake released and Powerup held, the first pass sets false, the second
    /// sets true and breaks, so the result is true.
    /// </summary>
    public override bool GetAction(Norrinex.Action action)
    {
        // With neither a joystick nor a keyboard attached to this player, the query reports not
        // pressed and skips Rewired entirely.
        if (Player.controllers.joystickCount == 0 && Player.controllers.hasKeyboard == false)
        {
            return false;
        }

        // Starting at false means an empty binding list returns false.
        var value = false;
        // Indexing cannot miss for a defined action, since ControllerInputMap seeds a list for
        // each one.
        foreach (var input in _inputMap.Mapping[action])
        {
            // Each generic input reads the Rewired action of the same name from RewiredConsts.
            // Inputs that GetValue treats as axes, such as MoveVertical or Gas, are also read here
            // as buttons, so this method says only whether they are active, not how far.
            switch (input)
            {
                case GenericInput.MenuUp:
                    value = Player.GetButton(RewiredConsts.Action.MENU_UP);
                    break;
                case GenericInput.MenuDown:
                    value = Player.GetButton(RewiredConsts.Action.MENU_DOWN);
                    break;
                case GenericInput.MenuRight:
                    value = Player.GetButton(RewiredConsts.Action.MENU_RIGHT);
                    break;
                case GenericInput.MenuLeft:
                    value = Player.GetButton(RewiredConsts.Action.MENU_LEFT);
                    break;
                case GenericInput.Select:
                    value = Player.GetButton(RewiredConsts.Action.SELECT);
                    break;
                case GenericInput.Confirm:
                    value = Player.GetButton(RewiredConsts.Action.CONFIRM);
                    break;
                case GenericInput.Start:
                    value = Player.GetButton(RewiredConsts.Action.START);
                    break;
                case GenericInput.Pause:
                    value = Player.GetButton(RewiredConsts.Action.PAUSE);
                    break;
                case GenericInput.Back:
                    value = Player.GetButton(RewiredConsts.Action.BACK);
                    break;
                case GenericInput.MoveVertical:
                    value = Player.GetButton(RewiredConsts.Action.MOVE_VERTICAL);
                    break;
                case GenericInput.MoveHorizontal:
                    value = Player.GetButton(RewiredConsts.Action.MOVE_HORIZONTAL);
                    break;
                case GenericInput.Gas:
                    value = Player.GetButton(RewiredConsts.Action.GAS);
                    break;
                case GenericInput.Reverse:
                    value = Player.GetButton(RewiredConsts.Action.REVERSE);
                    break;
                case GenericInput.Brakes:
                    value = Player.GetButton(RewiredConsts.Action.BRAKES);
                    break;
                case GenericInput.Handbrake:
                    value = Player.GetButton(RewiredConsts.Action.HANDBRAKE);
                    break;
                case GenericInput.Powerup:
                    value = Player.GetButton(RewiredConsts.Action.POWERUP);
                    break;
                case GenericInput.Dismount:
                    value = Player.GetButton(RewiredConsts.Action.DISMOUNT);
                    break;
                case GenericInput.HydraulicsVertical:
                    value = Player.GetButton(RewiredConsts.Action.HYDRAULICS_VERTICAL);
                    break;
                case GenericInput.HydraulicsHorizontal:
                    value = Player.GetButton(RewiredConsts.Action.HYDRAULICS_HORIZONTAL);
                    break;
                case GenericInput.RunVertical:
                    value = Player.GetButton(RewiredConsts.Action.RUN_VERTICAL);
                    break;
                case GenericInput.RunHorizontal:
                    value = Player.GetButton(RewiredConsts.Action.RUN_HORIZONTAL);
                    break;
                case GenericInput.Jump:
                    value = Player.GetButton(RewiredConsts.Action.JUMP);
                    break;
                case GenericInput.Punch:
                    value = Player.GetButton(RewiredConsts.Action.PUNCH);
                    break;
                case GenericInput.Mount:
                    value = Player.GetButton(RewiredConsts.Action.MOUNT);
                    break;
                case GenericInput.Flip:
                    value = Player.GetButton(RewiredConsts.Action.FLIP);
                    break;
                case GenericInput.Flail:
                    value = Player.GetButton(RewiredConsts.Action.FLAIL);
                    break;
                case GenericInput.CatapultVertical:
                    value = Player.GetButton(RewiredConsts.Action.CATAPULT_VERTICAL);
                    break;
                case GenericInput.CatapultHorizontal:
                    value = Player.GetButton(RewiredConsts.Action.CATAPULT_HORIZONTAL);
                    break;
                case GenericInput.CatapultFire:
                    value = Player.GetButton(RewiredConsts.Action.CATAPULT_FIRE);
                    break;
                case GenericInput.Taunt1:
                    value = Player.GetButton(RewiredConsts.Action.TAUNT1);
                    break;
                // Reached by any input without a case here, including AddCpu and RemoveCpu. The
                // method returns false at once, so inputs later in the list are not checked even
                // if held. The logged name is the requested action, not the unmatched input.
                default:
                    Debug.LogError($"Unrecognized action type '{action}' was requested");
                    return false;
            }

            // Only a true result ends the search. A false one is overwritten by the next input, so
            // the result is true if any input is held and false otherwise.
            if (value)
            {
                break;
            }
        }

        return value;
    }
    
    /// <summary>
    /// Same lookup as GetAction, but through Rewired's GetButtonRepeating. That call reports true
    /// when a button is first pressed and then again at intervals while it stays held, rather than
    /// on every held frame. The same guard, first-true search and default branch apply.
    /// </summary>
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
                    value = Player.GetButtonRepeating(RewiredConsts.Action.MENU_UP);
                    break;
                case GenericInput.MenuDown:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.MENU_DOWN);
                    break;
                case GenericInput.MenuRight:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.MENU_RIGHT);
                    break;
                case GenericInput.MenuLeft:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.MENU_LEFT);
                    break;
                case GenericInput.Select:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.SELECT);
                    break;
                case GenericInput.Confirm:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.CONFIRM);
                    break;
                case GenericInput.Start:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.START);
                    break;
                case GenericInput.Pause:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.PAUSE);
                    break;
                case GenericInput.Back:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.BACK);
                    break;
                case GenericInput.MoveVertical:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.MOVE_VERTICAL);
                    break;
                case GenericInput.MoveHorizontal:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.MOVE_HORIZONTAL);
                    break;
                case GenericInput.Gas:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.GAS);
                    break;
                case GenericInput.Reverse:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.REVERSE);
                    break;
                case GenericInput.Brakes:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.BRAKES);
                    break;
                case GenericInput.Handbrake:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.HANDBRAKE);
                    break;
                case GenericInput.Powerup:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.POWERUP);
                    break;
                case GenericInput.Dismount:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.DISMOUNT);
                    break;
                case GenericInput.HydraulicsVertical:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.HYDRAULICS_VERTICAL);
                    break;
                case GenericInput.HydraulicsHorizontal:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.HYDRAULICS_HORIZONTAL);
                    break;
                case GenericInput.RunVertical:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.RUN_VERTICAL);
                    break;
                case GenericInput.RunHorizontal:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.RUN_HORIZONTAL);
                    break;
                case GenericInput.Jump:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.JUMP);
                    break;
                case GenericInput.Punch:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.PUNCH);
                    break;
                case GenericInput.Mount:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.MOUNT);
                    break;
                case GenericInput.Flip:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.FLIP);
                    break;
                case GenericInput.Flail:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.FLAIL);
                    break;
                case GenericInput.CatapultVertical:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.CATAPULT_VERTICAL);
                    break;
                case GenericInput.CatapultHorizontal:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.CATAPULT_HORIZONTAL);
                    break;
                case GenericInput.CatapultFire:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.CATAPULT_FIRE);
                    break;
                case GenericInput.Taunt1:
                    value = Player.GetButtonRepeating(RewiredConsts.Action.TAUNT1);
                    break;
                // As in GetAction, AddCpu and RemoveCpu have no case and end the search with
                // false.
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
    
    /// <summary>
    /// Reports true on the frame a bound input is released, using Rewired's GetButtonUp. With
    /// several bound inputs, releasing any one of them is enough, even while another stays held.
    /// </summary>
    public override bool GetActionUp(Norrinex.Action action)
    {
        if (Player.controllers.joystickCount == 0 && Player.controllers.hasKeyboard == false)
        {
            return false;
        }

        // Starts false, so an action with no bound inputs never reports a release.
        var value = false;
        foreach (var input in _inputMap.Mapping[action])
        {
            switch (input)
            {
                case GenericInput.MenuUp:
                    value = Player.GetButtonUp(RewiredConsts.Action.MENU_UP);
                    break;
                case GenericInput.MenuDown:
                    value = Player.GetButtonUp(RewiredConsts.Action.MENU_DOWN);
                    break;
                case GenericInput.MenuRight:
                    value = Player.GetButtonUp(RewiredConsts.Action.MENU_RIGHT);
                    break;
                case GenericInput.MenuLeft:
                    value = Player.GetButtonUp(RewiredConsts.Action.MENU_LEFT);
                    break;
                case GenericInput.Select:
                    value = Player.GetButtonUp(RewiredConsts.Action.SELECT);
                    break;
                case GenericInput.Confirm:
                    value = Player.GetButtonUp(RewiredConsts.Action.CONFIRM);
                    break;
                case GenericInput.Start:
                    value = Player.GetButtonUp(RewiredConsts.Action.START);
                    break;
                case GenericInput.Pause:
                    value = Player.GetButtonUp(RewiredConsts.Action.PAUSE);
                    break;
                case GenericInput.Back:
                    value = Player.GetButtonUp(RewiredConsts.Action.BACK);
                    break;
                case GenericInput.MoveVertical:
                    value = Player.GetButtonUp(RewiredConsts.Action.MOVE_VERTICAL);
                    break;
                case GenericInput.MoveHorizontal:
                    value = Player.GetButtonUp(RewiredConsts.Action.MOVE_HORIZONTAL);
                    break;
                case GenericInput.Gas:
                    value = Player.GetButtonUp(RewiredConsts.Action.GAS);
                    break;
                case GenericInput.Reverse:
                    value = Player.GetButtonUp(RewiredConsts.Action.REVERSE);
                    break;
                case GenericInput.Brakes:
                    value = Player.GetButtonUp(RewiredConsts.Action.BRAKES);
                    break;
                case GenericInput.Handbrake:
                    value = Player.GetButtonUp(RewiredConsts.Action.HANDBRAKE);
                    break;
                case GenericInput.Powerup:
                    value = Player.GetButtonUp(RewiredConsts.Action.POWERUP);
                    break;
                case GenericInput.Dismount:
                    value = Player.GetButtonUp(RewiredConsts.Action.DISMOUNT);
                    break;
                case GenericInput.HydraulicsVertical:
                    value = Player.GetButtonUp(RewiredConsts.Action.HYDRAULICS_VERTICAL);
                    break;
                case GenericInput.HydraulicsHorizontal:
                    value = Player.GetButtonUp(RewiredConsts.Action.HYDRAULICS_HORIZONTAL);
                    break;
                case GenericInput.RunVertical:
                    value = Player.GetButtonUp(RewiredConsts.Action.RUN_VERTICAL);
                    break;
                case GenericInput.RunHorizontal:
                    value = Player.GetButtonUp(RewiredConsts.Action.RUN_HORIZONTAL);
                    break;
                case GenericInput.Jump:
                    value = Player.GetButtonUp(RewiredConsts.Action.JUMP);
                    break;
                case GenericInput.Punch:
                    value = Player.GetButtonUp(RewiredConsts.Action.PUNCH);
                    break;
                case GenericInput.Mount:
                    value = Player.GetButtonUp(RewiredConsts.Action.MOUNT);
                    break;
                case GenericInput.Flip:
                    value = Player.GetButtonUp(RewiredConsts.Action.FLIP);
                    break;
                case GenericInput.Flail:
                    value = Player.GetButtonUp(RewiredConsts.Action.FLAIL);
                    break;
                case GenericInput.CatapultVertical:
                    value = Player.GetButtonUp(RewiredConsts.Action.CATAPULT_VERTICAL);
                    break;
                case GenericInput.CatapultHorizontal:
                    value = Player.GetButtonUp(RewiredConsts.Action.CATAPULT_HORIZONTAL);
                    break;
                case GenericInput.CatapultFire:
                    value = Player.GetButtonUp(RewiredConsts.Action.CATAPULT_FIRE);
                    break;
                case GenericInput.Taunt1:
                    value = Player.GetButtonUp(RewiredConsts.Action.TAUNT1);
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
    
    /// <summary>
    /// Reports true only on the frame a bound input goes down, through Rewired's GetButtonDown. Of
    /// the four per-action boolean queries, this is the one whose switch also covers AddCpu and
    /// RemoveCpu, so those actions can be queried here without reaching the error branch.
    /// </summary>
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
                    value = Player.GetButtonDown(RewiredConsts.Action.MENU_UP);
                    break;
                case GenericInput.MenuDown:
                    value = Player.GetButtonDown(RewiredConsts.Action.MENU_DOWN);
                    break;
                case GenericInput.MenuRight:
                    value = Player.GetButtonDown(RewiredConsts.Action.MENU_RIGHT);
                    break;
                case GenericInput.MenuLeft:
                    value = Player.GetButtonDown(RewiredConsts.Action.MENU_LEFT);
                    break;
                case GenericInput.Select:
                    value = Player.GetButtonDown(RewiredConsts.Action.SELECT);
                    break;
                case GenericInput.Confirm:
                    value = Player.GetButtonDown(RewiredConsts.Action.CONFIRM);
                    break;
                case GenericInput.Start:
                    value = Player.GetButtonDown(RewiredConsts.Action.START);
                    break;
                case GenericInput.Pause:
                    value = Player.GetButtonDown(RewiredConsts.Action.PAUSE);
                    break;
                case GenericInput.Back:
                    value = Player.GetButtonDown(RewiredConsts.Action.BACK);
                    break;
                case GenericInput.MoveVertical:
                    value = Player.GetButtonDown(RewiredConsts.Action.MOVE_VERTICAL);
                    break;
                case GenericInput.MoveHorizontal:
                    value = Player.GetButtonDown(RewiredConsts.Action.MOVE_HORIZONTAL);
                    break;
                case GenericInput.Gas:
                    value = Player.GetButtonDown(RewiredConsts.Action.GAS);
                    break;
                case GenericInput.Reverse:
                    value = Player.GetButtonDown(RewiredConsts.Action.REVERSE);
                    break;
                case GenericInput.Brakes:
                    value = Player.GetButtonDown(RewiredConsts.Action.BRAKES);
                    break;
                case GenericInput.Handbrake:
                    value = Player.GetButtonDown(RewiredConsts.Action.HANDBRAKE);
                    break;
                case GenericInput.Powerup:
                    value = Player.GetButtonDown(RewiredConsts.Action.POWERUP);
                    break;
                case GenericInput.Dismount:
                    value = Player.GetButtonDown(RewiredConsts.Action.DISMOUNT);
                    break;
                case GenericInput.HydraulicsVertical:
                    value = Player.GetButtonDown(RewiredConsts.Action.HYDRAULICS_VERTICAL);
                    break;
                case GenericInput.HydraulicsHorizontal:
                    value = Player.GetButtonDown(RewiredConsts.Action.HYDRAULICS_HORIZONTAL);
                    break;
                case GenericInput.RunVertical:
                    value = Player.GetButtonDown(RewiredConsts.Action.RUN_VERTICAL);
                    break;
                case GenericInput.RunHorizontal:
                    value = Player.GetButtonDown(RewiredConsts.Action.RUN_HORIZONTAL);
                    break;
                case GenericInput.Jump:
                    value = Player.GetButtonDown(RewiredConsts.Action.JUMP);
                    break;
                case GenericInput.Punch:
                    value = Player.GetButtonDown(RewiredConsts.Action.PUNCH);
                    break;
                case GenericInput.Mount:
                    value = Player.GetButtonDown(RewiredConsts.Action.MOUNT);
                    break;
                case GenericInput.Flip:
                    value = Player.GetButtonDown(RewiredConsts.Action.FLIP);
                    break;
                case GenericInput.Flail:
                    value = Player.GetButtonDown(RewiredConsts.Action.FLAIL);
                    break;
                case GenericInput.CatapultVertical:
                    value = Player.GetButtonDown(RewiredConsts.Action.CATAPULT_VERTICAL);
                    break;
                case GenericInput.CatapultHorizontal:
                    value = Player.GetButtonDown(RewiredConsts.Action.CATAPULT_HORIZONTAL);
                    break;
                case GenericInput.CatapultFire:
                    value = Player.GetButtonDown(RewiredConsts.Action.CATAPULT_FIRE);
                    break;
                // AddCpu and RemoveCpu are read as single presses here, so holding the button
                // counts once.
                case GenericInput.AddCpu:
                    value = Player.GetButtonDown(RewiredConsts.Action.ADD_CPU);
                    break;
                case GenericInput.RemoveCpu:
                    value = Player.GetButtonDown(RewiredConsts.Action.REMOVE_CPU);
                    break;
                case GenericInput.Taunt1:
                    value = Player.GetButtonDown(RewiredConsts.Action.TAUNT1);
                    break;
                default:
                    Debug.LogError($"Unrecognized action type '{action}' was requested");
                    return false;
            }

            // A down edge on any bound input ends the search with true.
            if (value)
            {
                break;
            }
        }

        return value;
    }
    
    /// <summary>
    /// Returns the value of the first bound input whose magnitude exceeds AXIS_TOLERANCE, or else
    /// the value of the last input checked. Buttons give exactly 1 or 0, and axes give Rewired's
    /// axis value. Example with inputs [MoveHorizontal, RunHorizontal]: readings 0.15 then 0.6 give
    /// 0.6, since 0.15 does not pass the 0.2 tolerance; readings 0.15 then 0 give 0, because the
    /// later value overwrites the earlier one. A lone input reading 0.15 is returned as 0.15, not
    /// snapped to zero.
    /// </summary>
    public override float GetValue(Norrinex.Action action)
    {
        if (Player.controllers.joystickCount == 0 && Player.controllers.hasKeyboard == false)
        {
            // Returns 0 with no joystick or keyboard attached, the same value an idle input gives.
            return 0f;
        }

        var value = 0f;
        foreach (var input in _inputMap.Mapping[action])
        {
            switch (input)
            {
                case GenericInput.MenuUp:
                    // Buttons become 1 or 0, so a pressed button, at magnitude 1, always passes
                    // the tolerance check and ends the search.
                    value = Player.GetButton(RewiredConsts.Action.MENU_UP) ? 1 : 0;
                    break;
                case GenericInput.MenuDown:
                    value = Player.GetButton(RewiredConsts.Action.MENU_DOWN) ? 1 : 0;
                    break;
                case GenericInput.MenuRight:
                    value = Player.GetButton(RewiredConsts.Action.MENU_RIGHT) ? 1 : 0;
                    break;
                case GenericInput.MenuLeft:
                    value = Player.GetButton(RewiredConsts.Action.MENU_LEFT) ? 1 : 0;
                    break;
                // As in GetActionDown, this switch handles AddCpu and RemoveCpu, here as held
                // buttons.
                case GenericInput.AddCpu:
                    value = Player.GetButton(RewiredConsts.Action.ADD_CPU) ? 1 : 0;
                    break;
                case GenericInput.RemoveCpu:
                    value = Player.GetButton(RewiredConsts.Action.REMOVE_CPU) ? 1 : 0;
                    break;
                case GenericInput.Select:
                    value = Player.GetButton(RewiredConsts.Action.SELECT) ? 1 : 0;
                    break;
                case GenericInput.Confirm:
                    value = Player.GetButton(RewiredConsts.Action.CONFIRM) ? 1 : 0;
                    break;
                case GenericInput.Start:
                    value = Player.GetButton(RewiredConsts.Action.START) ? 1 : 0;
                    break;
                case GenericInput.Pause:
                    value = Player.GetButton(RewiredConsts.Action.PAUSE) ? 1 : 0;
                    break;
                case GenericInput.Back:
                    value = Player.GetButton(RewiredConsts.Action.BACK) ? 1 : 0;
                    break;
                case GenericInput.MoveVertical:
                    // Axis inputs pass their signed value through unchanged, so callers receive
                    // the direction as well as the amount.
                    value = Player.GetAxis(RewiredConsts.Action.MOVE_VERTICAL);
                    break;
                case GenericInput.MoveHorizontal:
                    value = Player.GetAxis(RewiredConsts.Action.MOVE_HORIZONTAL);
                    break;
                case GenericInput.Gas:
                    // Gas, Reverse, Brakes and Handbrake are read as axes here although GetAction
                    // reads them as buttons, so an analog reading can come through as a fraction
                    // such as 0.5.
                    value = Player.GetAxis(RewiredConsts.Action.GAS);
                    break;
                case GenericInput.Reverse:
                    value = Player.GetAxis(RewiredConsts.Action.REVERSE);
                    break;
                case GenericInput.Brakes:
                    value = Player.GetAxis(RewiredConsts.Action.BRAKES);
                    break;
                case GenericInput.Handbrake:
                    value = Player.GetAxis(RewiredConsts.Action.HANDBRAKE);
                    break;
                case GenericInput.Powerup:
                    // Powerup and Dismount, by contrast, stay buttons in every query.
                    value = Player.GetButton(RewiredConsts.Action.POWERUP) ? 1 : 0;
                    break;
                case GenericInput.Dismount:
                    value = Player.GetButton(RewiredConsts.Action.DISMOUNT) ? 1 : 0;
                    break;
                case GenericInput.HydraulicsVertical:
                    value = Player.GetAxis(RewiredConsts.Action.HYDRAULICS_VERTICAL);
                    break;
                case GenericInput.HydraulicsHorizontal:
                    value = Player.GetAxis(RewiredConsts.Action.HYDRAULICS_HORIZONTAL);
                    break;
                case GenericInput.RunVertical:
                    value = Player.GetAxis(RewiredConsts.Action.RUN_VERTICAL);
                    break;
                case GenericInput.RunHorizontal:
                    value = Player.GetAxis(RewiredConsts.Action.RUN_HORIZONTAL);
                    break;
                case GenericInput.Jump:
                    value = Player.GetButton(RewiredConsts.Action.JUMP) ? 1 : 0;
                    break;
                case GenericInput.Punch:
                    value = Player.GetButton(RewiredConsts.Action.PUNCH) ? 1 : 0;
                    break;
                case GenericInput.Mount:
                    value = Player.GetButton(RewiredConsts.Action.MOUNT) ? 1 : 0;
                    break;
                case GenericInput.Flip:
                    value = Player.GetButton(RewiredConsts.Action.FLIP) ? 1 : 0;
                    break;
                case GenericInput.Flail:
                    value = Player.GetButton(RewiredConsts.Action.FLAIL) ? 1 : 0;
                    break;
                case GenericInput.CatapultVertical:
                    value = Player.GetAxis(RewiredConsts.Action.CATAPULT_VERTICAL);
                    break;
                case GenericInput.CatapultHorizontal:
                    value = Player.GetAxis(RewiredConsts.Action.CATAPULT_HORIZONTAL);
                    break;
                case GenericInput.CatapultFire:
                    value = Player.GetButton(RewiredConsts.Action.CATAPULT_FIRE) ? 1 : 0;
                    break;
                case GenericInput.Taunt1:
                    value = Player.GetButton(RewiredConsts.Action.TAUNT1) ? 1 : 0;
                    break;               
                // Unmatched inputs return 0 at once, skipping the rest of the list.
                default:
                    Debug.LogError($"Unrecognized action type '{action}' was requested");
                    return 0f;
            }

            // Uses magnitude, so a stick held at -0.5 ends the search just as +0.5 would.
            if (Mathf.Abs(value) > AXIS_TOLERANCE)
            {
                break;
            }
        }

        // If no input passed the tolerance, this is the last input's reading, which may be small
        // but nonzero.
        return value;
    }
    
    /// <summary>
    /// Identifies the physical input currently held on the player's first joystick. It checks raw
    /// element indices in a fixed priority order: action buttons 0 to 3, stick buttons 8 and 9,
    /// bumpers 4 and 5, Start 7, Select 6, d-pad buttons 10 to 14, triggers on axes 4 and 5, then
    /// stick axes 1, 3, 0 and 2. The first match wins, so pressing button 0 and a bumper together
    /// yields ActionButtonBottom1. The outcome is only written to the log.
    /// </summary>
    public override void SetAction(Norrinex.Action action)
    {
        // A keyboard-only player is rejected here, unlike in the Get queries, because only
        // joystick elements are scanned.
        if (Player.controllers.joystickCount == 0)
        {
            Debug.LogError("Failed to set controller action.  A controller could not be found player " + PlayerNumber);
            return;
        }

        // Invalid marks that nothing was recognized. buttonNumber stays -1 unless a pressed d-pad
        // index has no name in the current mode, so that the error message can report it.
        ControllerInput value = ControllerInput.Invalid;
        int buttonNumber = -1;

        // Joysticks[0] is read by raw element index, bypassing the Rewired action map used by the
        // Get queries; with several joysticks only the first is examined.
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
            // Button 10 means DPadVerticalDown only without XInput; under XInput it is recorded as
            // unmatched and falls through to the error log.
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
            // Buttons 11 to 13 are named differently in each mode; for example, button 11 is
            // DPadVerticalUp under XInput but DPadHorizontalRight without it.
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
            // Button 14 is the reverse of button 10: it has a name only under XInput, where it is
            // DPadHorizontalLeft.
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
            // Triggers count on any nonzero raw reading, with no dead zone, and are checked before
            // the sticks, so a slightly pressed trigger outranks a fully pushed stick.
            value = ControllerInput.LeftTrigger;
        }
        else if (Player.controllers.Joysticks[0].GetAxisRaw(5) != 0f)
        {
            value = ControllerInput.RightTrigger;
        }
        else if (Player.controllers.Joysticks[0].GetAxisRaw(1) > AXIS_TOLERANCE ||
                 Player.controllers.Joysticks[0].GetAxisRaw(1) < -AXIS_TOLERANCE)
        {
            // The sign on axis 1 flips between modes: a raw reading of 0.5 gives
            // LeftStickVerticalUp under XInput and LeftStickVerticalDown without it. A reading of
            // 0.1 fails the outer test and moves on to axis 3.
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
            // Axis 3 follows the same sign rule as axis 1, for the right stick.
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
            // Horizontal axes flip too: a reading above 0.2 on axis 0 gives
            // LeftStickHorizontalLeft under XInput and LeftStickHorizontalRight without it, and a
            // reading below -0.2 gives the opposite.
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
            // Axis 2 follows axis 0's rule, for the right stick.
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

        // Reached when nothing is held, when no axis passes its test, or when an unnamed d-pad
        // button is pressed. Example: button 10 under XInput logs XInput enabled: True followed by
        // Button Number: 10; with nothing held, the button part is left empty.
        if (value == ControllerInput.Invalid)
        {
            Debug.LogError(String.Format(
                "Failed to map action to ReWiredBehavior. No controller mapping changes were made. Info: XInput enabled: {0}. {1} ",
                _gameState.UseXInput, buttonNumber == -1 ? "" : String.Format("Button Number: {0}", buttonNumber)));
            return;
        }

        Debug.Log(String.Format("Mapping action to {0}", value));
    }

    /// <summary>
    /// True on the frame any button of this Rewired player goes down. Unlike the per-action
    /// queries, it has no controller-presence guard and ignores the game's input map, asking
    /// Rewired directly.
    /// </summary>
    public override bool AnyInputDetected()
    {
        return Player.GetAnyButtonDown();
    }

}
