/*
 * Scene-wide store of controller input states plus nine input-map slots, indexed by zero-based
 * controller number.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class InputSingletonComponent : MonoSingleton<InputSingletonComponent>
{
    private const int CONTROLLER_COUNT = 9;
    public bool ShouldRebuildControllers;
    public List<InputState> ControllerStates = new List<InputState>();
    public IInputMap[] InputMaps = new IInputMap[CONTROLLER_COUNT];
}
