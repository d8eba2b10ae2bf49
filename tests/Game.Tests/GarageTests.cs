/*
 * Builds a main menu scene in the test host out of hand-made components, then uses xUnit facts to
 * check what the garage, the message boxes, the settings and the touch input selector do in it.
 * BuildMainMenu seeds the stored dollars and adds the managers in scene order. Each manager that
 * needs fields is built on an inactive object, filled in, and then activated, so its startup sees
 * a complete setup. The prefab helpers wire buttons and texts, some into private fields through
 * reflection, so the facts can read them back and tap them. Each fact calls Host.Reset before it
 * builds its own scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Patches.Billing;
using RenviRel.Billing.Billers.Prime31;
using RenviRel.Cars.DerbyCar;
using RenviRel.Cars.DerbyCar.Components;
using RenviRel.Gameplay.Boosts;
using RenviRel.Gui.Components;
using RenviRel.Gui.Components.TouchInputModeSelector;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Gui.Menus.Shop;
using RenviRel.Input.Touch;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using RenviRel.Management.CarManagement.Upgrading;
using RenviRel.Management.Settings;
using RenviRel.Management.Statistics;
using RenviRel.Shop;
using RenviRel.Shop.Gui;
using RenviRel.Shop.VirtualProducts;
using RenviRel.Social;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestKit;
using ZalvaTor.Core;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Menus;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;
using Button = ZalvaTor.Gui.Components.Button;
using MessageBox = RenviRel.Gui.MessageBox.MessageBox;

namespace Game.Tests
{
	// Garage data, car-slot purchase, the message boxes and prompts, settings and the touch input
	// selector (Part 3, jobs 1, 2, 5, 6 and 7). The main menu is built as its scene holds it: core,
	// GUI, shop, profile, menus (the message box and the shop in the database) and the garage.
	public class GarageTests
	{
		// Two cars; one product a car slot, so a third product gives a slot without a car.
		private static readonly string[] CarIDs = { "car_a", "car_b" };

		/// <summary>
		/// What the facts read back after a build: the menu manager, the garage, the profile, and
		/// every menu reported as activated.
		/// </summary>
		private class Scene
		{
			public OcMenuManager Menus;
			public GarageManager Garage;
			public PlayerProfile Profile;
			/// <summary>
			/// Filled by the handler that BuildMainMenu attaches to OnMenuActivated. The fee box
			/// fact expects it to stay empty, because message boxes are not reported there.
			/// </summary>
			public List<Menu> Activated = new List<Menu>();
		}

		/// <summary>
		/// products sets the number of shop products, which is also the number of car slots.
		/// billing adds a billing manager so the insufficient-currency box can offer the shop.
		/// dollars is the starting balance.
		/// </summary>
		private static Scene BuildMainMenu(int products = 2, bool billing = false, int dollars = 0)
		{
			// Written before the profile manager exists so the profile starts with it. With
			// dollars 800, Profile.Dollars reads 800 right after the build.
			PlayerPrefs.SetInt("PROFILE_DOLLARS", dollars);

			new GameObject("AwesomeCore").AddComponent<AwesomeCore>();

			// The GUI manager needs a UiRoot whose Root and MenuRoot are both RectTransforms, plus
			// a camera of its own.
			GameObject canvas = new GameObject("UiRoot");
			RectTransform root = canvas.AddComponent<RectTransform>();
			UiRoot uiRoot = canvas.AddComponent<UiRoot>();
			uiRoot.Root = root;
			GameObject menuRoot = Child(canvas, "MenuRoot");
			uiRoot.MenuRoot = menuRoot.AddComponent<RectTransform>();
			GuiManager gui = new GameObject("GuiManager").AddComponent<GuiManager>();
			gui.UiRoot = uiRoot;
			gui.GuiCamera = new GameObject("GuiCamera").AddComponent<UnityEngine.Camera>();

			if (billing)
			{
				// The biller is assigned while the object is inactive. Unity runs a component's
				// Awake and OnEnable only on activation, so the manager starts up with its Billers
				// already set.
				GameObject billingObject = Inactive("BillingManager");
				Biller biller = billingObject.AddComponent<Prime31GoogleBiller>();
				billingObject.AddComponent<BillingManager>().Billers = new[] { biller };
				billingObject.SetActive(true);
			}

			GameObject shopObject = Inactive("ShopManager");
			ShopManager shop = shopObject.AddComponent<ShopManager>();
			shop.ProductDatabase = ScriptableObject.CreateInstance<ShopProductDatabase>();
			shop.ProductDatabase.Products = new List<ShopProduct>();
			// Every product costs 500 dollars or 50 VC. Buying a slot with 800 dollars leaves 300,
			// and 100 dollars is not enough.
			for (int i = 0; i < products; i++)
			{
				ShopProduct product = ScriptableObject.CreateInstance<ShopProduct>();
				// The first products take the car IDs and the rest take "product_" plus the index.
				// With products 3, the IDs are car_a, car_b and product_2, so slot 3 has no car.
				product.ID = i < CarIDs.Length ? CarIDs[i] : "product_" + i;
				product.PriceDollars = 500;
				product.PriceVC = 50;
				shop.ProductDatabase.Products.Add(product);
			}
			shop.VirtualProductDatabase = ScriptableObject.CreateInstance<VirtualProductDatabase>();
			shop.VirtualProductDatabase.Products = new List<VirtualProduct>();
			// NamePlural and TextColor appear in the insufficient-currency text. The green (0, 1,
			// 0) is rendered as <color=#00FF00FF>Dollars</color>.
			shop.Currencies = new[]
			{
				new Currency { Type = CurrencyType.Dollars, NamePlural = "Dollars", TextColor = new Color(0f, 1f, 0f) },
				new Currency { Type = CurrencyType.VC, NamePlural = "Gears", TextColor = new Color(1f, 0.5f, 0f) }
			};
			shopObject.SetActive(true);

			// Created active at once, with no fields set. The profile is read from
			// PlayerProfile.Instance once they exist.
			new GameObject("Sparrow").AddComponent<Sparrow>();
			new GameObject("PlayerProfileManager").AddComponent<PlayerProfileManager>();
			new GameObject("GameServiceManager").AddComponent<GameServiceManager>();

			// Holds the message box and the shop menu prefabs, plus the contents for buy
			// confirmation, reward and level-up. The static Show methods used by the facts take
			// their boxes from these.
			GameObject menusObject = Inactive("MenuManager");
			OcMenuManager menus = menusObject.AddComponent<OcMenuManager>();
			menus.MenuDatabase = ScriptableObject.CreateInstance<MenuDatabase>();
			menus.MenuDatabase.Menus.Add(MessageBoxPrefab());
			menus.MenuDatabase.Menus.Add(ShopMenuPrefab());
			menus.BuyConfirmationContent = BuyConfirmationPrefab();
			menus.RewardReceivedContent = RewardReceivedPrefab();
			menus.LevelUpRewardContent = LevelUpRewardPrefab();
			GameObject notifier = Host.Prefab("UpgradeInstalledNotifier", typeof(RectTransform));
			menus.UpgradeInstallerNotifier = notifier.AddComponent<UpgradeInstalledNotifier>();
			menusObject.SetActive(true);

			// The garage gets two cars, one armor upgrade, two engine upgrades, no brakes or
			// wheels, one body skin, one wheel skin, and four boosts.
			GameObject garageObject = Inactive("GarageManager");
			GarageManager garage = garageObject.AddComponent<GarageManager>();
			garage.CarDatabase = ScriptableObject.CreateInstance<CarDatabase>();
			garage.CarDatabase.Cars = new List<AdvancedCar>();
			foreach (string id in CarIDs)
			{
				garage.CarDatabase.Cars.Add(CarPrefab(id));
			}
			garage.CarUpgradeDatabase = ScriptableObject.CreateInstance<CarUpgradeDatabase>();
			garage.CarUpgradeDatabase.Armor = new[] { Upgrade("armor_1", new UpgradeLevels { Armor = 1 }) };
			// engine_2 adds 2 engine levels. On top of the car's base Engine 1, the spawn fact
			// expects 3.
			garage.CarUpgradeDatabase.Engine = new[] { Upgrade("engine_1", new UpgradeLevels { Engine = 1 }), Upgrade("engine_2", new UpgradeLevels { Engine = 2 }) };
			garage.CarUpgradeDatabase.Brakes = new CarUpgrade[0];
			garage.CarUpgradeDatabase.Wheels = new CarUpgrade[0];
			// Skins carry empty UpgradeLevels, so equipping them changes no level.
			garage.CarUpgradeDatabase.Skins = new[] { Skin("skin_red", CarSkinTarget.Body), Skin("skin_chrome", CarSkinTarget.Wheels) };
			garage.CarBoostDatabase = ScriptableObject.CreateInstance<CarBoostDatabase>();
			garage.CarBoostDatabase.Boosts = new List<CarBoost> { Boost("nitro"), Boost("ram"), Boost("shield"), Boost("magnet") };
			garageObject.SetActive(true);

			Scene scene = new Scene { Menus = menus, Garage = garage, Profile = PlayerProfile.Instance };
			// Attached before the closing frame, so every activation from then on is recorded.
			menus.OnMenuActivated += menu => scene.Activated.Add(menu);
			Host.Frame();
			return scene;
		}

		/// <summary>
		/// GetField with these flags finds only instance fields that are not public, declared on
		/// the runtime type itself. An unknown name gives null, and the SetValue call then throws
		/// NullReferenceException.
		/// </summary>
		private static void SetPrivate(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		/// <summary>
		/// Uses the same lookup as SetPrivate. The cast throws InvalidCastException if the field
		/// holds something that is not a T.
		/// </summary>
		private static T GetPrivate<T>(object target, string field)
		{
			return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
		}

		private static Button ButtonChild(GameObject parent, string name)
		{
			return Child(parent, name).AddComponent<Button>();
		}

		/// <summary>
		/// The default text content keeps its OK, Yes and No buttons in private fields. They are
		/// set here so the box can show or hide each one per option, and so TextButton can read
		/// them back.
		/// </summary>
		private static MessageBox MessageBoxPrefab()
		{
			GameObject prefab = Host.Prefab("MessageBox");
			MessageBox box = prefab.AddComponent<MessageBox>();
			box.ContentRoot = Child(prefab, "Content").transform;
			box.TitleText = Child(prefab, "Title").AddComponent<TextMesh>();
			// Prompts that pass no title are expected to hide this text. MessageBox.Show with a
			// title replaces it and shows it.
			box.TitleText.text = "Notice";

			GameObject text = Host.Prefab("DefaultContent");
			DefaultMessageBoxContent content = text.AddComponent<DefaultMessageBoxContent>();
			content.TextMessage = Child(text, "Text").AddComponent<TextMesh>();
			SetPrivate(content, "ButtonOK", ButtonChild(text, "OK"));
			SetPrivate(content, "ButtonYes", ButtonChild(text, "Yes"));
			SetPrivate(content, "ButtonNo", ButtonChild(text, "No"));
			box.DefaultContent = content;
			return box;
		}

		private static ShopMenu ShopMenuPrefab()
		{
			GameObject prefab = Host.Prefab("ShopMenu");
			ShopMenu shop = prefab.AddComponent<ShopMenu>();
			shop.ButtonBack = ButtonChild(prefab, "Back");
			shop.BoxesRoot = Child(prefab, "Boxes").transform;
			return shop;
		}

		/// <summary>
		/// Both icons are named sprites. The facts tell which currency a box chose from
		/// Icon.sprite.name, "dollars" or "gears".
		/// </summary>
		private static CurrencyBox CurrencyBoxChild(GameObject parent)
		{
			GameObject boxObject = Child(parent, "CurrencyBox");
			CurrencyBox box = boxObject.AddComponent<CurrencyBox>();
			box.AmountText = Child(boxObject, "Amount").AddComponent<Text>();
			box.Icon = Child(boxObject, "Icon").AddComponent<Image>();
			box.IconDollars = NamedSprite("dollars");
			box.IconVC = NamedSprite("gears");
			return box;
		}

		private static Sprite NamedSprite(string name)
		{
			// No texture is given; only the name is used by the facts.
			Sprite sprite = Sprite.Create(null, new Rect(0f, 0f, 1f, 1f), Vector2.zero);
			sprite.name = name;
			return sprite;
		}

		private static NpButton NpButtonChild(GameObject parent, string name)
		{
			return Child(parent, name).AddComponent<NpButton>();
		}

		/// <summary>
		/// The buy prompt shows the price in its currency box and answers through its Yes and No
		/// buttons.
		/// </summary>
		private static BuyConfirmationMessageBoxContent BuyConfirmationPrefab()
		{
			GameObject prefab = Host.Prefab("BuyConfirmation");
			BuyConfirmationMessageBoxContent content = prefab.AddComponent<BuyConfirmationMessageBoxContent>();
			content.CurrencyBox = CurrencyBoxChild(prefab);
			content.YesButton = NpButtonChild(prefab, "Yes");
			content.NoButton = NpButtonChild(prefab, "No");
			return content;
		}

		/// <summary>
		/// The reward content is closed by its OK button, as
		/// TheRewardBoxShowsTheAmountAndOkClosesIt checks.
		/// </summary>
		private static RewardReceivedMessageBoxContent RewardReceivedPrefab()
		{
			GameObject prefab = Host.Prefab("RewardReceived");
			RewardReceivedMessageBoxContent content = prefab.AddComponent<RewardReceivedMessageBoxContent>();
			content.CurrencyBox = CurrencyBoxChild(prefab);
			content.ButtonOK = NpButtonChild(prefab, "OK");
			return content;
		}

		/// <summary>
		/// The level-up content fills two level texts and a currency box, and closes on Next.
		/// </summary>
		private static LevelUpRewardMessageBoxContent LevelUpRewardPrefab()
		{
			GameObject prefab = Host.Prefab("LevelUpReward");
			LevelUpRewardMessageBoxContent content = prefab.AddComponent<LevelUpRewardMessageBoxContent>();
			content.CurrentLevelText = Child(prefab, "CurrentLevel").AddComponent<Text>();
			content.NextLevelText = Child(prefab, "NextLevel").AddComponent<Text>();
			content.CurrencyBox = CurrencyBoxChild(prefab);
			content.NextButton = NpButtonChild(prefab, "Next");
			return content;
		}

		// A derby car prefab with a body and a wheel to take the skins.
		private static DerbyCar CarPrefab(string id)
		{
			GameObject prefab = Host.Prefab(id);
			prefab.AddComponent<Rigidbody>();
			prefab.AddComponent<BoxCollider>();
			DerbyCar car = prefab.AddComponent<DerbyCar>();
			car.ID = id;
			// An empty collider list is given so the damage component has one to read.
			prefab.AddComponent<DerbyCarDamage>().Colliders = new List<ColliderDamageModifier>();
			DerbyCarVisuals visuals = prefab.AddComponent<DerbyCarVisuals>();
			GameObject body = Child(prefab, "Body");
			body.AddComponent<MeshRenderer>();
			// One body mesh and one wheel renderer give the body skin and the wheel skin a single
			// target each. The spawn fact compares their materials.
			visuals.BodyMeshes = new[] { body.AddComponent<MeshFilter>() };
			visuals.WheelRenderers = new[] { Child(prefab, "Wheel").AddComponent<MeshRenderer>() };
			// Every car starts at Engine 1. Installed upgrades add to this base.
			prefab.AddComponent<CarConfigurator>().UpgradeLevels = new UpgradeLevels { Engine = 1 };
			return car;
		}

		private static CarUpgrade Upgrade(string id, UpgradeLevels levels)
		{
			CarUpgrade upgrade = ScriptableObject.CreateInstance<CarUpgrade>();
			upgrade.ID = id;
			upgrade.Levels = levels;
			return upgrade;
		}

		private static CarUpgrade Skin(string id, CarSkinTarget target)
		{
			CarUpgrade skin = Upgrade(id, new UpgradeLevels());
			// The material has no shader and takes the skin's ID as its name. The spawn fact
			// checks it by reference with Assert.Same.
			skin.Skin = new Material((Shader)null) { name = id };
			skin.SkinTarget = target;
			return skin;
		}

		private static CarBoost Boost(string id)
		{
			CarBoost boost = ScriptableObject.CreateInstance<CarBoost>();
			// Each boost adds one armor level. With armor_1 and the stored nitro, the spawned car
			// has two armor levels, so MaxArmor is 2 * ArmorPerLevel.
			boost.Levels.Armor = 1;
			boost.ID = id;
			boost.Name = id;
			return boost;
		}

		private static MessageBox ActiveBox(Scene scene)
		{
			// Gives null when no menu is active or when the active menu is not a message box.
			return scene.Menus.ActiveMenu as MessageBox;
		}

		private static DefaultMessageBoxContent TextContent(MessageBox box)
		{
			// The cast throws if the box holds another content, such as the buy confirmation.
			return (DefaultMessageBoxContent)box.MessageBoxContent;
		}

		private static Button TextButton(MessageBox box, string field)
		{
			return GetPrivate<Button>(TextContent(box), field);
		}

		// A press and a release over the button, as GuiManager delivers a tap.
		private static void Tap(Button button)
		{
			// Both calls use the origin. The true flag on Release counts the release as over the
			// button, so a full tap is delivered.
			button.PressDown(Vector3.zero);
			button.Release(Vector3.zero, true);
		}

		private static void Tap(NpButton button)
		{
			// Passes null event data, so the click handler must not read it.
			button.OnPointerClick(null);
		}

		// Job 1: with the money, the confirmation box; Yes charges, saves and unlocks the slot.
		[Fact]
		public void BuyingACarSlotIsConfirmedThenChargedSavedAndUnlocked()
		{
			Host.Reset();
			Scene scene = BuildMainMenu(dollars: 800);
			CarSlot slot = scene.Garage.GetCarSlot(2);
			bool? bought = null;

			// The callback runs only once the player answers, so bought stays null while the
			// prompt is open.
			scene.Garage.BuyCarSlot(slot, CurrencyType.Dollars, success => bought = success);

			MessageBox box = ActiveBox(scene);
			var prompt = (BuyConfirmationMessageBoxContent)box.MessageBoxContent;
			// The price of product car_b, 500, is shown without formatting. The prompt sets no
			// title.
			Assert.Equal("500", prompt.CurrencyBox.AmountText.text);
			Assert.False(box.TitleText.gameObject.activeSelf);
			// Nothing is charged until Yes is tapped.
			Assert.Equal(800, scene.Profile.Dollars);

			// Yes charges 500, taking the balance from 800 to 300, and reports true.
			Tap(prompt.YesButton);

			Assert.True(bought);
			Assert.Equal(300, scene.Profile.Dollars);
			Assert.Equal(300, PlayerPrefs.GetInt("PROFILE_DOLLARS"));
			Assert.True(slot.IsUnlocked);
			// A fresh slot reloaded from key GARAGE_CARSLOT_ID_2 shows the unlock was written to
			// PlayerPrefs, not only kept in memory.
			CarSlot stored = new CarSlot(2, "GARAGE_CARSLOT_ID_2");
			stored.LoadFromPlayerPrefs();
			Assert.True(stored.IsUnlocked);
			Assert.Null(scene.Menus.ActiveMenu);
		}

		[Fact]
		public void DecliningACarSlotChangesNothing()
		{
			Host.Reset();
			Scene scene = BuildMainMenu(dollars: 800);
			CarSlot slot = scene.Garage.GetCarSlot(2);
			bool? bought = null;

			scene.Garage.BuyCarSlot(slot, CurrencyType.Dollars, success => bought = success);
			Tap(((BuyConfirmationMessageBoxContent)ActiveBox(scene).MessageBoxContent).NoButton);

			// No never calls the callback, so bought stays null instead of becoming false.
			Assert.Null(bought);
			Assert.Equal(800, scene.Profile.Dollars);
			Assert.False(slot.IsUnlocked);
			Assert.Null(scene.Menus.ActiveMenu);
		}

		// Without the money the insufficient-currency box asks to go to the shop (billing on), and
		// Yes closes the box and opens the shop.
		[Fact]
		public void WithoutTheMoneyTheBoxLeadsToTheShop()
		{
			Host.Reset();
			// 100 dollars is below the 500 price, and billing is on, so the box offers the shop.
			Scene scene = BuildMainMenu(billing: true, dollars: 100);
			bool? bought = null;

			scene.Garage.BuyCarSlot(scene.Garage.GetCarSlot(2), CurrencyType.Dollars, success => bought = success);

			MessageBox box = ActiveBox(scene);
			// Without the money, the callback reports false at once, before the box is answered.
			Assert.False(bought);
			// The currency name and color come from the Currencies entry set in BuildMainMenu.
			Assert.Equal("Insufficient <color=#00FF00FF>Dollars</color>.\nWould you like to go to the shop?", TextContent(box).TextMessage.text);
			Assert.True(TextButton(box, "ButtonYes").gameObject.activeSelf);
			Assert.True(TextButton(box, "ButtonNo").gameObject.activeSelf);
			Assert.False(TextButton(box, "ButtonOK").gameObject.activeSelf);

			Tap(TextButton(box, "ButtonYes"));

			// Yes leaves only the shop menu on the stack, so the box is closed. No money changes
			// hands.
			Assert.Equal(new Menu[] { scene.Menus.GetMenu<ShopMenu>() }, scene.Menus.MenuStack);
			Assert.Equal(100, scene.Profile.Dollars);
		}

		[Fact]
		public void ASlotWithoutACarIsWarnedAboutNotSold()
		{
			Host.Reset();
			// Three products make a slot 3 whose product, product_2, matches no car.
			Scene scene = BuildMainMenu(products: 3, dollars: 800);

			scene.Garage.BuyCarSlot(scene.Garage.GetCarSlot(3), CurrencyType.Dollars);

			// Host.Log lines begin with "Warning: ". No box opens and the balance stays at 800.
			Assert.Contains(Host.Log, line => line.StartsWith("Warning: Can't purchase CarSlot \"3\""));
			Assert.Null(scene.Menus.ActiveMenu);
			Assert.Equal(800, scene.Profile.Dollars);
		}

		// Job 2: one slot a product, only the first car unlocked, the first slot selected.
		[Fact]
		public void AFirstRunGivesOneSlotAProductWithOnlyTheFirstCarUnlocked()
		{
			Host.Reset();
			// No dollars and no stored prefs give the first-run layout.
			Scene scene = BuildMainMenu(products: 3);

			List<CarSlot> slots = scene.Garage.CarSlots;
			// Three products give three slots. The first two take the cars in database order, and
			// the third stays empty.
			Assert.Equal(3, slots.Count);
			Assert.Equal(new[] { "car_a", "car_b" }, new[] { slots[0].Car.ID, slots[1].Car.ID });
			Assert.Null(slots[2].Car);
			Assert.Equal(new[] { true, false, false }, slots.ConvertAll(slot => slot.IsUnlocked));
			Assert.Same(slots[0], scene.Garage.SelectedCarSlot);
		}

		[Fact]
		public void TheSlotsAndTheSelectionAreKeptAcrossRuns()
		{
			// PlayerPrefs.Save before the second Host.Reset stores what the second build reads.
			WithPrefsFile(() =>
			{
				Host.Reset();
				// DeleteAll makes the first build a first run.
				PlayerPrefs.DeleteAll();
				Scene scene = BuildMainMenu(dollars: 800);
				scene.Garage.BuyCarSlot(scene.Garage.GetCarSlot(2), CurrencyType.Dollars);
				Tap(((BuyConfirmationMessageBoxContent)ActiveBox(scene).MessageBoxContent).YesButton);
				// Selects slot 2 by its number, which starts at 1, after buying it.
				scene.Garage.SetSelectedCarSlot(2);
				PlayerPrefs.Save();

				Host.Reset();
				scene = BuildMainMenu();

				// The second build uses the default two products, and slot 2 comes back unlocked
				// and selected with car_b.
				Assert.Equal(2, scene.Garage.CarSlots.Count);
				Assert.Equal(2, scene.Garage.SelectedCarSlot.SlotNumber);
				Assert.Equal("car_b", scene.Garage.SelectedCarSlot.Car.ID);
				Assert.True(scene.Garage.SelectedCarSlot.IsUnlocked);
			});
		}

		// The player's car spawns with the slot's combined upgrades, the stored boosts and the
		// selected skins, under the core's units.
		[Fact]
		public void ThePlayerCarSpawnsWithTheSlotsUpgradesBoostsAndSkins()
		{
			Host.Reset();
			// Prefs are written before the build so the garage loads them. Slot strings separate
			// fields with semicolons: the car ID first, the upgrade IDs comma-separated, then the
			// body skin and the wheel skin last.
			PlayerPrefs.SetInt("GARAGE_CARSLOT_TOTALUNLOCKED", 2);
			PlayerPrefs.SetInt("GARAGE_CARSLOT_ID_SELECTED", 2);
			PlayerPrefs.SetString("GARAGE_CARSLOT_ID_1", "car_a;1;;;");
			PlayerPrefs.SetString("GARAGE_CARSLOT_ID_2", "car_b;1;armor_1,engine_2;skin_red;skin_chrome");
			// Only nitro is stored, so only its armor level is added.
			PlayerPrefs.SetString("GARAGE_CARBOOSTSTORAGE", ",nitro,");
			Scene scene = BuildMainMenu();
			Transform spawnPoint = new GameObject("Spawn").transform;
			spawnPoint.position = new Vector3(5f, 0f, 2f);

			// The car is placed at the spawn point under the core's Units transform.
			var car = (DerbyCar)scene.Garage.SpawnPlayerCar(spawnPoint);

			Assert.Equal("car_b", car.ID);
			Assert.Equal(spawnPoint.position, car.transform.position);
			Assert.Same(AwesomeCore.GetTransform(CoreTransforms.Units), car.transform.parent);
			UpgradeLevels levels = car.Configurator.UpgradeLevels;
			// Armor is 1 from armor_1. Engine is the base 1 plus 2 from engine_2, which makes 3.
			// Brakes and wheels have no upgrades.
			Assert.Equal(new[] { 1, 3, 0, 0 }, new[] { levels.Armor, levels.Engine, levels.Brakes, levels.Wheels });
			Assert.Equal(2 * car.Configurator.ArmorPerLevel, car.VehicleDamage.MaxArmor);
			CarUpgrade[] skins = scene.Garage.CarUpgradeDatabase.Skins;
			// The body skin goes to the body mesh renderer and the wheel skin to the wheel
			// renderer, by the skins' targets.
			Assert.Same(skins[0].Skin, car.VehicleVisuals.BodyMeshes[0].renderer.sharedMaterial);
			Assert.Same(skins[1].Skin, car.VehicleVisuals.WheelRenderers[0].sharedMaterial);
		}

		// Job 5: a box raises no menu-activated event; the fee box without billing offers only OK,
		// which closes it.
		[Fact]
		public void TheFeeBoxWithoutBillingOnlyTellsAndOkClosesIt()
		{
			Host.Reset();
			Scene scene = BuildMainMenu();

			// A static call shows the box through the scene's menu manager.
			MessageBox box = OcMenuManager.ShowInsufficientCurrencyForFee();

			Assert.Same(box, scene.Menus.ActiveMenu);
			Assert.Empty(scene.Activated);
			// This box has no title, and without billing it shows only OK.
			Assert.Equal("<color=orange>Insufficient funds</color> to pay for the entry fee.", TextContent(box).TextMessage.text);
			Assert.False(box.TitleText.gameObject.activeSelf);
			Assert.True(TextButton(box, "ButtonOK").gameObject.activeSelf);
			Assert.False(TextButton(box, "ButtonYes").gameObject.activeSelf);

			Tap(TextButton(box, "ButtonOK"));

			Assert.Null(scene.Menus.ActiveMenu);
		}

		// A box shown over an open box replaces its content; the old content is closed.
		[Fact]
		public void ABoxShownOverABoxReplacesItsContent()
		{
			Host.Reset();
			Scene scene = BuildMainMenu();
			// OnClosed is hooked on the first content to see whether showing a second box closes
			// it.
			MessageBox first = OcMenuManager.ShowGameServiceLoginFailed(true);
			MessageBoxContent firstContent = first.MessageBoxContent;
			bool firstClosed = false;
			firstContent.OnClosed += () => firstClosed = true;

			// Show reuses the open box instead of stacking a new one. The stack keeps a single
			// entry, and the old content is closed and swapped.
			MessageBox second = MessageBox.Show("Error", "Could not load store products.", MessageBox.MessageBoxOptions.Ok);

			Assert.Same(first, second);
			Assert.Single(scene.Menus.MenuStack);
			Assert.True(firstClosed);
			Assert.NotSame(firstContent, second.MessageBoxContent);
			Assert.Equal("Could not load store products.", TextContent(second).TextMessage.text);
			Assert.Equal("Error", second.TitleText.text);
			// A titled Show puts "Error" in the title text and shows it.
			Assert.True(second.TitleText.gameObject.activeSelf);
		}

		[Fact]
		public void TheLoginFailedBoxOffersToContinueOfflineOrOnlyTells()
		{
			Host.Reset();
			Scene scene = BuildMainMenu();

			MessageBox offline = OcMenuManager.ShowGameServiceLoginFailed(true);
			Assert.Equal("There was a problem signing in to game service.\n\nContinue offline?", TextContent(offline).TextMessage.text);
			bool yes = false;
			// OnYesClicked fires on Yes, and the box closes.
			offline.OnYesClicked += () => yes = true;
			Tap(TextButton(offline, "ButtonYes"));
			Assert.True(yes);
			Assert.Null(scene.Menus.ActiveMenu);

			// With false, the box only tells the player and offers OK.
			MessageBox later = OcMenuManager.ShowGameServiceLoginFailed(false);
			Assert.Equal("There was a problem signing in to game service.\n\nPlease try again later.", TextContent(later).TextMessage.text);
			Assert.True(TextButton(later, "ButtonOK").gameObject.activeSelf);
			Assert.False(TextButton(later, "ButtonYes").gameObject.activeSelf);
		}

		[Fact]
		public void TheRewardBoxShowsTheAmountAndOkClosesIt()
		{
			Host.Reset();
			Scene scene = BuildMainMenu();

			// 1337 is shown as "1,337", with a thousands separator. The dollars icon is chosen.
			RewardReceivedMessageBoxContent reward = OcMenuManager.ShowRewardReceived(CurrencyType.Dollars, 1337);

			Assert.Same(reward, ActiveBox(scene).MessageBoxContent);
			Assert.Equal("1,337", reward.CurrencyBox.AmountText.text);
			Assert.Equal("dollars", reward.CurrencyBox.Icon.sprite.name);
			Assert.False(ActiveBox(scene).TitleText.gameObject.activeSelf);

			Tap(reward.ButtonOK);

			Assert.Null(scene.Menus.ActiveMenu);
		}

		[Fact]
		public void TheLevelUpBoxShowsTheLevelsAndRewardAndNextClosesIt()
		{
			Host.Reset();
			Scene scene = BuildMainMenu();

			// The arguments are the current level 5, the next reward level 10 and the reward 200,
			// which is shown as "200".
			LevelUpRewardMessageBoxContent levelUp = OcMenuManager.ShowLevelUpReward(5, 10, 200);

			Assert.Contains("level 5", levelUp.CurrentLevelText.text);
			Assert.Equal("Next reward at <color=orange>level 10</color>!", levelUp.NextLevelText.text);
			Assert.Equal("200", levelUp.CurrencyBox.AmountText.text);
			// The level-up reward shows the gears icon, the one set for VC.
			Assert.Equal("gears", levelUp.CurrencyBox.Icon.sprite.name);

			Tap(levelUp.NextButton);

			Assert.Null(scene.Menus.ActiveMenu);
		}

		// Job 6: remote config (when Fuse is on) before PlayerPrefs before the database default; the
		// database seeds PlayerPrefs without overwriting what is stored.
		private static SettingsManager BuildSettings(params string[] keyValues)
		{
			// The database is a component on the same object and is filled before activation.
			GameObject settingsObject = Inactive("SettingsManager");
			SettingsManager settings = settingsObject.AddComponent<SettingsManager>();
			settings.SettingsDatabase = settingsObject.AddComponent<SettingsDatabase>();
			settings.SettingsDatabase.Settings = new List<DatabaseEntry>();
			// Arguments come in key and value pairs. An odd count throws IndexOutOfRangeException
			// at keyValues[i + 1].
			for (int i = 0; i < keyValues.Length; i += 2)
			{
				settings.SettingsDatabase.Settings.Add(new DatabaseEntry { Key = keyValues[i], Value = keyValues[i + 1] });
			}
			settingsObject.SetActive(true);
			return settings;
		}

		[Fact]
		public void SettingsComeFromRemoteConfigThenPlayerPrefsThenTheDatabase()
		{
			Host.Reset();
			// The remote table is static, so it is cleared first and again in finally to keep
			// facts apart.
			FuseSDK.GameConfiguration.Clear();
			FuseSDK.GameConfiguration["race_laps"] = "5";
			// An empty remote value is not used, so entry_fee falls through to PlayerPrefs.
			FuseSDK.GameConfiguration["entry_fee"] = "";
			// This pref enables remote lookups. RemoteConfigIsNotAskedWhenFuseIsOff leaves it
			// unset.
			PlayerPrefs.SetString("sf-fuse-enabled", "1");
			PlayerPrefs.SetString("entry_fee", "150");
			try
			{
				SettingsManager settings = BuildSettings("race_laps", "3", "entry_fee", "100", "reward", "40");

				// race_laps is 5 from remote over 3 in the database. entry_fee is 150 from
				// PlayerPrefs over 100. reward exists only in the database, so it gives 40 and is
				// seeded into PlayerPrefs, while the stored 150 is kept.
				Assert.Equal(5, settings.GetInt("race_laps"));
				Assert.Equal(150, settings.GetInt("entry_fee"));
				Assert.Equal("40", settings.GetString("reward", "0"));
				Assert.Equal("150", PlayerPrefs.GetString("entry_fee"));
				Assert.Equal("40", PlayerPrefs.GetString("reward"));
				// An unknown key gives the caller's default and does not count as a setting.
				Assert.Equal("none", settings.GetString("unknown", "none"));
				Assert.False(settings.HasSetting("unknown"));
			}
			finally
			{
				FuseSDK.GameConfiguration.Clear();
			}
		}

		[Fact]
		public void RemoteConfigIsNotAskedWhenFuseIsOff()
		{
			Host.Reset();
			FuseSDK.GameConfiguration["race_laps"] = "5";
			try
			{
				SettingsManager settings = BuildSettings("race_laps", "3");

				// Without the enable pref, the remote 5 is ignored and the database 3 is used.
				Assert.Equal(3, settings.GetInt("race_laps"));
			}
			finally
			{
				FuseSDK.GameConfiguration.Clear();
			}
		}

		[Fact]
		public void AnUnreadableNumberGivesTheDefaultWithAWarning()
		{
			Host.Reset();
			SettingsManager settings = BuildSettings("race_laps", "three");

			// "three" cannot be parsed, so GetInt returns its default: 0 when none is passed, or
			// the 4 given.
			Assert.Equal(0, settings.GetInt("race_laps"));
			Assert.Equal(4, settings.GetInt("race_laps", 4));
			Assert.Contains(Host.Log, line => line.StartsWith("Warning: Could not parse setting value \"three\""));
		}

		// Job 7: the touch input selector, an option a mode, over the main menu's profile and GUI.
		private static TouchInputModeSelector BuildSelector()
		{
			// Two options are built, ArrowPedals and SteeringWheelSlider. Each gets a button and a
			// status sprite that marks the current mode.
			GameObject selectorObject = Inactive("TouchInputModeSelector");
			TouchInputModeSelector selector = selectorObject.AddComponent<TouchInputModeSelector>();
			GameObject options = Child(selectorObject, "Options");
			selector.OptionsRoot = options.transform;
			foreach (TouchInputMode mode in new[] { TouchInputMode.ArrowPedals, TouchInputMode.SteeringWheelSlider })
			{
				GameObject optionObject = Child(options, mode.ToString());
				TouchInputModeOption option = optionObject.AddComponent<TouchInputModeOption>();
				option.InputMode = mode;
				option.Button = optionObject.AddComponent<Button>();
				option.SpriteRendererStatus = Child(optionObject, "Status").AddComponent<SpriteRenderer>();
			}
			selectorObject.SetActive(true);
			return selector;
		}

		private static TouchInputModeOption Option(TouchInputModeSelector selector, TouchInputMode mode)
		{
			// Inactive children are included because the options root can be hidden. Array.Find
			// returns null if no option has the mode.
			return Array.Find(selector.OptionsRoot.GetComponentsInChildren<TouchInputModeOption>(true), option => option.InputMode == mode);
		}

		[Fact]
		public void TheSelectorExpandsAndContracts()
		{
			Host.Reset();
			BuildMainMenu();
			TouchInputModeSelector selector = BuildSelector();
			TouchInputModeOption option = Option(selector, TouchInputMode.SteeringWheelSlider);
			// While the selector is contracted, the option buttons cannot be hit.
			Assert.False(option.Button.collider.enabled);

			// Two host seconds are enough for the slide to finish, so progress is near 1.
			selector.Toggle();
			Host.Run(2f);

			Assert.True(selector.OptionsRoot.gameObject.activeSelf);
			Assert.True(selector.SlideProgress > 0.99f);
			Assert.True(option.Button.collider.enabled);
			// When expanded, the second option sits 1.7 units up. The comparison allows 0.01 of
			// error.
			Assert.Equal(new Vector3(0f, 1.7f, 0f), option.transform.localPosition, new Vector3Comparer());

			selector.Toggle();
			Host.Run(2f);

			Assert.False(selector.OptionsRoot.gameObject.activeSelf);
			Assert.True(selector.SlideProgress < 0.01f);
			Assert.False(option.Button.collider.enabled);
		}

		[Fact]
		public void AnOptionSetsAndSavesTheModeAndTheSelectorShowsIt()
		{
			Host.Reset();
			Scene scene = BuildMainMenu();
			TouchInputModeSelector selector = BuildSelector();
			TouchInputModeOption pedals = Option(selector, TouchInputMode.ArrowPedals);
			TouchInputModeOption wheel = Option(selector, TouchInputMode.SteeringWheelSlider);
			// A first run has the ArrowPedals mode, so its status is shown.
			Assert.True(pedals.SpriteRendererStatus.gameObject.activeSelf);
			selector.Toggle();
			// One second of expansion makes the wheel option tappable.
			Host.Run(1f);

			Tap(wheel.Button);

			// The tap sets the profile's mode and stores it as an int in PROFILE_TOUCHINPUTMODE.
			Assert.Equal(TouchInputMode.SteeringWheelSlider, scene.Profile.TouchInputMode);
			Assert.Equal((int)TouchInputMode.SteeringWheelSlider, PlayerPrefs.GetInt("PROFILE_TOUCHINPUTMODE"));
			Assert.True(wheel.SpriteRendererStatus.gameObject.activeSelf);
			Assert.False(pedals.SpriteRendererStatus.gameObject.activeSelf);
			// The tap starts contracting at once, so the colliders are already off. After two more
			// seconds, the options root is hidden.
			Assert.False(wheel.Button.collider.enabled);

			Host.Run(2f);
			Assert.False(selector.OptionsRoot.gameObject.activeSelf);
		}

		[Fact]
		public void ATapOnNothingContractsTheSelector()
		{
			Host.Reset();
			BuildMainMenu();
			TouchInputModeSelector selector = BuildSelector();
			selector.Toggle();
			Host.Run(1f);

			// The pointer is pressed and then released at a point with no option, with a frame
			// between. This makes an empty tap, which contracts the selector.
			Host.SetPointer(new Vector2(10f, 10f), true);
			Host.Frame();
			Host.SetPointer(new Vector2(10f, 10f), false);
			Host.Run(2f);

			Assert.False(selector.OptionsRoot.gameObject.activeSelf);
		}

		/// <summary>
		/// Compares vectors within 0.01 of each other. GetHashCode is constant so that vectors
		/// close together, which Equals accepts, never land in different hash buckets.
		/// </summary>
		private class Vector3Comparer : IEqualityComparer<Vector3>
		{
			public bool Equals(Vector3 a, Vector3 b)
			{
				return Vector3.Distance(a, b) < 0.01f;
			}

			public int GetHashCode(Vector3 v)
			{
				return 0;
			}
		}
	}
}
