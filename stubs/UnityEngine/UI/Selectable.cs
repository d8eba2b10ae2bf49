// Stand-in for UnityEngine.UI.Selectable: the base of uGUI controls, which take input only while
// interactable.

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public partial class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
	}
}
