using UnityEngine;
using UnityEngine.UI;

namespace Norrinex.UI
{
    /// <summary>
    /// Video settings menu controller.
    /// </summary>
    public class VideoSettingsMenu : SettingsMenu
    {
        // Options
        private ToggleImageAndText _displayModeOption;

        // Back button
        private Button _backButton;

        // All of our buttons are children of the content obj
        private Transform _buttonParent;

        /// <summary>
        /// The sprite coloured green
        /// </summary>
        [Header("Video Menu Settings")]
        public Sprite EnabledSprite;
        /// <summary>
        /// The sprite coloured grey
        /// </summary>
        public Sprite DisabledSprite;

        public override void Start()
        {
            base.Start();
            _buttonParent = transform.Find("Content");

            _displayModeOption = InstantiateMenuControl(_genericTogglePrefab, _buttonParent, "") as ToggleImageAndText;
            // Starts from the current Screen.fullScreen, so the toggle shows the mode in use.
            _displayModeOption.Initialize(EnabledSprite, DisplayMode.Fullscreen.ToString(), DisabledSprite, DisplayMode.Windowed.ToString(), Screen.fullScreen);

            // Get the back button
            _backButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.GoBack) as Button;

            BuildDefaultNavigation();           // After we instantiate the prefabs and add them to our list of selectable, we need to calculate their navigation

            // Update our default item
            _defaultSelectedItem = _displayModeOption;

            EventManager.Instance.Subscribe<ShowVideoSettingsMenuEvent>((ShowVideoSettingsMenuEvent eventArguments) => { Show(); });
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

            // Nothing is read in the first active Tick, so the press that opened this menu is not
            // also taken as Back or Choose here.
            if (!_shownForOneFrame)
            {
                _shownForOneFrame = true;
                return;
            }

            // Any controller may drive the menu; the first with Back or Choose this frame wins,
            // and Back is checked first.
            foreach (InputState inputState in _inputState.ControllerStates)
            {
                if (inputState.GetActionDown(Action.Back))       // Go back a menu
                {
                    Hide();
                    _uiState.PreviousMenu.Pop().Show();
                    return;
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

            if (selectedGameObject.GetComponent<Selectable>() is Button selectedButton && selectedButton == _backButton)
            {
                BackButton(selectedButton);
            }
            else if (selectedGameObject.GetComponent<Selectable>() is ToggleImageAndText selectedToggle && selectedToggle == _displayModeOption)
            {
                _displayModeOption.Toggle();
                // Set after Toggle so the screen follows the toggle's new state.
                Screen.fullScreen = _displayModeOption.IsEnabled;
            }
        }
    }
}
