/*
 * Base for the wave bonuses, each of which reads the shared Result. GetCombinedMultiplier starts
 * from 1 and adds the bonus of every multiplier that passes, e.g. 1 + 0.3 + 0.12 = 1.42.
 */
using System.Collections.Generic;

namespace RenviRel.Gameplay.GameModes.Derby.Endless.Multipliers
{
	public abstract class ScoreMultiplier
	{
		public EndlessWaveResult Result { get; set; }
		public bool Passed { get { return GetPassed(); } }

		public static float GetCombinedMultiplier (List<ScoreMultiplier> scoreMultipliers)
		{
			float accumulative = 1f;
			for (int i = 0; i < scoreMultipliers.Count; i++)
			{
				ScoreMultiplier multiplier = scoreMultipliers[i];
				if (multiplier.Passed)
					accumulative += multiplier.GetMultiplier();
			}

			return accumulative;
		}

		public abstract bool GetPassed ();
		public abstract float GetMultiplier ();
		public abstract override string ToString ();
	}
}
