/*
 * Builds the gameplay settings menu at runtime: an FPS toggle, a player-tags toggle, a
 * screen-shake slider and a back button, all placed under the "Content" child. Their starting
 * values come from SaveData and the game state. Each change is written to both the game state and
 * SaveData and then persisted through PlayerPrefsUtility.SaveData. Tick reads every controller's
 * input state in turn, and the first Back, Start or Choose press ends that frame's handling.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

namespace Norrinex.UI
{
    /// <summary>
    /// Gameplay settings menu controller.
    /// </summary>
    public class GameSettingsMenu : SettingsMenu
    {
        // Options
        private ToggleImageAndText _showFpsOption;
        private ToggleImageAndText _showPlayerTagsOption;
        private SliderWithLabel _screenShakeSetting;

        // Back button
        private Button _backButton;

        // All of our buttons are children of the content obj
        private Transform _buttonParent;

        /// <summary>
        /// Each left/right repeat moves the slider by this much; AdjustSlider's bounds are 0 and 1,
        /// so ten steps cover the whole range.
        /// </summary>
        private const float SCREENSHAKE_STEP = 0.1f;

        /// <summary>
        /// The sprite coloured green
        /// </summary>
        [Header("Controls Menu Settings")]
        public Sprite EnabledSprite;
        /// <summary>
        /// The sprite coloured grey
        /// </summary>
        public Sprite DisabledSprite;

        public override void Start()
        {
            base.Start();
            _buttonParent = transform.Find("Content");

            // The control is made with an empty label because Initialize supplies the text; the
            // same text is given for both states, so only the sprite shows the state.
            _showFpsOption = InstantiateMenuControl(_genericTogglePrefab, _buttonParent, "") as ToggleImageAndText;
            _showFpsOption.Initialize(EnabledSprite, _localizationSingleton.LanguagePack.ShowFps, DisabledSprite, _localizationSingleton.LanguagePack.ShowFps, false);

            _showPlayerTagsOption = InstantiateMenuControl(_genericTogglePrefab, _buttonParent, "") as ToggleImageAndText;
            _showPlayerTagsOption.Initialize(EnabledSprite, _localizationSingleton.LanguagePack.ShowPlayerTags, DisabledSprite, _localizationSingleton.LanguagePack.ShowPlayerTags, false);

            _screenShakeSetting = InstantiateMenuControl(_genericSliderPrefab, _buttonParent, _localizationSingleton.LanguagePack.ScreenShakeStrength) as SliderWithLabel;
            // The slider starts from the game state's value, while the toggles below start from
            // SaveData.
            _screenShakeSetting.value = _gameState.ScreenShakeStrength;

            // Get the back button
            _backButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.GoBack) as Button;

            // Navigation must be built after every control exists, since it links only the
            // selectables instantiated so far.
            BuildDefaultNavigation();           // After we instantiate the prefabs and add them to our list of selectable, we need to calculate their navigation

            // Update our default item
            _defaultSelectedItem = _backButton;

            // The saved states are applied after navigation is built; Toggle(bool) sets the state
            // directly instead of flipping it.
            _showFpsOption.Toggle(SaveData.Instance.ShowFps);
            _showPlayerTagsOption.Toggle(SaveData.Instance.ShowPlayerTags);

            EventManager.Instance.Subscribe<ShowGameSettingsMenuEvent>((ShowGameSettingsMenuEvent eventArguments) => { Show(); });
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

            // Any controller can drive this menu. A Back, Start or Choose press returns and
            // ignores the remaining controllers for this frame. Slider moves do not return, so two
            // controllers holding right in the same frame each step the slider once.
            foreach (InputState inputState in _inputState.ControllerStates)
            {
                if ( inputState.GetActionDown( Action.Back ) )       // Go back a menu
                {
                    Hide();
                    _uiState.PreviousMenu.Pop().Show();
                    return;
                }

                // Start pressed on the keyboard is ignored here.
                if (inputState.GetActionDown(Action.Start) && !inputState.IsKeyboard)    // Close the pause menu outright
                {
                    Hide();
                    if (MonoSingleton<MatchSingletonComponent>.Instance.CurrentGameState == GameState.PauseMenu)
                    {
                        _uiState.AllMenus[typeof(StartMenu)].Show();
                    }
                    return;
                }

                // GetActionRepeating keeps stepping while the direction is held; because of the
                // else, left wins when both directions are held.
                if (inputState.GetActionRepeating(Action.MenuLeft))
                {
                    AdjustSlider(false);
                }
                else if (inputState.GetActionRepeating(Action.MenuRight))
                {
                    AdjustSlider(true);
                }

                if (inputState.GetActionDown(Action.Choose))
                {
                    Confirm();
                    return;
                }
            }
        }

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

            // Anything that is not a toggle stops here, including the back button after it has
            // been handled above.
            if (!(selectedGameObject.GetComponent<Selectable>() is ToggleImageAndText selectedToggle ) )
            {
                return;
            }

            if (selectedToggle != null)
            {
                if (selectedToggle == _showFpsOption)
                {
                    // Toggle() flips the state, and the new IsEnabled is copied to the game state
                    // and SaveData before saving, so all three agree.
                    _showFpsOption.Toggle();
                    _gameState.ShowFps = _showFpsOption.IsEnabled;
                    SaveData.Instance.ShowFps = _showFpsOption.IsEnabled;
                    PlayerPrefsUtility.SaveData();
                }
                else if (selectedToggle == _showPlayerTagsOption)
                {
                    _showPlayerTagsOption.Toggle();
                    _gameState.ShowPlayerTags = _showPlayerTagsOption.IsEnabled;
                    SaveData.Instance.ShowPlayerTags = _showPlayerTagsOption.IsEnabled;
                    PlayerPrefsUtility.SaveData();
                }
            }
        }

        /// <summary>
        /// Adjust a slider to the left or to the right
        /// </summary>
        /// <param name="increase"> Should the slider be increased (right) or decreased (left) </param>
        private void AdjustSlider(bool increase)
        {
            var selectedGameObject = _eventSystem?.currentSelectedGameObject;
            if (selectedGameObject == null)
            {
                return;
            }

            // The screen-shake slider is the only slider in this menu, so any selected slider is
            // treated as screen shake.
            if (!(selectedGameObject.GetComponent<Selectable>() is SliderWithLabel selectedSlider))
            {
                return;
            }

            if (increase)
            {
                // Example: at 0.3, a press to the right gives 0.4 in the slider, the game state
                // and SaveData. At 1.0 (or 0.0 when moving left) nothing changes.
                if (selectedSlider.value < 1.0f)
                {
                    selectedSlider.Increment(SCREENSHAKE_STEP);
                    _gameState.ScreenShakeStrength = selectedSlider.value;
                    SaveData.Instance.ScreenShakeStrength = selectedSlider.value;
                }
            }
            else
            {
                if (selectedSlider.value > 0.0f)
                {
                    selectedSlider.Decrement(SCREENSHAKE_STEP);
                    _gameState.ScreenShakeStrength = selectedSlider.value;
                    SaveData.Instance.ScreenShakeStrength = selectedSlider.value;
                }
            }
            // Saving runs on every call that reaches here, including presses at a bound that
            // changed nothing.
            PlayerPrefsUtility.SaveData();
        }
    }
}
