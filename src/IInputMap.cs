/// <summary>
/// A table from the game's actions to the inputs that trigger them.
/// </summary>
public interface IInputMap
{
}
