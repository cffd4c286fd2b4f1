/*
 * End-of-match scoreboard built on MenuController. Show ranks all players on score and five other
 * stats, creates one score card per player in a top and a bottom row, and starts the panel
 * animation. Tick opens it without pausing when the scene singleton reports the thanks-for-playing
 * sequence complete. After a two-second minimum, a Start press on any controller closes it, sets
 * the game state to MainMenu and broadcasts ShowAddPlayersMenuEvent. _matchEnded blocks a second
 * Show until that close, and Hide destroys the cards so each Show builds them fresh.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Norrinex.UI
{
    public class Scoreboard : MenuController
    {
        /// <summary>
        /// Seconds the board must stay up before Start can close it.
        /// </summary>
        private const float SCOREBOARD_MIN_DISPLAY_TIME = 2.0F;
        
        private readonly List<GameObject> _playerScoreObjects = new List<GameObject>();
        private GameObject _playerScorePrefab;
        private GameObject _playerStatPrefab;
        private GameObject _playerStatBigPrefab;
        private Transform _playerScoreParentTop;
        private Transform _playerScoreParentBottom;
        
        /// <summary>
        /// Set by Show and cleared only by the Start-to-close path; while it is true, Show returns
        /// at once and Tick watches for Start.
        /// </summary>
        private bool _matchEnded;
        private bool _canCloseScoreboard;
        private float _scoreboardShowStartTime;

        private Animation _animation;

        public override void Start()
        {
            base.Start();
            _animation = GetComponent<Animation>();
            _playerScoreParentTop = transform.Find("Content/PlayerScores/TopRow");
            _playerScoreParentBottom = transform.Find("Content/PlayerScores/BottomRow");
            _playerScorePrefab = Resources.Load<GameObject>("PlayerScore");
            _playerStatPrefab = Resources.Load<GameObject>("PlayerStat");
            _playerStatBigPrefab = Resources.Load<GameObject>("PlayerStatBig");

            if (_playerScorePrefab == null)
            {
                Debug.LogError("Unable to find PlayerScore prefab!");
            }
        }

        public override void Tick()
        {
            // This check comes before the enabled gate, so a hidden scoreboard can open itself.
            // Clearing the flag makes it open once per completion, and Show(false) leaves the game
            // unpaused.
            if (MonoSingleton<SceneSingletonComponent>.Instance.ThanksForPlayingComplete)
            {
                Show(false);
                MonoSingleton<SceneSingletonComponent>.Instance.ThanksForPlayingComplete = false;
            }
            
            if (!_enabled)
            {
                return;
            }

            if (!_shownForOneFrame)
            {
                _shownForOneFrame = true;
                return;
            }

            // If the board was shown at Time.time 10.0, Start is accepted only on a tick where
            // Time.time is past 12.0.
            if (!_canCloseScoreboard &&
                Time.time > _scoreboardShowStartTime + SCOREBOARD_MIN_DISPLAY_TIME)
            {
                _canCloseScoreboard = true;
            }

            if (_matchEnded)
            {
                // Every controller state is scanned, so any player can close the finished board.
                foreach (InputState state in _inputState.ControllerStates)
                {
                    if (_canCloseScoreboard &&
                        state.GetActionDown(Action.Start))
                    {
                        _matchEnded = false;
                        Hide();
                        MonoSingleton<MatchSingletonComponent>.Instance.CurrentGameState = GameState.MainMenu;
                        Singleton<EventManager>.Instance.Broadcast(new ShowAddPlayersMenuEvent());
                    }
                }
            }
        }
        
        public override void Hide(bool unpause = true)
        {
            base.Hide(unpause);
            
            // The cards are destroyed and the list cleared so the next Show does not stack new
            // cards on old ones.
            foreach (GameObject playerScore in _playerScoreObjects)
            {
                Destroy(playerScore);
            }
            _playerScoreObjects.Clear();
        }

        public override void Show(bool pause = true)
        {
            if (_matchEnded)
            {
                return;
            }

            SortPlayers();

            int playerCount = MonoSingleton<PlayerStateSingletonComponent>.Instance.CurrentNumberOfPlayers;

            // Four cards fit on the top row unless there are 5 or 6 players, in which case three
            // do. Five players split 3/2, six split 3/3, seven split 4/3 and eight split 4/4.
            int maxPlayersPerLine = 4;

            if (playerCount > 4 &&
                playerCount < 7)
            {
                maxPlayersPerLine = 3;
            }
            
            for (int i = 0; i < playerCount; i++)
            {
                // Reads the first CurrentNumberOfPlayers entries of Players, so that count must
                // not exceed the list's length.
                var player = MonoSingleton<PlayerStateSingletonComponent>.Instance.Players[i];
                GameObject playerScore = Instantiate(_playerScorePrefab, (i < maxPlayersPerLine ? _playerScoreParentTop : _playerScoreParentBottom), false);
                _playerScoreObjects.Add(playerScore);
                var playerScoreScript = playerScore.GetComponent<PlayerScore>();

                if (playerScoreScript == null)
                {
                    Debug.LogError("Unable to find PlayerScore script on " + playerScore.name + "!");
                }
                else
                {
                    playerScoreScript.Initialize(player, _playerStatPrefab, _playerStatBigPrefab);
                }
            }
            // The base Show runs after all cards exist. The start time and close gate are then
            // reset, so the two-second minimum counts from this call.
            base.Show(pause);
            _scoreboardShowStartTime = Time.time;
            _canCloseScoreboard = false;
            _matchEnded = true;
            _animation.Play();
        }

        /// <summary>
        /// Builds six lists pairing each player with one stat, sorts each with the pair type's own
        /// comparison, and hands each list to its ranking method. The rank methods use the order
        /// Sort leaves, and SortValue awards first, second and third as intended only when values
        /// arrive largest first.
        /// </summary>
        private void SortPlayers()
        {
            List<Player> players = MonoSingleton<PlayerStateSingletonComponent>.Instance.Players;
            
            List<IntSortable> scores = new List<IntSortable>();
            List<IntSortable> wins = new List<IntSortable>();
            List<IntSortable> kills = new List<IntSortable>();
            List<IntSortable> catapultKills = new List<IntSortable>();
            List<IntSortable> hits = new List<IntSortable>();
            List<FloatSortable> timesAlive = new List<FloatSortable>();
            
            foreach (Player player in players)
            {
                scores.Add(new IntSortable(player, player.Score));
                wins.Add(new IntSortable(player, player.Wins));
                kills.Add(new IntSortable(player, player.Kills));
                catapultKills.Add(new IntSortable(player, player.CatapultKills));
                hits.Add(new IntSortable(player, player.Hits));
                timesAlive.Add(new FloatSortable(player, player.TotalTimeAlive));
            }

            scores.Sort();
            RankScore(scores);

            wins.Sort();
            RankWins(wins);
            
            kills.Sort();
            RankKills(kills);
            
            catapultKills.Sort();
            RankCatapultKills(catapultKills);
            
            hits.Sort();
            RankHits(hits);
            
            timesAlive.Sort();
            RankTimeAlive(timesAlive);
        }

        private static void RankScore(IReadOnlyList<IntSortable> sortedScores)
        {
            // Tied values share the rank of the first player in their run (zero-based competition
            // ranking). For values 10, 10, 7, 7, 3 the ranks are 0, 0, 2, 2, 4. Element 0 gets 0
            // whichever branch runs, because rank starts at 0. An empty list throws on the index.
            int previousScore = sortedScores[0].Player.Ranking;
            int rank = 0;
            
            for (int i = 0; i < sortedScores.Count; i++)
            {
                int currentScore = sortedScores[i].Value;
                
                if (currentScore == previousScore)
                {
                    sortedScores[i].Player.Ranking = rank;
                }
                else
                {
                    sortedScores[i].Player.Ranking = i;
                    rank = i;
                    previousScore = currentScore;
                }
            }
        }
        
        /// <summary>
        /// Each stat gets fresh zero thresholds, so the awards for one stat do not affect another.
        /// The value passed on is read from the player again rather than from pair.Value.
        /// </summary>
        private static void RankWins(IEnumerable<IntSortable> sortedPairs)
        {
            int firstThreshold = 0;
            int secondThreshold = 0;
            int thirdThreshold = 0;
            
            foreach (IntSortable pair in sortedPairs)
            {
                pair.Player.WinsRanking = SortValue(pair.Player.Wins, ref firstThreshold, ref secondThreshold, ref thirdThreshold);
            }
        }
        
        private static void RankKills(IEnumerable<IntSortable> sortedPairs)
        {
            int firstThreshold = 0;
            int secondThreshold = 0;
            int thirdThreshold = 0;
            
            foreach (IntSortable pair in sortedPairs)
            {
                pair.Player.KillsRanking = SortValue(pair.Player.Kills, ref firstThreshold, ref secondThreshold, ref thirdThreshold);
            }
        }
        
        private static void RankCatapultKills(IEnumerable<IntSortable> sortedPairs)
        {
            int firstThreshold = 0;
            int secondThreshold = 0;
            int thirdThreshold = 0;
            
            foreach (IntSortable pair in sortedPairs)
            {
                pair.Player.CatapultKillsRanking = SortValue(pair.Player.CatapultKills, ref firstThreshold, ref secondThreshold, ref thirdThreshold);
            }
        }
        
        private static void RankHits(IEnumerable<IntSortable> sortedPairs)
        {
            int firstThreshold = 0;
            int secondThreshold = 0;
            int thirdThreshold = 0;
            
            foreach (IntSortable pair in sortedPairs)
            {
                pair.Player.HitsRanking = SortValue(pair.Player.Hits, ref firstThreshold, ref secondThreshold, ref thirdThreshold);
            }
        }
        
        private static void RankTimeAlive(IEnumerable<FloatSortable> sortedPairs)
        {
            float firstThreshold = 0.0F;
            float secondThreshold = 0.0F;
            float thirdThreshold = 0.0F;
            
            foreach (FloatSortable pair in sortedPairs)
            {
                pair.Player.TimeAliveRanking = SortValue(pair.Player.TotalTimeAlive, ref firstThreshold, ref secondThreshold, ref thirdThreshold);
            }
        }

        /// <summary>
        /// Thresholds remember the lowest value seen at each place, so ties share a place and the
        /// next distinct value takes the next place. For 5, 5, 3, 2, 1 the results are First,
        /// First, Second (second=3), Third (third=2), then Unranked because 1 is below all three.
        /// Zero always returns Unranked, and negative values fall below every zero threshold.
        /// </summary>
        private static Ranking SortValue(int inValue, ref int firstThreshold, ref int secondThreshold, ref int thirdThreshold)
        {
            if (inValue == 0)
            {
                return Ranking.Unranked;
            }
            
            if (inValue >= firstThreshold)
            {
                firstThreshold = inValue;
                return Ranking.First;
            }

            if (inValue >= secondThreshold)
            {
                secondThreshold = inValue;
                return Ranking.Second;
            }

            if (inValue >= thirdThreshold)
            {
                thirdThreshold = inValue;
                return Ranking.Third;
            }

            return Ranking.Unranked;
        }
        
        /// <summary>
        /// The float version treats values within 0.01 of zero as Unranked. Second and Third allow
        /// a 0.001 tolerance while First uses an exact &gt;=. For example, after a Second at 45.0,
        /// a time of 44.9995 is still above 44.999 and also becomes Second.
        /// </summary>
        private static Ranking SortValue(float inValue, ref float firstThreshold, ref float secondThreshold, ref float thirdThreshold)
        {
            if (Math.Abs(inValue) < 0.01F)
            {
                return Ranking.Unranked;
            }

            if (inValue >= firstThreshold)
            {
                firstThreshold = inValue;
                return Ranking.First;
            }

            if (inValue > secondThreshold - 0.001F)
            {
                secondThreshold = inValue;
                return Ranking.Second;
            }

            if (inValue > thirdThreshold - 0.001F)
            {
                thirdThreshold = inValue;
                return Ranking.Third;
            }

            return Ranking.Unranked;
        }
    }
}
