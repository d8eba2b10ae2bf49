/*
 * Shows a level-up reward panel. Show writes the reached level into CurrentLevelText, shows the
 * next-reward line only when a next level is given, and puts the VC reward in the currency box.
 * The Next button, wired in Awake, closes the panel.
 */
using RenviRel.Shop;
using RenviRel.Shop.Gui;
using UnityEngine;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using UnityEngine.UI;

namespace RenviRel.Gui.Menus.MessageBox.Contents
{
	public class LevelUpRewardMessageBoxContent : MessageBoxPanel
	{
		[Header("Settings")]
		[TextArea]
		public string CurrentLevelTextFormat = "<size=70>Congratulations!</size>\nYou've reached <color=orange>level {0}</color>.\nYour reward:";
		
		[TextArea]
		public string NextLevelTextFormat = "Next reward at <color=orange>level {0}</color>!";
		
		[Header("Components")]
		public Text CurrentLevelText;
		public Text NextLevelText;
		public CurrencyBox CurrencyBox;
		public NpButton NextButton;
		
		protected override void Awake()
		{
			base.Awake();
			
			NextButton.onClick.AddListener(OnNextButtonClicked);
		}

		/// <summary>
		/// A levelNextReward of zero or less hides the next-reward line; for example, Show(5, 10,
		/// 200) shows level 5, a next reward at level 10, and 200 VC.
		/// </summary>
		public void Show(int levelReached, int levelNextReward, int vcAmount)
		{
			// The format must hold a {0} placeholder, or string.Format shows no level number.
			CurrentLevelText.text = string.Format(CurrentLevelTextFormat, levelReached);

			// If there is a next reward -> Show it.
			bool hasNextLevelReward = levelNextReward > 0;
			NextLevelText.gameObject.SetActive(hasNextLevelReward);
			if (hasNextLevelReward)
			{
				NextLevelText.text = string.Format(NextLevelTextFormat, levelNextReward);
			}

			// Set rewarded amount.
			CurrencyBox.SetAmount(vcAmount, CurrencyType.VC);
		}

		void OnNextButtonClicked()
		{
			Close();
		}
	}
}
