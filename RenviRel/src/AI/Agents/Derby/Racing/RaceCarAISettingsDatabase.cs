/*
 * Asset holding the two settings endpoints that RaceCarAISettings.Lerp can blend between.
 */
using UnityEngine;

namespace RenviRel.AI.Agents.Derby.Racing
{
	public class RaceCarAISettingsDatabase : ScriptableObject
	{
        public RaceCarAISettings MinimumSettings;
        public RaceCarAISettings MaximumSettings;
    }
}
