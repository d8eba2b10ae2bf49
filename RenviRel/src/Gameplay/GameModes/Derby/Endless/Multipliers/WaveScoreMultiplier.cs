/*
 * Always applies and adds 0.25 for each wave after the first: wave 1 gives 0 and wave 3 gives 0.5.
 */
namespace RenviRel.Gameplay.GameModes.Derby.Endless.Multipliers
{
	public class WaveScoreMultiplier : ScoreMultiplier
	{
		const float multAddPerWave = 0.25f;

		public override bool GetPassed ()
		{
			return true;
		}

		public override float GetMultiplier ()
		{
			return (Result.WaveReached - 1) * multAddPerWave;
		}

		public override string ToString ()
		{
			return "Round bonus";
		}
	}
}
