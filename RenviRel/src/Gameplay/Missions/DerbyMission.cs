/*
 * Describes a derby race mission and keeps the player's best finishing position for it in
 * PlayerPrefs. Save records the position after a race. GetHighestPositionInRankings and
 * HasFinishedInRankings read the same key back, and -1 means no stored position.
 */
using UnityEngine;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gameplay.Mission;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Social;

namespace RenviRel.Gameplay.Missions
{
	public class DerbyMission : Mission
	{
		public enum DayTime
		{
			Day,
			Night
		}

		protected const string ppKeySegHighestPlace = "RANKING_HIGHESTPLACE";
		
		public int Number;
		public int Laps;
		public int Opponents;
		public DayTime Conditions;
		public int EntryFee;
		public float AIDifficulty;
		public Leaderboard Leaderboard;
		public bool EntryFeeRemoved;
		
		// Money and XP rewarded by ranking first, second or third place
		public int[] RewardMoneyPerRank = new[] { 800, 500, 300 };
		public int[] XPRewardPerRank = new[] { 500, 300, 150 };

		public override void Save()
		{
			base.Save();
			
			// Save player ranking
			var gameModeManager = GameModeManager.Instance;
			if (gameModeManager == null)
			{
				Debug.LogWarning("Unable to save mission rankings: GameModeManager could not be found.");
				return;
			}
			
			var derbyGameMode = GameModeManager.Instance.GameMode as DerbyGameMode;
			var newRankValue = derbyGameMode.FindPositionInRankings(derbyGameMode.PlayerCar);
			var playerPrefsKey = GetBestPositionPPKey();
			var currentBestRank = PlayerPrefs.GetInt(playerPrefsKey, -1);

			// Position -1 means the player could not be ranked, so the stored best is left as it
			// is.
			if (newRankValue == -1)
			{
				Debug.LogWarning("Can't save player ranking because player position is -1.");
				return;
			}

			if (!PlayerPrefs.HasKey(playerPrefsKey))
			{
				PlayerPrefs.SetInt(playerPrefsKey, newRankValue);
				Debug.Log("Saved new best position in rankings (position: " + newRankValue + ")");
			}
			else if (newRankValue < currentBestRank)
			{
				// Lower values are better places. With a stored best of 3, a new position of 2
				// replaces it, while 4 leaves it unchanged.
				PlayerPrefs.SetInt(playerPrefsKey, newRankValue);
				Debug.Log("Saved new best position in rankings. Previous best: " + currentBestRank + ", current: " + newRankValue + ".");
			}
		}

		public int GetHighestPositionInRankings()
		{
			return PlayerPrefs.GetInt(GetBestPositionPPKey(), -1);
		}

		public bool HasFinishedInRankings()
		{
			return PlayerPrefs.HasKey(GetBestPositionPPKey());
		}

		private string GetBestPositionPPKey()
		{
			// The key combines the ranking segment with this mission's ID, so each mission keeps
			// its own best position.
			return GetPlayerPrefsKey(ppKeySegHighestPlace + "_" + ID);
		}

		[ContextMenu("Remove entry fee")]
		public void DeveloperRemoveEntryFee()
		{
			if (EntryFeeRemoved)
				return;
			
			// Each money reward loses the fee, floored at zero. With a fee of 400, the rewards
			// 800, 500 and 300 become 400, 100 and 0. The EntryFeeRemoved flag stops a second call
			// from subtracting again.
			for (var i = 0; i < RewardMoneyPerRank.Length; ++i)
				RewardMoneyPerRank[i] = Mathf.Clamp(RewardMoneyPerRank[i] - EntryFee, 0, int.MaxValue);
			
			EntryFee = 0;
			EntryFeeRemoved = true;
		}
	}
}
