/*
 * Shows or hides a CanvasGroup by switching visibility, raycast blocking and interactivity
 * together.
 */
using UnityEngine;
public static class CanvasGroupExtension
{
	public static void Toggle(this CanvasGroup cg, bool enable)
	{
		cg.blocksRaycasts = enable;
		cg.alpha = enable ? 1 : 0;
		cg.interactable = enable;
	}
}
