using UnityEngine;

namespace ZalvaTor.Gui.Components
{
	/// <summary>
	/// A uGUI panel that slides between a hidden and a shown position.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class SlidePanel : MonoBehaviour
	{
		public Vector2 HiddenPosition;
		public Vector2 ShownPosition;
		public float Speed = 5.0f;

		public bool Show { get; set; }

		private void Update()
		{
			var rectTransform = GetComponent<RectTransform>();
			var target = Show ? ShownPosition : HiddenPosition;
			rectTransform.anchoredPosition = Vector2.Lerp(rectTransform.anchoredPosition, target, Time.unscaledDeltaTime * Speed);
		}
	}
}
