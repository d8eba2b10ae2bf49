// Stand-in for UnityEngine.UI.ScrollRect: scrolls its content by moving it inside the scroll rect.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public partial class ScrollRect : MonoBehaviour
	{
		public RectTransform content { get; set; }

		// Called by the event system when a drag over the scroll rect starts.
		public virtual void OnBeginDrag(PointerEventData eventData)
		{
		}
	}
}
