// Stand-in for the player's clicks on immediate-mode GUI buttons: the host queues them by label.
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Host
	{
		// In the next frame's OnGUI, a GUI.Button drawn with this label returns true (once).
		public static void ClickGuiButton(string label)
		{
			GUI.pendingClicks.Add(new KeyValuePair<string, int>(label, Time.frameCount + 1));
		}
	}
}
