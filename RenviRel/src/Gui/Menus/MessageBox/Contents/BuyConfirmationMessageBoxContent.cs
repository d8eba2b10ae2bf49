/*
 * Purchase confirmation panel: Configure shows the price and currency in the CurrencyBox, and the
 * Yes and No buttons, wired once in Awake, raise OnYesClicked or OnNoClicked through the inherited
 * FireButtonEvent.
 */
using RenviRel.Shop;
using RenviRel.Shop.Gui;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using UnityEngine;
using UnityEngine.UI;

namespace RenviRel.Gui.Menus.MessageBox.Contents
{
	public class BuyConfirmationMessageBoxContent : MessageBoxPanel
	{
		public event System.Action OnYesClicked;
		public event System.Action OnNoClicked;

		[Header("Components")]
		public CurrencyBox CurrencyBox;
		public NpButton YesButton;
		public NpButton NoButton;

		protected override void Awake()
		{
			base.Awake();

			YesButton.onClick.AddListener(OnYesClickedInternal);
			NoButton.onClick.AddListener(OnNoClickedInternal);
		}

		/// <summary>
		/// Only the display changes here; the price isn't stored.
		/// </summary>
		public void Configure(CurrencyType currencyType, int price)
		{
			CurrencyBox.SetAmount(price, currencyType);
		}

		void OnYesClickedInternal()
		{
			FireButtonEvent(OnYesClicked);
		}

		void OnNoClickedInternal()
		{
			FireButtonEvent(OnNoClicked);
		}
	}
}
