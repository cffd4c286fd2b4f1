/*
 * A shared palette of UI colors. These are mutable static fields, so a change anywhere affects
 * every reader. The Color32 values are converted to 0–1 floats; for example, 180 becomes about
 * 0.71.
 */
using UnityEngine;

public static class UIColors
{
	public static Color TitleGradientTopColor = new Color32(255, 180, 0, 255);
	public static Color TitleGradientBottomColor = new Color32(214, 0, 0, 255);
	public static Color TitleGlowColor = new Color32(255, 246, 183, 255);
	public static Color BackgroundColor = new Color(0, 0, 0, 0.75f);
	public static Color AvailableColor = Color.white;
	public static Color FocusedColor = new Color32(255, 180, 0, 255);
	public static Color DisabledColor = Color.grey;
}
