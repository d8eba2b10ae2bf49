/*
 * Builds every game asset in memory, with no files: databases are ScriptableObject instances made
 * by Asset, while cars, drivers, virtual products and game modes are components on host prefabs.
 * Load fills the public static fields in a fixed order, because later steps read earlier ones:
 * drivers take their cars from Cars, and StoreProducts is derived from Products. Each helper below
 * Load builds one kind of entry and sets only the fields the game reads. Sprites and meshes carry
 * a name or a shape, but no image.
 */
using System.Collections.Generic;
using Patches.Billing;
using RenviRel.AI.Agents.Derby.Racing;
using RenviRel.AI.Profiles;
using RenviRel.Cars.DerbyCar;
using RenviRel.Cars.DerbyCar.Components;
using RenviRel.Gameplay.Boosts;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gameplay.GameModes.Derby.Destruction;
using RenviRel.Gameplay.GameModes.Derby.Endless;
using RenviRel.Gameplay.Missions;
using RenviRel.Management.CarManagement;
using RenviRel.Management.CarManagement.Upgrading;
using RenviRel.Management.Settings;
using RenviRel.Management.Statistics;
using RenviRel.Shop;
using RenviRel.Shop.VirtualProducts;
using RenviRel.Social;
using UnityEngine;
using ZalvaTor.Props.Vehicles.BaseVehicle;
using ZalvaTor.Props.Vehicles.BaseVehicle.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Components;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar.Configurating;

namespace Player
{
	/// <summary>
	/// The game's assets, in code: missions, cars, drivers, products, boosts, upgrades, levels and
	/// settings. Art is blank.
	/// </summary>
	public static class Data
	{
		// The middle of the level, away from the GUI, which the GUI camera sees at the origin.
		public static readonly Vector3 Arena = new Vector3(0f, 0f, 1000f);

		/// <summary>
		/// These fields are null until Load runs, and the scene builders read them, so Load has to
		/// come first.
		/// </summary>
		public static List<DerbyMission> Career;
		public static DerbyMission Preview, Endless;
		public static CarDatabase Cars;
		public static ShopProductDatabase CarProducts;
		public static VirtualProductDatabase Products;
		public static List<Product> StoreProducts;
		public static Currency[] Currencies;
		public static CarUpgradeDatabase Upgrades;
		public static CarBoostDatabase Boosts;
		public static DriverDatabase Drivers;
		public static RaceCarAISettingsDatabase RaceSettings;
		public static PlayerProfileManager.PlayerLevel[] Levels;
		public static List<DatabaseEntry> Settings;

