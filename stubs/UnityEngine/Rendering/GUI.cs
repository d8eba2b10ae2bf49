// Stand-in for UnityEngine.GUI: the immediate-mode GUI keeps the texts drawn in the last OnGUI pass
// (Drawn); a button reports a click in the frame the host queued one for its label (Host.ClickGuiButton).
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class GUI
	{
		// Labels to click, each with the frame whose OnGUI sees the click.
		internal static readonly List<KeyValuePair<string, int>> pendingClicks = new List<KeyValuePair<string, int>>();

		// The texts of the labels, boxes and buttons drawn in the last OnGUI pass.
		public static readonly List<string> Drawn = new List<string>();

		public static void Label(Rect position, string text)
		{
			Drawn.Add(text);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			Drawn.Add(text);
		}

		public static void Box(Rect position, string text)
		{
			Drawn.Add(text);
		}

		// True once for a click queued for this label and this frame; clicks of past frames lapse.
		public static bool Button(Rect position, string text)
		{
			Drawn.Add(text);
			pendingClicks.RemoveAll(click => click.Value < Time.frameCount);
			return pendingClicks.Remove(new KeyValuePair<string, int>(text, Time.frameCount));
		}
	}
}
