/*
 * Panel that shows an amount of currency received: SetRewardedAmount fills the CurrencyBox, and
 * the OK button, wired in Awake, closes the MessageBox this content is bound to.
 */
using RenviRel.Shop;
using RenviRel.Shop.Gui;
using UnityEngine;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using UnityEngine.UI;

namespace RenviRel.Gui.Menus.MessageBox.Contents
{
	public class RewardReceivedMessageBoxContent : MessageBoxPanel
	{
		public CurrencyBox CurrencyBox;
		public NpButton ButtonOK;

		protected override void Awake()
		{
			base.Awake();

			ButtonOK.onClick.AddListener(OnOkClickedInternal);
		}

		public void SetRewardedAmount(CurrencyType currencyType, int amountRewarded)
		{
			CurrencyBox.SetAmount(amountRewarded, currencyType);
		}
		
		void OnOkClickedInternal()
		{
			MessageBox.Close();
		}
	}
}
