/*
 * Shows an info screen that waits out a countdown before accepting input, then swaps its text to a
 * press-any-button prompt. Once that prompt is up, any controller input hides the screen and
 * broadcasts a fade from black followed by the main menu request. Tick drives all of this, and it
 * relies on MenuController's enabled flag and one-frame delay after Show.
 */
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Norrinex.UI
{
    public class InfoScreen : MenuController
    {
        public TextMeshProUGUI ReadyText;
        private bool _inputEnabled;
        /// <summary>
        /// Seconds left before input is accepted; it counts down in unscaled time, so it still runs
        /// while time is paused.
        /// </summary>
        public float _timer = 2f;

        private LocalizationSingletonComponent _localization;

        public override void Start()
        {
            _localization = Singleton<LocalizationSingletonComponent>.Instance;
            base.Start();

            // Show(false) opens the screen without pausing, so Toggle broadcasts ResumeTimeEvent
            // rather than PauseTimeEvent.
            this.Show(false);
        }

        public override void Tick()
        {
            if (!_enabled)
            {
                return;
            }

            if (!_shownForOneFrame)
            {
                this._shownForOneFrame = true;
                return;
            }

            if (!_inputEnabled && _timer <= 0f)
            {
                EndTimer();
            }

            if (_inputEnabled)
            {
                for (int i = 0; i < _inputState.ControllerStates.Count; i++)
                {
                    if (_inputState.ControllerStates[i].AnyInputDetected())
                    {
                        Confirm();
                        break;
                    }
                }
            }
            else
            {
                _timer -= Time.unscaledDeltaTime;
            }
        }

        private void EndTimer()
        {
            ReadyText.text = _localization.LanguagePack.PressAnyButton;
            _inputEnabled = true;
        }

        private void Confirm()
        {
            Hide();
            Singleton<EventManager>.Instance.Broadcast(new FadeFromBlackEvent());
            Singleton<EventManager>.Instance.Broadcast(new ShowMainMenuEvent());
        }
    }
}
