/// <summary>
/// Contract for submitting an achievement by its string identifier.
/// </summary>
public interface IAchievementSubmissionBehavior
{
    void Submit(string id);
}
