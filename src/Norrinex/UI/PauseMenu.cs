/*
 * Pause menu with five stacked buttons. Tick opens it when any controller presses Pause during
 * play while no other menu is open. That controller is recorded as the one driving the UI,
 * gameplay audio is muted and time is paused. After that, Pause or Back from that controller
 * closes the menu, and Choose acts on the selected button. Settings, Controls, End Match and Main
 * Menu push this menu onto the previous-menu stack before handing off, and a ShowPauseMenuEvent
 * can also open it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Audio;

namespace Norrinex.UI
{
    public class PauseMenu : MenuController
    {
        public AudioMixer AudioMixer;

        Button _resumeButton, _controlsButton, _settingsButton, _endMatchButton, _mainMenuButton;

        Transform _buttonParent;

        float _timer;
        bool _pausedThisFrame;

        public override void Start()
        {
            base.Start();
            _buttonParent = transform.Find("Content");
            // All buttons go into column 0, so navigation wraps vertically and has no left or
            // right neighbours.
            _resumeButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.Resume) as Button;
            _controlsButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.Controls) as Button;
            _settingsButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.Settings) as Button;
            _endMatchButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.EndMatch) as Button;
            _mainMenuButton = InstantiateMenuControl(_genericButtonPrefab, _buttonParent, _localizationSingleton.LanguagePack.ReturnToMainMenu) as Button;


            BuildDefaultNavigation();

            _defaultSelectedItem = _resumeButton;

            Singleton<EventManager>.Instance.Subscribe<ShowPauseMenuEvent>(GamePaused);
        }

        public override void Tick()
        {
            // Cleared each tick, so only the tick that opened the menu skips the close check.
            _pausedThisFrame = false;

            // After Show clears this flag, the next tick only sets it and returns, so input is
            // read from the tick after that.
            if (!_shownForOneFrame)
            {
                _shownForOneFrame = true;
                return;
            }


            for (int i = 0; i < _inputState.ControllerStates.Count; i++)
            {
                InputState state = _inputState.ControllerStates[i];

                // The open conditions are checked per controller, and the loop stops at the first
                // controller that presses Pause.
                if (!_enabled && _uiState.AllMenusDisabled && MonoSingleton<MatchSingletonComponent>.Instance.CurrentGameState == GameState.Playing)
                {
                    if (state.GetActionDown(Action.Pause))
                    {
                        _uiState.AuthorityInput = state;
                        Show();
                        _pausedThisFrame = true;
                        // Sets the gameplay mixer group to -80 dB; the resume, end-match and
                        // main-menu paths set it back to 0 dB.
                        AudioMixer.SetFloat("GameplayVolume", -80);
                        break;
                    }
                }
            }

            // Skipped on the opening tick, so the same Pause press does not close the menu at
            // once.
            if (_enabled && !_pausedThisFrame)
            {
                if (_uiState.AuthorityInput.GetActionDown(Action.Pause) || _uiState.AuthorityInput.GetActionDown(Action.Back))
                {
                    Hide();
                    ResumeGame();
                }

                if (_uiState.AuthorityInput.GetActionDown(Action.Choose))
                {
                    Confirm();
                }
            }

            _timer += Time.unscaledDeltaTime;
        }

        private void ResumeGame()
        {
            MonoSingleton<MatchSingletonComponent>.Instance.CurrentGameState = GameState.Playing;
            AudioMixer.SetFloat("GameplayVolume", 0);
            Singleton<EventManager>.Instance.Broadcast(new ResumeTimeEvent());
        }
        private void Confirm()
        {
            // With no selected button, Choose does nothing and the menu stays open.
            Button selectedButton = _eventSystem?.currentSelectedGameObject?.GetComponent<Button>();
            if (selectedButton == null)
            {
                return;
            }

            // Hidden before acting, so every branch leaves this menu closed; the stack push lets
            // the next screen return here.
            Hide();

            if (selectedButton == _resumeButton)
            {
                ResumeGame();
            }
            else if (selectedButton == _settingsButton)
            {
                _uiState.PreviousMenu.Push(this);
                Singleton<EventManager>.Instance.Broadcast(new ShowSettingsParentMenuEvent());
            }
            else if (selectedButton == _controlsButton)
            {
                _uiState.PreviousMenu.Push(this);
                Singleton<EventManager>.Instance.Broadcast(new ShowControlsMenuEvent());
            }
            else if (selectedButton == _endMatchButton)
            {
                _uiState.PreviousMenu.Push(this);
                // The No option is an empty delegate; this menu is already hidden and pushed onto
                // the stack.
                DialogMenu.DisplayDialog("End Match Now", "Are you sure?", "Yes", EndMatch, "No",
                     delegate { });
            }
            else if (selectedButton == _mainMenuButton)
            {
                _uiState.PreviousMenu.Push(this);
                DialogMenu.DisplayDialog("Exit to Main Menu", "Are you sure?", "Yes", GoToMainMenu, "No",
                    delegate { });
            }
        }

        void EndMatch()
        {
            AudioMixer.SetFloat("GameplayVolume", 0);
            foreach (var player in MonoSingleton<PlayerStateSingletonComponent>.Instance.Players)
            {
                if (player.CurrentGameobject != null)
                {
                    var destroyable = player.CurrentGameobject.GetComponent<Destroyable>();
                    if (destroyable != null)
                    {
                        destroyable.SpawnEffectAndDestroySelf(true);
                    }
                }
                
            }

            // Sets the round limit one above the rounds already played; for example, 2 played of 5
            // makes the limit 3.
            MonoSingleton<MatchSingletonComponent>.Instance.RoundsPerMatch = MonoSingleton<MatchSingletonComponent>.Instance.RoundsPlayed + 1;
        }

        void GoToMainMenu()
        {
            AudioMixer.SetFloat("GameplayVolume", 0);
            Singleton<EventManager>.Instance.Broadcast(new ExitToMainMenuEvent());
            MonoSingleton<MatchSingletonComponent>.Instance.CurrentGameState = GameState.MainMenu;
            MonoSingleton<SceneSingletonComponent>.Instance.ShouldLoadMainMenu = true;
            // Clears the player list after the exit event and the flags are set.
            MonoSingleton<PlayerStateSingletonComponent>.Instance.Players.Clear();
        }

        /// <summary>
        /// Opens only when hidden. It sets the game state to PauseMenu but leaves AuthorityInput
        /// and the mixer volume as they were.
        /// </summary>
        void GamePaused(ShowPauseMenuEvent eventDelegate)
        {
            if (_enabled)
            {
                return;
            }

            Show();
            MonoSingleton<MatchSingletonComponent>.Instance.CurrentGameState = GameState.PauseMenu;
        }
    }
}
