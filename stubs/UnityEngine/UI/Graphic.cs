// Stand-in for UnityEngine.UI.Graphic: the base of drawn uGUI elements; it draws nothing.

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public partial class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;

		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}
	}
}
