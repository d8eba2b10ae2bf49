// Stand-in for UnityEngine.EventSystems.PointerEventData: what the event system tells a uGUI
// element about a pointer event; the game only passes it on.

namespace UnityEngine.EventSystems
{
	public partial class PointerEventData
	{
	}
}
