/*
 * Creates and reuses the per-player overlay UI. When a player spawns, it creates a name tag and a
 * kill notifier the first time and re-points the existing ones on later spawns, keying both by
 * player number. Match completion and the main menu hide every tag. It also places one leader
 * indicator at startup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Norrinex.UI
{
    public class PlayerUIManager : MonoBehaviour
    {
        /// <summary>
        /// Keyed by PlayerNumber, so a respawning player gets their existing tag and notifier back
        /// instead of duplicates.
        /// </summary>
        private Dictionary<int, PlayerTag> _playerTags = new Dictionary<int, PlayerTag>();
        private Dictionary<int, PlayerKillNotifier> _playerKillNotifiers = new Dictionary<int, PlayerKillNotifier>();

        private GameObject _playerTagPrefab = null;
        private GameObject _playerKillNotifierPrefab = null;
        private GameObject _playerLeaderIndicatorPrefab = null;
        private Canvas _canvas;

        public void Start()
        {
            // The canvas is expected two levels up the hierarchy; if it is missing, the error is
            // logged and Start carries on.
            _canvas = transform.parent.parent.GetComponent<Canvas>();

            if (_canvas == null)
            {
                Debug.LogError("Unable to locate canvas for scaling!");
            }

            _playerTagPrefab = Resources.Load<GameObject>("PlayerTag");
            if (_playerTagPrefab == null)
            {
                Debug.LogError("Unable to locate PlayerTab prefab!");
            }

            _playerKillNotifierPrefab = Resources.Load<GameObject>("PlayerKillNotifier");
            if (_playerKillNotifierPrefab == null)
            {
                Debug.LogError("Unable to locate PlayerKillNotifier prefab!");
            }

            // This prefab is loaded without a null check, unlike the two above, and is
            // instantiated at the end of Start.
            _playerLeaderIndicatorPrefab = Resources.Load<GameObject>("PlayerLeaderIndicator");

            // All three handlers run only after Start has loaded the prefabs, because the
            // subscriptions are made here.
            Singleton<EventManager>.Instance.Subscribe<PlayerSpawnedEvent>(PlayerJoined);
            Singleton<EventManager>.Instance.Subscribe<MatchCompleteEvent>(MatchComplete);
            Singleton<EventManager>.Instance.Subscribe<ShowMainMenuEvent>(ShowStartMenu);

            var leader = Instantiate(_playerLeaderIndicatorPrefab, transform);
            leader.GetComponent<PlayerLeaderIndicator>().Initialize(_canvas);
        }

        private void PlayerJoined(PlayerSpawnedEvent eventDelegate)
        {
            int playerNum = eventDelegate.SpawnedPlayer.PlayerNumber;

            // Check if we have a tag
            if (_playerTags.ContainsKey(playerNum))
            {
                // On respawn the tag is re-pointed at the new Player and shown again, undoing any
                // hide from an earlier match end.
                _playerTags[playerNum].UpdatePlayer(eventDelegate.SpawnedPlayer);
                _playerTags[playerNum].Show();
            }
            // Otherwise make one for this player
            else
            {
                var tag = Instantiate(_playerTagPrefab, transform, false);
                var pTag = tag.GetComponent<PlayerTag>();
                // Without a PlayerTag component nothing is stored, so the next spawn of this
                // player instantiates another tag.
                if (pTag == null)
                {
                    Debug.LogError("No PlayerTag script attached to " + tag.name + "!");
                }
                else
                {
                    pTag.Initialize(_canvas, eventDelegate.SpawnedPlayer);
                    _playerTags.Add(playerNum, pTag);
                }
            }

            // Check if we have a kill notifier
            if (_playerKillNotifiers.ContainsKey(playerNum))
            {
                _playerKillNotifiers[playerNum].UpdatePlayer(eventDelegate.SpawnedPlayer);
            }
            // Otherwise make one for this player
            else
            {
                var killNotifier = Instantiate(_playerKillNotifierPrefab, transform, false);
                // Moving the notifier to the first child slot makes UGUI draw it before, and so
                // beneath, the tags.
                killNotifier.transform.SetSiblingIndex(0);
                var pKillNotifier = killNotifier.GetComponent<PlayerKillNotifier>();
                if (pKillNotifier == null)
                {
                    Debug.LogError("No PlayerKillNotifier script attached to " + killNotifier.name + "!");
                    // Returning here skips only the store, which is the last step of this handler.
                    return;
                }

                pKillNotifier.Initialize(_canvas, eventDelegate.SpawnedPlayer);
                _playerKillNotifiers.Add(playerNum, pKillNotifier);
            }
        }

        private void MatchComplete(MatchCompleteEvent eventDelegate)
        {
            HideAllTags();
        }

        private void ShowStartMenu(ShowMainMenuEvent eventDelegate)
        {
            HideAllTags();
        }

        /// <summary>
        /// Only the name tags are hidden; the kill notifiers and the leader indicator are left as
        /// they are.
        /// </summary>
        private void HideAllTags()
        {
            foreach (var pTag in _playerTags)
            {
                pTag.Value.Hide();
            }
        }
    }
}