		public static void Load()
		{
			Cars = Asset<CarDatabase>("Cars");
			// Order matters here: Driver picks its car by index into this list, and the garage
			// takes the first car as its default unlocked one.
			Cars.Cars = new List<AdvancedCar> { Car("car_1", "Rustbucket", 400f, 100f), Car("car_2", "Bulldog", 480f, 130f), Car("car_3", "Juggernaut", 560f, 170f) };
			CarProducts = Asset<ShopProductDatabase>("CarProducts");
			// Prices are matched to cars by ID; car_1 costs nothing in either currency.
			CarProducts.Products = new List<ShopProduct> { Price("car_1", 0, 0), Price("car_2", 1500, 15), Price("car_3", 4000, 40) };

			Products = Asset<VirtualProductDatabase>("Products");
			// remove_ads grants no VC and is the only entry flagged as removing ads.
			Products.Products = new List<VirtualProduct> { Virtual("vc_small", 50, false), Virtual("vc_large", 250, false), Virtual("remove_ads", 0, true) };
			StoreProducts = new List<Product>();
			// The billing list mirrors Products one for one: the ad-removing product is
			// NonConsumable and the VC packs are Consumable.
			foreach (VirtualProduct p in Products.Products)
			{
				StoreProducts.Add(new Product { Id = p.ID, Type = p.RemovesAds ? ProductType.NonConsumable : ProductType.Consumable });
			}
			// There is one entry per currency type, giving the plural name and text colour shown
			// for it.
			Currencies = new[]
			{
				new Currency { Type = CurrencyType.Dollars, NamePlural = "Dollars", TextColor = Color.green },
				new Currency { Type = CurrencyType.VC, NamePlural = "Diamonds", TextColor = Color.cyan },
				new Currency { Type = CurrencyType.HC, NamePlural = "Coins", TextColor = Color.yellow }
			};

			Upgrades = Asset<CarUpgradeDatabase>("Upgrades");
			// Each mechanical slot holds a single upgrade that raises its own level by 1; Upgrade
			// sets one price for all of them.
			Upgrades.Armor = new[] { Upgrade("armor_1", new UpgradeLevels { Armor = 1 }) };
			Upgrades.Brakes = new[] { Upgrade("brakes_1", new UpgradeLevels { Brakes = 1 }) };
			Upgrades.Engine = new[] { Upgrade("engine_1", new UpgradeLevels { Engine = 1 }) };
			Upgrades.Wheels = new[] { Upgrade("wheels_1", new UpgradeLevels { Wheels = 1 }) };
			CarUpgrade skin = Upgrade("skin_flames", new UpgradeLevels());
			// The cast to Shader makes the compiler choose the Material(Shader) constructor over
			// Material(Material), which a bare null could not decide between; the material carries
			// only a name.
			skin.Skin = new Material((Shader)null) { name = "Flames" };
			CarUpgrade chrome = Upgrade("skin_chrome", new UpgradeLevels());
			chrome.Skin = new Material((Shader)null) { name = "Chrome" };
			// Flames keeps the default SkinTarget, while chrome targets the wheels.
			chrome.SkinTarget = CarSkinTarget.Wheels;
			Upgrades.Skins = new[] { skin, chrome };

			Boosts = Asset<CarBoostDatabase>("Boosts");
			// Each boost raises one level by 2, twice what the matching single upgrade gives.
			Boosts.Boosts = new List<CarBoost> { Boost("armor", "Armor Plating", new UpgradeLevels { Armor = 2 }), Boost("turbo", "Turbo", new UpgradeLevels { Engine = 2 }), Boost("tyres", "Tough Tyres", new UpgradeLevels { Wheels = 2 }), Boost("brakes", "Racing Brakes", new UpgradeLevels { Brakes = 2 }) };

			Drivers = Asset<DriverDatabase>("Drivers");
			// The middle number indexes Cars.Cars, so 0 is Rustbucket and 2 is Juggernaut; an
			// index past the list's end throws in Driver.
			Drivers.DriverProfiles = new List<DriverProfile> { Driver("Rex", 0, AggressivenessLevel.Normal), Driver("Duke", 1, AggressivenessLevel.Mild), Driver("Vex", 0, AggressivenessLevel.Aggressive), Driver("Brick", 2, AggressivenessLevel.Aggressive) };
			RaceSettings = Asset<RaceCarAISettingsDatabase>("RaceSettings");
			// Both AI settings bounds are default instances.
			RaceSettings.MinimumSettings = new RaceCarAISettings();
			RaceSettings.MaximumSettings = new RaceCarAISettings();

			// There are four levels, each built from the XP value and the VC reward passed to
			// Level.
			Levels = new[] { Level(200, 10), Level(600, 20), Level(1500, 30), Level(3000, 50) };

			DestructionDerbyGameMode derby = GameMode<DestructionDerbyGameMode>("DestructionDerby");
			// After the game mode, the arguments are opponents, entry fee, AI difficulty, then
			// money and XP rewards per rank; the three career missions share one destruction derby
			// mode prefab.
			Career = new List<DerbyMission>
			{
				Mission("derby_1", 1, "Rookie Rumble", derby, 2, 0, 0.2f, new[] { 500, 250, 100 }, new[] { 300, 150, 50 }),
				Mission("derby_2", 2, "Scrapyard Brawl", derby, 3, 250, 0.5f, new[] { 1200, 600, 300 }, new[] { 500, 300, 150 }),
				Mission("derby_3", 3, "Steel Crown", derby, 4, 1000, 0.8f, new[] { 3000, 1500, 700 }, new[] { 900, 500, 250 })
			};
			// Preview and Endless pay no rank rewards and get empty arrays; Endless has zero
			// opponents and its own endless mode prefab.
			Preview = Mission("preview", 0, "Preview", derby, 2, 0, 0.2f, new int[0], new int[0]);
			Endless = Mission("endless", 0, "Endless", GameMode<EndlessGameMode>("Endless"), 0, 0, 0.3f, new int[0], new int[0]);
			Endless.Leaderboard = Asset<Leaderboard>("Endless high scores");
			// The chained assignment gives the local, Google Play and Amazon IDs the same value.
			Endless.Leaderboard.LocalID = Endless.Leaderboard.GooglePlayID = Endless.Leaderboard.AmazonID = "endless_highscore";

			Settings = new List<DatabaseEntry>();
			// This is a flat list of key, value, key, value, which the loop below reads in pairs.
			string[] settings =
			{
				"cx_msg_text", "By playing you accept the terms of use.",
				"cx_msg_moreurl", "http://www.studio.example/terms",
				"cx_msg_morelabel", "Terms",
				"cx_msg_oklabel", "Accept",
				"cx_msg_style", "terms",
				"sf_uihidetime", "0.5"
			};
			// The loop steps by two, reading settings[i] as the key and settings[i + 1] as its
			// value, so 12 strings give 6 entries; an odd count would push the last i + 1 past the
			// end and throw.
			for (int i = 0; i < settings.Length; i += 2)
			{
				Settings.Add(new DatabaseEntry { Key = settings[i], Value = settings[i + 1] });
			}
		}

