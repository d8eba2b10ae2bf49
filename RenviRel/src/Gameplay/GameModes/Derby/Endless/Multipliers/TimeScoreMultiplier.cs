/*
 * Rewards fast waves: under 120 seconds the bonus falls linearly from 1, so 30 s gives (120 − 30)
 * / 120 = 0.75; at 120 s or more it does not apply.
 */
using UnityEngine;

namespace RenviRel.Gameplay.GameModes.Derby.Endless.Multipliers
{
	public class TimeScoreMultiplier : ScoreMultiplier
	{
		const float maxMultiplier = 1f;
		const float maxTime = 120f;

		public override bool GetPassed ()
		{
			return Result.ElapsedTime < maxTime;
		}

		public override float GetMultiplier ()
		{
			float normalized = Mathf.Clamp((maxTime - Result.ElapsedTime) / maxTime, 0f, 1f);
			return normalized * maxMultiplier;
		}

		public override string ToString ()
		{
			return "Time bonus";
		}
	}
}
