/*
 * Each frame, waits until any controller presses Select. It then builds a Player bound to that
 * controller and to this GameObject, gives it to the PlayerProxy on the same object, and stops
 * looking. A static counter shared by every instance gives each claimed proxy the next player
 * number.
 */
using UnityEngine;
using Norrinex;

// A class for setting player inputs externally from the world space without dependency
// Given to each player in the arena for input
[RequireComponent(typeof(InputSingletonComponent))]
public class AssignPlayerToProxy : MonoBehaviour
{
    private bool _searching = true;
    private bool _initializeFailed = false;

    /// <summary>
    /// This class never resets it, so numbers keep rising across all instances for as long as the
    /// static lives.
    /// </summary>
    public static int PlayerNumber = 1;
    
    private Player _player;
    private PlayerProxy _proxy;

    void Awake()
    {
        _proxy = GetComponent<PlayerProxy>();
        
        if (_proxy == null)
        {
            _initializeFailed = true;
            Debug.Log("Player assignment failed, could not find a PlayerProxy");
        }
    }

    void Update()
    {
        // Nothing more happens once a controller has been claimed, or if Awake found no
        // PlayerProxy.
        if (! _searching || _initializeFailed)
        {
            return;
        }

        InputSingletonComponent inputSingleton = MonoSingleton<InputSingletonComponent>.Instance;

        // If several controllers press Select in the same frame, only the first one in
        // ControllerStates is taken, because the loop breaks after a match.
        foreach (InputState inputStateComponent in inputSingleton.ControllerStates)
        {
            //Check for any non-null input.
            if (inputStateComponent.GetAction(Action.Select))
            {
                _searching = false;
                _player = new Player(PlayerNumber, inputStateComponent, false)
                {
                    CurrentGameobject = gameObject
                };
                
                _proxy.Player = _player;
                
                PlayerNumber++;
                break;
            }
        }
    }
}
