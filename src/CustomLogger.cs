using UnityEngine;

/// <summary>
/// Gameplay traces.
/// </summary>
public static class CustomLogger
{
    public static void LogDebug(string message)
    {
        Debug.Log(message);
    }
}
