/*
 * Marks the current score leader with an animated image that follows that player on screen. Each
 * LateUpdate scans all players, and one whose score beats the best seen so far becomes the tracked
 * leader, shown after a 2.75 s coroutine delay. The best score only rises until
 * ShowAddPlayersMenuEvent resets the leader, and RoundBeginGoEvent shows the indicator again if a
 * leader exists. While visible, the indicator re-links to the leader's current game object and
 * follows it. It hides when player tags are off, when the target is missing or inactive, or when
 * one clip length has passed since Show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Norrinex.UI
{
    public class PlayerLeaderIndicator : OverPlayerUI
    {
        private static float LEADER_NOTIFIER_OFFSET = 0.0324f;

        PlayerStateSingletonComponent _playerState;
        int _bestScore;
        Animation _animation;
        bool _animating;
        float _timer;
        Image _image;

        /// <summary>
        /// Assigns the inherited camera-tracking fields directly instead of binding to a player,
        /// because the player is picked later from scores. Must run before LateUpdate, which reads
        /// _playerState.
        /// </summary>
        public void Initialize(Canvas canvas)
        {
            _gameState = MonoSingleton<GameStateSingletonComponent>.Instance;
            _playerState = MonoSingleton<PlayerStateSingletonComponent>.Instance;
            _canvas = canvas;
            _rectTransform = (this.transform as RectTransform);
            _downwardsRay = new Ray(Vector3.zero, Vector3.down);

            if (_rectTransform == null)
            {
                Debug.LogError("No RectTransform found on " + gameObject.name + "!");
            }

            _image = GetComponent<Image>();

            if(_image == null)
            {
                Debug.LogError("PlayerLeaderIndicator has no image component!");
            }

            _animation = GetComponent<Animation>();

            if (_animation == null)
            {
                Debug.LogError("No Animation found on " + gameObject.name + "!");
            }

            Singleton<EventManager>.Instance.Subscribe<RoundBeginGoEvent>(OnGoEvent);
            Singleton<EventManager>.Instance.Subscribe<ShowAddPlayersMenuEvent>(ResetLeader);

            Hide();
        }

        /// <summary>
        /// With _bestScore back at 0, the next player to score above zero becomes leader. Stopping
        /// coroutines cancels a pending DelayedShow.
        /// </summary>
        void ResetLeader(ShowAddPlayersMenuEvent eventdelegate)
        {
            _player = null;
            _bestScore = 0;
            StopAllCoroutines();
            Hide();
        }

        void OnGoEvent(RoundBeginGoEvent eventdelegate)
        {
            if (_player != null)
            {
                Show();
            }
        }

        public override void LateUpdate()
        {
            // The comparison is strict, so a tie never moves the marker. Example: best is 3 and A
            // reaches 4, so A leads; B later reaching 4 changes nothing.
            foreach (var player in _playerState.Players)
            {
                int score = player.Score;

                if (score > _bestScore)
                {
                    _bestScore = score;

                    // When the current leader raises their own record, only _bestScore changes and
                    // no new show is scheduled. A leader without a spawned object raises the bar
                    // but is not tracked.
                    if (player != _player && player.CurrentGameobject != null)
                    {
                        _trackedTransform = player.CurrentGameobject.transform;
                        _player = player;

                        // Restarting the coroutine means several leader changes within 2.75 s
                        // produce a single show, 2.75 s after the last change.
                        StopAllCoroutines();
                        StartCoroutine(DelayedShow(2.75f));
                    }
                }
            }

            // hide if the player died and we don't have a new target yet
            if (!_visible)
                return;

            // Follows the leader onto a new object, for example after a respawn. If the leader
            // currently has no object, the old transform stays, and the activity check below hides
            // the indicator.
            if(_trackedTransform == null || _trackedTransform.gameObject != _player.CurrentGameobject)
            {
                if(_player.CurrentGameobject != null)
                {
                    _trackedTransform = _player.CurrentGameobject.transform;
                }
            }

            if (_gameState.ShowPlayerTags == false)
            {
                Hide();
            }
            else if (_trackedTransform != null && _trackedTransform.gameObject.activeInHierarchy)
            {
                GetClampedScreenPosition();
                PositionUI();
            }
            else
            {
                Hide();
            }

            // After one clip length the indicator hides and stays hidden until the next leader
            // change or go event calls Show.
            if (!_animating)
                return;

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
            // Looks up the camera on every call, so the base positioning below uses whatever
            // camera is current.
            _mainCamera = Camera.main;
            if (_mainCamera == null)
            {
                Debug.LogError("Unable to locate main camera!");
            }

            base.GetClampedScreenPosition();

            _clampedXY += LEADER_NOTIFIER_OFFSET * Screen.height * Vector2.up;
        }

        public override void Hide()
        {
            // Hide does not call base.Hide. It only disables the Image, clears _visible and resets
            // the animation.
            _image.enabled = false;
            _visible = false;
            _animation.Rewind();
            _animation.Stop();
        }

        IEnumerator DelayedShow(float delay)
        {
            yield return new WaitForSeconds(delay);

            Show();
        }

        /// <summary>
        /// Zeroing the timer and rewinding makes every show last exactly one clip length.
        /// </summary>
        public override void Show()
        {
            _image.enabled = true;
            _visible = true;
            _timer = 0f;
            _animating = true;
            _animation.Rewind();
            _animation.Play();
        }
    }
}
