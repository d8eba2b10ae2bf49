/*
 * Builds each scene in code when the host loads it. Register runs Data.Load and then Prefabs,
 * which reads that data, and maps scene names to builders; Start also loads the first scene and
 * runs one frame. Each builder starts with Core, which adds a persistent manager only when its
 * instance is missing, so the first scene makes the managers and later scenes keep them. The main
 * menu and the level share Arena, which hands the prefabs kept in static fields to a new menu
 * manager and HUD each time. PersistentCall turns a uGUI click into a SendMessage call.
 */
using System.Collections.Generic;
using Patches.Billing;
using RenviRel.AI;
using RenviRel.Ads;
using RenviRel.Analytics;
using RenviRel.Analytics.Integrations;
using RenviRel.Billing.Billers.Prime31;
using RenviRel.Cinematics;
using RenviRel.Gui.Components;
using RenviRel.Gui.Components.TouchInputModeSelector;
using RenviRel.Gui.Hud.Components;
using RenviRel.Gui.Hud.Parts;
using RenviRel.Gui.Menus;
using RenviRel.Gui.Menus.BoostShop;
using RenviRel.Gui.Menus.Garage;
using RenviRel.Gui.Menus.GameModes.Endless;
using RenviRel.Gui.Menus.MessageBox.Contents;
using RenviRel.Gui.Menus.Shop;
using RenviRel.Gui.Menus.StartupMessage;
using RenviRel.Input.Touch;
using RenviRel.Management;
using RenviRel.Management.Settings;
using RenviRel.Management.Statistics;
using RenviRel.Shop;
using RenviRel.Shop.Gui;
using RenviRel.Social;
using RenviRel.Social.Services;
using UnityEngine;
using ZalvaTor.Audio;
using ZalvaTor.Camera;
using ZalvaTor.Core;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gui;
using ZalvaTor.Gui.Components;
using ZalvaTor.Gui.Hud;
using ZalvaTor.Gui.Hud.Parts;
using ZalvaTor.Gui.Menu;
using ZalvaTor.Gui.Menus;
using Button = ZalvaTor.Gui.Components.Button;
using Camera = UnityEngine.Camera;
using MessageBox = RenviRel.Gui.MessageBox.MessageBox;

namespace Player
{
	/// <summary>
	/// The scenes the game loads, built in code: "Startup" (the startup message, then "MainMenu"),
	/// "MainMenu" (the menus over the preview mission), the level "TheCity" and the loading scenes
	/// that lead to them. The persistent managers are made by the first scene that finds them missing.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// This is the scene Start loads.
		/// </summary>
		public const string First = "Startup";

		/// <summary>
		/// These are made once by Prefabs during Register and reused by every scene built after
		/// that; they stay null until Register has run.
		/// </summary>
		private static StartupMessageMenu startupMenu;
		private static MenuDatabase menus;
		private static PauseMenu pauseMenu;
		private static List<HudPart> hudParts;
		private static PlayerProfileBar profileBar;
		private static UpgradeInstalledNotifier notifier;
		private static BuyConfirmationMessageBoxContent buyConfirmation;
		private static RewardReceivedMessageBoxContent rewardReceived;
		private static LevelUpRewardMessageBoxContent levelUpReward;
		private static GameService[] gameServices;
		private static AnalyticsIntegration analytics;

		/// <summary>
		/// Makes the data and prefabs and registers the scenes with the host (after Host.Reset).
		/// </summary>
		public static void Register()
		{
			// Data comes first because Prefabs reads Data.Career, Data.Products, Data.Endless and
			// Data.Sprite.
			Data.Load();
			Prefabs();
			Host.RegisterScene("Startup", Startup);
			Host.RegisterScene("MainMenu", MainMenu);
			Host.RegisterScene("TheCity", TheCity);
			// The loading scenes build nothing themselves and only load their target.
			Host.RegisterScene("LoadingMainMenu", () => Application.LoadLevel("MainMenu"));
			Host.RegisterScene("LoadingTheCity", () => Application.LoadLevel("TheCity"));
		}

		/// <summary>
		/// Registers the scenes, loads the first one and runs its first frame.
		/// </summary>
		public static void Start()
		{
			Register();
			Host.LoadScene(First);
			Host.Frame();
		}