		/// <summary>
		/// Makes a blank sprite that carries only the name: no texture, a 100 by 100 rect and a
		/// centred pivot. It is used wherever an icon or title image is needed.
		/// </summary>
		public static Sprite Sprite(string name)
		{
			Sprite sprite = UnityEngine.Sprite.Create(null, new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f));
			sprite.name = name;
			return sprite;
		}

		/// <summary>
		/// Makes an in-memory instance of the ScriptableObject type and names it; nothing is saved.
		/// </summary>
		private static T Asset<T>(string name) where T : ScriptableObject
		{
			T asset = ScriptableObject.CreateInstance<T>();
			asset.name = name;
			return asset;
		}

		// A derby car: a body collider (one damage section) on the Vehicles layer, four wheels (the
		// rear ones third and fourth), a centre of mass, nitro, skinnable meshes that dent, audio, and
		// bumpers and a door that break off (the door jointed and denting). The body mesh is on the
		// root, whose Rigidbody gets the car's collisions.
		private static DerbyCar Car(string id, string name, float torque, float health)
		{
			// The layer and the root Rigidbody are set before DerbyCar and the breakable parts are
			// added, because BreakablePart joints the door to that root body.
			GameObject prefab = Host.Prefab(name);
			prefab.layer = LayerMask.NameToLayer("Vehicles");
			prefab.AddComponent<Rigidbody>();
			GameObject body = Build.Child(prefab, "Body", new Vector3(0f, 0.6f, 0f));
			BoxCollider bodyCollider = body.AddComponent<BoxCollider>();
			bodyCollider.size = new Vector3(2f, 1.2f, 4f);
			body.AddComponent<BoxColliderSection>();
			// The root's mesh is built at the body child's offset and size, so it sits where the
			// body collider is.
			prefab.AddComponent<MeshFilter>().sharedMesh = Mesh(body.transform.localPosition, bodyCollider.size);
			prefab.AddComponent<MeshRenderer>();
			DerbyCar car = prefab.AddComponent<DerbyCar>();
			BreakablePart(car, "FrontBumper", new Vector3(0f, 0.4f, 2.1f), new Vector3(2f, 0.4f, 0.2f), false);
			BreakablePart(car, "RearBumper", new Vector3(0f, 0.4f, -2.1f), new Vector3(2f, 0.4f, 0.2f), false);
			BreakablePart(car, "DoorLeft", new Vector3(-1.05f, 0.6f, 0f), new Vector3(0.1f, 0.8f, 1.4f), true);
			car.ID = id;
			car.MotorTorque = torque;
			car.HasNitro = true;
			car.COM = Build.Child(prefab, "COM", new Vector3(0f, 0.3f, 0f)).transform;
			List<MeshRenderer> wheelRenderers = new List<MeshRenderer>();
			foreach (string wheel in new[] { "WheelFL", "WheelFR", "WheelRL", "WheelRR" })
			{
				// Names ending in L go to x -0.9 and the rest to 0.9; character 5 is F or R, which
				// puts front wheels at z 1.4 and rear ones at z -1.4. So WheelFL sits at (-0.9,
				// 0.4, 1.4) and WheelRR at (0.9, 0.4, -1.4).
				GameObject w = Build.Child(prefab, wheel, new Vector3(wheel.EndsWith("L") ? -0.9f : 0.9f, 0.4f, wheel[5] == 'F' ? 1.4f : -1.4f));
				car.WheelData.Add(new WheelData { Collider = w.AddComponent<WheelCollider>() });
				wheelRenderers.Add(w.AddComponent<MeshRenderer>());
			}
			DerbyCarDamage damage = prefab.AddComponent<DerbyCarDamage>();
			// The body collider is the only entry in the damage list, at full multiplier; the
			// bumper and door colliders are not in it.
			damage.Colliders = new List<ColliderDamageModifier> { new ColliderDamageModifier { Collider = bodyCollider, DamageMultiplier = 1f } };
			damage.MaxHealth = health;
			DerbyCarVisuals visuals = prefab.AddComponent<DerbyCarVisuals>();
			// The mesh that dents is the root's, the same one built from the body box.
			visuals.BodyMeshes = new[] { prefab.GetComponent<MeshFilter>() };
			visuals.DeformMeshes = true;
			visuals.DeformRadius = 1.5f;
			visuals.WheelRenderers = wheelRenderers.ToArray();
			visuals.RoofNumberPlate = Build.Child(prefab, "RoofNumberPlate", Vector3.up * 1.3f);
			visuals.RoofNumberPlateText = visuals.RoofNumberPlate.AddComponent<TextMesh>();
			prefab.AddComponent<CarConfigurator>();
			Build.Child(prefab, "Audio", Vector3.zero).AddComponent<AudioSource>();
			prefab.AddComponent<VehicleAudio>();
			return car;
		}

