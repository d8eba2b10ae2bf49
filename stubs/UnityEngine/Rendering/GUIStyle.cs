// Stand-in for UnityEngine.GUIStyle: the look of an immediate-mode GUI element.

namespace UnityEngine
{
	public partial class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}
}