		private static void Startup()
		{
			Core();
			// The startup scene gets its own menu manager, whose database holds only the startup
			// message menu rather than the shared database Arena uses.
			Build.Object<MenuManager>("MenuManager", m =>
			{
				m.MenuDatabase = ScriptableObject.CreateInstance<MenuDatabase>();
				m.MenuDatabase.Menus.Add(startupMenu);
			});
			Build.Object<StartupMessageManager>("StartupMessageManager");
		}

		private static void MainMenu()
		{
			Core();
			Arena(false);
			Build.Object<MainMenuManager>("MainMenuManager", m =>
			{
				// The main menu shows the preview mission, and its music clip carries only a name.
				m.Mission = Data.Preview;
				m.MusicSource = Build.Child<AudioSource>(m.gameObject, "Music");
				m.MusicSource.clip = new AudioClip { name = "Music" };
			});
		}

		private static void TheCity()
		{
			Core();
			// Passing true adds the touch player, which the main menu does not get.
			Arena(true);
			Build.Object<Cutscene>("SpawnOpponentCutscene");
			Build.Object<Cutscene>("OpponentDestroyedCutscene");
			// A developer's check, run from its context menu item "Test" as in the editor.
			Build.Object<TestThingLel>("TestThingLel", t => t.Target = Build.Object<DynamicTarget>("DynamicTarget"));
		}

		// The persistent managers, made by the first scene that finds them missing (a copy would
		// remove itself).
		private static void Core()
		{
			// Each call passes the manager's current instance, so a later scene finds it and skips
			// it; only the first scene runs the setup lambdas.
			Persistent<AwesomeCore>(AwesomeCore.Instance);
			Persistent<GuiManager>(GuiManager.Instance, gui =>
			{
				gui.GuiLayer = Build.GuiLayer;
				gui.GuiCamera = Build.Child<Camera>(gui.gameObject, "GuiCamera");
				gui.GuiCamera.orthographic = true;
				gui.UiRoot = Build.Child<UiRoot>(gui.gameObject, "UiRoot");
				gui.UiRoot.Root = gui.UiRoot.gameObject.AddComponent<RectTransform>();
				gui.UiRoot.MenuRoot = Build.Child<RectTransform>(gui.UiRoot.gameObject, "MenuRoot");
				gui.UiRoot.Camera = Build.Child<Camera>(gui.gameObject, "UiCamera");
			});
			Persistent<Sparrow>(Sparrow.GetInstance(), SparrowConfig);
			Persistent<SettingsManager>(SettingsManager.Instance, s =>
			{
				s.SettingsDatabase = s.gameObject.AddComponent<SettingsDatabase>();
				// The manager gets the same list that Data.Load filled, not a copy.
				s.SettingsDatabase.Settings = Data.Settings;
			});
			Persistent<BillingManager>(BillingManager.Instance, b =>
			{
				// There is a single biller, added to the manager's own object.
				b.Billers = new Biller[] { b.gameObject.AddComponent<Prime31GoogleBiller>() };
				b.StoreProducts = Data.StoreProducts;
			});
			Persistent<ShopManager>(ShopManager.Instance, s =>
			{
				s.ProductDatabase = Data.CarProducts;
				s.VirtualProductDatabase = Data.Products;
				s.Currencies = Data.Currencies;
			});
			Persistent<PlayerProfileManager>(PlayerProfileManager.Instance, p =>
			{
				p.PlayerProfileBarPrefab = profileBar;
				p.Levels = Data.Levels;
			});
			Persistent<GarageManager>(GarageManager.Instance, g =>
			{
				g.CarDatabase = Data.Cars;
				g.CarUpgradeDatabase = Data.Upgrades;
				g.CarBoostDatabase = Data.Boosts;
				// The default unlocked car is the first one in the database, which is also the one
				// priced at zero in the shop.
				g.DefaultUnlockedCar = Data.Cars.Cars[0];
			});
			Persistent<AIManager>(AIManager.Instance, a =>
			{
				a.DriverDatabase = Data.Drivers;
				a.RaceCarAISettingsDatabase = Data.RaceSettings;
			});
			Persistent<AdManager>(Manager<Patches.Ads.AdManager>.Instance);
			// Analytics and game services get prefabs made in Prefabs, so Register must have run
			// before this point.
			Persistent<AnalyticsManager>(AnalyticsManager.Instance, a => a.AnalyticsIntegrationPrefab = analytics);
			Persistent<GameServiceManager>(GameServiceManager.Instance, g => g.GameServicePrefabs = gameServices);
			Persistent<AudioManager>(AudioManager.Instance);
		}

