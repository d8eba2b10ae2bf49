// Stand-in for UnityEngine.GUIStyleState: the look of a GUIStyle in one state.

namespace UnityEngine
{
	public partial class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
	}
}
