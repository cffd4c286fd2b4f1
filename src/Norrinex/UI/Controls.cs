/*
 * Shows the control scheme and switches between the controller view and the keyboard view through
 * the animator's "DisplayingKeyboard" bool, reading only the authority input. Start finds the back
 * button and subscribes to the show event. After skipping the first frame after showing, Tick
 * handles Start, then left/right, then Choose, then Back. Both Back and choosing the back button
 * hide this menu and show the menu popped from the previous-menu stack.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

namespace Norrinex.UI
{
    /// <summary>
    /// Displays control scheme for both keyboard and controller.
    /// </summary>
    public class Controls : MenuController
    {
        private Button _backButton;

        private bool _displayingKeyboardControls;

        private Animator _controlsAnimator;

        public override void Start()
        {
            base.Start();
            _controlsAnimator = GetComponent<Animator>();

            _backButton = transform.Find("BackButton").GetComponent<Button>();

            if (_backButton == null)
            {
                Debug.LogError("Unable to locate Back Button on " + gameObject.name + "!");
            }
            
            _defaultSelectedItem = _backButton;

            EventManager.Instance.Subscribe<ShowControlsMenuEvent>((ShowControlsMenuEvent eventArguments) => { Show(); });
        }

        public override void Tick()
        {
            if (!_enabled)
            {
                return;
            }

            if (!_shownForOneFrame)
            {
                _shownForOneFrame = true;
                return;
            }

            // Start hides the menu and reopens the start menu only while the game is paused; there
            // is no return here, so the checks below still run in the same frame.
            if (_uiState.AuthorityInput.GetActionDown(Action.Start))    // Close the pause menu outright
            {
                Hide();
                if (MonoSingleton<MatchSingletonComponent>.Instance.CurrentGameState == GameState.PauseMenu)
                {
                    _uiState.AllMenus[typeof(StartMenu)].Show();
                }
            }

            // GetAction is true on every held frame, so the flag guard makes each switch set the
            // animator bool only once; right shows the keyboard view and left shows the controller
            // view.
            if (_uiState.AuthorityInput.GetAction(Action.MenuRight) && !_displayingKeyboardControls )
            {
                _displayingKeyboardControls = true;
                _controlsAnimator.SetBool("DisplayingKeyboard", true);
            }

            if ( _uiState.AuthorityInput.GetAction(Action.MenuLeft) && _displayingKeyboardControls )
            {
                _displayingKeyboardControls = false;
                _controlsAnimator.SetBool("DisplayingKeyboard", false);
            }

            if (_uiState.AuthorityInput.GetActionDown(Action.Choose))
            {
                Confirm();
            }
            
            if (_uiState.AuthorityInput.GetActionDown(Action.Back))       // Go back a menu
            {
                Hide();
                _uiState.PreviousMenu.Pop().Show();
            }
        }

        private void Confirm()
        {
            var selectedGameObject = _eventSystem?.currentSelectedGameObject;
            if (selectedGameObject == null)
            {
                return;
            }

            // The pattern fails when the selection has no Button, so choosing any other selectable
            // does nothing here.
            if (!(selectedGameObject.GetComponent<Button>() is Button selectedButton))
            {
                return;
            }

            if (selectedButton == _backButton)
            {
                Hide();
                _uiState.PreviousMenu.Pop().Show();
            }
        }
    }
}