		private static void Persistent<T>(Object existing, System.Action<T> init = null) where T : Component
		{
			// The caller passes the instance in, so each manager's own accessor does the lookup.
			// Unity's == on Object treats a destroyed instance as null, so a destroyed manager is
			// made again, on a new object named after the type.
			if (existing == null)
			{
				Build.Object<T>(typeof(T).Name, init);
			}
		}

		// The ad and config core, in development mode so that the editor's test ad serves every
		// placement; each config component removes itself when it is switched off or unconfigured.
		private static void SparrowConfig(Sparrow sparrow)
		{
			sparrow.developmentMode = true;
			sparrow.appVersion = "1.0";
			sparrow.vcName = "Diamonds";
			// The three earn_ placements are rewarded, and earn_boost is the one the boost shop's
			// free boost button asks for; the other three give no reward.
			sparrow.adPlacements = new[]
			{
				Placement("earn_diamonds", SfAd.AdType.Interstitial, true), Placement("earn_money", SfAd.AdType.Interstitial, true),
				Placement("earn_boost", SfAd.AdType.Interstitial, true), Placement("game_over", SfAd.AdType.Interstitial, false),
				Placement("main_menu", SfAd.AdType.Interstitial, false), Placement("more_games", SfAd.AdType.MoreApps, false)
			};
			// The test ad unit is a host prefab that carries TestAdUnit.
			Build.Child<SfEditorTestAds>(sparrow.gameObject, "EditorTestAds").prefabTestAd = Host.Prefab("TestAd", typeof(TestAdUnit)).transform;
			Build.Child<SfEmptyAdConfig>(sparrow.gameObject, "EmptyAds");
			Build.Child<SfAdMobConfig>(sparrow.gameObject, "AdMob");
			Build.Child<SfFlurryConfig>(sparrow.gameObject, "Flurry");
			Build.Child<SfFuseboxxConfig>(sparrow.gameObject, "Fuseboxx");
			Build.Child<SfFacebookConfig>(sparrow.gameObject, "Facebook").fabebookPageUrl = "http://www.studio.example/facebook";
		}

		// A placement asks the networks in this order; an integration takes only the kinds of
		// ad it supports (AdMob no rewarded or MoreApps, Fuse no MoreApps, its prompt only rewarded).
		private static SfLibAdPlacement Placement(string id, SfAd.AdType type, bool rewarded)
		{
			// Every placement gets its own array of five provider entries, each holding only a
			// provider name; rewarded sets Rewards.Required, otherwise Rewards.Disabled.
			return new SfLibAdPlacement
			{
				id = id, adType = type, rewards = rewarded ? SfAd.Rewards.Required : SfAd.Rewards.Disabled,
				providers = System.Array.ConvertAll(new[] { "admob", "fuse-notify", "fuse", "editor", "empty" }, name => new SfLibAdPlacementProviderData { _provider = name })
			};
		}

