using System;
using RenviRel.Gui.Menus;
using ZalvaTor.Core;

namespace RenviRel.Management.Statistics
{
	/// <summary>
	/// Holds the player's profile for the whole run and the levels it climbs; reaching a level
	/// with a reward pays that reward in VC.
	/// </summary>
	public class PlayerProfileManager : Manager<PlayerProfileManager>
	{
		[Serializable]
		public class PlayerLevel
		{
			/// <summary>
			/// Total XP needed to reach the level.
			/// </summary>
			public int XP;

			/// <summary>
			/// VC paid on reaching the level; 0 pays nothing.
			/// </summary>
			public int RewardVC;
		}

		/// <summary>
		/// Raised with the VC paid and the level reached, once per rewarded level.
		/// </summary>
		public event Action<int, int> OnPlayerLevelingRewardReceived;

		public PlayerProfileBar PlayerProfileBarPrefab;

		/// <summary>
		/// The levels from level 2 on, by rising XP.
		/// </summary>
		public PlayerLevel[] Levels = new PlayerLevel[0];

		public PlayerProfile PlayerProfile { get; private set; }

		protected override void AwakeManager()
		{
			base.AwakeManager();

			PlayerProfile = new PlayerProfile(Levels);
			PlayerProfile.OnLeveledUp += OnLeveledUp;
			Patches.Ads.AdManager.OnAdRewarded += OnAdRewarded;
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			Patches.Ads.AdManager.OnAdRewarded -= OnAdRewarded;
		}

		/// <summary>
		/// The first level above the player's that pays a reward; 0 when none does.
		/// </summary>
		public int GetNextLevelForReward()
		{
			for (int level = PlayerProfile.Level + 1; level - 2 < Levels.Length; level++)
			{
				if (Levels[level - 2].RewardVC > 0)
					return level;
			}

			return 0;
		}

		private void OnLeveledUp(int oldLevel, int newLevel)
		{
			// Every level passed pays its own reward, so a large XP gain misses none.
			for (int level = oldLevel + 1; level <= newLevel; level++)
			{
				int reward = Levels[level - 2].RewardVC;
				if (reward <= 0)
					continue;

				PlayerProfile.VCAmount += reward;

				if (OnPlayerLevelingRewardReceived != null)
					OnPlayerLevelingRewardReceived(reward, level);
			}
		}

		/// <summary>
		/// Sparrow pays an ad's own VC reward straight into its wallet; setting the balance again
		/// tells the profile's listeners (the profile bar).
		/// </summary>
		private void OnAdRewarded(Patches.Ads.AdPlacement adPlacement, Patches.Ads.AdReward reward)
		{
			PlayerProfile.VCAmount = PlayerProfile.VCAmount;
		}
	}
}
