using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

namespace Norrinex.UI
{
    /// <summary>
    /// Controls settings menu controller.
    /// </summary>
    public class ControlsSettingsMenu : SettingsMenu
    {

        private ToggleImageAndText _xInputToggle;    // The controls menu uses a toggle bar for switching input

        // Back button
        private Button _backButton;

        // All of our buttons are children of the content obj
        private Transform _buttonParent;

        /// <summary>
        /// The sprite coloured green
        /// </summary>
        [Header("Controls Menu Settings")]
        public Sprite EnabledSprite;
        /// <summary>
        /// The sprite coloured grey
        /// </summary>
        public Sprite DisabledSprite;

        /// <summary>
        /// Platforms handed to InstantiateMenuControl with the XInput toggle. No other control here
        /// gets a platform list.
        /// </summary>
        private readonly List<RuntimePlatform> _xInputToggleDisabledPlatforms = new List<RuntimePlatform> { RuntimePlatform.XboxOne, RuntimePlatform.Switch, RuntimePlatform.PS4 };

        public override void Start()
        {
            base.Start();
            _buttonParent = transform.Find("Content");

            _xInputToggle = InstantiateMenuControl(_genericTogglePrefab, _buttonParent, "", _xInputToggleDisabledPlatforms) as ToggleImageAndText;
            if (_xInputToggle != null)
            {
                _xInputToggle.Initialize(EnabledSprite, _localizationSingleton.LanguagePack.XInputOn, DisabledSprite, _localizationSingleton.LanguagePack.XInputOff, false);
            }

            // Get the back button
            _backButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.GoBack) as Button;

            BuildDefaultNavigation();           // After we instantiate the prefabs and add them to our list of selectable, we need to calculate their navigation

            // Update our default item
            _defaultSelectedItem = _backButton;

            // Restores the saved choice after navigation is built. Toggle with a value sets the
            // state, while the parameterless Toggle in Confirm flips it.
            _xInputToggle.Toggle( SaveData.Instance.XInputEnabled );

            EventManager.Instance.Subscribe<ShowControlsSettingsMenuEvent>((ShowControlsSettingsMenuEvent eventArguments) => { Show(); });
        }

        /// <summary>
        /// Called every frame the menu is active.
        /// </summary>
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

            // Every controller is polled. The first one that fires Back, non-keyboard Start or
            // Choose ends the tick.
            foreach (InputState inputState in _inputState.ControllerStates)
            {
                if (inputState.GetActionDown(Action.Back))       // Go back a menu
                {
                    Hide();
                    _uiState.PreviousMenu.Pop().Show();
                    return;
                }

                if (inputState.GetActionDown(Action.Start) && !inputState.IsKeyboard)    // Close the pause menu outright
                {
                    Hide();
                    if (MonoSingleton<MatchSingletonComponent>.Instance.CurrentGameState == GameState.PauseMenu)
                    {
                        _uiState.AllMenus[typeof(StartMenu)].Show();
                    }
                    return;
                }

                if (inputState.GetActionDown(Action.Choose))
                {
                    Confirm();
                    return;
                }
            }
        }

        /// <summary>
        /// Only the back button and the XInput toggle are acted on.
        /// </summary>
        private void Confirm()
        {
            var selectedGameObject = _eventSystem?.currentSelectedGameObject;
            if (selectedGameObject == null)
            {
                return;
            }

            if (selectedGameObject.GetComponent<Selectable>() is Button selectedButton)
            {
                if (selectedButton == _backButton)
                {
                    BackButton(selectedButton);
                }
            }

            if (selectedGameObject.GetComponent<Selectable>() is ToggleImageAndText selectedToggle && selectedToggle == _xInputToggle )
            {
                // The input mode cannot be switched from the pause menu; the press is ignored
                // without feedback.
                if (MonoSingleton<MatchSingletonComponent>.Instance.CurrentGameState == GameState.PauseMenu)
                {
                    return;
                }

                // Order matters: the toggle flips first, and its new state then feeds game state,
                // the change flag, saved data and finally PlayerPrefs.
                _xInputToggle.Toggle();
                _gameState.UseXInput = _xInputToggle.IsEnabled;
                _gameState.UseXInputChanged = true;
                SaveData.Instance.XInputEnabled = _xInputToggle.IsEnabled;
                PlayerPrefsUtility.SaveData();
            }      
        }
    }
}
