/*
 * Announces a round result. A winner-declared event sets the winner text and the rounds-left text,
 * then plays the display animation from its start; a round-complete event stops the animation and
 * hides the menu. ShowWinnerText, Tick and Stop share the _timing flag and _timer. While _timing
 * is set, Tick adds frame time and reveals the rounds-left text once 1.2 seconds have passed;
 * Start and Stop keep that text disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Norrinex.UI
{
    /// <summary>
    /// Displays a round winner via an animation
    /// </summary>
    public class DeclareWinner : MenuController
    {
        // Menu specific
        private const float TIME_UNTIL_TIME_SHOWN = 1.2f;

        /// <summary>
        /// The animation
        /// </summary>
        private Animation _animation;
        private TextMeshProUGUI _winnerText;
        private TextMeshProUGUI _roundsLeftText;

        private float _timer;
        private bool _timing;

        public override void Start()
        {
            base.Start();

            // Get our animation
            Transform winnerDisplay = transform.Find("WinnerDisplay");
            // All three lookups run before the display object is deactivated below, because
            // GetComponentInChildren skips inactive objects by default. It also returns the first
            // text it finds, so the winner text must come before RoundsLeft in the hierarchy.
            _animation = winnerDisplay.GetComponent<Animation>();
            _winnerText = winnerDisplay.GetComponentInChildren<TextMeshProUGUI>();
            _roundsLeftText = winnerDisplay.Find("RoundsLeft").GetComponent<TextMeshProUGUI>();

            // Make sure it exists
            if (_animation == null)
            {
                Debug.LogError("No animation found for winner display!");
            }
            else
            {
                _animation.gameObject.SetActive(false);
            }

            // Ensure text exists
            if (_winnerText == null)
            {
                Debug.LogError("Missing text from " + gameObject.name + "!");
            }
            else
            {
                // The rounds-left text stays hidden until Tick's delay has elapsed.
                _roundsLeftText.enabled = false;
            }

            // Subscribe to the event
            EventManager.Instance.Subscribe<RoundWinnerDeclaredEvent>( ShowWinnerText );
            EventManager.Instance.Subscribe<RoundCompleteEvent>(HideWinnerText);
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

            if (_timing)
            {
                // Time.deltaTime is scaled time, so the delay does not advance while the time
                // scale is zero.
                _timer += Time.deltaTime;
                if (_timer >= TIME_UNTIL_TIME_SHOWN)
                {
                    _timing = false;
                    _roundsLeftText.enabled = true;
                }
            }
        }

        /// <summary>
        /// Stop displaying the winner texts.        
        /// </summary>
        private void HideWinnerText( RoundCompleteEvent eventDelegate )
        {
            Stop();
        }

        /// <summary>
        /// Update the UI with the current round winner, and start displaying it
        /// </summary>
        private void ShowWinnerText( RoundWinnerDeclaredEvent eventDelegate )
        {
            Show(false);

            // Update UI
            if (eventDelegate.Winner != null)
            {
                int WINNER_NUM = eventDelegate.Winner.PlayerNumber;
                PlayerVisualsData playerVisualsData = eventDelegate.Winner.VisualData;
                _winnerText.color = playerVisualsData.TextColor;

                // Without a custom tag the player number is used: player 3 reads "PLAYER 3 WINS!",
                // while a tag "Ace" reads "Ace WINS!".
                if (string.IsNullOrEmpty(eventDelegate.Winner.CustomPlayerTag))
                {
                    _winnerText.text = string.Format("PLAYER {0} WINS!", WINNER_NUM);
                }
                else
                {
                    _winnerText.text = eventDelegate.Winner.CustomPlayerTag + " WINS!";
                }
            }
            else
            {
                _winnerText.color = Color.gray;
                _winnerText.text = "NO WINNER";
            }

            _timing = true;
            _timer = 0;

            // Show our rounds remaining, if we are in a match
            int ROUNDS_REMAINING = MonoSingleton<MatchSingletonComponent>.Instance.RoundsPerMatch - MonoSingleton<MatchSingletonComponent>.Instance.RoundsPlayed - 1;
            // Example: with 5 rounds per match and 2 played, 5 - 2 - 1 = 2 gives "2 rounds left".
            // A result of 1 gives the singular "1 round left", and zero or less gives "Match
            // complete".
            if (ROUNDS_REMAINING > 0)
            {
                string roundsOrRound = ROUNDS_REMAINING == 1 ? "round" : "rounds";
                _roundsLeftText.text = string.Format("{0} {1} left", ROUNDS_REMAINING, roundsOrRound );
            }
            else
            {
                _roundsLeftText.text = "Match complete";
            }

            // Kick off the animation
            StartSequence();
        }

        /// <summary>
        /// Starts the winner declaration sequence.
        /// </summary>
        public void StartSequence()
        {
            // Rewind before Play restarts the clip from its beginning, even when an earlier
            // sequence is still playing or has finished.
            Show(false);
            _animation.gameObject.SetActive(true);
            _animation.Rewind();
            _animation.Play();
        }

        /// <summary>
        /// Stops the winner declaration sequence (if the animation is in progress).
        /// </summary>
        public void Stop()
        {
            // Clearing the flag and timer keeps a stopped reveal from firing later, and the
            // rounds-left text is disabled again before the menu hides.
            _animation.Stop();
            _animation.gameObject.SetActive(false);
            _roundsLeftText.enabled = false;
            _timing = false;
            _timer = 0;

            Hide();
        }
    }
}
