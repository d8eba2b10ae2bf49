/*
 * Tests the player profile and the shop: helpers build the profile manager, a menu manager holding
 * a message box, the ads, the Google biller and the shop, and each test then drives profile values
 * or product purchases. BuildShop needs BuildMenus and BuildProfileManager to run first, and the
 * tests read results through the singletons PlayerProfile.Instance, MessageBox.Instance and
 * AdManager.Instance. Each test starts with Host.Reset. GoogleIAB.PayForTesting is static, so
 * every test that sets it clears it again in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Patches.Billing;
using Player;
using RenviRel.Billing.Billers.Prime31;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Gui.Menus.Shop;
using RenviRel.Management.Statistics;
using RenviRel.Shop;
using RenviRel.Shop.VirtualProducts;
using UnityEngine;
using Xunit;
using static Game.Tests.TestKit;
using ZalvaTor.Core;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Menus;
using Button = ZalvaTor.Gui.Components.Button;
using MessageBox = RenviRel.Gui.MessageBox.MessageBox;

namespace Game.Tests
{
	// The player's profile (Part 3, job 3) and the shop with billing (Part 3, job 4). The Google
	// billing stand-in lists every product at "$0.99" and leaves purchases unpaid unless
	// GoogleIAB.PayForTesting is set.
	public class ShopTests
	{
		private static PlayerProfileManager BuildProfileManager(params PlayerProfileManager.PlayerLevel[] levels)
		{
			// The Sparrow component is created before the profile manager, which the tests then
			// read statistics through.
			new GameObject("Sparrow").AddComponent<Sparrow>();
			GameObject go = new GameObject("PlayerProfileManager");
			// Kept inactive so that Unity defers the manager's Awake until Levels has been
			// assigned.
			go.SetActive(false);
			PlayerProfileManager manager = go.AddComponent<PlayerProfileManager>();
			manager.Levels = levels;
			go.SetActive(true);
			return manager;
		}

		/// <summary>
		/// Loads a VirtualProduct prefab named by the id and sets its id, VC amount and ad-removal
		/// flag.
		/// </summary>
		private static VirtualProduct Product(string id, int vcAmount, bool removesAds)
		{
			VirtualProduct product = Host.Prefab(id, typeof(VirtualProduct)).GetComponent<VirtualProduct>();
			product.ID = id;
			product.VCAmount = vcAmount;
			product.RemovesAds = removesAds;
			return product;
		}

		// The menus with a message box whose text content has OK, Yes and No buttons.
		private static void BuildMenus()
		{
			new GameObject("Core").AddComponent<AwesomeCore>();
			new GameObject("Gui").AddComponent<GuiManager>();

			GameObject contentGo = Host.Prefab("DefaultContent", typeof(DefaultMessageBoxContent));
			DefaultMessageBoxContent content = contentGo.GetComponent<DefaultMessageBoxContent>();
			content.TextMessage = Child<TextMesh>(contentGo, "Text");
			foreach (string button in new[] { "ButtonOK", "ButtonYes", "ButtonNo" })
			{
				// These three button fields are non-public, so reflection sets each one to the
				// child Button of the same name. A renamed field makes GetField return null and
				// the call fails.
				typeof(DefaultMessageBoxContent).GetField(button, BindingFlags.NonPublic | BindingFlags.Instance)
					.SetValue(content, Child<Button>(contentGo, button));
			}

			GameObject boxGo = Host.Prefab("MessageBox", typeof(MessageBox));
			MessageBox box = boxGo.GetComponent<MessageBox>();
			// The box puts its content under its own transform.
			box.ContentRoot = boxGo.transform;
			box.TitleText = Child<TextMesh>(boxGo, "Title");
			box.DefaultContent = content;

			GameObject menusGo = new GameObject("Menus");
			// Inactive so the MenuManager starts only once its database already lists the message
			// box.
			menusGo.SetActive(false);
			MenuManager menuManager = menusGo.AddComponent<MenuManager>();
			menuManager.MenuDatabase = ScriptableObject.CreateInstance<MenuDatabase>();
			menuManager.MenuDatabase.Menus.Add(box);
			menusGo.SetActive(true);
		}

		// The profile, the ads, billing through the Google biller and the shop selling the products.
		private static ShopManager BuildShop(params VirtualProduct[] products)
		{
			BuildMenus();
			BuildProfileManager();
			new GameObject("Ads").AddComponent<RenviRel.Ads.AdManager>();

			GameObject billingGo = new GameObject("Billing");
			// Billing stays inactive until its billers and store products are in place.
			billingGo.SetActive(false);
			BillingManager billingManager = billingGo.AddComponent<BillingManager>();
			billingManager.Billers = new Biller[] { billingGo.AddComponent<Prime31GoogleBiller>() };
			foreach (VirtualProduct product in products)
			{
				// Ad removal is sold once, as non-consumable, and other products are consumable.
				// For example, "no_ads" becomes NonConsumable and "vc_pack" becomes Consumable.
				ProductType type = product.RemovesAds ? ProductType.NonConsumable : ProductType.Consumable;
				billingManager.StoreProducts.Add(new Product { Id = product.ID, Type = type });
			}
			billingGo.SetActive(true);

			GameObject shopGo = new GameObject("Shop");
			// The shop starts only after its product database holds the same products that billing
			// lists.
			shopGo.SetActive(false);
			ShopManager shopManager = shopGo.AddComponent<ShopManager>();
			shopManager.VirtualProductDatabase = ScriptableObject.CreateInstance<VirtualProductDatabase>();
			shopManager.VirtualProductDatabase.Products = new List<VirtualProduct>(products);
			shopGo.SetActive(true);
			return shopManager;
		}

		private static string MessageBoxText()
		{
			MessageBox box = MessageBox.Instance;
			// A missing box, or one without focus, reads as no message, so a test can assert null.
			// The cast assumes the default text content.
			if (box == null || !box.HasFocus)
			{
				return null;
			}
			return ((DefaultMessageBoxContent)box.MessageBoxContent).TextMessage.text;
		}

		[Fact]
		public void Profile_CurrenciesAndXpPersistAcrossRuns()
		{
			// Both runs sit inside one prefs file, so the second Reset reloads only what Save
			// wrote.
			WithPrefsFile(() =>
			{
				Host.Reset();
				PlayerProfile profile = BuildProfileManager(Data.Level(100, 0)).PlayerProfile;
				profile.Dollars = 1200;
				profile.VCAmount = 35;
				profile.XP = 150;
				profile.Save();
				// This change is never saved, so the reload still shows 1200.
				profile.Dollars = 5;

				Host.Reset();
				BuildProfileManager(Data.Level(100, 0));
				PlayerProfile reloaded = PlayerProfile.Instance;
				Assert.Equal(1200, reloaded.Dollars);
				Assert.Equal(35, reloaded.VCAmount);
				Assert.Equal(150, reloaded.XP);
				// Level 1 at start, and 150 XP passes the first threshold of 100, giving level 2.
				Assert.Equal(2, reloaded.Level);
			});
		}

		[Fact]
		public void Profile_XpRaisesLevelAndALevelUpPaysItsReward()
		{
			Host.Reset();
			PlayerProfileManager manager = BuildProfileManager(Data.Level(100, 0), Data.Level(250, 20));
			PlayerProfile profile = manager.PlayerProfile;
			List<string> levelUps = new List<string>();
			profile.OnLeveledUp += (oldLevel, newLevel) => levelUps.Add(oldLevel + ">" + newLevel);
			List<string> rewards = new List<string>();
			manager.OnPlayerLevelingRewardReceived += (reward, level) => rewards.Add(reward + "@" + level);

			// 120 passes 100 but not 250, so the level is 2. The first level's reward is 0, so VC
			// stays 0 and the next rewarding level is 3.
			profile.XP = 120;
			Assert.Equal(2, profile.Level);
			Assert.Equal(0, profile.VCAmount);
			Assert.Equal(3, manager.GetNextLevelForReward());

			// 250 reaches the second threshold. Level 3 pays its 20 VC, each step raises
			// OnLeveledUp, and GetNextLevelForReward gives 0 once no rewarding level remains.
			profile.XP = 250;
			Assert.Equal(3, profile.Level);
			Assert.Equal(20, profile.VCAmount);
			Assert.Equal(new[] { "1>2", "2>3" }, levelUps);
			Assert.Equal(new[] { "20@3" }, rewards);
			Assert.Equal(0, manager.GetNextLevelForReward());
		}

		[Fact]
		public void Shop_ListsTheStorePriceAndAnUnpaidPurchaseGrantsNothing()
		{
			Host.Reset();
			VirtualProduct pack = Product("vc_pack", 100, false);
			ShopManager shopManager = BuildShop(pack);
			List<VirtualProduct> completed = new List<VirtualProduct>();
			shopManager.OnInAppPurchaseCompleted += completed.Add;

			GameObject boxGo = new GameObject("Box");
			// Kept inactive while its button, price text and content root are set. The product is
			// assigned after activation.
			boxGo.SetActive(false);
			ShopProductBox box = boxGo.AddComponent<ShopProductBox>();
			box.ButtonBuy = Child<Button>(boxGo, "Buy");
			box.TextPrice = Child<TextMesh>(boxGo, "Price");
			box.ContentRoot = boxGo.transform;
			boxGo.SetActive(true);
			box.VirtualProduct = pack;

			Assert.True(shopManager.IsBillingEnabled());
			// The price comes from the biller's store listing, not from the product's VC amount.
			Assert.Equal("$0.99", box.TextPrice.text);

			// Set again, here by the box's Start, the product is shown once.
			Host.Frame();
			Assert.Single(boxGo.GetComponentsInChildren<VirtualProduct>());

			// PayForTesting is off here, so the purchase is left unpaid.
			pack.Buy();

			Assert.Equal(0, PlayerProfile.Instance.VCAmount);
			Assert.Empty(completed);
			Assert.Equal("The purchase could not be completed.", MessageBoxText());
		}

		[Fact]
		public void Shop_APaidPurchaseGrantsItsVc()
		{
			Host.Reset();
			VirtualProduct pack = Product("vc_pack", 100, false);
			ShopManager shopManager = BuildShop(pack);
			List<VirtualProduct> completed = new List<VirtualProduct>();
			shopManager.OnInAppPurchaseCompleted += completed.Add;

			// Static flag, cleared in finally so that later tests are not paid.
			GoogleIAB.PayForTesting = true;
			try
			{
				pack.Buy();
			}
			finally
			{
				GoogleIAB.PayForTesting = false;
			}

			Assert.Equal(100, PlayerProfile.Instance.VCAmount);
			Assert.Equal(new[] { pack }, completed);
			// vc_pack does not remove ads, so buying it grants VC only.
			Assert.False(RenviRel.Ads.AdManager.Instance.AdsRemoved);
			Assert.Null(MessageBoxText());
		}

		[Fact]
		public void Shop_APaidAdRemovalRemovesTheAdsAndLiftsThePaywall()
		{
			Host.Reset();
			VirtualProduct noAds = Product("no_ads", 0, true);
			ShopManager shopManager = BuildShop(noAds);
			int paywallsRemoved = 0;
			shopManager.OnPaywallRemoved += information => paywallsRemoved++;

			GoogleIAB.PayForTesting = true;
			try
			{
				noAds.Buy();
			}
			finally
			{
				GoogleIAB.PayForTesting = false;
			}

			Assert.True(RenviRel.Ads.AdManager.Instance.AdsRemoved);
			// One ad-removal purchase raises OnPaywallRemoved exactly once.
			Assert.Equal(1, paywallsRemoved);
		}
	}
}
