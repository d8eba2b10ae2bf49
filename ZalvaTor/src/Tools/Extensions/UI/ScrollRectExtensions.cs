using UnityEngine;
using UnityEngine.UI;

namespace ZalvaTor.Tools.Extensions.UI
{
	public static class ScrollRectExtensions
	{
		/// <summary>
		/// Moves the content so that a point, given in the scroll rect's local space, lands at the
		/// normalized place of the scroll rect's view (0,0 bottom left, 1,1 top right).
		/// </summary>
		public static void ScrollTo(this ScrollRect scrollRect, Vector3 localPointInScrollRect, Vector2 viewportNormalizedTarget)
		{
			Rect view = ((RectTransform)scrollRect.transform).rect;
			Vector2 target = new Vector2(view.x + view.width * viewportNormalizedTarget.x, view.y + view.height * viewportNormalizedTarget.y);
			scrollRect.content.anchoredPosition += target - (Vector2)localPointInScrollRect;
		}
	}
}
