// Stand-in for UnityEngine.UI.Text: a uGUI element showing a string.

namespace UnityEngine.UI
{
	public partial class Text : Graphic
	{
		public string text { get; set; } = "";
	}
}
