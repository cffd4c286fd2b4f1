using UnityEngine;
/// <summary>
/// Converts between center-origin and lower-left-origin coordinates using half the given size; each
/// pair of methods undoes the other.
/// </summary>
public class OriginPosition
{
	/// <summary>
	/// set the point to a new origin moved by 1920/2=960 and 1080/2=540
	/// </summary>
	public static Vector3 OriginCenterToOriginLowerLeft(Vector3 point, int screenWidth, int screenHeight)
	{
		// Example at 1920x1080: center-origin (0, 0) becomes (960, 540); z passes through
		// unchanged.
		return new Vector3(point.x + (screenWidth * 0.5f), point.y + (screenHeight * 0.5f), point.z);
	}

	public static Vector2 OriginCenterToOriginLowerLeft(Vector2 point, int screenWidth, int screenHeight)
	{
		return new Vector2(point.x + (screenWidth * 0.5f), point.y + (screenHeight * 0.5f));
	}

	/// <summary>
	/// set the point to a new origin moved by 1920/2=960 and 1080/2=540
	/// </summary>
	public static Vector3 OriginLowerLeftToOriginCenter(Vector3 point, int screenWidth, int screenHeight)
	{
		// Example at 1920x1080: lower-left (960, 540) becomes (0, 0). An odd size gives a half
		// offset, e.g. a height of 1081 shifts y by 540.5.
		return new Vector3(point.x - (screenWidth * 0.5f), point.y - (screenHeight * 0.5f), point.z);
	}

	public static Vector2 OriginLowerLeftToOriginCenter(Vector2 point, int screenWidth, int screenHeight)
	{
		return new Vector2(point.x - (screenWidth * 0.5f), point.y - (screenHeight * 0.5f));
	}
}
