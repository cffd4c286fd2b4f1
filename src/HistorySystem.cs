/*
 * Drives the rewind and resimulation state kept on the history singleton, and records whether
 * spawned objects are active. A positive RewindRequest steps every registered ring buffer back
 * that many frames. Resimulate mode then stays on for that many ticks, counting the current one.
 * While replaying, or on the tick of a rewind, recorded activity is applied to the spawned
 * objects. Otherwise activity is recorded, and objects inactive for over a second are destroyed.
 * History is cleared on initialization, on round completion and on exit to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;


public class HistorySystem : Singleton<HistorySystem>, IGameSystem
{
    HistorySingletonComponent _history;

    /// <summary>
    /// Spawned objects paired with their recorded active state. Entries are added from
    /// SpawnedGameObjects while playing.
    /// </summary>
    List<GameObjectActivityCouple> _gameObjectActivity;

    public void Initialize()
    {
        _history = MonoSingleton<HistorySingletonComponent>.Instance;
        _history.BufferList = new List<RingBuffer<object>>();
        _history.SpawnedGameObjects = new Queue<GameObject>();

        _gameObjectActivity = new List<GameObjectActivityCouple>();

        ClearHistory();

        Singleton<EventManager>.Instance.Subscribe<RoundCompleteEvent>(ClearHistoryRoundComplete);
        Singleton<EventManager>.Instance.Subscribe<ExitToMainMenuEvent>(ClearHistoryMenuExit);
    }

    /// <summary>
    /// Also resets every mode flag, so no rewind carries over into the next round or the menu.
    /// </summary>
    private void ClearHistory()
    {
        CustomLogger.LogDebug("Clearing history buffer.");

        _gameObjectActivity.Clear();
        _history.BufferList.Clear();
        _history.SpawnedGameObjects.Clear();

        _history.InReplayMode = false;
        _history.InResimulateMode = false;
        _history.NeedsRewindForResimulate = false;
    }

    private void ClearHistoryMenuExit(BroadcastedEvent e) {
    
        ClearHistory();

    }


    private void ClearHistoryRoundComplete(BroadcastedEvent e)
    {
        ClearHistory();
    }

    public void Tick()
    {
        // The rewind flag lasts exactly one tick. It is set when a request is handled and cleared
        // at the start of the next Tick.
        if (_history.NeedsRewindForResimulate)
        {
            _history.NeedsRewindForResimulate = false;
        }
        if (_history.RewindRequest > 0)
        {
            // A request of 3 sets the count to 3, and it drops to 2 in this same tick.
            // Resimulation therefore ends during the third tick.
            _history.RewindFramesRemaining = _history.RewindRequest;
            _history.InResimulateMode = true;
            _history.NeedsRewindForResimulate = true;
            foreach (RingBuffer<object> buffer in _history.BufferList)
            {
                buffer.StepBack(_history.RewindRequest);
            }
            _history.RewindRequest = 0;
        }

        if (_history.InResimulateMode)
        {
            _history.RewindFramesRemaining -= 1;
            if (_history.RewindFramesRemaining == 0)
            {
                _history.InResimulateMode = false;
                _history.RewindRequest = 0;
            }
        }


        // Outside Playing, spawned objects stay queued and no activity is applied or recorded.
        if (MonoSingleton<MatchSingletonComponent>.Instance.CurrentGameState != GameState.Playing)
        {
            return;
        }

        // Add spawned gameobjects to buffer
        while (_history.SpawnedGameObjects.Count > 0)
        {
            GameObject spawnedGameObject = _history.SpawnedGameObjects.Dequeue();
            _gameObjectActivity.Add(new GameObjectActivityCouple(spawnedGameObject, new Rewindable<bool>(false)));
        }

        if (_history.InReplayMode || _history.NeedsRewindForResimulate)
        {
            foreach (GameObjectActivityCouple gameObjectActivityCouple in _gameObjectActivity)
            {
                // Restores each object's active state from its history instead of reading the
                // scene.
                gameObjectActivityCouple.GameObject.SetActive(gameObjectActivityCouple.ActivityHistory.Current());
            }
        }
        else
        {
            // Iterates backwards so RemoveAt does not skip the next entry.
            for (int i = _gameObjectActivity.Count - 1; i >= 0; i--)
            {
                GameObjectActivityCouple gameObjectActivityCouple = _gameObjectActivity[i];
                // The Unity null check, which also catches objects destroyed outside this system.
                if (gameObjectActivityCouple.GameObject == null)
                {
                    Debug.LogError("Gameobject missing from gameobject history! Removing it.");
                    _gameObjectActivity.RemoveAt(i);
                }
                else
                {
                    bool gameObjectActive = gameObjectActivityCouple.GameObject.activeSelf;
                    gameObjectActivityCouple.ActivityHistory.AddValue(gameObjectActive);
                    if (gameObjectActive)
                    {
                        // An active object's delete deadline is pushed one second into the future
                        // on every tick.
                        gameObjectActivityCouple.ActivityHistory.DeleteTime = Time.timeSinceLevelLoad + 1;
                    }
                    else
                    {
                        // Destroyed only after it has stayed inactive past the last deadline, so a
                        // rewind within that second can still reactivate it.
                        if (gameObjectActivityCouple.ActivityHistory.DeleteTime < Time.timeSinceLevelLoad)
                        {
                            Object.Destroy(gameObjectActivityCouple.GameObject);
                            _gameObjectActivity.RemoveAt(i);
                        }
                    }
                }
            }
        }


    }
}
