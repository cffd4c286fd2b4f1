/*
 * Shows a "+N" kill-streak label above one player and hides it once its animation clip has run
 * out. Initialize subscribes to PlayerKillCountEvent, so it must run before any kills are
 * reported. Each matching event goes through AddKill, which counts the kill, restarts the clip and
 * timer, and then shows the label. LateUpdate advances the timer and hides the label when the
 * timer reaches the clip length. The label stays hidden until the next kill.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Norrinex.UI
{
    public class PlayerKillNotifier : OverPlayerUI
    {
        /// <summary>
        /// Fraction of screen height. At a 1080 px tall screen it lifts the label about 35 px
        /// (0.0324 × 1080 ≈ 35).
        /// </summary>
        private static float KILL_NOTIFIER_OFFSET = 0.0324f;

        private EventManager _eventManager;
        private Animation _animation;
        private bool _animating;
        private float _timer;
        /// <summary>
        /// Counts only the kills that arrive while the previous clip is still playing.
        /// </summary>
        private int _killStreak;
        private TextMeshProUGUI _textMeshProUgui;

        public override void Initialize(Canvas canvas, Player player)
        {
            base.Initialize(canvas, player);

            _eventManager = Singleton<EventManager>.Instance;
            _eventManager.Subscribe<PlayerKillCountEvent>(OnPlayerKillCount);

            _animation = GetComponent<Animation>();
            _textMeshProUgui = GetComponent<TextMeshProUGUI>();

            if (_animation == null)
            {
                Debug.LogError("No Animation found on " + gameObject.name + "!");
            }

            // Starts hidden so nothing shows before the first kill.
            Hide();
        }

        public override void LateUpdate()
        {
            base.LateUpdate();

            if (!_animating)
                return;

            // The timer runs only while animating, and AddKill zeroes it, so every kill keeps the
            // label up for one full clip length.
            _timer += Time.deltaTime;

            // hide if the animation is finished
            if (_timer >= _animation.clip.length)
            {
                _animating = false;
                _timer = 0f;
                Hide();
            }
        }

        public override void GetClampedScreenPosition()
        {
            base.GetClampedScreenPosition();
            _clampedXY += KILL_NOTIFIER_OFFSET * Screen.height * Vector2.up;
        }

        public void AddKill()
        {
            // Example with a 1 s clip: kills at 0 s and 0.5 s show "+1" then "+2", while a kill at
            // 3 s, after the label hid, shows "+1" again.
            if (_animating)
            {
                _killStreak++;
            }
            else
            {
                _killStreak = 1;
            }

            _timer = 0f;
            _textMeshProUgui.text = "+" + _killStreak;
            _animation.Play();

            // Rewinding after Play restarts the clip from its first frame even when it was already
            // playing, keeping it in step with the zeroed timer.
            _animation.Rewind();
            _animating = true;
        }

        public override void Hide()
        {
            base.Hide();
            _animation.Rewind();
            _animation.Stop();
        }

        private void OnPlayerKillCount(PlayerKillCountEvent eventDelegate)
        {
            // Every notifier receives every kill event, so only the one whose player number
            // matches reacts.
            if (eventDelegate.PlayerNumber == _player.PlayerNumber)
            {
                AddKill();
                Show();
            }
        }
    }
}
