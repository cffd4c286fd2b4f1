using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using Rewired;

namespace Norrinex.UI
{
    /// <summary>
    /// Audio settings menu controller.
    /// </summary>
    public class AudioSettingsMenu : SettingsMenu
    {
        /// <summary>
        /// Both parameter names must exist on the mixer reached through the "MusicAudio" source,
        /// since that one mixer serves music and effects alike.
        /// </summary>
        private const string MUSIC_VOLUME_PARAM = "MusicVolume";    // The parameter name in the audio mixer for the music volume
        private const string SFX_VOLUME_PARAM = "SFXVolume";        // The parameter name in the audio mixer for the sound effects volume
        /// <summary>
        /// A slider value from 0 to 1 maps linearly onto MIN_VOLUME to MAX_VOLUME in decibels; for
        /// example 0.5 gives -10 and 0.75 gives -5.
        /// </summary>
        private const float MIN_VOLUME = -20.0f;                    // The minimum music or effects volume, on a logarithmic scale
        private const float MAX_VOLUME = 0.0f;                      // The maximum music or effects volume, on a logarithmic scale
        /// <summary>
        /// Written when a slider reaches 0 or a mute toggle is on. It lies below MIN_VOLUME, so no
        /// slider position above 0 can produce it.
        /// </summary>
        private const float MUTE_VOLUME = -80.0f;                   // Muted volume
        private const float VOLUME_STEP = 0.1f;

        // Menu items
        private SliderWithLabel _musicVolume;
        private ToggleImageAndText _muteMusic;
        private SliderWithLabel _sfxVolume;
        private ToggleImageAndText _muteSFX;

        // Components
        private AudioMixer _masterMixer;
        private Button _backButton;
        private Transform _controlParent;

        /// <summary>
        /// The sprite coloured green
        /// </summary>
        [Header("Audio Menu Settings")]
        public Sprite EnabledSprite;
        /// <summary>
        /// The sprite coloured grey
        /// </summary>
        public Sprite DisabledSprite;

