// Stand-in for UnityEngine.UI.Button: a click on it, while it is active, enabled and
// interactable, calls its onClick listeners.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public partial class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		// Called by the event system when a pointer is pressed and released on the button.
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (enabled && gameObject.activeInHierarchy && interactable)
			{
				onClick.Invoke();
			}
		}
	}
}
