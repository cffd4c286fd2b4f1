/// <summary>
/// Contract for reading a game action as held, repeating, up, down or analog value, setting an
/// action, and detecting any input.
/// </summary>
public interface IActionMappable{
    bool GetAction(Norrinex.Action action);
    bool GetActionRepeating(Norrinex.Action action);
    bool GetActionUp(Norrinex.Action action);
    bool GetActionDown(Norrinex.Action action);
    float GetValue(Norrinex.Action action);
    void SetAction(Norrinex.Action action);
    bool AnyInputDetected();
}
