// Stand-in for UnityEngine.TextMesh: holds 3D text and its look; draws nothing.

namespace UnityEngine
{
	public partial class TextMesh : Component
	{
		public string text { get; set; }
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public float characterSize { get; set; } = 1f;
	}
}
