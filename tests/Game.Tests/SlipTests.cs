using System.Collections.Generic;
using RenviRel.AI.Agents.Derby.Base;
using RenviRel.Cars.DerbyCar;
using RenviRel.Gameplay.Boosts;
using RenviRel.Gui.Hud.Components;
using RenviRel.Gui.Hud.Parts;
using RenviRel.Gui.Menus.BoostShop;
using RenviRel.Management;
using RenviRel.Management.CarManagement;
using RenviRel.Management.CarManagement.Upgrading;
using RenviRel.Management.Statistics;
using RenviRel.Shop;
using UnityEngine;
using Xunit;
using static Game.Tests.TestKit;
using ZalvaTor.Gui;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using AttackState = RenviRel.AI.Agents.Derby.Endless.States.AttackState;
using Button = ZalvaTor.Gui.Components.Button;

namespace Game.Tests
{
	// Part 8: the five plain slips, one test each.
	public class SlipTests
	{
		// A driver that runs its state machine every frame.
		private class Driver : DerbyCarAI
		{
			protected override void UpdateAI()
			{
				StateMachine.Update();
			}
		}

		private static readonly Sprite UnitSprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f), 100f);

		// A 1 x 1 tile prefab: one sprite renderer that serves as every sprite of the tile.
		private static GameObject Tile(string name, out SpriteRenderer sprite, out Button button)
		{
			GameObject prefab = Host.Prefab(name, typeof(SpriteRenderer), typeof(Button));
			sprite = prefab.GetComponent<SpriteRenderer>();
			sprite.sprite = UnitSprite;
			button = prefab.GetComponent<Button>();
			return prefab;
		}

		// The garage (3 boost slots, the given boosts in its database), the profile and the shop menu.
		private static BoostShopMenu BuildShop(params CarBoost[] boosts)
		{
			ShopManager shop = new GameObject("Shop").AddComponent<ShopManager>();
			shop.ProductDatabase = ScriptableObject.CreateInstance<ShopProductDatabase>();
			shop.ProductDatabase.Products = new List<ShopProduct>();
			new GameObject("Sparrow").AddComponent<Sparrow>();
			new GameObject("Profile").AddComponent<PlayerProfileManager>();
			GarageManager garage = Inactive<GarageManager>("Garage");
			garage.CarDatabase = ScriptableObject.CreateInstance<CarDatabase>();
			garage.CarDatabase.Cars = new List<AdvancedCar>();
			CarUpgradeDatabase upgrades = garage.CarUpgradeDatabase = ScriptableObject.CreateInstance<CarUpgradeDatabase>();
			upgrades.Armor = upgrades.Brakes = upgrades.Engine = upgrades.Wheels = upgrades.Skins = new CarUpgrade[0];
			garage.CarBoostDatabase = ScriptableObject.CreateInstance<CarBoostDatabase>();
			garage.CarBoostDatabase.Boosts = new List<CarBoost>(boosts);
			garage.gameObject.SetActive(true);

			BoostShopMenu menu = Inactive<BoostShopMenu>("BoostShop");
			menu.BoostsRoot = menu.BoostSlotsRoot = menu.transform;
			menu.ButtonBack = menu.ButtonStart = menu.gameObject.AddComponent<Button>();
			menu.BoostDisplaySlotTitles = new[] { UnitSprite, UnitSprite, UnitSprite };
			BoostDisplay display = Tile("Boost", out SpriteRenderer sprite, out Button button).AddComponent<BoostDisplay>();
			display.SpriteRendererIcon = display.SpriteRendererDescription = sprite;
			display.ButtonBuy = button;
			menu.BoostDisplayPrefab = display;
			BoostSlotDisplay slot = Tile("Slot", out sprite, out button).AddComponent<BoostSlotDisplay>();
			slot.SpriteRendererIcon = slot.SpriteRendererTitle = sprite;
			slot.Button = button;
			menu.BoostSlotDisplayPrefab = slot;
			menu.gameObject.SetActive(true);
			return menu;
		}

		private static CarBoost Boost(string id)
		{
			CarBoost boost = ScriptableObject.CreateInstance<CarBoost>();
			boost.ID = id;
			boost.PriceVC = 10;
			return boost;
		}

		// Slip 1: milliseconds show as three digits.
		[Fact]
		public void LapTimeShowsMillisecondsAsThreeDigits()
		{
			Host.Reset();
			DerbyHudPart hud = Inactive<DerbyHudPart>("Hud");
			hud.TextLapTime = hud.gameObject.AddComponent<TextMesh>();

			hud.SetLapTime(75.05f);

			Assert.Equal("01:15.050", hud.TextLapTime.text);
		}

		// Slip 2: every avoidance, not only the first, keeps steering 0.2 s after the way clears.
		[Fact]
		public void EachAvoidanceLastsPastTheClearWay()
		{
			Host.Reset();
			GameObject carObject = new GameObject("Car");
			carObject.AddComponent<Rigidbody>().isKinematic = true;
			DerbyCar car = carObject.AddComponent<DerbyCar>();
			Driver driver = carObject.AddComponent<Driver>();
			driver.Target = new GameObject("Target").transform;
			driver.Target.position = new Vector3(0f, 0f, 20f);
			driver.StateMachine.ChangeState(new AttackState());
			GameObject wall = new GameObject("Wall");
			wall.AddComponent<BoxCollider>();
			wall.transform.position = new Vector3(0f, 0f, 5f);

			for (int avoidance = 0; avoidance < 2; avoidance++)
			{
				wall.SetActive(true);
				Host.Frame();
				wall.SetActive(false);
				Host.Run(0.1f);
				Assert.Equal(car.MaxSteeringAngle, Mathf.Abs(car.SteerInputAngle));
				Host.Run(0.2f);
				Assert.Equal(0f, car.SteerInputAngle);
			}
		}

		// Slip 3: a wheel dragged past its limit to the left is held at it, so dragging back
		// turns it back at once.
		[Fact]
		public void WheelTurnedPastItsLeftLimitIsHeldThere()
		{
			Host.Reset();
			Camera camera = new GameObject("GuiCamera").AddComponent<Camera>();
			camera.orthographic = true;
			new GameObject("Gui").AddComponent<GuiManager>().GuiCamera = camera;
			SteeringWheel wheel = new GameObject("Wheel").AddComponent<SteeringWheel>();
			Vector3 center = camera.WorldToScreenPoint(Vector3.zero);
			// The point at that many degrees clockwise from the top of the wheel.
			System.Func<float, Vector3> at = degrees => center + 100f * new Vector3(Mathf.Sin(degrees * Mathf.Deg2Rad), Mathf.Cos(degrees * Mathf.Deg2Rad), 0f);

			wheel.PressDown(at(0f));
			foreach (float degrees in new[] { -45f, -150f, -150f, -120f })
			{
				wheel.UpdatePressedDown(at(degrees));
			}

			Assert.Equal(-2f / 3f, wheel.SteeringAngle, 3);
		}

		// Slip 4: items sit width + spacing apart around the root, a lone one at its centre.
		[Fact]
		public void ShopItemsAreCenteredWidthAndSpacingApart()
		{
			Host.Reset();
			BoostShopMenu menu = BuildShop(Boost("nitro"));

			Assert.Equal(0f, menu.BoostDisplays[0].transform.position.x, 3);
			Assert.Equal(-1.1f, menu.BoostSlotDisplays[0].transform.position.x, 3);
			Assert.Equal(0f, menu.BoostSlotDisplays[1].transform.position.x, 3);
			Assert.Equal(1.1f, menu.BoostSlotDisplays[2].transform.position.x, 3);
		}

		// Slip 5: tapping a slot emptied earlier deletes nothing and refunds nothing.
		[Fact]
		public void TappingAnEmptiedSlotLeavesTheBoostsAlone()
		{
			Host.Reset();
			CarBoost nitro = Boost("nitro"), ram = Boost("ram");
			BoostShopMenu menu = BuildShop(nitro, ram);
			CarBoostStorage storage = GarageManager.Instance.BoostStorage;
			storage.AddBoost(nitro);
			storage.AddBoost(ram);
			menu.Refresh();
			menu.BoostSlotDisplays[1].Button.Release(Vector3.zero, true);
			storage.DeleteBoost(nitro);
			storage.AddBoost(ram);
			int vc = PlayerProfile.Instance.VCAmount;

			menu.BoostSlotDisplays[1].Button.Release(Vector3.zero, true);

			Assert.Same(ram, storage.GetBoost(0));
			Assert.Equal(vc, PlayerProfile.Instance.VCAmount);
		}
	}
}