		// A part of the car that wears and breaks off: a box collider of the given size; a jointed
		// one is held by a fixed joint and has a mesh that dents.
		private static void BreakablePart(DerbyCar car, string name, Vector3 position, Vector3 size, bool jointed)
		{
			// The part is made as a child of the car's root.
			GameObject part = Build.Child(car.gameObject, name, position);
			part.AddComponent<BoxCollider>().size = size;
			if (jointed)
			{
				part.AddComponent<Rigidbody>();
				// car.rigidbody is read when the joint is made, so Car adds the root Rigidbody
				// before calling this.
				part.AddComponent<FixedJoint>().connectedBody = car.rigidbody;
				part.AddComponent<MeshFilter>().sharedMesh = Mesh(Vector3.zero, size);
				part.AddComponent<MeshRenderer>();
			}
			// HasJoints and UseMeshDeformation both follow jointed, so the bumpers get neither and
			// have no body or mesh of their own.
			car.BreakableParts.Add(new Vehicle.BreakablePart { Target = part.transform, HasJoints = jointed, UseMeshDeformation = jointed });
		}

		// A blank mesh: the 3 x 3 x 3 points of a grid over the box of the given centre and size.
		private static Mesh Mesh(Vector3 center, Vector3 size)
		{
			// 27 = 3 x 3 x 3 vertices, with no triangles.
			Vector3[] vertices = new Vector3[27];
			for (int i = 0; i < vertices.Length; i++)
			{
				// i % 3, i / 3 % 3 and i / 9 give the x, y and z grid index from 0 to 2;
				// subtracting 1 turns it into -1, 0 or 1, which is then scaled by half the size.
				// For the body box, centre (0, 0.6, 0) and size (2, 1.2, 4), i = 0 gives (-1, 0,
				// -2), i = 13 the centre and i = 26 gives (1, 1.2, 2).
				vertices[i] = center + Vector3.Scale(size * 0.5f, new Vector3(i % 3 - 1, i / 3 % 3 - 1, i / 9 - 1));
			}
			return new Mesh { vertices = vertices };
		}

		private static ShopProduct Price(string id, int dollars, int vc)
		{
			// The asset name and the ID are the same string.
			ShopProduct product = Asset<ShopProduct>(id);
			product.ID = id;
			product.PriceDollars = dollars;
			product.PriceVC = vc;
			return product;
		}