		// What the main menu and the level share: the menus, the mission and its game mode, the
		// HUD, the world and its camera.
		private static void Arena(bool level)
		{
			// Each scene gets a new menu manager, fed the menus, pause menu, notifier and message
			// box contents that Prefabs made.
			Build.Object<OcMenuManager>("MenuManager", m =>
			{
				m.MenuDatabase = menus;
				m.PauseMenu = pauseMenu;
				m.UpgradeInstallerNotifier = notifier;
				m.BuyConfirmationContent = buyConfirmation;
				m.RewardReceivedContent = rewardReceived;
				m.LevelUpRewardContent = levelUpReward;
			});
			Build.Object<OcMissionManager>("MissionManager");
			Build.Object<GameModeManager>("GameModeManager");
			Build.Object<HudManager>("HudManager", h => h.HudPartPrefabs = hudParts);
			// The MainCamera tag is what Camera.main looks for; the FOV tuner and the camera
			// interface sit on the same object.
			Camera main = Build.Object<Camera>("MainCamera", c => c.gameObject.tag = "MainCamera");
			main.gameObject.AddComponent<FovTuner>();
			Build.Object<CameraManager>("CameraManager", c => c.CameraInterface = main.gameObject.AddComponent<CameraInterface>());
			Build.Object<WorldManager>("WorldManager", w =>
			{
				GameObject ground = Build.Child(w.gameObject, "Ground", Data.Arena);
				// The ground mesh has bounds only, 100 by 1 by 100, with no vertices; it sits at
				// Data.Arena, where the game modes' spawn rings are centred.
				ground.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(100f, 1f, 100f)) };
				w.Ground = ground.AddComponent<MeshRenderer>();
				if (level)
				{
					w.MainPlayer = w.gameObject.AddComponent<TouchPlayer>();
				}
			});
		}

		private static void Prefabs()
		{
			startupMenu = Build.Prefab<StartupMessageMenu>("StartupMessageMenu");
			pauseMenu = Build.Prefab<PauseMenu>("PauseMenu");
			profileBar = Build.Prefab<PlayerProfileBar>("PlayerProfileBar", null, true);
			notifier = Build.Prefab<UpgradeInstalledNotifier>("UpgradeInstalledNotifier", n =>
			{
				n.SlidePanel = Build.Child<RectTransform>(n.gameObject, "SlidePanel").gameObject.AddComponent<SlidePanel>();
				// The panel starts at its hidden position, 200 up, and its shown position is -60.
				n.SlidePanel.HiddenPosition = new Vector2(0f, 200f);
				n.SlidePanel.ShownPosition = new Vector2(0f, -60f);
				n.SlidePanel.GetComponent<RectTransform>().anchoredPosition = n.SlidePanel.HiddenPosition;
				Build.Child<UnityEngine.UI.Text>(n.SlidePanel.gameObject, "TextNotice").text = "Upgrade installed!";
			}, true);
			buyConfirmation = Build.Prefab<BuyConfirmationMessageBoxContent>("BuyConfirmation");
			rewardReceived = Build.Prefab<RewardReceivedMessageBoxContent>("RewardReceived");
			levelUpReward = Build.Prefab<LevelUpRewardMessageBoxContent>("LevelUpReward");
			// All three message box contents show the same two currency icons.
			foreach (CurrencyBox box in new[] { buyConfirmation.CurrencyBox, rewardReceived.CurrencyBox, levelUpReward.CurrencyBox })
			{
				box.IconDollars = Data.Sprite("Dollars");
				box.IconVC = Data.Sprite("Diamonds");
			}
			analytics = Host.Prefab("GameAnalytics").AddComponent<GameAnalyticsIntegration>();
			gameServices = new GameService[]
			{
				Service<GameCenterGameService>("Game Center"), Service<GameCircleGameService>("GameCircle"), Service<GooglePlayGameService>("Google Play Games")
			};
			((GameCircleGameService)gameServices[1]).GameCircleManagerPrefab = Host.Prefab("GameCircleManager").AddComponent<AmazonNativePlugin.GameCircleManager>();

			menus = ScriptableObject.CreateInstance<MenuDatabase>();
			// The order of this list is used below: the last entry has to stay the endless game
			// over menu, which the line after the list reads by position.
			menus.Menus.AddRange(new Menu[]
			{
				MainMenuPrefab(), MissionSelectPrefab(), CarSelectionPrefab(), Build.Prefab<CarUpgradeMenu>("CarUpgradeMenu"),
				BoostShopPrefab(), ShopPrefab(), MessageBoxPrefab(), pauseMenu,
				Build.Prefab<GameOverCauseMenu>("GameOverCauseMenu", m => m.CauseRearWheelsGone = Label(m.gameObject, "CauseRearWheelsGone", "Disqualified: both rear wheels lost", false)),
				Build.Prefab<EndPositionMenu>("EndPositionMenu", m =>
				{
					m.SupportsBackButton = false;
					// There are six end place sprites, as many as a game mode has spawn points.
					m.EndPositionSprites = Sprites("1st", "2nd", "3rd", "4th", "5th", "6th");
				}),
				Build.Prefab<GeneralGameOverMenu>("GeneralGameOverMenu", m =>
				{
					m.SupportsBackButton = false;
					m.RankingsRoot = Build.Child(m.gameObject, "RankingsRoot", new Vector3(0f, -1f, 0f)).AddComponent<GuiComponent>();
					// Each ranking row goes half a unit below the one before it.
					m.RankingsRoot.childrenSpacing = new Vector3(0f, -0.5f, 0f);
				}),
				Build.Prefab<CutsceneControlMenu>("CutsceneControlMenu"),
				Build.Prefab<EndlessTutorialMenu>("EndlessTutorialMenu", m =>
				{
					m.TextsRoot = Build.Child(m.gameObject, "TextsRoot", new Vector3(0f, -4.6f, 0f)).transform;
					// Each tutorial page starts hidden; every Label call in this file passes
					// false.
					Label(m.TextsRoot.gameObject, "Page1", "Wreck the opponent to end the wave.", false);
					Label(m.TextsRoot.gameObject, "Page2", "Each wave brings a tougher opponent.", false);
					Label(m.TextsRoot.gameObject, "Page3", "Time, best smash, wave and health multiply your score.", false);
				}),
				Build.Prefab<EndlessWaveResultMenu>("EndlessWaveResultMenu"),
				Build.Prefab<EndlessGameOverMenu>("EndlessGameOverMenu")
			});
			// This reads the last menu and casts it, so putting a different menu last would break
			// the cast; the icon goes on that menu's game service button.
			Build.Child<GameServiceIconDisplay>(((EndlessGameOverMenu)menus.Menus[menus.Menus.Count - 1]).ButtonGameService.gameObject, "Icon");

			hudParts = new List<HudPart> { CarHudPrefab(), DerbyHudPrefab(), Build.Prefab<MessageHudPart>("MessageHud") };
			// The countdown uses sprites named 1, 2 and 3, then a GO! sprite.
			hudParts.Add(Build.Prefab<CountdownHudPart>("CountdownHud", c =>
			{
				c.CountSprites = Sprites("1", "2", "3");
				c.SpriteGo = Data.Sprite("GO!");
			}));
			// The loop runs after the countdown part is added, so all four HUD parts are put at z
			// 6.
			foreach (HudPart part in hudParts)
			{
				part.transform.position = new Vector3(0f, 0f, 6f);
			}
		}

		private static GameService Service<T>(string screenName) where T : GameService
		{
			// The screen name serves as the prefab name, the ScreenName and the icon sprite's
			// name.
			T service = Host.Prefab(screenName).AddComponent<T>();
			service.ScreenName = screenName;
			service.Icon = Data.Sprite(screenName);
			return service;
		}

		private static Sprite[] Sprites(params string[] names)
		{
			// Gives one blank named sprite per name, in the same order.
			return System.Array.ConvertAll(names, Data.Sprite);
		}

		private static Transform Label(GameObject parent, string name, string text, bool active)
		{
			// Makes a TextMesh child whose active flag the caller sets, and returns its transform.
			TextMesh label = Build.Child<TextMesh>(parent, name);
			label.text = text;
			label.gameObject.SetActive(active);
			return label.transform;
		}

		private static void Under(Component root, params Component[] items)
		{
			foreach (Component item in items)
			{
				// Setting transform.parent keeps each item's world position, so only its parent
				// changes; hiding the root then hides the items too.
				item.transform.parent = root.transform;
			}
		}

		// The main menu, with the touch mode selector and the button that toggles it (the call the
		// editor wires into a uGUI button's onClick).
		private static OcMainMenu MainMenuPrefab()
		{
			return Build.Prefab<OcMainMenu>("OcMainMenu", m =>
			{
				m.SupportsBackButton = false;
				m.EndlessMission = Data.Endless;
				TouchInputModeSelector selector = Build.Child<TouchInputModeSelector>(m.gameObject, "TouchInputModeSelector", new Vector3(7.2f, -4.2f, 0f));
				selector.OptionsRoot = Build.Child(selector.gameObject, "Options").transform;
				// The options root starts at the selector's slide start scale.
				selector.OptionsRoot.localScale = selector.SlideStartScale;
				// There is one option per TouchInputMode value, named after it, each with a status
				// sprite named selected.
				foreach (TouchInputMode mode in System.Enum.GetValues(typeof(TouchInputMode)))
				{
					TouchInputModeOption option = Build.Child<TouchInputModeOption>(selector.OptionsRoot.gameObject, mode.ToString());
					option.InputMode = mode;
					// Build.Add returns a Component, which is cast to the ZalvaTor Button alias.
					option.Button = (Button)Build.Add(option.gameObject, typeof(Button));
					option.SpriteRendererStatus = Build.Child<SpriteRenderer>(option.gameObject, "Status");
					option.SpriteRendererStatus.sprite = Data.Sprite("selected");
				}
				PersistentCall facebook = Build.Child<PersistentCall>(m.gameObject, "FacebookIcon");
				// NpButton is stored in a UnityEngine.UI.Button field, so it derives from that
				// type; a click sends OnClick to the Facebook icon's object.
				facebook.Button = facebook.gameObject.AddComponent<NpButton>();
				facebook.Target = facebook.gameObject.AddComponent<SfFacebookIcon>();
				facebook.Method = "OnClick";
				PersistentCall call = Build.Child<PersistentCall>(m.gameObject, "ButtonTouchMode");
				call.Button = call.gameObject.AddComponent<NpButton>();
				call.Target = selector;
				call.Method = "Toggle";
			});
		}

		// The career map: two groups of mission slots, the second open once the first is done.
		private static MissionSelectMenu MissionSelectPrefab()
		{
			return Build.Prefab<MissionSelectMenu>("MissionSelectMenu", m =>
			{
				RectTransform root = Build.Child<RectTransform>(m.gameObject, "MissionSlotsRoot");
				m.MissionSlotsRoot = root;
				MissionSlotGroup first = Build.Child<MissionSlotGroup>(root.gameObject, "Rookies");
				MissionSlotGroup second = Build.Child<MissionSlotGroup>(root.gameObject, "Pros");
				// The second group names the first as its preceding group.
				second.PrecedingGroup = first;
				for (int i = 0; i < Data.Career.Count; i++)
				{
					// The first two career missions go to Rookies and the rest to Pros: with three
					// missions, i = 0 and 1 go to the first group and i = 2 to the second. Each
					// slot is named after its mission.
					Build.Child<MissionSlot>((i < 2 ? first : second).gameObject, Data.Career[i].Name).Mission = Data.Career[i];
				}
				m.ScrollRect = Build.Child<MissionSelectScrollRect>(m.gameObject, "ScrollRect");
				m.ScrollRect.content = root;
			}, true);
		}

		private static CarSelectionMenu CarSelectionPrefab()
		{
			return Build.Prefab<CarSelectionMenu>("CarSelectionMenu", m =>
			{
				// Both headers share the same position, y 4.7.
				m.HeaderCareer = Build.Child<SpriteRenderer>(m.gameObject, "HeaderCareer", new Vector3(0f, 4.7f, 0f));
				m.HeaderCareer.sprite = Data.Sprite("Career");
				m.HeaderEndless = Build.Child<SpriteRenderer>(m.gameObject, "HeaderEndless", new Vector3(0f, 4.7f, 0f));
				m.HeaderEndless.sprite = Data.Sprite("Endless");
				m.Carousel = Build.Child<Carousel>(m.gameObject, "Carousel");
				m.Carousel.PageIndicatorsRoot = Build.Child(m.gameObject, "PageIndicators", new Vector3(0f, -4.6f, 0f)).transform;
				// Page indicators are spaced 1.1 apart along x, under a root at y -4.6.
				m.Carousel.IndicatorSpacing = new Vector3(1.1f, 0f, 0f);
			});
		}

		private static BoostShopMenu BoostShopPrefab()
		{
			return Build.Prefab<BoostShopMenu>("BoostShopMenu", m =>
			{
				// The three slot titles match the three slots the derby HUD's boost bar gets.
				m.BoostDisplaySlotTitles = Sprites("Slot 1", "Slot 2", "Slot 3");
				RewardedAdButton free = Build.Child<RewardedAdButton>(m.gameObject, "ButtonFreeBoost", new Vector3(0f, -4.2f, 0f));
				// earn_boost is one of the rewarded placements set up in SparrowConfig.
				free.AdPlacementName = "earn_boost";
				Build.Wire(free, 1);
				m.ButtonFreeBoost = free;
			});
		}

		// The shop: a box for each product on sale.
		private static ShopMenu ShopPrefab()
		{
			return Build.Prefab<ShopMenu>("ShopMenu", m =>
			{
				m.BoxesRoot = Build.Child(m.gameObject, "BoxesRoot", new Vector3(0f, 3f, 0f)).transform;
				// Every virtual product gets a box, remove_ads included, stacked 1.2 apart going
				// down: box i sits at y -1.2 * i under a root at y 3, so the third box is at -2.4.
				for (int i = 0; i < Data.Products.Products.Count; i++)
				{
					ShopProductBox box = Build.Child<ShopProductBox>(m.BoxesRoot.gameObject, Data.Products.Products[i].ID, new Vector3(0f, -1.2f * i, 0f));
					// The product is written into the box's private virtualProduct field by
					// reflection; if that field were renamed, GetField would return null and
					// SetValue would throw.
					typeof(ShopProductBox).GetField("virtualProduct", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(box, Data.Products.Products[i]);
					Build.Wire(box, 1);
				}
			});
		}

		// The message box, drawn in front of the menu it opens over, with a full-screen back that
		// takes the touches meant for what it covers.
		private static MessageBox MessageBoxPrefab()
		{
			return Build.Prefab<MessageBox>("MessageBox", m =>
			{
				// The back sits at z -0.5, and the content and title at z -1, in front of it.
				Build.Child<BoxCollider>(m.gameObject, "Back", new Vector3(0f, 0f, -0.5f)).size = new Vector3(20f, 12f, 0.1f);
				m.ContentRoot = Build.Child(m.gameObject, "ContentRoot", new Vector3(0f, 0f, -1f)).transform;
				m.TitleText = Build.Child<TextMesh>(m.gameObject, "TitleText", new Vector3(0f, 4.8f, -1f));
			});
		}

		// The driving controls, each under the root that the touch mode shows.
		private static CarHudPart CarHudPrefab()
		{
			CarHudPart hud = Build.Prefab<CarHudPart>("CarHud");
			// Each Under call groups one touch mode's controls under that mode's root, leaving
			// them where they are.
			Under(hud.SteeringButtonsRoot, hud.ButtonArrowLeft, hud.ButtonArrowRight);
			Under(hud.AccelPedalsRoot, hud.ButtonPedalAccel, hud.ButtonPedalReverse);
			Under(hud.AccelPedalsGyroRoot, hud.ButtonPedalAccelGyro, hud.ButtonPedalReverseGyro);
			Under(hud.SteeringWheelRoot, hud.SteeringWheel);
			Under(hud.NitroRoot, hud.ButtonNitro, hud.NitroRenderer);
			// The brake slider is placed 1.2 to the right of the accelerator slider's local
			// position, then joins it under the accelerator slider root.
			DecelerationSlider brake = Build.Child<DecelerationSlider>(hud.gameObject, "SliderBrake", hud.SliderAccel.transform.localPosition + Vector3.right * 1.2f);
			Build.Wire(brake, 1);
			Under(hud.AccelSliderRoot, hud.SliderAccel, brake);
			return hud;
		}

		private static DerbyHudPart DerbyHudPrefab()
		{
			DerbyHudPart hud = Build.Prefab<DerbyHudPart>("DerbyHud");
			Under(hud.DestructionDetailsRoot, hud.TextDestructionPosition);
			Under(hud.RaceDetailsRoot, hud.TextRaceLap, hud.TextRacePosition);
			Under(hud.ScoreRoot, hud.TextScore, hud.TextScoreBuffer);
			// The boost bar gets three slots, named Slot1 to Slot3.
			for (int i = 0; i < 3; i++)
			{
				Build.Child<SpriteRenderer>(hud.BoostBar.SlotsRoot.gameObject, "Slot" + (i + 1));
			}
			return hud;
		}
	}

	/// <summary>
	/// A call that the editor keeps in a uGUI button's onClick: a click sends the method to the
	/// target.
	/// </summary>
	public class PersistentCall : MonoBehaviour
	{
		/// <summary>
		/// Button has to be set by the time Awake runs, since Awake adds the listener to it.
		/// </summary>
		public UnityEngine.UI.Button Button;
		public Component Target;
		public string Method;

		private void Awake()
		{
			// SendMessage calls the named method on every MonoBehaviour of the target's
			// GameObject, so the method is found by name when the click happens, not through
			// Target's type.
			Button.onClick.AddListener(() => Target.SendMessage(Method));
		}
	}
}
