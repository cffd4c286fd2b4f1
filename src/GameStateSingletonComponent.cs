/// <summary>
/// The game's settings and whether it is paused.
/// </summary>
public class GameStateSingletonComponent : MonoSingleton<GameStateSingletonComponent>
{
    public bool UseXInput;
    public bool UseXInputChanged;
}
