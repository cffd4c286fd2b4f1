using UnityEngine;

/// <summary>
/// Screen-space helpers for markers drawn over objects in the world.
/// </summary>
public static class ScreenUtility
{
    /// <summary>
    /// Raises a screen point by an offset in pixels and keeps it inside the screen, so the marker of an object
    /// that is off screen sticks to the nearest edge.
    /// </summary>
    public static Vector2 ScreenEdgeClamp(Vector3 screenPoint, float yOffsetPx)
    {
        float x = Mathf.Clamp(screenPoint.x, 0f, Screen.width);
        float y = Mathf.Clamp(screenPoint.y + yOffsetPx, 0f, Screen.height);
        return new Vector2(x, y);
    }
}
