using System;
using RenviRel.Input.Touch;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Management.Statistics
{
	/// <summary>
	/// The player's currencies, experience and touch input mode, read from PlayerPrefs when the
	/// profile is created and written back by Save. The level follows from the XP. The VC is
	/// Sparrow's wallet, so VC that Sparrow grants (ad rewards) and the game's own are one balance.
	/// </summary>
	public class PlayerProfile
	{
		private const string ppKeyDollars = "PROFILE_DOLLARS";
		private const string ppKeyXP = "PROFILE_XP";
		private const string ppKeyTouchInputMode = "PROFILE_TOUCHINPUTMODE";

		public event Action<int> OnDollarsChanged;
		public event Action<int> OnVCChanged;
		/// <summary>
		/// Raised with the old and the new level when XP raises the level.
		/// </summary>
		public event Action<int, int> OnLeveledUp;
		public event Action<TouchInputMode> OnTouchInputModeChanged;

		/// <summary>
		/// The player's profile, held by the PlayerProfileManager.
		/// </summary>
		public static PlayerProfile Instance
		{
			get { return PlayerProfileManager.Instance.PlayerProfile; }
		}

		private readonly PlayerProfileManager.PlayerLevel[] levels;

		private int dollars;
		private int xp;
		private TouchInputMode touchInputMode;

		public int Dollars
		{
			get { return dollars; }
			set
			{
				dollars = value;
				if (OnDollarsChanged != null)
					OnDollarsChanged(dollars);
			}
		}

		public int VCAmount
		{
			get { return Sparrow.GetInstance().VcGetAmount(); }
			set
			{
				Sparrow.GetInstance().VcAddAmount(value - VCAmount);
				if (OnVCChanged != null)
					OnVCChanged(value);
			}
		}

		public int XP
		{
			get { return xp; }
			set
			{
				int oldLevel = Level;
				xp = value;
				int newLevel = Level;

				if (newLevel > oldLevel && OnLeveledUp != null)
					OnLeveledUp(oldLevel, newLevel);
			}
		}

		/// <summary>
		/// Level 1 needs no XP; each further level is reached at its total XP.
		/// </summary>
		public int Level
		{
			get
			{
				int level = 1;
				while (level - 1 < levels.Length && xp >= levels[level - 1].XP)
					level++;
				return level;
			}
		}

		public TouchInputMode TouchInputMode
		{
			get { return touchInputMode; }
			set
			{
				touchInputMode = value;
				if (OnTouchInputModeChanged != null)
					OnTouchInputModeChanged(touchInputMode);
			}
		}

		/// <param name="levels">The levels from level 2 on.</param>
		public PlayerProfile(PlayerProfileManager.PlayerLevel[] levels)
		{
			this.levels = levels;

			dollars = PlayerPrefs.GetInt(ppKeyDollars);
			xp = PlayerPrefs.GetInt(ppKeyXP);
			touchInputMode = (TouchInputMode)PlayerPrefs.GetInt(ppKeyTouchInputMode);
		}

		public bool CanAfford(int amount, CurrencyType currencyType)
		{
			return GetAmount(currencyType) >= amount;
		}

		public void DeductCurrency(int amount, CurrencyType currencyType)
		{
			if (currencyType == CurrencyType.VC)
				VCAmount -= amount;
			else
				Dollars -= amount;
		}

		public void Save()
		{
			PlayerPrefs.SetInt(ppKeyDollars, dollars);
			PlayerPrefs.SetInt(ppKeyXP, xp);
			PlayerPrefs.SetInt(ppKeyTouchInputMode, (int)touchInputMode);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// The coins (HC) are the Dollars.
		/// </summary>
		private int GetAmount(CurrencyType currencyType)
		{
			return currencyType == CurrencyType.VC ? VCAmount : dollars;
		}
	}
}
