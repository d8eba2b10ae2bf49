using System;
using System.Collections;
using UnityEngine;

namespace ZalvaTor.Tools
{
	/// <summary>
	/// Coroutines that feed a value moving in a smooth wave to a callback.
	/// </summary>
	public static class MotionTools
	{
		/// <summary>
		/// Each frame for duration seconds, passes a value that goes 0, 1, 0 once each period,
		/// starting at 0; the last value passed is the one at duration.
		/// </summary>
		public static IEnumerator Pulsate(float period, float duration, Action<float> onValue)
		{
			float time = 0.0f;
			while (time < duration)
			{
				onValue(GetWaveValue(time / period));
				yield return null;
				time += Time.deltaTime;
			}

			onValue(GetWaveValue(duration / period));
		}

		/// <summary>
		/// One wave 0, 1, 0 over duration seconds.
		/// </summary>
		public static IEnumerator PulsateOnce(float duration, Action<float> onValue)
		{
			return Pulsate(duration, duration, onValue);
		}

		private static float GetWaveValue(float periods)
		{
			return (Mathf.Sin(-Mathf.PI / 2.0f + 2.0f * Mathf.PI * periods) + 1.0f) / 2.0f;
		}
	}
}
