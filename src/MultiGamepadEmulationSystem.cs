/*
 * Lets one player reassign controllers. While listening, PressingButtonCombo on any player's input
 * starts selection. MenuUp and MenuDown then move a target index through the players, wrapping at
 * both ends, and each press moves one step however long it is held. Another combo swaps the input
 * states of the player who started and the chosen player, then goes back to listening.
 */
using Norrinex;
using UnityEngine;

// Class to allow for multiplayer input through just one controller.
[CreateAssetMenu(menuName = "Systems/Multi-Gamepad Emulation System")]
public class MultiGamepadEmulationSystem : ScriptableGameSystem
{
    /// <summary>
    /// Sentinel index meaning no player has started a selection.
    /// </summary>
    private const int UNUSED = -1;
    private PlayerStateSingletonComponent _playerStateSingletonComponent;

    private bool _listening = true;
    private InputState _previousInputState;
    private bool _selectingController;
    private int _triggeredControllerIndex = UNUSED;
    private bool _dPadDown;
    private int _currentIndex;

    public override void Initialize()
    {
        _playerStateSingletonComponent = MonoSingleton<PlayerStateSingletonComponent>.Instance;
        _listening = true;
        _selectingController = false;
    }

    public override void Tick()
    {
        if (_listening)
        {
            for (var index = 0; index < _playerStateSingletonComponent.Players.Count; index++)
            {
                // The loop does not break, so if several players match in one tick, the last index
                // wins.
                if (PressingButtonCombo(_playerStateSingletonComponent.Players[index].InputState))
                {
                    _listening = false;
                    _selectingController = true;
                    _currentIndex = 0;
                    _triggeredControllerIndex = index;
                    Debug.Log("Change controller. . .");
                    LogPosition();
                }
            }
        }
        else if (_selectingController)
        {
            if (_playerStateSingletonComponent.Players[_triggeredControllerIndex].InputState.GetAction(Action.MenuUp))
            {
                // The latch stops a held direction from moving more than one step per press.
                if(! _dPadDown)
                {
                    IncrementIndex();
                    LogPosition();
                    _dPadDown = true;
                }
            }
            else if (_playerStateSingletonComponent.Players[_triggeredControllerIndex].InputState.GetAction(Action.MenuDown))
            {
                if (! _dPadDown)
                {
                    DecrementIndex();
                    LogPosition();
                    _dPadDown = true;
                }
            }
            else if(_dPadDown
                    && !_playerStateSingletonComponent.Players[_triggeredControllerIndex].InputState.GetAction(Action.MenuUp)
                    && !_playerStateSingletonComponent.Players[_triggeredControllerIndex].InputState.GetAction(Action.MenuDown))
            {
                _dPadDown = false;
            }

            if (PressingButtonCombo(_playerStateSingletonComponent.Players[_triggeredControllerIndex].InputState))
            {
                SwapControllers(_triggeredControllerIndex, _currentIndex);
                // The log shows one-based numbers, so index 0 appears as controller 1.
                Debug.Log($"Controller set to {_currentIndex + 1}");
                _triggeredControllerIndex = UNUSED;
                _selectingController = false;
                _listening = true;
            }
        }
    }

    private bool PressingButtonCombo(InputState inputState)
    {
        return false;
    }

    private void SwapControllers(int from, int to)
    {
        // A field is used as the swap temporary. Swapping a player with itself leaves everything
        // as it was.
        _previousInputState = _playerStateSingletonComponent.Players[to].InputState;
        _playerStateSingletonComponent.Players[to].InputState = _playerStateSingletonComponent.Players[from].InputState;
        _playerStateSingletonComponent.Players[from].InputState = _previousInputState;
    }

    private void LogPosition()
    {
        Debug.Log($"Controller {_currentIndex + 1}");    
    }

    private void IncrementIndex()
    {
        _currentIndex++;
        // With four players, stepping up from 3 wraps to 0, and stepping down from 0 wraps to 3.
        if (_currentIndex > _playerStateSingletonComponent.Players.Count - 1)
        {
            _currentIndex = 0;
        }
    }

    private void DecrementIndex()
    {
        _currentIndex--;
        if (_currentIndex < 0)
        {
            _currentIndex = _playerStateSingletonComponent.Players.Count - 1;
        }
    }
}
