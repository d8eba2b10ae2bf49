using UnityEngine;

namespace ZalvaTor.Gameplay.Mission
{
	/// <summary>
	/// A playable mission: the level it loads, the game mode that runs there and what it saves.
	/// </summary>
	public class Mission : ScriptableObject
	{
		private const string ppKeySegMission = "MISSION";

		public string ID;
		public string Name;
		public string LevelName;
		public GameModes.GameMode GameMode;
		public Sprite LevelMinimapImage;

		/// <summary>
		/// Stores the mission's results; subclasses add theirs.
		/// </summary>
		public virtual void Save()
		{
		}

		/// <summary>
		/// Joins the segment to the "MISSION" segment with an underscore, e.g. "MISSION_X".
		/// </summary>
		protected string GetPlayerPrefsKey(string segment)
		{
			return ppKeySegMission + "_" + segment;
		}
	}
}
