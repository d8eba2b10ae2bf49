using UnityEngine;

namespace ZalvaTor.Gui.Components
{
	/// <summary>
	/// A progress bar: its fill is scaled along x by the progress.
	/// </summary>
	public class Bar : MonoBehaviour
	{
		public Transform Fill;

		private float progress;

		/// <summary>
		/// Progress from 0 (empty) to 1 (full).
		/// </summary>
		public float Progress
		{
			get
			{
				return progress;
			}
			set
			{
				progress = Mathf.Clamp(value, 0.0f, 1.0f);

				var scale = Fill.localScale;
				scale.x = progress;
				Fill.localScale = scale;
			}
		}
	}
}
