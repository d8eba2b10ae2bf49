/*
 * Always applies, adding up to 0.5 in proportion to the health left, so 60% health gives 0.3.
 */
using UnityEngine;

namespace RenviRel.Gameplay.GameModes.Derby.Endless.Multipliers
{
	public class HealthScoreMultiplier : ScoreMultiplier
	{
		const float maxMultiplier = 0.5f;

		public override bool GetPassed ()
		{
			return true;
		}

		public override float GetMultiplier ()
		{
			return Result.HealthLeftNormalized * maxMultiplier;
		}

		public override string ToString ()
		{
			return "Health bonus";
		}
	}
}
