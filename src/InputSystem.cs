/// <summary>
/// Gives each Rewired player (8 is the keyboard player) an input map and an input state, and builds them again
/// when the controllers change or the XInput setting does. The input states stay the same objects, so the
/// players holding them keep their controllers.
/// </summary>
public class InputSystem : IGameSystem
{
    private InputSingletonComponent _inputSingleton;
    private GameStateSingletonComponent _gameState;

    public void Initialize()
    {
        _inputSingleton = MonoSingleton<InputSingletonComponent>.Instance;
        _gameState = MonoSingleton<GameStateSingletonComponent>.Instance;
        BuildControllers();
    }

    public void Tick()
    {
        if (_inputSingleton.ShouldRebuildControllers || _gameState.UseXInputChanged)
        {
            BuildControllers();
        }
    }

    private void BuildControllers()
    {
        _inputSingleton.ShouldRebuildControllers = false;
        _gameState.UseXInputChanged = false;

        for (int i = 0; i < _inputSingleton.InputMaps.Length; i++)
        {
            _inputSingleton.InputMaps[i] = new ControllerInputMap();
            var behavior = new RewiredBehavior(i);
            if (i < _inputSingleton.ControllerStates.Count)
            {
                _inputSingleton.ControllerStates[i].InputBehavior = behavior;
            }
            else
            {
                _inputSingleton.ControllerStates.Add(new InputState(behavior) { IsKeyboard = i == RewiredConsts.Player.KEYBOARD_PLAYER });
            }
        }
    }
}
