/// <summary>
/// AI mode contract with a tag, per-tick update, and begin/end hooks.
/// </summary>
public interface IAiMode
{
    string GameobjectTag { get; }

    void Tick();

    void EndMode();

    void BeginMode();
}
