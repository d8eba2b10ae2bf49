using ZalvaTor.Core;
using RenviRel.AI.Agents.Derby.Racing;
using RenviRel.AI.Profiles;

namespace RenviRel.AI
{
	/// <summary>
	/// Holds the AI drivers' profiles and the racing AI's settings.
	/// </summary>
	public class AIManager : Manager<AIManager>
	{
		public DriverDatabase DriverDatabase;
		public RaceCarAISettingsDatabase RaceCarAISettingsDatabase;

		/// <summary>
		/// New settings between the database's minimum (difficulty 0) and maximum (difficulty 1).
		/// </summary>
		public RaceCarAISettings GetRaceCarAISettings(float normalizedDifficulty)
		{
			return RaceCarAISettings.Lerp(RaceCarAISettingsDatabase.MinimumSettings, RaceCarAISettingsDatabase.MaximumSettings, normalizedDifficulty);
		}
	}
}
