/// <summary>
/// Exposes one public static mutable string, TEST, holding "PressedSpacebar".
/// </summary>
public static class Achievements
{
    public static string TEST = "PressedSpacebar";
}
