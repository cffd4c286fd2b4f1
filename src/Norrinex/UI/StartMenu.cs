/*
 * Builds the four main-menu buttons in code under the Content child and shows itself when a
 * ShowMainMenuEvent arrives. On a Choose press it makes the pressing controller the authority,
 * hides, and acts on whichever button is selected.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Norrinex.UI
{
    /// <summary>
    /// The main menu: play, settings, controls and quit. Shown after the info screen and whenever the game
    /// returns to the menus.
    /// </summary>
    public class StartMenu : MenuController
    {
        private Button _playButton;
        private Button _settingsButton;
        private Button _controlsButton;
        private Button _quitButton;
        private Transform _buttonParent;

        public override void Start()
        {
            base.Start();

            _buttonParent = transform.Find("Content");

            _playButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.Play) as Button;
            _settingsButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.Settings) as Button;
            _controlsButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.Controls) as Button;
            _quitButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.Quit) as Button;

            // Navigation is built only after all four buttons exist, and Play is selected by
            // default.
            BuildDefaultNavigation();
            _defaultSelectedItem = _playButton;

            Singleton<EventManager>.Instance.Subscribe<ShowMainMenuEvent>(eventArguments =>
            {
                Show(false);
            });
        }

        public override void Tick()
        {
            if (!_enabled)
            {
                return;
            }
            // The first Tick while _shownForOneFrame is false only sets it and returns, so a
            // Choose press in that tick is not taken.
            if (!_shownForOneFrame)
            {
                _shownForOneFrame = true;
                return;
            }
            // Controllers are checked in order, and the loop stops at the first Choose press, so
            // only that controller becomes AuthorityInput.
            foreach (InputState state in _inputState.ControllerStates)
            {
                if (state.GetActionDown(Action.Choose))
                {
                    _uiState.AuthorityInput = state;
                    Confirm();
                    break;
                }
            }
        }

        private void Confirm()
        {
            // The selected button is read before Hide and then matched against each of the four.
            Button button = _eventSystem.currentSelectedGameObject.GetComponent<Button>();
            Hide();
            if (button == _playButton)
            {
                Singleton<EventManager>.Instance.Broadcast(new ShowAddPlayersMenuEvent());
            }
            if (button == _settingsButton)
            {
                // Settings and Controls push this menu onto PreviousMenu; Play pushes nothing.
                _uiState.PreviousMenu.Push(this);
                Singleton<EventManager>.Instance.Broadcast(new ShowSettingsParentMenuEvent());
            }
            if (button == _controlsButton)
            {
                _uiState.PreviousMenu.Push(this);
                Singleton<EventManager>.Instance.Broadcast(new ShowControlsMenuEvent());
            }
            if (button == _quitButton)
            {
                // Application.Quit does nothing in the Unity editor.
                Application.Quit();
            }
        }
    }
}
