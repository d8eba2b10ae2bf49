// Stand-in for UnityEngine.UI.Image: a uGUI element showing a sprite.

namespace UnityEngine.UI
{
	public partial class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}
}
