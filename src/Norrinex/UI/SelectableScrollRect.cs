/*
 * Steps a sibling ScrollRect's horizontal position by one child per Next or Prev call. With n
 * content children the step is 1/(n-1), so with five children each call moves 0.25 between 0
 * (first) and 1 (last). No step is taken with fewer than two children or once the position has
 * reached that end.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Norrinex.UI
{
	[RequireComponent(typeof(ScrollRect))]
	public class SelectableScrollRect : Selectable
	{
		private ScrollRect _scrollRect;
		
		protected override void Awake()
		{
			base.Awake();

			_scrollRect = GetComponent<ScrollRect>();
		}

		public void Next()
		{
			if (_scrollRect.content.childCount > 1 &&
				_scrollRect.horizontalNormalizedPosition < 1.0F)
			{
				_scrollRect.horizontalNormalizedPosition += 1.0F / (_scrollRect.content.childCount - 1);
			}
		}

		public void Prev()
		{
			if (_scrollRect.content.childCount > 1 &&
				_scrollRect.horizontalNormalizedPosition > 0.0F)
			{
				_scrollRect.horizontalNormalizedPosition -= 1.0F / (_scrollRect.content.childCount - 1);
			}
		}
	}
}
