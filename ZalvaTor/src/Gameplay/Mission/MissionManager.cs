using ZalvaTor.Core;
using UnityEngine;

namespace ZalvaTor.Gameplay.Mission
{
	/// <summary>
	/// Keeps the mission being played, which outlives scene loads, and the last one finished.
	/// </summary>
	public class MissionManager : Manager<MissionManager>
	{
		public static Mission Mission { get; set; }

		/// <summary>
		/// The mission last saved at its finish, so a restart can replay it.
		/// </summary>
		public static Mission CompletedMission { get; private set; }

		/// <summary>
		/// Not persistent, so each scene's AwakeManager runs; the missions are static and outlive
		/// it.
		/// </summary>
		public override bool IsPersistentManager()
		{
			return false;
		}

		/// <summary>
		/// Sets the current mission; without overwrite a mission already set is kept.
		/// </summary>
		public static void SetMission(Mission mission, bool overwrite)
		{
			if (overwrite || Mission == null)
			{
				Mission = mission;
			}
		}

		/// <summary>
		/// Saves the current mission's results to disk and records it as completed.
		/// </summary>
		public void SaveMission()
		{
			Mission.Save();
			PlayerPrefs.Save();

			CompletedMission = Mission;
		}
	}
}
