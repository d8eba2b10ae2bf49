using UnityEngine;

namespace RenviRel.Gui
{
	public static class RectTransformExtensions
	{
		/// <summary>
		/// Makes the rectangle fill its parent's.
		/// </summary>
		public static void FullStretch(this RectTransform rectTransform)
		{
			rectTransform.anchorMin = Vector2.zero;
			rectTransform.anchorMax = Vector2.one;
			rectTransform.sizeDelta = Vector2.zero;
			rectTransform.anchoredPosition = Vector2.zero;
		}

		/// <summary>
		/// Sets the anchors and the pivot while the rectangle stays where it is, with its size.
		/// </summary>
		public static void SetAnchors(this RectTransform rectTransform, Vector2 anchorMin, Vector2 anchorMax, Vector2 pivot)
		{
			Rect rect = rectTransform.rect;
			Vector3 position = rectTransform.localPosition;

			rectTransform.anchorMin = anchorMin;
			rectTransform.anchorMax = anchorMax;
			rectTransform.pivot = pivot;
			rectTransform.sizeDelta += rect.size - rectTransform.rect.size;
			rectTransform.localPosition = new Vector3(position.x + rect.x + pivot.x * rect.width, position.y + rect.y + pivot.y * rect.height, position.z);
		}
	}
}