        /// <summary>
        /// Initializes the Audio Menu...
        /// </summary>
        public override void Start()
        {
            base.Start();
            _controlParent = transform.Find("Content");

            // Create our menu items
            _musicVolume = InstantiateMenuControl(_genericSliderPrefab, _controlParent, _localizationSingleton.LanguagePack.MusicVolume) as SliderWithLabel;
            _muteMusic = InstantiateMenuControl(_genericTogglePrefab, _controlParent, "") as ToggleImageAndText;
            if (_muteMusic != null)
            {
                _muteMusic.Initialize(EnabledSprite, "Music Off", DisabledSprite, "Music On", false);
            }
            
            _sfxVolume = InstantiateMenuControl(_genericSliderPrefab, _controlParent, _localizationSingleton.LanguagePack.SFXVolume) as SliderWithLabel;
            _muteSFX = InstantiateMenuControl(_genericTogglePrefab, _controlParent, "") as ToggleImageAndText;
            if (_muteSFX != null)
            {
                _muteSFX.Initialize(EnabledSprite, "SFX Off", DisabledSprite, "SFX On", false);
            }

            _backButton = InstantiateMenuControl(_genericButtonPrefab, _controlParent, _localizationSingleton.LanguagePack.GoBack) as Button;
            BuildDefaultNavigation();           // After we instantiate the prefabs and add them to our list of selectables, we need to calculate their navigation

            _defaultSelectedItem = _musicVolume;
            _masterMixer = GameObject.Find("MusicAudio").GetComponent<AudioSource>().outputAudioMixerGroup.audioMixer;

            // Set our sliders according to the last known values
            if (_masterMixer != null)
            {
                // InverseLerp clamps, so a stored -80 from a mute reads back as slider 0, and -5
                // reads back as 0.75. Negative infinity is skipped, which leaves the slider at its
                // prefab value.
                _masterMixer.GetFloat(MUSIC_VOLUME_PARAM, out float musicVolume);
                if (!float.IsNegativeInfinity(musicVolume))
                {
                    _musicVolume.value = Mathf.InverseLerp(MIN_VOLUME, MAX_VOLUME, musicVolume);
                }

                _masterMixer.GetFloat(SFX_VOLUME_PARAM, out float sfxVolume);
                if (!float.IsNegativeInfinity(sfxVolume))
                {
                    _sfxVolume.value = Mathf.InverseLerp(MIN_VOLUME, MAX_VOLUME, sfxVolume);
                }
            }

            EventManager.Instance.Subscribe<ShowAudioSettingsMenuEvent>((ShowAudioSettingsMenuEvent eventArguments) => { Show(); });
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

            // The first tick after the flag is cleared only sets it. Input is read from the next
            // frame on, so a press still reported on the frame the menu appeared is not acted on
            // here.
            if (!_shownForOneFrame)
            {
                _shownForOneFrame = true;
                return;
            }

            // Every controller is polled. Back, Start and Choose end the tick at the first
            // controller that fires them, but left and right do not, so two controllers can each
            // step a slider in the same frame.
            foreach (InputState inputState in _inputState.ControllerStates)
            {
                if (inputState.GetActionDown(Action.Back))       // Go back a menu
                {
                    Hide();
                    _uiState.PreviousMenu.Pop().Show();
                    return;
                }
                // Start is ignored from the keyboard. The start menu is shown again only in the
                // pause menu state; otherwise this menu is just hidden.
                if (inputState.GetActionDown(Action.Start) && !inputState.IsKeyboard)    // Close the pause menu outright
                {
                    Hide();
                    if (MonoSingleton<MatchSingletonComponent>.Instance.CurrentGameState == GameState.PauseMenu)
                    {
                        _uiState.AllMenus[typeof(StartMenu)].Show();
                    }
                    return;
                }
                // Left wins when both directions repeat on the same controller in one frame.
                if (inputState.GetActionRepeating(Action.MenuLeft))      // Move a slider left
                {
                    AdjustSlider(false);
                }
                else if (inputState.GetActionRepeating(Action.MenuRight)) // Move a slider right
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

        /// <summary>
        /// Choose the item that the cursor currently rests on.
        /// </summary>
        private void Confirm()
        {
            var selectedGameObject = _eventSystem?.currentSelectedGameObject;
            if (selectedGameObject == null)
            {
                return;
            }

            // The back button case falls through to the toggle check below.
            if (selectedGameObject.GetComponent<Selectable>() is Button selectedButton)
            {
                if (selectedButton == _backButton)
                {
                    BackButton(selectedButton);
                }
            }

            if (!(selectedGameObject.GetComponent<Selectable>() is ToggleImageAndText selectedToggle))
            {
                return;
            }

            // IsEnabled true is the muted state. Leaving it restores the level from the current
            // slider position, not from a stored value.
            if (selectedToggle == _muteMusic)
            {
                if (selectedToggle.IsEnabled)
                {
                    selectedToggle.Toggle(false);
                    // For example, slider 0.4 restores -12 dB.
                    _masterMixer.SetFloat(MUSIC_VOLUME_PARAM, Mathf.Lerp(MIN_VOLUME, MAX_VOLUME, _musicVolume.value));
                }
                else
                {
                    selectedToggle.Toggle(true);
                    _masterMixer.SetFloat(MUSIC_VOLUME_PARAM, MUTE_VOLUME);
                }
            }
            else if (selectedToggle == _muteSFX)
            {
                if (selectedToggle.IsEnabled)
                {
                    selectedToggle.Toggle(false);
                    _masterMixer.SetFloat(SFX_VOLUME_PARAM, Mathf.Lerp(MIN_VOLUME, MAX_VOLUME, _sfxVolume.value));
                }
                else
                {
                    selectedToggle.Toggle(true);
                    _masterMixer.SetFloat(SFX_VOLUME_PARAM, MUTE_VOLUME);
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

            if (!(selectedGameObject.GetComponent<Selectable>() is SliderWithLabel selectedSlider))
            {
                return;
            }

            if (increase)
            {
                // The bound checks only stop stepping once the slider sits at 0 or 1. The mixer is
                // still written even when no step was taken.
                if (selectedSlider.value < 1.0f)
                {
                    selectedSlider.Increment(VOLUME_STEP);
                }
            }
            else
            {
                if (selectedSlider.value > 0.0f)
                {
                    selectedSlider.Decrement(VOLUME_STEP);
                }
            }

            // In Unity, amplitude is measured using decibels, 
            // so to convert the normalized value into a usable volume adjustment
            // we first interpolate from the minimum volume to the maximum volume with the slider's value.
            // (Unless the bar is axed, in which case, it is muted completely.)
            float volume = Mathf.Lerp(MIN_VOLUME, MAX_VOLUME, selectedSlider.value);
            // A slider at 0 mutes outright instead of playing at MIN_VOLUME: 0.1 gives -18, but 0
            // gives MUTE_VOLUME.
            if (selectedSlider.value <= 0.0f)
            {
                volume = MUTE_VOLUME;
            }

            // Moving either slider clears its mute toggle, so the toggle never shows muted while
            // the mixer plays the slider level.
            if (selectedSlider == _musicVolume)
            {
                _muteMusic.Toggle(false);
                _masterMixer.SetFloat(MUSIC_VOLUME_PARAM, volume);
            }
            else if (selectedSlider == _sfxVolume)
            {
                _muteSFX.Toggle(false);
                _masterMixer.SetFloat(SFX_VOLUME_PARAM, volume);
            }
        }
    }
}