		private static VirtualProduct Virtual(string id, int vc, bool removesAds)
		{
			// A virtual product is a component on its own host prefab, and its title sprite is
			// named after the ID.
			VirtualProduct product = Host.Prefab(id).AddComponent<VirtualProduct>();
			product.ID = id;
			product.VCAmount = vc;
			product.RemovesAds = removesAds;
			product.SpriteTitle = Sprite(id);
			return product;
		}

		private static CarUpgrade Upgrade(string id, UpgradeLevels levels)
		{
			CarUpgrade upgrade = Asset<CarUpgrade>(id);
			upgrade.ID = id;
			upgrade.Levels = levels;
			// Every upgrade, skins included, costs 500 dollars and 5 VC.
			upgrade.PriceDollars = 500;
			upgrade.PriceVC = 5;
			return upgrade;
		}

		private static CarBoost Boost(string id, string name, UpgradeLevels levels)
		{
			CarBoost boost = Asset<CarBoost>(id);
			boost.ID = id;
			boost.Name = name;
			// The icon sprite is named after the display name.
			boost.Icon = Sprite(name);
			boost.Description = Sprite("");
			// Only a VC price is set, 10 for each boost.
			boost.PriceVC = 10;
			boost.Levels = levels;
			return boost;
		}

		private static DriverProfile Driver(string name, int car, AggressivenessLevel aggressiveness)
		{
			DriverProfile driver = Host.Prefab(name).AddComponent<DriverProfile>();
			driver.Name = name;
			// This reads Cars, so Load has to fill it before making drivers.
			driver.CarPrefab = Cars.Cars[car];
			driver.Aggressiveness = aggressiveness;
			// Every driver gets a red indicator.
			driver.IndicatorColor = Color.red;
			return driver;
		}

		public static PlayerProfileManager.PlayerLevel Level(int xp, int rewardVC)
		{
			return new PlayerProfileManager.PlayerLevel { XP = xp, RewardVC = rewardVC };
		}

		// A game mode prefab with six spawn points in a ring, facing the middle.
		private static T GameMode<T>(string name) where T : DerbyGameMode
		{
			// The mode's prefab is placed at Arena.
			T mode = Host.Prefab(name).AddComponent<T>();
			mode.transform.position = Arena;
			mode.SpawnPoints = new Transform[6];
			for (int i = 0; i < mode.SpawnPoints.Length; i++)
			{
				// Point i is the offset (0, 0.5, -20) turned by i x 60 degrees about the up axis,
				// which puts the six points on a ring 20 units from the mode. The rotation uses
				// the same angle, so forward points at the centre: point 0 at z -20 faces +z, and
				// point 3 at z +20 faces -z.
				Transform point = Build.Child(mode.gameObject, "SpawnPoint" + (i + 1), Quaternion.Euler(0f, i * 60f, 0f) * new Vector3(0f, 0.5f, -20f)).transform;
				point.rotation = Quaternion.Euler(0f, i * 60f, 0f);
				mode.SpawnPoints[i] = point;
			}
			mode.CollisionFeedbackSettings = new CollisionFeedbackSettings();
			// Body matches the name given to each car's body child, the one that carries the
			// BoxColliderSection.
			mode.CollisionFeedbackSettings.ScreenNames.Add(new CollisionFeedbackSettings.SectionScreenName { Section = "Body", ScreenName = "SMASH!" });
			return mode;
		}

		private static DerbyMission Mission(string id, int number, string name, DerbyGameMode mode, int opponents, int fee, float difficulty, int[] money, int[] xp)
		{
			// The asset is named by the display name, not by the ID.
			DerbyMission mission = Asset<DerbyMission>(name);
			mission.ID = id;
			mission.Number = number;
			mission.Name = name;
			// Every mission loads the same level and the same minimap sprite.
			mission.LevelName = "TheCity";
			mission.GameMode = mode;
			mission.LevelMinimapImage = Sprite("TheCity map");
			mission.Opponents = opponents;
			mission.EntryFee = fee;
			mission.AIDifficulty = difficulty;
			mission.RewardMoneyPerRank = money;
			mission.XPRewardPerRank = xp;
			return mission;
		}
	}
}
