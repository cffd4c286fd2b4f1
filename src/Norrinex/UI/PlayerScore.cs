/*
 * Builds one player's end-of-match score card and animates it. Initialize applies a random tilt
 * and background, tints the card with the car colour, styles the ranking number by place, spawns
 * six stat rows from prefabs, and starts PlayIntro after a delay that grows with rank. PlayIntro
 * triggers the drop-in animation, counts the score up two points at a time while pulsing the stat
 * row whose cumulative band the count is in, then plays a sound and reveals the place number,
 * shrinking it from 1.4x to 1x. The sizes, suffix and stat-row references that PlayIntro reads are
 * all set in Initialize, so Initialize must run first.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Norrinex.UI
{
    public class PlayerScore : MonoBehaviour
    {
        /// <summary>
        /// Hashing the trigger name once means SetTrigger does not rehash the string on every call.
        /// </summary>
        private static readonly int DropIn = Animator.StringToHash("DropIn");

        public TextMeshProUGUI PlayerName;
        public Transform PlayerStats;
        public TextMeshProUGUI RankingNumber;

        /// <summary>
        /// Keeps values that scenes and prefabs saved under the old field name when they are
        /// deserialized.
        /// </summary>
        [FormerlySerializedAs("PlayerRankingNumberShadow")]
        public TextMeshProUGUI RankingNumberUnderlay;

        public TextMeshProUGUI RankingNumberShine;
        public Image PlayerScoreBG;
        public Image PlayerNameBG;
        /// <summary>
        /// Must hold at least one sprite, because Initialize indexes it with Random.Range(0,
        /// Length), and the int overload excludes the upper bound.
        /// </summary>
        public Sprite[] BackgroundSprites;
        public AudioSource ScoreDropdown;
        public AudioSource PointCount;
        public AudioSource Winner;
        public AudioSource RankHit;

        /// <summary>
        /// Wins waits last this long (0.1 s) and kills waits a fifth of it (0.02 s); PlayIntro uses
        /// both to time the rank reveal.
        /// </summary>
        private static readonly float _scoreIncrementDelayPerHundred = 0.1f;
        /// <summary>
        /// The wait objects are built once and reused on every yield, so no new instance is
        /// allocated per step.
        /// </summary>
        private readonly WaitForSeconds _winsWait = new WaitForSeconds(_scoreIncrementDelayPerHundred);
        private readonly WaitForSeconds _killsWait = new WaitForSeconds(_scoreIncrementDelayPerHundred * 0.2f);
        /// <summary>
        /// Per-step delay for the score count-up; a coroutine resumes no earlier than the next
        /// frame, so the count advances at most one step per frame.
        /// </summary>
        private readonly WaitForSeconds _hitsWait = new WaitForSeconds(0.004f);
        private readonly WaitForEndOfFrame _waitForFrame = new WaitForEndOfFrame();
        /// <summary>
        /// A stat row gets this scale while the count-up is in its band; UpdateStatSizes eases
        /// every row back toward 1.
        /// </summary>
        private Vector3 _scaledUpSize = new Vector3(1.05f, 1.05f, 1.05f);

        private PlayerStateSingletonComponent _playerState;
        private Animator _animator;

        private PlayerStat _scoreStat;
        private PlayerStat _winStat;
        private PlayerStat _killsStat;
        private PlayerStat _catapultKillsStat;
        private PlayerStat _hitsStat;
        private PlayerStat _timeAliveStat;

        /// <summary>
        /// Point sizes of the place suffix and digit: base 60 and 75, raised for the top three,
        /// then scaled during the reveal.
        /// </summary>
        private int _smallText;
        private int _largeText;

        private string _rankingSuffix;

        /// <summary>
        /// Growth stage used by GrowIfNeeded, from 0 up to 3.
        /// </summary>
        private int _scoreboxSize;

        /// <summary>
        /// If PlayerName is unassigned, this logs and returns before any stat row is created or the
        /// intro starts.
        /// </summary>
        public void Initialize(Player player, GameObject playerStatPanel, GameObject playerStatPanelBig)
        {
            _animator = GetComponent<Animator>();
            _playerState = MonoSingleton<PlayerStateSingletonComponent>.Instance;

            if (PlayerName == null)
            {
                Debug.LogError("Unable to find PlayerName text component on " + gameObject.name + "!");
                return;
            }

            // Both background parents turn by the same angle, between -2 and 2 degrees, so name
            // and score plates stay parallel.
            var tilt = UnityEngine.Random.Range(-2f, 2f);
            PlayerScoreBG.rectTransform.parent.Rotate(Vector3.forward, tilt);
            PlayerNameBG.rectTransform.parent.Rotate(Vector3.forward, tilt);

            PlayerScoreBG.sprite = BackgroundSprites[Random.Range(0, BackgroundSprites.Length)];

            var playerColor = player.VisualData.MainCarColor;
            PlayerScoreBG.color = playerColor;
            // TMP's fontMaterial gives this text its own material instance, so the tint does not
            // spread to other texts using the same font.
            PlayerName.fontMaterial.SetColor("_FaceColor", playerColor);
            PlayerName.fontMaterial.SetColor("_GlowColor", playerColor);

            _smallText = 60;
            _largeText = 75;

            // With no custom tag the name falls back to the number, for example "Player 3".
            if (string.IsNullOrEmpty(player.CustomPlayerTag))
            {
                PlayerName.text = $"Player {player.PlayerNumber}";
            }
            else
            {
                PlayerName.text = player.CustomPlayerTag;
            }

            _rankingSuffix = "";

            // Ranking is zero-based, so +1 gives the place. Places 1–3 get metallic colours, a
            // shine offset and larger text (+30, +20, +10; first place becomes 90/105). Places 4–8
            // get a flat dark face with the underlay and shine layers hidden. Any other place
            // matches no case, so the suffix stays empty and the material is left unchanged.
            switch (player.Ranking + 1)
            {
                case 1:
                    _rankingSuffix = "st";
                    RankingNumber.color = new Color(1, 0.9f, 0.55f);
                    RankingNumber.fontMaterial.SetColor("_UnderlayColor", new Color(0.5f, 0.45f, 0.275f, 1f));
                    RankingNumber.fontMaterial.SetColor("_GlowColor", new Color(1, 0.9f, 0.55f, 0.2f));
                    RankingNumberShine.fontMaterial.SetTextureOffset("_FaceTex", new Vector2(0f, 0f));

                    _smallText += 30;
                    _largeText += 30;

                    break;
                case 2:
                    _rankingSuffix = "nd";
                    RankingNumber.color = new Color(0.97f, 0.97f, 0.97f);
                    RankingNumber.fontMaterial.SetColor("_UnderlayColor", new Color(0.54f, 0.54f, 0.54f, 1f));
                    RankingNumber.fontMaterial.SetColor("_GlowColor", new Color(0.97f, 0.97f, 0.97f, 0.2f));
                    RankingNumberShine.fontMaterial.SetTextureOffset("_FaceTex", new Vector2(0.1f, 0f));

                    _smallText += 20;
                    _largeText += 20;

                    break;
                case 3:
                    _rankingSuffix = "rd";
                    RankingNumber.color = new Color(0.9f, 0.75f, 0.56f);
                    RankingNumber.fontMaterial.SetColor("_UnderlayColor", new Color(0.45f, 0.36f, 0.27f, 1f));
                    RankingNumber.fontMaterial.SetColor("_GlowColor", new Color(0.9f, 0.75f, 0.56f, 0.15f));
                    RankingNumberShine.fontMaterial.SetTextureOffset("_FaceTex", new Vector2(0.15f, 0f));

                    _smallText += 10;
                    _largeText += 10;

                    break;

                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    _rankingSuffix = "th";
                    RankingNumber.color = Color.white;
                    RankingNumber.fontMaterial.SetFloat("_UnderlayOffsetX", 0f);
                    RankingNumber.fontMaterial.SetFloat("_UnderlayOffsetY", -0.5f);
                    // The underlay is the player colour moved 10% toward white, so lower places
                    // still carry their car colour.
                    RankingNumber.fontMaterial.SetColor("_UnderlayColor", Color.Lerp(playerColor, Color.white, 0.1f));
                    RankingNumber.fontMaterial.SetColor("_GlowColor", Color.black);
                    RankingNumber.fontMaterial.SetFloat("_OutlineWidth", 0f);
                    RankingNumber.fontMaterial.SetFloat("_FaceDilate", -0.2f);
                    RankingNumber.fontMaterial.SetColor("_FaceColor", new Color(0.05f, 0.05f, 0.05f));
                    RankingNumber.fontMaterial.SetTexture("_FaceTex", null);
                    RankingNumberUnderlay.enabled = false;
                    RankingNumberShine.enabled = false;
                    break;
            }

            // All three text layers show a blank until PlayIntro writes the real place, so the
            // rank stays hidden during the count-up.
            var rNumberString = " ";
            RankingNumber.text = rNumberString;
            RankingNumberUnderlay.text = rNumberString;
            RankingNumberShine.text = rNumberString;

            // The score row uses the big prefab and starts at "-"; the count-up in PlayIntro fills
            // it in.
            var bigStatPanel = Instantiate(playerStatPanelBig, PlayerStats);
            _scoreStat = bigStatPanel.GetComponent<PlayerStat>();
            _scoreStat.StatName.text = "Score";
            _scoreStat.StatValue.text = "-";

            var winStatPanel = Instantiate(playerStatPanel, PlayerStats);
            _winStat = winStatPanel.GetComponent<PlayerStat>();
            _winStat.StatName.text = "Wins";
            // A value is the rank icon tag followed by the count, for example "<sprite=0> 5" for
            // the most wins.
            _winStat.StatValue.text = GetRankingStar(player.WinsRanking) + player.Wins;

            var killStatPanel = Instantiate(playerStatPanel, PlayerStats);
            _killsStat = killStatPanel.GetComponent<PlayerStat>();
            _killsStat.StatName.text = "Kills";
            _killsStat.StatValue.text = GetRankingStar(player.KillsRanking) + player.Kills;

            var catapultKillStatPanel = Instantiate(playerStatPanel, PlayerStats);
            _catapultKillsStat = catapultKillStatPanel.GetComponent<PlayerStat>();
            _catapultKillsStat.StatName.text = "Catapult kills";
            _catapultKillsStat.StatValue.text = GetRankingStar(player.CatapultKillsRanking) + player.CatapultKills;

            var hitStatPanel = Instantiate(playerStatPanel, PlayerStats);
            _hitsStat = hitStatPanel.GetComponent<PlayerStat>();
            _hitsStat.StatName.text = "Hits";
            _hitsStat.StatValue.text = GetRankingStar(player.HitsRanking) + player.Hits;

            var timeAliveStatPanel = Instantiate(playerStatPanel, PlayerStats);
            _timeAliveStat = timeAliveStatPanel.GetComponent<PlayerStat>();
            _timeAliveStat.StatName.text = "Time alive";
            // Float modulo keeps the fraction, which FloorToInt then drops: 125.7 s gives 2 and 5,
            // shown as "2:05".
            var minutes = Mathf.FloorToInt(player.TotalTimeAlive / 60f);
            var seconds = Mathf.FloorToInt(player.TotalTimeAlive % 60);
            _timeAliveStat.StatValue.text = $"{GetRankingStar(player.TimeAliveRanking)}{minutes.ToString()}:{seconds:D2}";

            // Lower places wait longer before dropping in: Ranking 0 waits 1.5 s and Ranking 3
            // waits 1.875 s.
            float animationLength = player.Ranking * 0.125f + 1.5f;
            StartCoroutine(PlayIntro(animationLength, player));
        }

        /// <summary>
        /// Only the top three ranks get a TMP sprite tag, followed by a space before the number;
        /// any other rank gets an empty prefix.
        /// </summary>
        private string GetRankingStar(Ranking ranking)
        {
            switch (ranking)
            {
                case Ranking.First:
                    return "<sprite=0> ";
                case Ranking.Second:
                    return "<sprite=4> ";
                case Ranking.Third:
                    return "<sprite=8> ";
                default:
                    return "";
            }
        }

        private IEnumerator PlayIntro(float waitTime, Player player)
        {
            yield return new WaitForSeconds(waitTime);
            _animator.SetTrigger(DropIn);
            ScoreDropdown.Play();
            // Waits out the rest of (players × 0.125 + 2) seconds, so every card starts counting
            // at the same moment. With 4 players the total is 2.5 s, so Ranking 0 (1.5 s) waits
            // 1.0 s more and Ranking 3 (1.875 s) waits 0.625 s.
            yield return new WaitForSeconds(MonoSingleton<PlayerStateSingletonComponent>.Instance.CurrentNumberOfPlayers * 0.125f + 2 - waitTime);

            var scoreSize = _scoreStat.StatValue.fontSize;

            // These are cumulative band edges: 100 per win, 20 per kill and per catapult kill, 1
            // per hit, and 1 per 10 s alive. For 2 wins, 3 kills, 1 catapult kill, 15 hits and 95
            // s the edges are 200, 260, 280, 295 and 304.
            int winTotal = player.Wins * 100;
            int killTotal = winTotal + player.Kills * 20;
            int catapultKillTotal = killTotal + player.CatapultKills * 20;
            int hitTotal = catapultKillTotal + player.Hits;
            int timeTotal = hitTotal + (int) (player.TotalTimeAlive / 10f);

            // Only the winner gets the rising tick sound during the count.
            if (player.Ranking == 0)
            {
                PointCount.Play();
            }

            int scoreDisplay = 0;
            // A Score of zero or less skips the loop. An odd Score overshoots on the last +2,
            // which Min corrects: 305 steps to 306, which is clamped back to 305.
            while (scoreDisplay < player.Score)
            {
                scoreDisplay += 2;

                // Whichever band the count is in gets its row reset to 1.05 before easing. Once
                // the count is past timeTotal, no row is pulsed.
                if (scoreDisplay < winTotal)
                {
                    _winStat.transform.localScale = _scaledUpSize;
                }
                else if (scoreDisplay < killTotal)
                {
                    _killsStat.transform.localScale = _scaledUpSize;
                }
                else if (scoreDisplay < catapultKillTotal)
                {
                    _catapultKillsStat.transform.localScale = _scaledUpSize;
                }
                else if (scoreDisplay < hitTotal)
                {
                    _hitsStat.transform.localScale = _scaledUpSize;
                }
                else if (scoreDisplay < timeTotal)
                {
                    _timeAliveStat.transform.localScale = _scaledUpSize;
                }

                UpdateStatSizes();

                // The pitch rises by deltaTime × 0.1 per step and stops rising once it reaches
                // 2.5.
                if (player.Ranking == 0 && PointCount.pitch < 2.5f)
                {
                    PointCount.pitch += Time.deltaTime * 0.1f;
                }

                scoreDisplay = Mathf.Min(player.Score, scoreDisplay);
                _scoreStat.StatValue.text = $"<size={scoreSize.ToString()}>{scoreDisplay.ToString()}";

                yield return _hitsWait;
            }

            if (player.Ranking == 0)
            {
                PointCount.Stop();
                Winner.Play();
            }
            else
            {
                RankHit.Play();
            }

            yield return _winsWait;
            yield return _winsWait;

            // Invariant formatting keeps '.' as the decimal mark in the size tag on any culture.
            // First place starts at 147 for the digit and 126 for the suffix.
            string rNumberString = System.FormattableString.Invariant($"<size={_largeText * 1.4f}>{player.Ranking + 1}<size={_smallText * 1.4f}>{_rankingSuffix}");
            RankingNumber.text = rNumberString;
            RankingNumberUnderlay.text = rNumberString;
            RankingNumberShine.text = rNumberString;

            yield return _winsWait;
            yield return _winsWait;

            rNumberString = $"<size={_largeText * 1.2f}>{player.Ranking + 1}<size={_smallText * 1.2f}>{_rankingSuffix}";
            RankingNumber.text = rNumberString;
            RankingNumberUnderlay.text = rNumberString;
            RankingNumberShine.text = rNumberString;

            yield return _killsWait;

            rNumberString = $"<size={_largeText * 1f}>{player.Ranking + 1}<size={_smallText * 1f}>{_rankingSuffix}";
            RankingNumber.text = rNumberString;
            RankingNumberUnderlay.text = rNumberString;
            RankingNumberShine.text = rNumberString;
        }

        /// <summary>
        /// Each call moves every row 20% back toward scale 1. The row pulsed this step therefore
        /// sits at 1.04 (1.05 + (1 − 1.05) × 0.2), while rows left behind decay as 1 + 0.05 ×
        /// 0.8^n.
        /// </summary>
        private void UpdateStatSizes()
        {
            _winStat.transform.localScale = Vector3.Lerp(_winStat.transform.localScale, Vector3.one, 0.2f);
            _killsStat.transform.localScale = Vector3.Lerp(_killsStat.transform.localScale, Vector3.one, 0.2f);
            _catapultKillsStat.transform.localScale = Vector3.Lerp(_catapultKillsStat.transform.localScale, Vector3.one, 0.2f);
            _hitsStat.transform.localScale = Vector3.Lerp(_hitsStat.transform.localScale, Vector3.one, 0.2f);
            _timeAliveStat.transform.localScale = Vector3.Lerp(_timeAliveStat.transform.localScale, Vector3.one, 0.2f);
        }

        /// <summary>
        /// Each call advances the card at most one stage: it grows to 1.025 past 250, 1.05 past 500
        /// and 1.075 past 750. The int Random.Range excludes its upper bound, so a tilt of
        /// Range(-2, 2) falls between -2 and 1 degrees. Stage 2 picks a new tilt on every call
        /// until the score passes 750; stage 3 matches no case, so nothing changes after that.
        /// </summary>
        private void GrowIfNeeded(int scoreDisplay)
        {
            switch (_scoreboxSize)
            {
                case 0:
                    if (scoreDisplay > 250)
                    {
                        transform.localScale = new Vector3(1.025f, 1.025f, 1.025f);
                        transform.localEulerAngles = new Vector3(0, 0, Random.Range(-2, 2));
                        _scoreboxSize++;
                    }

                    break;

                case 1:
                    if (scoreDisplay > 500)
                    {
                        transform.localScale = new Vector3(1.05f, 1.05f, 1.05f);
                        transform.localEulerAngles = new Vector3(0, 0, Random.Range(-4, 4));
                        _scoreboxSize++;
                    }

                    break;

                case 2:
                    transform.localEulerAngles = new Vector3(0, 0, Random.Range(-6, 6));
                    if (scoreDisplay > 750)
                    {
                        transform.localScale = new Vector3(1.075f, 1.075f, 1.075f);
                        _scoreboxSize++;
                    }

                    break;
            }
        }
    }
}
