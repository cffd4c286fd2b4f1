/*
 * Each LateUpdate fills a CinemachineTargetGroup with the players' objects, slot by slot in the
 * same order as Players, and clears slots whose object is missing or inactive. It also shifts the
 * weights of a CinemachineMixingCamera. During EndingSequence the fourth child gains weight,
 * players playing as dead are dropped, and the radius shrinks from 16 to 3. When no valid player
 * is found, weight moves from the fourth child to the second.
 */
using Cinemachine;
using UnityEngine;

public class CinemachineTargetManager : MonoBehaviour
{
    public CinemachineMixingCamera MixingCamera;
    
    private CinemachineTargetGroup _cinemachineTargetGroup;
    private PlayerStateSingletonComponent _playerState;
    private MatchSingletonComponent _matchState;

    private const int MAX_PLAYER_COUNT = 8;
    
    private void Awake()
    {
        _playerState = MonoSingleton<PlayerStateSingletonComponent>.Instance;
        _matchState = MonoSingleton<MatchSingletonComponent>.Instance;
        
        _cinemachineTargetGroup = GetComponent<CinemachineTargetGroup>();
        // The array has eight fixed slots indexed by player index, so it assumes at most eight
        // players.
        _cinemachineTargetGroup.m_Targets = new CinemachineTargetGroup.Target[MAX_PLAYER_COUNT];

        MixingCamera.m_Weight0 = 1;
        MixingCamera.m_Weight1 = 0.25f;
        MixingCamera.m_Weight2 = 0.1f;
        MixingCamera.m_Weight3 = 0;
    }

    private void LateUpdate()
    {
        if (_matchState.CurrentGameState == GameState.EndingSequence)
        {
            // Grows by 3 per second for as long as the ending lasts. After one second it is 3,
            // three times weight0.
            MixingCamera.m_Weight3 += Time.deltaTime * 3;
        }

        int validPlayersFound = 0;
        for (var index = 0; index < _playerState.Players.Count; index++)
        {
            GameObject playerGameObject = _playerState.Players[index].CurrentGameobject;
            if (playerGameObject != null && playerGameObject.activeInHierarchy)
            {
                if (_matchState.CurrentGameState == GameState.EndingSequence)
                {
                    if (_playerState.Players[index].PlayingAsDead)
                    {
                        //Skip this player
                        _cinemachineTargetGroup.m_Targets[index].target = null;
                        continue;
                    }
                }
                
                float radius = _matchState.CurrentGameState == GameState.EndingSequence ? 3 : 16;
                _cinemachineTargetGroup.m_Targets[index].target = playerGameObject.transform;
                // Outside the ending, players playing as dead stay in the group with radius 0, so
                // they count as points but add no margin around themselves.
                _cinemachineTargetGroup.m_Targets[index].radius = _playerState.Players[index].PlayingAsDead ? 0 : radius;
                validPlayersFound++;
            }
            else
            {
                _cinemachineTargetGroup.m_Targets[index].target = null;
            }
        }
        
        // Runs on every frame in which no player is found, moving weight at 3 per second each
        // frame.
        if (validPlayersFound == 0)
        {
            MixingCamera.m_Weight3 -= Time.deltaTime * 3;
            MixingCamera.m_Weight1 += Time.deltaTime * 3;
        }
    }
}
