/*
 * Settings hub with Audio, Video, Controls, Game and Back buttons, built from the generic button
 * prefab with localized labels, which opens on ShowSettingsParentMenuEvent. Tick reads every
 * controller state. Back, or Start from a non-keyboard controller, pops and shows the previous
 * menu, and left or right steps a selected SelectableScrollRect. Choose hides this menu, and for a
 * submenu button it pushes itself onto PreviousMenu and broadcasts that submenu's show event. The
 * Back button pops and shows the previous menu instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Norrinex.UI
{
    public class SettingsParentMenu : MenuController
    {
        private Button _audioButton;
        private Button _videoButton;
        private Button _controlsButton;
        private Button _gameButton;
        private Button _backButton;
        private Transform _buttonParent;
        
        public override void Start()
        {
            base.Start();
            
            _buttonParent = transform.Find("Content");

            _audioButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.Audio) as Button;
            // The platform list is a field initializer, so it is already filled when Start runs
            // even though it is declared at the end of the class.
            _videoButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.Video, _videoSettingsDisabledPlatforms) as Button;
            _controlsButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.Controls) as Button;
            _gameButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.Game) as Button;
            _backButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.GoBack) as Button;
            
            BuildDefaultNavigation();
            // Set after the navigation is built, with the first (Audio) button as the default
            // selection.
            _defaultSelectedItem = _audioButton;
            
            Singleton<EventManager>.Instance.Subscribe<ShowSettingsParentMenuEvent>(eventArguments =>
            {
                Show();
            });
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
            foreach(InputState state in _inputState.ControllerStates)
            {
                // && binds tighter than ||, so this reads as (Start and not keyboard) or Back, and
                // Start on a keyboard does not close the menu.
                if (state.GetActionDown(Action.Start) && !state.IsKeyboard ||
                    state.GetActionDown(Action.Back))
                {
                    Hide();
                    _uiState.PreviousMenu.Pop().Show();
                    // Returns at once so no later controller state acts on the menu after it has
                    // closed.
                    return;
                }
                
                if (state.GetActionRepeating(Action.MenuLeft))
                {
                    AdjustSlider(false);
                }
                else if (state.GetActionRepeating(Action.MenuRight))
                {
                    AdjustSlider(true);
                }
                
                // Checked after any slider step on the same state, and returning here stops later
                // controllers from confirming again this tick.
                if (state.GetActionDown(Action.Choose))
                {
                    Confirm();
                    return;
                }
            }
        }
        
        private void Confirm()
        {
            // The null-conditional chain yields null when there is no event system or nothing is
            // selected, and Confirm then does nothing and leaves the menu shown.
            Button button = _eventSystem?.currentSelectedGameObject?.GetComponent<Button>();
            if (button == null)
            {
                return;
            }
            // Hidden before the branches; the five buttons are distinct, so at most one branch
            // runs.
            Hide();
            if (button == _audioButton)
            {
                _uiState.PreviousMenu.Push(this);
                Singleton<EventManager>.Instance.Broadcast(new ShowAudioSettingsMenuEvent());
            }
            if (button == _videoButton)
            {
                _uiState.PreviousMenu.Push(this);
                Singleton<EventManager>.Instance.Broadcast(new ShowVideoSettingsMenuEvent());
            }
            if (button == _controlsButton)
            {
                _uiState.PreviousMenu.Push(this);
                Singleton<EventManager>.Instance.Broadcast(new ShowControlsSettingsMenuEvent());
            }
            if (button == _gameButton)
            {
                _uiState.PreviousMenu.Push(this);
                Singleton<EventManager>.Instance.Broadcast(new ShowGameSettingsMenuEvent());
            }
            if (button == _backButton)
            {
                // Back pops without pushing, so the menu shown next will not return here through
                // the stack.
                _uiState.PreviousMenu.Pop().Show();
            }
        }

        private void AdjustSlider(bool increase)
        {
            // Left and right act only when the selected object carries a SelectableScrollRect;
            // plain buttons ignore them.
            SelectableScrollRect scrollRect = _eventSystem?.currentSelectedGameObject?.GetComponent<SelectableScrollRect>();

            if (scrollRect == null)
            {
                return;
            }
            if (increase)
            {
               scrollRect.Next();
            }
            else
            {
                scrollRect.Prev();
            }
        }

        private readonly List<RuntimePlatform> _videoSettingsDisabledPlatforms = new List<RuntimePlatform>()
        {
            RuntimePlatform.XboxOne,
            RuntimePlatform.Switch
        };
    }
}
