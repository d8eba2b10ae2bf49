/*
 * Rewards the wave's hardest single smash: damage 6 gives 6 / 15 × 0.3 = 0.12, and damage of 15 or
 * more caps at 0.3; the bonus applies only if a smash was recorded.
 */
using UnityEngine;

namespace RenviRel.Gameplay.GameModes.Derby.Endless.Multipliers
{
	public class BestSmashScoreMultiplier : ScoreMultiplier
	{
		const float maxMultiplier = 0.3f;
		const float maxSmashDamage = 15f;

		public override bool GetPassed ()
		{
			return Result.HighestSmashDamage > 0f;
		}

		public override float GetMultiplier ()
		{
			return Mathf.Clamp(Result.HighestSmashDamage / maxSmashDamage, 0f, 1f) * maxMultiplier;
		}

		public override string ToString ()
		{
			return "Best smash bonus";
		}
	}
}
