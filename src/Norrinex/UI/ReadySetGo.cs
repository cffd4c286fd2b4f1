/*
 * Plays a two-stage "Ready" then "Go" overlay after a RoundBeginPlayersSpawnedEvent arrives. Show
 * starts the Ready clip and a countdown timer of that clip's length. Update switches to the Go
 * clip when the timer runs out and calls Stop when Go's time runs out. Stop hides both children,
 * sets the canvas alpha to zero and broadcasts RoundBeginGoEvent, so that event follows the spawn
 * event after about both clip lengths, or sooner if something calls the public Stop.
 */
using UnityEngine;

namespace Norrinex.UI
{
    public class ReadySetGo : MonoBehaviour
    {
        private Animation _readyAnim;
        private Animation _goAnim;

        private bool _playing;
        /// <summary>
        /// Seconds left in the clip now playing; it is reset to the next clip's full length, so any
        /// overshoot below zero is dropped.
        /// </summary>
        private float _timer;

        private Animation _currentAnim;
        private CanvasGroup _canvasGroup;
        
        private void Start()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _readyAnim = transform.Find("Ready").GetComponent<Animation>();
            _goAnim = transform.Find("Go").GetComponent<Animation>();

            if (_readyAnim == null ||
                _goAnim == null)
            {
                Debug.LogError("No animations found for Ready, Set, and/or Go!");
            }
            else
            {
                _readyAnim.gameObject.SetActive(false);
                _goAnim.gameObject.SetActive(false);
            }
            
            // The subscription is made in Start, so an event broadcast before Start runs does not
            // reach this overlay.
            Singleton<EventManager>.Instance.Subscribe<RoundBeginPlayersSpawnedEvent>(eventArguments => { Show(); });
        }

        private void Update()
        {
            if (!_playing)
            {
                return;
            }

            _timer -= Time.deltaTime;

            // With a 1.5 s Ready clip, the timer reaches zero after about 1.5 s, the current clip
            // becomes Go and the timer is reset to Go's length. The next expiry lands in the else
            // branch because the current clip is then Go.
            if (_timer <= 0.0F)
            {
                if (_currentAnim == _readyAnim)
                {
                    _readyAnim.Stop();
                    _readyAnim.gameObject.SetActive(false);
                    _currentAnim = _goAnim;

                }
                else
                {
                    Stop();
                    return;
                }

                _currentAnim.gameObject.SetActive(true);
                _currentAnim.Rewind();
                _currentAnim.Play();
                _timer = _currentAnim.clip.length;
            }
        }

        private void Show()
        {
            _currentAnim = _readyAnim;
            _readyAnim.gameObject.SetActive(true);
            _readyAnim.Rewind();
            _readyAnim.Play();
            _canvasGroup.alpha = 1.0F;
            _timer = _readyAnim.clip.length;
            _playing = true;
            
        }

        /// <summary>
        /// Broadcasts RoundBeginGoEvent on every call, whether or not a countdown was playing.
        /// </summary>
        public void Stop()
        {
            _playing = false;
            _readyAnim.Stop();
            _readyAnim.gameObject.SetActive(false);
            _goAnim.Stop();
            _goAnim.gameObject.SetActive(false);
            _canvasGroup.alpha = 0.0F;
            Singleton<EventManager>.Instance.Broadcast(new RoundBeginGoEvent());
        }
    }
}
