/*
 * The tests play the destruction derby side of the game from the startup scene, each one replaying
 * typed lines (taps, waits, holds, back presses and crashes between named cars) and then asserting
 * on the active menu, the player profile, stored PlayerPrefs and the screen dump that "show"
 * returns. Start, ToMap and ToShop give every test the same entry path, and StartDerby carries on
 * through the countdown into a live match. Tests that need stored progress set PlayerPrefs between
 * Host.Reset and Scenes.Start. A test that starts the game again calls FreshRunAttribute.Begin so
 * the second start behaves like a new run. The helpers read static singletons, so tests share
 * state and the assembly runs them one at a time.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Player;
using RenviRel.AI.Agents.Derby.Destruction;
using RenviRel.AI.Agents.Derby.Racing;
using RenviRel.AI.Pathing;
using RenviRel.Cars.DerbyCar;
using RenviRel.Gameplay.GameModes.Derby;
using RenviRel.Gameplay.GameModes.Derby.Destruction;
using RenviRel.Gui.Components;
using RenviRel.Gui.Hud.Parts;
using RenviRel.Gui.Menus;
using RenviRel.Gui.Menus.BoostShop;
using RenviRel.Gui.Menus.Garage;
using RenviRel.Gui.Menus.StartupMessage;
using RenviRel.Input.Touch;
using RenviRel.Management;
using RenviRel.Management.Statistics;
using UnityEngine;
using Xunit;
using static Game.Tests.TestKit;
using ZalvaTor.Core;
using ZalvaTor.Core.Managers;
using ZalvaTor.Gameplay.GameMode;
using ZalvaTor.Gameplay.Mission;
using ZalvaTor.Gui.Menus;
using ZalvaTor.Props.Vehicles.Cars.AdvancedCar;
using MessageBox = RenviRel.Gui.MessageBox.MessageBox;

namespace Game.Tests
{
	// Part 4's jobs run from the start (player/): the startup message, the main menu, the career
	// map, the garage, the boost shop, the destruction derby with its AI drivers and HUD, typed as
	// a person would at the player.
	public class DerbyTests
	{
		/// <summary>
		/// The OK tap dismisses the startup message and Career opens the mission map with its
		/// default mission selected.
		/// </summary>
		private static readonly string[] ToMap = { "tap ButtonOK", "tap ButtonCareer" };
		/// <summary>
		/// StartButton takes the selected mission into the garage and ButtonNext moves on to the
		/// boost shop, where ButtonStart begins the level.
		/// </summary>
		private static readonly string[] ToShop = { "tap ButtonOK", "tap ButtonCareer", "tap StartButton", "tap ButtonNext" };

		/// <summary>
		/// Host.Reset runs before Scenes.Start so every test starts from the same host state. Tests
		/// that must seed PlayerPrefs call these steps themselves with their settings in between.
		/// </summary>
		private static void Start(params string[] lines)
		{
			Host.Reset();
			Scenes.Start();
			Play(lines);
		}

		/// <summary>
		/// This is read again on each use, so after every Play it reports whatever menu the
		/// replayed lines left open.
		/// </summary>
		private static Menu Top
		{
			get { return Manager<MenuManager>.Instance.ActiveMenu; }
		}

		private static PlayerProfile Profile
		{
			get { return PlayerProfile.Instance; }
		}

		/// <summary>
		/// The as cast gives null outside a destruction derby, so a test that reads this in another
		/// mode fails with a null reference rather than a wrong value.
		/// </summary>
		private static DestructionDerbyGameMode Mode
		{
			get { return GameModeManager.Instance.GameMode as DestructionDerbyGameMode; }
		}

		/// <summary>
		/// First throws if no AI driver has the name. The bots here are Rex and Duke, in that
		/// order.
		/// </summary>
		private static AdvancedCar Bot(string driver)
		{
			return Mode.AICars.First(ai => ai.DriverProfile.Name == driver).Car;
		}

		/// <summary>
		/// The dump has one line per control, such as "text Name: value", "bar Name: 20%" or
		/// "button Name (locked)", so asserts match whole substrings of it.
		/// </summary>
		private static string Show()
		{
			return Commands.Execute("show");
		}

		// The level after the countdown (3-2-1-Go, a second each).
		private static void StartDerby()
		{
			Start(ToShop);
			// At 2.6 s the countdown test already finds the cars released, so a 3.1 s wait always
			// starts play with the countdown over.
			Play("tap ButtonStart", "wait 3.1");
		}

		[Fact]
		public void StartupMessageShowsMoreInfoOpensItsUrlAndOkGoesToTheMainMenu()
		{
			Start();
			Assert.IsType<StartupMessageMenu>(Top);
			Assert.Contains("text TextMessage: By playing you accept the terms of use.", Show());

			Play("tap ButtonMoreInfo");
			Assert.Equal("http://www.studio.example/terms", Host.OpenedUrl);
			// More info only opens the page and leaves the startup level loaded. Only OK moves on
			// to the main menu.
			Assert.Equal("Startup", Application.loadedLevelName);

			Play("tap ButtonOK");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.IsType<OcMainMenu>(Top);
		}

		[Fact]
		public void MainMenuPlaysMusicRunsThePreviewDerbyAndLeadsToTheEndlessGarage()
		{
			Start("tap ButtonOK");

			Assert.True(MainMenuManager.Instance.MusicSource.isPlaying);
			// Behind the main menu a preview derby is running with three cars.
			Assert.Equal(3, Mode.SpawnedCars.Count);
			Assert.IsType<OcMainMenu>(Top);
			Assert.NotNull(PlayerProfileBar.Instance);

			Play("tap ButtonEndless");
			CarSelectionMenu garage = Assert.IsType<CarSelectionMenu>(Top);
			// Endless sets its mission before the garage opens, and the garage then shows the
			// endless header instead of the career one.
			Assert.Same(Data.Endless, MissionManager.Mission);
			Assert.True(garage.HeaderEndless.gameObject.activeSelf);
			Assert.False(garage.HeaderCareer.gameObject.activeSelf);
			Assert.True(garage.ButtonNext.gameObject.activeSelf);
		}

		[Fact]
		public void CareerMapShowsAMissionsDetailsAndStartChecksTheEntryFee()
		{
			Start(ToMap);
			Assert.IsType<MissionSelectMenu>(Top);
			Assert.Contains("text MissionNameText: Rookie Rumble", Show());

			// Tapping a mission on the map only selects it and fills the details panel. Nothing is
			// paid until Start.
			Play("tap Scrapyard Brawl");
			string shown = Show();
			Assert.Contains("text MissionNameText: Scrapyard Brawl", shown);
			Assert.Contains("text EarningsText: 1200", shown);
			Assert.Contains("text EntryFeeText: 250", shown);

			Play("tap StartButton");
			Assert.IsType<MessageBox>(Top);
			// With too little money the box opens and the selected mission is not yet made
			// current.
			Assert.NotSame(Data.Career[1], MissionManager.Mission);

			Play("tap ButtonNo");
			// Exactly the fee is enough. A balance of 250 against a 250 fee passes the check.
			Profile.Dollars = 250;
			Play("tap StartButton");
			CarSelectionMenu garage = Assert.IsType<CarSelectionMenu>(Top);
			Assert.Same(Data.Career[1], MissionManager.Mission);
			Assert.True(garage.ButtonNext.gameObject.activeSelf);
			// Entering the garage does not take the fee. The boost shop test shows it being paid
			// only when the level loads.
			Assert.Equal(250, Profile.Dollars);
		}

		[Fact]
		public void AMissionIsLockedUntilThePrecedingGroupIsFinishedOrTheDeveloperUnlocksAll()
		{
			Start(ToMap);
			// The balance is large enough that only the lock can stop the start.
			Profile.Dollars = 2000;
			Assert.Contains("button Steel Crown (locked)", Show());
			// A locked mission is listed but cannot be tapped, and StartButton still starts the
			// first mission.
			Assert.Equal("No control \"Steel Crown\" on screen.", Commands.Execute("tap Steel Crown"));
			Play("tap StartButton");
			Assert.Same(Data.Career[0], MissionManager.Mission);

			Host.Reset();
			// Before resets the main menu ad flag only once per test. This second start in the
			// same test needs it cleared again so the first main menu is skipped as in a new run.
			FreshRunAttribute.Begin();
			// Best places of 1 and 2 in the first two missions finish the preceding group, so
			// Steel Crown opens.
			PlayerPrefs.SetInt("MISSION_RANKING_HIGHESTPLACE_derby_1", 1);
			PlayerPrefs.SetInt("MISSION_RANKING_HIGHESTPLACE_derby_2", 2);
			Scenes.Start();
			Play(ToMap);
			Profile.Dollars = 2000;
			Play("tap Steel Crown", "tap StartButton");
			Assert.Same(Data.Career[2], MissionManager.Mission);

			Host.Reset();
			FreshRunAttribute.Begin();
			Scenes.Start();
			Play("tap ButtonOK");
			// The flag is set on the map menu held in the menu database before Career is tapped,
			// so it already applies when the map opens.
			Manager<MenuManager>.Instance.MenuDatabase.Menus.OfType<MissionSelectMenu>().First().DeveloperUnlockAll = true;
			Play("tap ButtonCareer", "tap Steel Crown");
			Assert.Contains("text MissionNameText: Steel Crown", Show());
		}

		[Fact]
		public void GarageBrowsesBuysALockedCarSelectsUnlockedOnesAndLeadsToUpgradeAndTheBoostShop()
		{
			Start(ToMap);
			Play("tap StartButton", "tap ButtonNextCar");
			// The first car's garage opens. ButtonNextCar shows the next, locked car, with its
			// price box shown and Next hidden.
			CarSelectionMenu garage = Assert.IsType<CarSelectionMenu>(Top);
			GarageManager cars = GarageManager.Instance;
			Assert.Equal("Bulldog", garage.TextCarName.text);
			Assert.True(garage.PriceBox.gameObject.activeSelf);
			Assert.False(garage.ButtonNext.gameObject.activeSelf);
			// Browsing onto a locked car does not select it. SlotNumber stays at 1, the first car.
			Assert.Equal(1, cars.SelectedCarSlot.SlotNumber);

			Profile.Dollars = 1600;
			Play("tap BoxCoinsButton", "tap YesButton");
			Assert.True(cars.CarSlots[1].IsUnlocked);
			// 1600 less the Bulldog's price leaves 100, so the car costs 1500. Buying selects it,
			// and SlotNumber 2 belongs to CarSlots[1].
			Assert.Equal(100, Profile.Dollars);
			Assert.Equal(2, cars.SelectedCarSlot.SlotNumber);
			Assert.True(garage.ButtonNext.gameObject.activeSelf);

			Play("tap ButtonPreviousCar");
			Assert.Equal(1, cars.SelectedCarSlot.SlotNumber);
			Play("tap ButtonNextCar", "tap ButtonUpgrade");
			// The upgrade menu opens for the car shown in the garage, which here is the bought
			// Bulldog.
			Assert.Same(cars.CarSlots[1], Assert.IsType<CarUpgradeMenu>(Top).CarSlot);
			Play("back", "tap ButtonNext");
			Assert.IsType<BoostShopMenu>(Top);
		}

		[Fact]
		public void UpgradeMenuBuysTheNextUpgradeAndPicksOrBuysASkinWhichTheGarageAndTheNextCarCarry()
		{
			Start(ToMap);
			Play("tap StartButton", "tap ButtonUpgrade");
			Profile.Dollars = 1000;
			// The first buy takes one armor step, shown as a 20% bar. After the second ButtonArmor
			// tap no coin purchase box is left on screen.
			Play("tap ButtonArmor", "tap BoxCoinsButton", "tap YesButton", "tap ButtonArmor");
			Assert.Contains("bar BarArmor: 20%", Show());
			Assert.DoesNotContain("BoxCoinsButton", Show());

			Play("tap ButtonBodySkin", "tap BoxVCButton");
			// The diamond price opens a message box, which No closes without buying.
			Assert.IsType<MessageBox>(Top);
			Play("tap ButtonNo", "tap BoxCoinsButton", "tap YesButton");
			// The armor step and the skin together use up the whole 1000.
			Assert.Equal(0, Profile.Dollars);
			Play("tap ButtonBodySkin");
			// Tapping ButtonBodySkin cycles through the skins: first none ("-"), then the bought
			// Flames.
			Assert.Contains("text TextBodySkin: -", Show());
			Play("tap ButtonBodySkin");
			Assert.Contains("text TextBodySkin: Flames", Show());
			Assert.IsType<CarUpgradeMenu>(Top);

			Play("back");
			Assert.Contains("bar BarArmor: 20%", Show());
			Play("tap ButtonNext", "tap ButtonStart");
			// The match car uses the upgraded MaxArmor of 10 and the Flames material.
			Assert.Equal(10f, Mode.PlayerCar.VehicleDamage.MaxArmor);
			Assert.Equal("Flames", Mode.PlayerCar.VehicleVisuals.BodyMeshes[0].renderer.material.name);
		}

		[Fact]
		public void BoostShopSellsABoostForVcRefundsItAndStartPaysTheFeeAndLoadsTheLevel()
		{
			Start("tap ButtonOK", "tap ButtonCareer", "tap Scrapyard Brawl");
			Profile.Dollars = 300;
			Play("tap StartButton", "tap ButtonNext");
			// From this point 300 dollars covers Scrapyard Brawl's 250 fee, and the diamonds cover
			// one boost.
			Profile.VCAmount = 15;
			// Every boost costs the shop's one price, which a refund gives back.
			GarageManager.Instance.CarBoostDatabase.Boosts.ForEach(boost => boost.PriceVC = 25);
			Play("tap ButtonBuy#2");
			Assert.Equal("Turbo", GarageManager.Instance.BoostStorage.Boosts[0].Name);
			// 15 less 10 leaves 5, so the shop charges 10 whatever the boost's own PriceVC says.
			Assert.Equal(5, Profile.VCAmount);
			// Button#1 is the first storage slot. Emptying it returns the 10 diamonds.
			Play("tap Button#1");
			Assert.Null(GarageManager.Instance.BoostStorage.Boosts[0]);
			Assert.Equal(15, Profile.VCAmount);

			// One dollar short of the 250 fee: a box opens and the main menu level stays loaded.
			Profile.Dollars = 249;
			Play("tap ButtonStart");
			Assert.IsType<MessageBox>(Top);
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Play("tap ButtonNo");
			Profile.Dollars = 300;
			Play("tap ButtonStart");
			Assert.Equal("TheCity", Application.loadedLevelName);
			// 300 less the 250 fee leaves 50, and the new balance is saved to PlayerPrefs at once.
			Assert.Equal(50, Profile.Dollars);
			Assert.Equal(50, PlayerPrefs.GetInt("PROFILE_DOLLARS"));
		}

		// A bought boost's button hides, so "already active" is not reachable by a tap.
		[Fact]
		public void BoostShopRefusesTooLittleVcAndAFullStorage()
		{
			Start(ToShop);
			Profile.VCAmount = 25;
			// At 10 a boost, two buys leave 5 of the 25, and the third is refused with the third
			// slot still empty.
			Play("tap ButtonBuy#1", "tap ButtonBuy#1", "tap ButtonBuy#1");
			Assert.Contains("Insufficient <color=#00FFFFFF>Diamonds</color>", Show());
			Assert.Equal(5, Profile.VCAmount);
			Assert.Null(GarageManager.Instance.BoostStorage.Boosts[2]);

			Play("tap ButtonNo");
			Profile.VCAmount = 10;
			// The storage holds three boosts. With 10 diamonds the third buy succeeds, and the
			// fourth is refused because the slots are full, not for lack of diamonds.
			Play("tap ButtonBuy#1", "tap ButtonBuy#1");
			Assert.Contains("No empty boost slots left.", Show());
			Assert.Equal(0, Profile.VCAmount);
			Assert.Equal(new[] { "Armor Plating", "Turbo", "Tough Tyres" }, GarageManager.Instance.BoostStorage.Boosts.Select(b => b.Name));
		}

		[Fact]
		public void CountdownHoldsTheCarsThenReleasesThem()
		{
			Start(ToShop);
			Play("tap ButtonStart", "wait 1");
			Assert.False(Mode.IsCountdownFinished);
			Assert.All(Mode.AICars, ai => Assert.False(ai.enabled));
			Assert.False(WorldManager.Instance.MainPlayer.ProcessInput);
			// During the countdown the player's accelerator is overridden to full brake with no
			// motor.
			Assert.Contains("motor 0.00, brake 1.00", Commands.Execute("hold ButtonPedalAccel 0.5"));

			Play("wait 1.6");
			Assert.True(Mode.IsCountdownFinished);
			Assert.All(Mode.AICars, ai => Assert.True(ai.enabled));
			// From 1 s plus 1.6 s the cars are free, and the same pedal gives full motor.
			Assert.Contains("motor 1.00, brake 0.00", Commands.Execute("hold ButtonPedalAccel 0.1"));
		}

		[Fact]
		public void DerbySpawnsTheBotsAndTheLastCarStandingWinsRankMoneyXpAndTheBestPlace()
		{
			StartDerby();
			Assert.Equal(new[] { "Rex", "Duke" }, Mode.AICars.Select(ai => ai.DriverProfile.Name));
			Assert.Equal(3, Mode.SpawnedCars.Count);
			// A bot that is approaching its target drives at 0.6 motor.
			Assert.Equal(0.6f, Bot("Rex").MotorInput, 3);

			// In a crash both named cars take damage. Rex is broken first and so ranks last.
			Play("crash Player Rex 50", "crash Player Rex 50", "crash Player Rex 50", "crash Duke Rex 50");
			Assert.True(Bot("Rex").VehicleDamage.IsBroken);
			// One broken car out of three does not end the match.
			Assert.False(Mode.HasFinished);
			Play("crash Rex Duke 50", "crash Rex Duke 50", "crash Rex Duke 50", "crash Rex Duke 50", "crash Rex Duke 50");

			Assert.True(Mode.PlayerWon);
			Assert.Equal(new[] { Mode.PlayerCar, Bot("Duke"), Bot("Rex") }, Mode.Rankings);
			// These amounts come from this mission's first-place reward with the crash money
			// added. The same values are saved to PlayerPrefs and become the best place.
			Assert.Equal(575, Profile.Dollars);
			Assert.Equal(300, Profile.XP);
			Assert.Equal(575, PlayerPrefs.GetInt("PROFILE_DOLLARS"));
			Assert.Equal(1, PlayerPrefs.GetInt("MISSION_RANKING_HIGHESTPLACE_derby_1"));
			Assert.IsType<EndPositionMenu>(Top);
		}

		[Fact]
		public void ThePlayersWreckEndsTheMatchLastKeepingABetterBestPlaceAndClearsTheBoosts()
		{
			Start(ToShop);
			PlayerPrefs.SetInt("MISSION_RANKING_HIGHESTPLACE_derby_1", 2);
			Profile.VCAmount = 10;
			Play("tap ButtonBuy#4", "tap ButtonStart", "wait 3.1");
			Play("crash Player Duke 50", "crash Player Duke 50", "crash Player Duke 50", "crash Player Duke 50");

			Assert.Equal(GameOverCause.PlayerWrecked, Mode.GameOverCause);
			// The player's wreck ends the match with the player third of three.
			Assert.Equal(3, Mode.FindPositionInRankings(Mode.PlayerCar));
			Assert.Equal(175, Profile.Dollars);
			Assert.Equal(50, Profile.XP);
			// A stored best place of 2 is better than this 3, so it is kept.
			Assert.Equal(2, PlayerPrefs.GetInt("MISSION_RANKING_HIGHESTPLACE_derby_1"));
			// Any boost bought for the match is used up, and every storage slot is empty
			// afterwards.
			Assert.All(GarageManager.Instance.BoostStorage.Boosts, Assert.Null);
			Assert.IsType<EndPositionMenu>(Top);
		}

		[Fact]
		public void CrashesWearAPartUntilItBreaksOffAndDentTheHitMeshes()
		{
			StartDerby();
			Play("crash Player:FrontBumper Rex 50");
			// One 50-speed hit takes the front bumper from 100 to 50 and dents the body.
			Assert.Contains("parts: FrontBumper 50/100, RearBumper 100/100, DoorLeft 100/100; body dented", Show());

			Play("crash Player:FrontBumper Rex 50", "crash Player:DoorLeft Duke 30");
			// A second hit breaks the bumper off and removes its object from the car. A 30-speed
			// hit on the door dents it without wearing it.
			Assert.Contains("parts: FrontBumper broken off, RearBumper 100/100, DoorLeft 100/100 dented; body dented", Show());
			Assert.Null(Mode.PlayerCar.transform.Find("FrontBumper"));
		}

		[Fact]
		public void CrashMoneyAndFeedbackComeOnlyFromThePlayersHitsOverFiveDamageAndWrecks()
		{
			StartDerby();
			// A weak hit from the player earns nothing, and a crash between two bots earns
			// nothing.
			Play("crash Player Rex 20", "crash Rex Duke 30");
			Assert.Equal(0, Mode.Rewards.CrashMoney);

			Play("crash Player Rex 30");
			// A 30-speed player hit earns 9 crash money and shows the SMASH message with that
			// amount.
			Assert.Equal(9, Mode.Rewards.CrashMoney);
			string shown = Show();
			Assert.Contains("text TextMessage: SMASH!", shown);
			Assert.Contains("text TextRewardMoney: 9", shown);

			Bot("Rex").VehicleDamage.Health = 5f;
			Play("crash Player Rex 30");
			// Wrecking Rex adds a flat 100 to the 9 already earned, giving 109. Its message names
			// the wrecked car and shows up after the earlier one, here within 3.5 s.
			Assert.Equal(109, Mode.Rewards.CrashMoney);
			Play("wait 3.5");
			shown = Show();
			Assert.Contains("text TextMessage: Rex", shown);
			Assert.Contains("text TextRewardMoney: 100", shown);
		}

		[Fact]
		public void LosingBothRearWheelsDisqualifiesWithTheCauseMenuFirst()
		{
			StartDerby();
			Play("crash Player:WheelRL Duke:WheelFL 60", "crash Player:WheelRL Duke:WheelFL 60");
			// WheelData[2] is the rear left wheel. Two 60-speed hits break it, but one lost rear
			// wheel does not end the match.
			Assert.True(Mode.PlayerCar.WheelData[2].IsBroken);
			Assert.False(Mode.HasFinished);

			Play("crash Player:WheelRR Duke:WheelFR 60", "crash Player:WheelRR Duke:WheelFR 60");
			Assert.True(Mode.HasFinished);
			Assert.Equal(GameOverCause.PlayerRearWheelsGone, Mode.GameOverCause);
			// The cause menu comes first, and the end position menu follows after 3.1 s.
			Assert.True(Assert.IsType<GameOverCauseMenu>(Top).CauseRearWheelsGone.gameObject.activeSelf);
			Play("wait 3.1");
			Assert.IsType<EndPositionMenu>(Top);
		}

		// Fourth of four is past the mission's rank rewards: crash money only.
		[Fact]
		public void TheResultsLeadToTheMapRestartTheMissionWithoutTheFeeOrGoHome()
		{
			Start("tap ButtonOK", "tap ButtonCareer", "tap Scrapyard Brawl");
			Profile.Dollars = 250;
			Play("tap StartButton", "tap ButtonNext", "tap ButtonStart", "wait 3.1");
			Play("crash Player Duke 50", "crash Player Duke 50", "crash Player Duke 50", "crash Player Duke 50");
			Play("back", "tap ButtonNext", "tap Skip Ad", "wait 1", "back");
			Assert.IsType<GeneralGameOverMenu>(Top);
			Assert.Contains("text TextPosition: 4", Show());
			// The 250 fee was paid on start, leaving 0, so the 75 is that run's crash money.
			Assert.Equal(75, Profile.Dollars);

			Play("tap ButtonNext");
			Assert.IsType<MissionSelectMenu>(Top);
			Play("back", "tap ButtonRestart", "wait 3.1");
			Assert.Equal("TheCity", Application.loadedLevelName);
			Assert.False(Mode.HasFinished);
			Assert.Same(Data.Career[1], MissionManager.Mission);
			// A restart plays the same mission again without paying the fee a second time.
			Assert.Equal(75, Profile.Dollars);

			Play("crash Player Duke 50", "crash Player Duke 50", "crash Player Duke 50", "crash Player Duke 50");
			Play("tap ButtonNext", "tap Skip Ad", "wait 1", "tap ButtonHome");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.IsType<OcMainMenu>(Top);
		}

		[Fact]
		public void TheBackKeyLeavesTheMainMenuOpenAndABoxTakesTheTouchesMeantForWhatItCovers()
		{
			Start("tap ButtonOK", "back", "back");
			Assert.IsType<OcMainMenu>(Top);

			Play("tap ButtonCareer", "tap Scrapyard Brawl", "tap StartButton");
			// A tap is refused when another control covers its target, and the refusal names the
			// covering control.
			Assert.Equal("\"Rookie Rumble\" is covered by \"Back\".", Commands.Execute("tap Rookie Rumble"));
			Assert.IsType<MessageBox>(Top);
			Play("tap ButtonNo");
			Profile.Dollars = 5000;
			Play("tap ButtonGarage", "tap ButtonNextCar", "tap BoxCoinsButton");
			Assert.Equal("\"ButtonNextCar\" is covered by \"Back\".", Commands.Execute("tap ButtonNextCar"));
			Play("tap YesButton");
			// Yes on the covering box buys the Bulldog and selects it.
			Assert.Equal("Bulldog", GarageManager.Instance.SelectedCarSlot.Car.name);
		}

		[Fact]
		public void BotsTargetACarApproachChargeWhenCloseAndBackOutWhenStuck()
		{
			StartDerby();
			DestructionDerbyCarAI rex = Mode.AICars[0];
			// A bot's target is always another car, never itself.
			Assert.Contains(rex.Target, Mode.SpawnedCars.Where(car => car != rex.Car).Select(car => car.transform));
			float side = rex.transform.InverseTransformPoint(rex.Target.position).x;
			// InverseTransformPoint gives the target's offset in the bot's frame. A target on the
			// right (positive x) gets a positive steering angle.
			Assert.Equal(Math.Sign(side), Math.Sign(rex.Car.SteerInputAngle));
			Assert.Equal(0.6f, rex.Car.MotorInput, 3);

			rex.transform.position = rex.Target.position + Vector3.right * 10f;
			Play("wait 0.1");
			// Within 10 m of its target the bot charges at full motor.
			Assert.Equal(1f, rex.Car.MotorInput);

			Play("wait 2");
			// After 2 s pressed against the target without getting clear, the bot switches to
			// UnstuckState and reverses at full motor. After 1.5 s more it drives forward again.
			Assert.Equal(-1f, rex.Car.MotorInput);
			Assert.Matches(@"car Rex: .*\n  parts: .*\n  ai: state UnstuckState, target \w+, motor -1\.00", Show());
			Play("wait 1.5");
			Assert.Equal(1f, rex.Car.MotorInput);
		}

		// Aggro starts at 1 to 2; a car out of contact for 5 s draws 1 a second, the last attacker
		// 2 a second. The player has been idle since the spawn, Duke only until he hits Rex.
		[Fact]
		public void ABotTurnsOnTheCarThatHitItLast()
		{
			StartDerby();
			// Duke's hit makes him Rex's last attacker, and within 4 s Rex turns on him.
			Play("crash Duke Rex 20", "wait 4");
			Assert.Same(Bot("Duke").transform, Mode.AICars[0].Target);
			Play("crash Player Rex 20", "wait 8");
			Assert.Same(Mode.PlayerCar.transform, Mode.AICars[0].Target);
		}

		[Fact]
		public void HudShowsHealthArmorNitroTheRemainingCarsTheMinimapAndTheOpponentsMarkers()
		{
			Start(ToShop);
			Profile.VCAmount = 10;
			Play("tap ButtonBuy#1", "tap ButtonStart", "wait 3.1");
			// Buy#1 is Armor Plating, so the match starts with a full armor bar.
			Assert.Contains("bar ArmorBar: 100%", Show());
			Assert.Contains("bar NitroRenderer: 100%", Show());
			Commands.Execute("hold ButtonNitro 1");
			// Holding nitro for 1 s drains 20% of it.
			Assert.Contains("bar NitroRenderer: 80%", Show());
			DerbyHudPart hud = UnityEngine.Object.FindObjectOfType<DerbyHudPart>();
			Assert.Equal(3, hud.Minimap.GetComponentsInChildren<SpriteRenderer>().Count(r => r.name == "CarArrow"));
			// The minimap has an arrow for each of the three cars. The health indicator has a
			// sprite only for each of the two opponents.
			Assert.Equal(2, hud.CarHealthIndicator.GetComponentsInChildren<SpriteRenderer>().Length);

			Play("crash Duke Player 50");
			string shown = Show();
			// The armor plating takes the hit and is used up, and only 5 health is lost.
			Assert.Contains("bar HealthBar: 95%", shown);
			Assert.Contains("bar ArmorBar: 0%", shown);
			Assert.Contains("text HealthText: 95", shown);
			Assert.Contains("text TextDestructionPosition: 3", shown);

			Bot("Rex").VehicleDamage.Health = 1f;
			Play("crash Duke Rex 20");
			Assert.Contains("text TextDestructionPosition: 2", Show());
			// Once Rex is wrecked, one car fewer remains and Rex's sprite in the indicator is
			// disabled.
			Assert.Equal(new[] { false, true }, hud.CarHealthIndicator.GetComponentsInChildren<SpriteRenderer>().Select(r => r.enabled));

			// A message fades in from nothing.
			MessageHudPart messages = ZalvaTor.Gui.Hud.HudManager.ActivateHudPart<MessageHudPart>();
			messages.ShowMessage("Last two");
			Assert.Equal(0f, messages.TextMedium.color.a);
			Play("wait 0.1");
			Assert.InRange(messages.TextMedium.color.a, 0.1f, 0.9f);
		}

		[Fact]
		public void HudSwitchesTheCameraAndPausesTheGame()
		{
			StartDerby();
			ZalvaTor.Camera.CameraInterface view = ZalvaTor.Camera.CameraManager.Instance.CameraInterface;
			ZalvaTor.Camera.CameraType first = view.CameraType;
			Play("tap ButtonSwitchCamera");
			// Two switches cycle back to the first camera type.
			Assert.NotEqual(first, view.CameraType);
			Play("tap ButtonSwitchCamera");
			Assert.Equal(first, view.CameraType);

			Play("tap ButtonPause");
			Assert.IsType<ZalvaTor.Gui.Menu.PauseMenu>(Top);
			Assert.True(AwesomeCore.Instance.IsPaused);
			// Pausing hides the Hud child of the HUD manager, and resuming shows it again.
			Assert.False(ZalvaTor.Gui.Hud.HudManager.Instance.transform.Find("Hud").gameObject.activeSelf);
			Play("tap buttonResume");
			Assert.False(AwesomeCore.Instance.IsPaused);
			Assert.True(ZalvaTor.Gui.Hud.HudManager.Instance.transform.Find("Hud").gameObject.activeSelf);
		}

		[Fact]
		public void AStuckPlayerGetsTheRespawnButtonAFlippedOneIsTurnedAndAFallenCarRespawns()
		{
			StartDerby();
			CarHudPart hud = UnityEngine.Object.FindObjectOfType<CarHudPart>();
			DerbyCar player = Mode.PlayerCar;
			Play("wait 2.5");
			Assert.False(hud.IsRespawnButtonEnabled);
			Play("wait 0.6");
			// With no input since the spawn, the respawn button appears between 2.5 s and 3.1 s.
			Assert.True(hud.IsRespawnButtonEnabled);

			player.transform.position = Data.Arena;
			Play("tap ButtonRespawn");
			// A respawn places the car one unit along each axis from a spawn point and hides the
			// button.
			Assert.Contains(Mode.SpawnPoints, point => point.position + Vector3.one == player.transform.position);
			Assert.False(hud.IsRespawnButtonEnabled);

			// One wheel off the ground is no flip.
			Vector3 before = player.transform.position;
			Host.SetGrounded(player.WheelData[0].Collider, false);
			Play("wait 2.1");
			Assert.Equal(before, player.transform.position);
			player.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
			player.WheelData.ForEach(wheel => Host.SetGrounded(wheel.Collider, false));
			Play("wait 1.9");
			// A car flipped with every wheel off the ground is left alone for the first 1.9 s.
			Assert.Equal(before, player.transform.position);
			Play("wait 0.2");
			// By 2.1 s it has been lifted 2 units and turned upright.
			Assert.Equal(before.y + 2f, player.transform.position.y, 3);
			Assert.Equal(0f, player.transform.rotation.eulerAngles.z, 3);

			Bot("Rex").transform.position = new Vector3(0f, -150f, 1000f);
			Play("wait 0.1");
			// A car that has fallen far below the arena respawns within 0.1 s, without any button.
			Assert.Contains(Mode.SpawnPoints, point => point.position + Vector3.one == Bot("Rex").transform.position);
		}

		// The player's car inputs (motor, brake, steering degrees) while the control is held.
		private static float[] Hold(string control)
		{
			string inputs = Commands.Execute("hold " + control);
			// The values are parsed with the invariant culture, and a failed match shows the raw
			// output in the assertion message.
			Match m = Regex.Match(inputs, "motor (\\S+), brake (\\S+), steer (\\S+)");
			Assert.True(m.Success, inputs);
			return new[] { 1, 2, 3 }.Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
		}

		[Fact]
		public void EachTouchModesControlsDriveThePlayersCar()
		{
			// ButtonTouchMode with SteeringWheelSlider picks the steering wheel with slider pedals
			// before the career run starts.
			Start("tap ButtonOK", "tap ButtonTouchMode", "wait 0.5", "tap SteeringWheelSlider", "tap ButtonCareer", "tap StartButton", "tap ButtonNext", "tap ButtonStart", "wait 3.1");
			float max = Mode.PlayerCar.MaxSteeringAngle;
			Assert.True(Hold("SteeringWheel 0.3 80 0")[2] > 0f);
			Assert.Equal(1f, Hold("SliderAccel 0.3 0 80")[0]);
			Assert.True(Hold("SliderBrake 0.3 0 -40")[1] > 0f);
			Assert.StartsWith("No control", Commands.Execute("tap ButtonArrowLeft"));

			// The touch mode is changed on the profile during the match, and the on-screen
			// controls follow it.
			Profile.TouchInputMode = TouchInputMode.ArrowPedals;
			Assert.StartsWith("No control", Commands.Execute("tap SteeringWheel"));
			Assert.Equal(new[] { 0f, 0f, -max }, Hold("ButtonArrowLeft 0.2"));
			Assert.Equal(new[] { -1f, 0f, 0f }, Hold("ButtonPedalReverse 0.2"));

			Profile.TouchInputMode = TouchInputMode.AccelerometerSliders;
			Host.SetAcceleration(new Vector3(0.25f, 0f, 0f));
			// A sideways tilt of 0.25 gives half of the maximum steering angle.
			Assert.Equal(new[] { 1f, 0f, max / 2f }, Hold("ButtonPedalAccelGyro 0.2"));
		}

		[Fact]
		public void TheRacingAiFollowsItsPathNodeByNode()
		{
			StartDerby();
			// The car is spawned at the sixth spawn point, and the path's two child nodes are
			// placed 40 m ahead and then diagonally to the right.
			Transform spawn = Mode.SpawnPoints[5];
			AdvancedCar car = GarageManager.Instance.SpawnCar(Data.Cars.Cars[0], spawn);
			Path path = new GameObject("Path").AddComponent<Path>();
			Transform first = new GameObject("Node1").transform;
			Transform second = new GameObject("Node2").transform;
			first.parent = path.transform;
			second.parent = path.transform;
			first.position = car.transform.position + car.transform.forward * 40f;
			second.position = first.position + car.transform.TransformDirection(new Vector3(30f, 0f, 30f));
			DerbyRacingCarAI ai = car.gameObject.AddComponent<DerbyRacingCarAI>();
			ai.SetDifficulty(1f);
			ai.Path = path;
			Play("wait 0.1");
			Assert.Same(first, ai.Target);
			Assert.Equal(1f, car.MotorInput);
			// While the first node lies straight ahead, the AI drives at full motor without
			// steering.
			Assert.Equal(0f, car.SteerInputAngle, 3);

			car.transform.position = first.position;
			Play("wait 0.1");
			// On reaching a node the AI moves to the next child, which lies to the right, so it
			// steers right.
			Assert.Same(second, ai.Target);
			Assert.True(car.SteerInputAngle > 0f);
		}

		[Fact]
		public void StartupMessageInTheUpdateStyleEmphasisesMoreInfo()
		{
			Host.Reset();
			// The stored style must be set before Scenes.Start because the menu reads it when it
			// opens.
			PlayerPrefs.SetString("cx_msg_style", "update");
			Scenes.Start();
			StartupMessageMenu menu = Assert.IsType<StartupMessageMenu>(Top);
			Assert.Equal(1.5f, menu.ButtonMoreInfo.transform.localScale.x);
		}

		[Fact]
		public void StartupMessageTakesFusesRemoteTextOverTheStoredOne()
		{
			Host.Reset();
			PlayerPrefs.SetString("sf-fuse-enabled", "1");
			FuseSDK.GameConfiguration["cx_msg_text"] = "Season two is here.";
			try
			{
				Scenes.Start();
				Assert.Contains("text TextMessage: Season two is here.", Show());
			}
			finally
			{
				// The remote configuration is static, so it is cleared even if an assert fails,
				// and later tests do not see it.
				FuseSDK.GameConfiguration.Clear();
			}
		}

		[Fact]
		public void TheMapSelectsTheFirstMissionNotYetFinishedInTheTopThreeOfAnOpenGroup()
		{
			Host.Reset();
			PlayerPrefs.SetInt("MISSION_RANKING_HIGHESTPLACE_derby_1", 1);
			// A fourth place does not finish Scrapyard Brawl, so the map selects it.
			PlayerPrefs.SetInt("MISSION_RANKING_HIGHESTPLACE_derby_2", 4);
			Scenes.Start();
			Play(ToMap);
			Assert.Contains("text MissionNameText: Scrapyard Brawl", Show());

			Host.Reset();
			FreshRunAttribute.Begin();
			PlayerPrefs.SetInt("MISSION_RANKING_HIGHESTPLACE_derby_1", 1);
			// A third place counts as finished, so the map moves on to Steel Crown.
			PlayerPrefs.SetInt("MISSION_RANKING_HIGHESTPLACE_derby_2", 3);
			Scenes.Start();
			Play(ToMap);
			Assert.Contains("text MissionNameText: Steel Crown", Show());
		}
	}
}
