using System;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using RenviRel.Gui.Menus.Garage.Components;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using RenviRel.Management.CarManagement.Upgrading;
using RenviRel.Management.Statistics;
using RenviRel.Shop;
using UnityEngine;

namespace RenviRel.Gui.Menus.Garage
{
	/// <summary>
	/// Upgrade screen of one garage car slot, showing the slot's upgrade levels. A category button
	/// offers the next upgrade of that category in the price box; a skin button browses the skins
	/// for the body or the wheels: an owned skin (or none) is selected at once, another is offered.
	/// The offer is bought in either currency as the garage buys car slots.
	/// </summary>
	public class CarUpgradeMenu : Menu
	{
		public CarStatsDisplay CarStatsDisplay;

		public Button ButtonArmor;
		public Button ButtonBrakes;
		public Button ButtonEngine;
		public Button ButtonWheels;
		public Button ButtonBodySkin;
		public Button ButtonWheelsSkin;

		public TextMesh TextBodySkin;
		public TextMesh TextWheelsSkin;
		public TextMesh TextOffer;
		public PriceBox PriceBox;

		private CarUpgrade offer;

		public CarSlot CarSlot { get; private set; }

		protected override void Awake()
		{
			base.Awake();

			CarUpgradeDatabase database = GarageManager.Instance.CarUpgradeDatabase;
			ButtonArmor.OnClicked += delegate { OfferNext(database.Armor); };
			ButtonBrakes.OnClicked += delegate { OfferNext(database.Brakes); };
			ButtonEngine.OnClicked += delegate { OfferNext(database.Engine); };
			ButtonWheels.OnClicked += delegate { OfferNext(database.Wheels); };
			ButtonBodySkin.OnClicked += delegate { BrowseSkin(CarSkinTarget.Body); };
			ButtonWheelsSkin.OnClicked += delegate { BrowseSkin(CarSkinTarget.Wheels); };
			PriceBox.BoxCoins.Button.OnClicked += delegate { Buy(CurrencyType.Dollars); };
			PriceBox.BoxVC.Button.OnClicked += delegate { Buy(CurrencyType.VC); };
		}

		public void SetCarSlot(CarSlot carSlot)
		{
			CarSlot = carSlot;
			SetOffer(null);
		}

		private void OfferNext(CarUpgrade[] upgrades)
		{
			SetOffer(Array.Find(upgrades, upgrade => !CarSlot.HasUpgrade(upgrade)));
		}

		/// <summary>
		/// Steps from the skin on offer, or else the selected one, to the next skin for the target;
		/// past the last comes none.
		/// </summary>
		private void BrowseSkin(CarSkinTarget target)
		{
			CarUpgrade[] skins = Array.FindAll(GarageManager.Instance.CarUpgradeDatabase.Skins, skin => skin.SkinTarget == target);
			CarUpgrade current = offer != null && offer.IsSelectableWhenUnlocked && offer.SkinTarget == target ? offer : GetSelectedSkin(target);
			int next = Array.IndexOf(skins, current) + 1;
			CarUpgrade skin = next < skins.Length ? skins[next] : null;

			if (skin == null || CarSlot.HasUpgrade(skin))
			{
				SelectSkin(target, skin);
				skin = null;
			}

			SetOffer(skin);
		}

		private CarUpgrade GetSelectedSkin(CarSkinTarget target)
		{
			return target == CarSkinTarget.Body ? CarSlot.SelectedBodySkin : CarSlot.SelectedWheelsSkin;
		}

		private void SelectSkin(CarSkinTarget target, CarUpgrade skin)
		{
			if (target == CarSkinTarget.Body)
				CarSlot.SelectedBodySkin = skin;
			else
				CarSlot.SelectedWheelsSkin = skin;

			CarSlot.SaveToPlayerPrefs();
		}

		private void Buy(CurrencyType currencyType)
		{
			CarUpgrade upgrade = offer;
			int price = upgrade.GetPrice(currencyType);
			PlayerProfile profile = PlayerProfile.Instance;
			if (!profile.CanAfford(price, currencyType))
			{
				OcMenuManager.ShowInsufficientCurrency(currencyType);
				return;
			}

			OcMenuManager.ShowPurchaseConfirmation(currencyType, price).OnYesClicked += () =>
			{
				profile.DeductCurrency(price, currencyType);
				profile.Save();
				CarSlot.InstallUpgrade(upgrade);
				if (upgrade.IsSelectableWhenUnlocked)
					SelectSkin(upgrade.SkinTarget, upgrade);
				else
					CarSlot.SaveToPlayerPrefs();
				SetOffer(null);
			};
		}

		/// <summary>
		/// Shows the slot's levels and skins, and the price box while something is on offer.
		/// </summary>
		private void SetOffer(CarUpgrade upgrade)
		{
			offer = upgrade;
			CarStatsDisplay.SetCarSlot(CarSlot);
			TextBodySkin.text = GetSkinName(CarSlot.SelectedBodySkin);
			TextWheelsSkin.text = GetSkinName(CarSlot.SelectedWheelsSkin);
			TextOffer.text = offer != null ? offer.name : "";
			PriceBox.gameObject.SetActive(offer != null);
			if (offer != null)
				PriceBox.SetProduct(offer);
		}

		private static string GetSkinName(CarUpgrade skin)
		{
			return skin != null ? skin.Skin.name : "-";
		}
	}
}
