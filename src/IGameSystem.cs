/// <summary>
/// Game system contract with an initialization step and a per-tick update.
/// </summary>
public interface IGameSystem
{
    void Initialize();
    void Tick();
}
