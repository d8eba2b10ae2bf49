using System.Collections;
using UnityEngine;

namespace ZalvaTor.Tools
{
	/// <summary>
	/// Coroutines that animate a TextMesh.
	/// </summary>
	public static class TextMeshTools
	{
		/// <summary>
		/// Scales the text from fromScale to toScale and back over duration seconds.
		/// </summary>
		public static IEnumerator Pulsate(TextMesh textMesh, Vector3 fromScale, Vector3 toScale, float duration)
		{
			return MotionTools.PulsateOnce(duration, t => textMesh.transform.localScale = Vector3.Lerp(fromScale, toScale, t));
		}

		/// <summary>
		/// Counts the number in the text up or down to target over duration seconds.
		/// </summary>
		public static IEnumerator RollCounter(TextMesh textMesh, int target, float duration)
		{
			int start;
			int.TryParse(textMesh.text, out start);

			float time = 0.0f;
			while (time < duration)
			{
				textMesh.text = Mathf.RoundToInt(Mathf.Lerp(start, target, time / duration)).ToString();
				yield return null;
				time += Time.deltaTime;
			}

			textMesh.text = target.ToString();
		}
	}
}
