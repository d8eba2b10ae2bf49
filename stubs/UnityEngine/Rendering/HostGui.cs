// Host surface for the immediate-mode GUI stand-in: queues clicks on GUI.Button labels.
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
