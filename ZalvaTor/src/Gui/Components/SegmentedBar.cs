using UnityEngine;

namespace ZalvaTor.Gui.Components
{
	/// <summary>
	/// A bar of segments, such as stars, of which the first few are lit.
	/// </summary>
	public class SegmentedBar : MonoBehaviour
	{
		// The lit look of each segment, in order.
		public GameObject[] SegmentFills;

		private int segments;

		public int Segments
		{
			get
			{
				return segments;
			}
			set
			{
				segments = value;

				for (int i = 0; i < SegmentFills.Length; ++i)
				{
					SegmentFills[i].SetActive(i < segments);
				}
			}
		}
	}
}
