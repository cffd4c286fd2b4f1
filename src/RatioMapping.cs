/// <summary>
/// Maps a value from one range onto another.
/// </summary>
public static class RatioMapping
{
    public static float Map(float value, float inMin, float inMax, float outMin, float outMax)
    {
        return outMin + (value - inMin) / (inMax - inMin) * (outMax - outMin);
    }
}
